// Stand-in for Grasshopper's GH_Convert (Rhino's visual programming host): the conversions that
// goo casts and parameters use. Primary conversions keep the kind of data (a point stays a
// point), secondary ones change it (a text that holds a number becomes a number).
using System;
using System.Drawing;
using System.Globalization;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Runtime;
using Point = Rhino.Geometry.Point;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// The real GH_Convert offers more conversions than this stub has, among them ToInterval,
    /// ToCircle and ToArc, so code that calls one of those does not compile against this stub.
    /// </summary>
    public static class GH_Convert
    {
        private static object Unwrap(object data) => data is IGH_Goo goo ? goo.ScriptVariable() : data;

        private static bool Secondary(GH_Conversion conversion) => (conversion & GH_Conversion.Secondary) != 0;
        private static bool Primary(GH_Conversion conversion) => (conversion & GH_Conversion.Primary) != 0;

        public static bool ToDouble(object data, out double value, GH_Conversion conversion)
        {
            value = 0;
            switch (Unwrap(data))
            {
                case double d when Primary(conversion): value = d; return true;
                case float f when Primary(conversion): value = f; return true;
                case int i when Primary(conversion): value = i; return true;
                case long l when Primary(conversion): value = l; return true;
                case decimal m when Primary(conversion): value = (double)m; return true;
                case bool b when Secondary(conversion): value = b ? 1 : 0; return true;
                case string s when Secondary(conversion):
                    return double.TryParse(s.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
                default: return false;
            }
        }

        public static bool ToInt32(object data, out int value, GH_Conversion conversion)
        {
            value = 0;
            switch (Unwrap(data))
            {
                case int i when Primary(conversion): value = i; return true;
                case long l when Primary(conversion) && l >= int.MinValue && l <= int.MaxValue: value = (int)l; return true;
                case bool b when Secondary(conversion): value = b ? 1 : 0; return true;
                case string s when Secondary(conversion):
                    if (int.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) return true;
                    return ToDouble(s, out double parsed, conversion) && ToInt32(parsed, out value, GH_Conversion.Both);
                case object other when Secondary(conversion) && ToDouble(other, out double d, GH_Conversion.Primary):
                    if (double.IsNaN(d) || d < int.MinValue || d > int.MaxValue) return false;
                    value = (int)Math.Round(d);
                    return true;
                default: return false;
            }
        }

        public static bool ToBoolean(object data, out bool value, GH_Conversion conversion)
        {
            value = false;
            switch (Unwrap(data))
            {
                case bool b when Primary(conversion): value = b; return true;
                case string s when Secondary(conversion):
                    switch (s.Trim().ToLowerInvariant())
                    {
                        case "true": case "yes": case "t": case "y": case "1": value = true; return true;
                        case "false": case "no": case "f": case "n": case "0": value = false; return true;
                        default: return false;
                    }
                case object other when Secondary(conversion) && ToDouble(other, out double d, GH_Conversion.Primary):
                    value = d != 0;
                    return true;
                default: return false;
            }
        }

        public static bool ToString(object data, out string value, GH_Conversion conversion)
        {
            object raw = Unwrap(data);
            value = null;
            if (raw is string s && Primary(conversion)) { value = s; return true; }
            if (raw == null || !Secondary(conversion)) return false;
            value = raw is IFormattable formattable ? formattable.ToString(null, CultureInfo.InvariantCulture) : raw.ToString();
            return true;
        }

        public static bool ToColor(object data, out Color value, GH_Conversion conversion)
        {
            value = Color.Empty;
            switch (Unwrap(data))
            {
                case Color c when Primary(conversion): value = c; return true;
                case int argb when Secondary(conversion): value = Color.FromArgb(argb); return true;
                case string s when Secondary(conversion):
                    value = Color.FromName(s.Trim());
                    return value.IsKnownColor;
                default: return false;
            }
        }

        public static bool ToGUID(object data, out Guid value, GH_Conversion conversion)
        {
            value = Guid.Empty;
            switch (Unwrap(data))
            {
                case Guid g when Primary(conversion): value = g; return true;
                case string s when Secondary(conversion): return Guid.TryParse(s, out value);
                default: return false;
            }
        }

        public static bool ToPoint3d(object data, ref Point3d value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Point3d p when Primary(conversion): value = p; return true;
                case Point p when Primary(conversion): value = p.Location; return true;
                case Vector3d v when Secondary(conversion): value = new Point3d(v); return true;
                case Plane pl when Secondary(conversion): value = pl.Origin; return true;
                default: return false;
            }
        }

        public static bool ToVector3d(object data, ref Vector3d value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Vector3d v when Primary(conversion): value = v; return true;
                case Point3d p when Secondary(conversion): value = new Vector3d(p); return true;
                case Line l when Secondary(conversion): value = l.Direction; return true;
                default: return false;
            }
        }

        /// <summary>A point becomes the world XY plane moved to that point.</summary>
        public static bool ToPlane(object data, ref Plane value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Plane pl when Primary(conversion): value = pl; return true;
                case Point3d p when Secondary(conversion): value = new Plane(p, Vector3d.XAxis, Vector3d.YAxis); return true;
                case Point p when Secondary(conversion): value = new Plane(p.Location, Vector3d.XAxis, Vector3d.YAxis); return true;
                default: return false;
            }
        }

        public static bool ToLine(object data, ref Line value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Line l when Primary(conversion): value = l; return true;
                case Curve c when Secondary(conversion) && c.IsLinear():
                    value = new Line(c.PointAtStart, c.PointAtEnd);
                    return true;
                default: return false;
            }
        }

        public static bool ToCurve(object data, ref Curve value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Curve c when Primary(conversion): value = c; return true;
                case Line l when Secondary(conversion): value = new LineCurve(l); return true;
                case Polyline pl when Secondary(conversion): value = new PolylineCurve(pl); return true;
                default: return false;
            }
        }

        public static bool ToBox(object data, ref Box value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Box b when Primary(conversion): value = b; return true;
                case BoundingBox bb when Secondary(conversion): value = new Box(bb); return true;
                default: return false;
            }
        }

        public static bool ToBrep(object data, ref Brep value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Brep b when Primary(conversion): value = b; return true;
                case Box box when Secondary(conversion): value = Brep.CreateFromBox(box); return value != null;
                default: return false;
            }
        }

        /// <summary>A one-face Brep is handed on as its face, as Grasshopper's surfaces are.</summary>
        public static bool ToSurface(object data, ref Surface value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Surface s when Primary(conversion): value = s; return true;
                case Brep b when Primary(conversion) && b.Faces.Count == 1: value = b.Faces[0]; return true;
                default: return false;
            }
        }

        public static bool ToMesh(object data, ref Mesh value, GH_Conversion conversion)
        {
            switch (Unwrap(data))
            {
                case Mesh m when Primary(conversion): value = m; return true;
                case Box box when Secondary(conversion): value = Mesh.CreateFromBox(box, 1, 1, 1); return true;
                default: return false;
            }
        }

        public static Rectangle ToRectangle(RectangleF rectangle) => Rectangle.Round(rectangle);

        /// <summary>Wraps a value in the goo of its kind, or in an object wrapper.</summary>
        public static IGH_Goo ToGoo(object data)
        {
            switch (data)
            {
                case null: return null;
                case IGH_Goo goo: return goo;
                case double d: return new GH_Number(d);
                case float f: return new GH_Number(f);
                case int i: return new GH_Integer(i);
                case bool b: return new GH_Boolean(b);
                case string s: return new GH_String(s);
                case Color c: return new GH_Colour(c);
                case Guid g: return new GH_Guid(g);
                case Point3d p: return new GH_Point(p);
                case Vector3d v: return new GH_Vector(v);
                case Plane pl: return new GH_Plane(pl);
                case Line l: return new GH_Line(l);
                case Box box: return new GH_Box(box);
                case Curve c: return new GH_Curve(c);
                case Brep b: return new GH_Brep(b);
                case Mesh m: return new GH_Mesh(m);
                default: return new GH_ObjectWrapper(data);
            }
        }

        /// <summary>
        /// Casts a value to the type that a goo's CastTo or a data access asks for: the value
        /// itself when it fits, a goo of that type made from it, or a converted plain value.
        /// </summary>
        internal static bool CastValue<Q>(object value, ref Q target)
        {
            if (value is Q direct)
            {
                target = direct;
                return true;
            }
            Type q = typeof(Q);
            if (typeof(IGH_Goo).IsAssignableFrom(q))
            {
                IGH_Goo goo = q.IsAbstract || q.IsInterface ? ToGoo(value) : MakeGoo(q, value);
                if (!(goo is Q made)) return false;
                target = made;
                return true;
            }
            object converted = null;
            bool ok = false;
            if (q == typeof(double)) { ok = ToDouble(value, out double d, GH_Conversion.Both); converted = d; }
            else if (q == typeof(int)) { ok = ToInt32(value, out int i, GH_Conversion.Both); converted = i; }
            else if (q == typeof(bool)) { ok = ToBoolean(value, out bool b, GH_Conversion.Both); converted = b; }
            else if (q == typeof(string)) { ok = ToString(value, out string s, GH_Conversion.Both); converted = s; }
            else if (q == typeof(Guid)) { ok = ToGUID(value, out Guid g, GH_Conversion.Both); converted = g; }
            else if (q == typeof(Color)) { ok = ToColor(value, out Color c, GH_Conversion.Both); converted = c; }
            else if (q == typeof(Point3d)) { var p = Point3d.Unset; ok = ToPoint3d(value, ref p, GH_Conversion.Both); converted = p; }
            else if (q == typeof(Vector3d)) { var v = Vector3d.Unset; ok = ToVector3d(value, ref v, GH_Conversion.Both); converted = v; }
            else if (q == typeof(Plane)) { var pl = Plane.Unset; ok = ToPlane(value, ref pl, GH_Conversion.Both); converted = pl; }
            else if (q == typeof(Line)) { var l = Line.Unset; ok = ToLine(value, ref l, GH_Conversion.Both); converted = l; }
            else if (q == typeof(Box)) { var box = Box.Unset; ok = ToBox(value, ref box, GH_Conversion.Both); converted = box; }
            else if (q.IsAssignableFrom(typeof(Curve))) { Curve c = null; ok = ToCurve(value, ref c, GH_Conversion.Both); converted = c; }
            else if (q.IsAssignableFrom(typeof(Brep))) { Brep b = null; ok = ToBrep(value, ref b, GH_Conversion.Both); converted = b; }
            else if (q.IsAssignableFrom(typeof(Mesh))) { Mesh m = null; ok = ToMesh(value, ref m, GH_Conversion.Both); converted = m; }
            else if (q.IsAssignableFrom(typeof(Surface))) { Surface srf = null; ok = ToSurface(value, ref srf, GH_Conversion.Both); converted = srf; }
            if (!ok || !(converted is Q result)) return false;
            target = result;
            return true;
        }

        private static IGH_Goo MakeGoo(Type gooType, object value)
        {
            if (gooType.GetConstructor(Type.EmptyTypes) == null) return null;
            var goo = (IGH_Goo)Activator.CreateInstance(gooType);
            return goo.CastFrom(value) ? goo : null;
        }

        internal static string Format(Point3d p) =>
            string.Format(CultureInfo.InvariantCulture, "{{{0:0.###}, {1:0.###}, {2:0.###}}}", p.X, p.Y, p.Z);

        public static T ByteArrayToCommonObject<T>(byte[] data) where T : CommonObject =>
            data == null ? null : CommonObject.FromByteArray(data) as T;

        public static byte[] CommonObjectToByteArray(CommonObject data) =>
            data == null ? null : CommonObject.ToByteArray(data);
    }
}
