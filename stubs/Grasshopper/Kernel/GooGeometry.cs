// Stand-in for Grasshopper's geometry goo (Grasshopper.Kernel.Types): points, vectors, planes,
// lines, curves, surfaces, Breps, boxes and meshes over the RhinoCommon stand-in's types.
// Transform changes the wrapped geometry in place and returns the same goo.
using System.Globalization;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Types
{
    public class GH_Point : GH_GeometricGoo<Point3d>
    {
        public GH_Point() { }
        public GH_Point(Point3d value) : base(value) { }
        public GH_Point(GH_Point other) : base(other.m_value) { }

        public override bool IsValid => m_value.IsValid;
        public override string TypeName => "Point";
        public override string TypeDescription => "A 3D point";
        public override string ToString() => GH_Convert.Format(m_value);
        public override BoundingBox Boundingbox => new BoundingBox(m_value, m_value);
        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(xform * m_value, xform * m_value);
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Point(m_value);
        public override IGH_GeometricGoo Transform(Transform xform) { m_value.Transform(xform); return this; }
        /// <summary>
        /// In this stub a morph gives null, while Grasshopper's point goo moves its point through
        /// the SpaceMorph.
        /// </summary>
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => null;

        public override bool CastFrom(object source) => GH_Convert.ToPoint3d(source, ref m_value, GH_Conversion.Both);
        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_Vector : GH_GeometricGoo<Vector3d>
    {
        public GH_Vector() { }
        public GH_Vector(Vector3d value) : base(value) { }
        public GH_Vector(GH_Vector other) : base(other.m_value) { }

        public override bool IsValid => m_value.IsValid;
        public override string TypeName => "Vector";
        public override string TypeDescription => "A 3D vector";
        public override string ToString() => GH_Convert.Format(new Point3d(m_value));
        public override BoundingBox Boundingbox => new BoundingBox(Point3d.Origin, new Point3d(m_value));
        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(Point3d.Origin, xform * new Point3d(m_value));
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Vector(m_value);
        public override IGH_GeometricGoo Transform(Transform xform) { m_value.Transform(xform); return this; }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => null;

        public override bool CastFrom(object source) => GH_Convert.ToVector3d(source, ref m_value, GH_Conversion.Both);
        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_Plane : GH_GeometricGoo<Plane>
    {
        public GH_Plane() : base(Plane.WorldXY) { }
        public GH_Plane(Plane value) : base(value) { }
        public GH_Plane(GH_Plane other) : base(other.m_value) { }

        public override bool IsValid => m_value.IsValid;
        public override string TypeName => "Plane";
        public override string TypeDescription => "A 3D plane";
        public override string ToString() => "O" + GH_Convert.Format(m_value.Origin) + " Z" + GH_Convert.Format(new Point3d(m_value.ZAxis));
        public override BoundingBox Boundingbox => new BoundingBox(m_value.Origin, m_value.Origin);
        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(xform * m_value.Origin, xform * m_value.Origin);
        public override IGH_GeometricGoo DuplicateGeometry() => DuplicatePlane();
        public GH_Plane DuplicatePlane() => new GH_Plane(m_value);
        public override IGH_GeometricGoo Transform(Transform xform) { m_value.Transform(xform); return this; }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => null;

        public override bool CastFrom(object source) => GH_Convert.ToPlane(source, ref m_value, GH_Conversion.Both);
        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_Line : GH_GeometricGoo<Line>
    {
        public GH_Line() { }
        public GH_Line(Line value) : base(value) { }
        public GH_Line(GH_Line other) : base(other.m_value) { }

        public override bool IsValid => m_value.IsValid;
        public override string TypeName => "Line";
        public override string TypeDescription => "A line segment";
        public override string ToString() => "Line (L:" + m_value.Length.ToString("0.###", CultureInfo.InvariantCulture) + ")";
        public override BoundingBox Boundingbox => new BoundingBox(new[] { m_value.From, m_value.To });
        public override BoundingBox GetBoundingBox(Transform xform) => new BoundingBox(new[] { xform * m_value.From, xform * m_value.To });
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Line(m_value);
        public override IGH_GeometricGoo Transform(Transform xform) { m_value.Transform(xform); return this; }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => null;

        public override bool CastFrom(object source) => GH_Convert.ToLine(source, ref m_value, GH_Conversion.Both);
        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    /// <summary>Goo over a piece of RhinoCommon geometry (curves, surfaces, Breps, meshes).</summary>
    public abstract class GH_GeometryGoo<T> : GH_GeometricGoo<T> where T : GeometryBase
    {
        protected GH_GeometryGoo() { }
        protected GH_GeometryGoo(T value) : base(value) { }

        public override bool IsValid => m_value != null && m_value.IsValid;
        public override string ToString() => m_value == null ? "Null " + TypeName : TypeName;
        public override BoundingBox Boundingbox => m_value == null ? BoundingBox.Empty : m_value.GetBoundingBox(true);
        public override BoundingBox GetBoundingBox(Transform xform)
        {
            var box = Boundingbox;
            box.Transform(xform);
            return box;
        }
        public override IGH_GeometricGoo Transform(Transform xform)
        {
            m_value?.Transform(xform);
            return this;
        }
        /// <summary>
        /// Morph gives null for every curve, surface, Brep and mesh goo in this stub, while
        /// Grasshopper's curve, Brep and mesh goo pass their geometry through the SpaceMorph and
        /// return the deformed result.
        /// </summary>
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => null;
        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }

    public class GH_Curve : GH_GeometryGoo<Curve>
    {
        public GH_Curve() { }
        public GH_Curve(Curve value) : base(value) { }
        public GH_Curve(GH_Curve other) : base(other.m_value) { }

        public override string TypeName => "Curve";
        public override string TypeDescription => "A curve";
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Curve(m_value?.DuplicateCurve());
        public override bool CastFrom(object source) => GH_Convert.ToCurve(source, ref m_value, GH_Conversion.Both);
    }

    public class GH_Surface : GH_GeometryGoo<Brep>
    {
        public GH_Surface() { }
        public GH_Surface(Brep value) : base(value) { }
        public GH_Surface(GH_Surface other) : base(other.m_value) { }

        public override string TypeName => "Surface";
        public override string TypeDescription => "A surface, held as a one-face Brep";
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Surface(m_value?.DuplicateBrep());
        public override bool CastFrom(object source) => GH_Convert.ToBrep(source, ref m_value, GH_Conversion.Both);
    }

    public class GH_Brep : GH_GeometryGoo<Brep>
    {
        public GH_Brep() { }
        public GH_Brep(Brep value) : base(value) { }
        public GH_Brep(GH_Brep other) : base(other.m_value) { }

        public override string TypeName => "Brep";
        public override string TypeDescription => "A boundary representation";
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Brep(m_value?.DuplicateBrep());
        public override bool CastFrom(object source) => GH_Convert.ToBrep(source, ref m_value, GH_Conversion.Both);
    }

    public class GH_Mesh : GH_GeometryGoo<Mesh>
    {
        public GH_Mesh() { }
        public GH_Mesh(Mesh value) : base(value) { }
        public GH_Mesh(GH_Mesh other) : base(other.m_value) { }

        public override string TypeName => "Mesh";
        public override string TypeDescription => "A polygon mesh";
        public override string ToString() => m_value == null ? "Null Mesh" : "Mesh (V:" + m_value.Vertices.Count + " F:" + m_value.Faces.Count + ")";
        public override IGH_GeometricGoo DuplicateGeometry() => DuplicateMesh();
        public GH_Mesh DuplicateMesh() => new GH_Mesh(m_value?.DuplicateMesh());
        public override bool CastFrom(object source) => GH_Convert.ToMesh(source, ref m_value, GH_Conversion.Both);
    }

    public class GH_Box : GH_GeometricGoo<Box>
    {
        public GH_Box() { }
        public GH_Box(Box value) : base(value) { }
        public GH_Box(GH_Box other) : base(other.m_value) { }

        public override bool IsValid => m_value.IsValid;
        public override string TypeName => "Box";
        public override string TypeDescription => "An oriented box";
        public override string ToString() => "Box (" + GH_Convert.Format(m_value.Center) + ")";
        public override BoundingBox Boundingbox => m_value.BoundingBox;
        public override BoundingBox GetBoundingBox(Transform xform)
        {
            var box = m_value.BoundingBox;
            box.Transform(xform);
            return box;
        }
        public override IGH_GeometricGoo DuplicateGeometry() => new GH_Box(m_value);
        public override IGH_GeometricGoo Transform(Transform xform) { m_value.Transform(xform); return this; }
        public override IGH_GeometricGoo Morph(SpaceMorph xmorph) => null;

        public override bool CastFrom(object source) => GH_Convert.ToBox(source, ref m_value, GH_Conversion.Both);
        public override bool CastTo<Q>(ref Q target) => GH_Convert.CastValue(m_value, ref target);
    }
}
