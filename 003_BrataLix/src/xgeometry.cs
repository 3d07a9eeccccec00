/*
 * Provides plane geometry helpers: degree/radian conversion, a radian angle that can be wrapped
 * into 0 to 2π, and a vector defined by a start and an end PointF. XVector derives its deltas,
 * length and angle from the two points on every access, working in double and storing results back
 * as float. Its methods find segment and line intersections, points along or off the vector,
 * rotations, translations, mirror points, and side and colinearity tests.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace BrataLix
{
    public class XTrigonometry
    {
        /// <summary>
        /// Example: 90 degrees gives 90·π/180 ≈ 1.5708 radians.
        /// </summary>
        public static double Deg2Rad(double v)
        {
            return v * Math.PI / 180.0;
        }

        public static double Rad2Deg(double v)
        {
            return v * 180.0 / Math.PI;
        }
    }

    public class XAngle
    {
        protected double _val;
    }

    public partial class XRadian : XAngle
    {
        /// <summary>
        /// Adds or subtracts whole turns until the value lies in 0 to 2π, both ends included.
        /// Example: -π/2 becomes 3π/2; 7.0 becomes 7.0 - 6.2832 ≈ 0.7168. The loops take one step
        /// per turn, so very large magnitudes take many iterations.
        /// </summary>
        public void NormAngle()
        {
            if (_val < 0.0)
            {
                do
                {
                    _val += 2.0 * Math.PI;
                } while (_val < 0.0);
            }
            else if (_val > 2.0 * Math.PI)
            {
                do
                {
                    _val -= 2.0 * Math.PI;
                } while (_val > 2.0 * Math.PI);
            }
        }

        /// <summary>
        /// An instance method, not a C# operator, so XRadian a + b does not compile through it; the
        /// sum is not wrapped into 0 to 2π.
        /// </summary>
        public XRadian op_Addition(XRadian other)
        {
            return new XRadian(other.Value + _val);
        }

        public XRadian op_Subtraction(XRadian other)
        {
            return new XRadian(_val - other.Value);
        }

        public virtual double Value
        {
            get { return _val; }
        }

        public virtual double Cos
        {
            get { return Math.Cos(_val); }
        }

        public virtual double Sin
        {
            get { return Math.Sin(_val); }
        }
    }

    public partial class XVector
    {
        protected PointF _start;
        protected PointF _end;
        protected double _small_diff;

        public XVector(PointF p1, XRadian angle, double dist)
        {
            _start = p1;
            // Polar form: end = start + dist·(cos, sin). Example: start (1,1), angle 0, dist 2
            // gives end (3,1).
            _end.X = (float)(angle.Cos * dist + _start.X);
            _end.Y = (float)(angle.Sin * dist + _start.Y);
        }

        public XVector(PointF p1, double angle, double dist)
        {
            _start = p1;
            _end.X = (float)(Math.Cos(angle) * dist + _start.X);
            _end.Y = (float)(Math.Sin(angle) * dist + _start.Y);
        }

        public XVector(PointF p1, PointF p2)
        {
            _start = p1;
            _end = p2;
        }

        [XmlIgnore]
        public virtual double DeltaX
        {
            // The cast to double makes the subtraction happen in double rather than float.
            get { return (double)_end.X - _start.X; }
        }

        public virtual double DeltaY
        {
            get { return (double)_end.Y - _start.Y; }
        }

        public virtual PointF Start
        {
            get { return _start; }
            set { _start = value; }
        }

        public virtual PointF End
        {
            get { return _end; }
            set { _end = value; }
        }

        public virtual XRadian Angle
        {
            // Atan2 of the deltas, so a zero-length vector yields an angle of 0.
            get { return new XRadian(Math.Atan2(DeltaY, DeltaX)); }
        }

        public virtual XRadian NormAngle
        {
            get { return new XRadian(Angle, true); }
        }

        public virtual double Length
        {
            get { return Math.Sqrt(DeltaX * DeltaX + DeltaY * DeltaY); }
        }

        public static double Dot(XVector A, XVector B)
        {
            // Dot product of the two direction deltas; the start points do not matter.
            return A.DeltaY * B.DeltaY + A.DeltaX * B.DeltaX;
        }

        /// <summary>
        /// Segment intersection: ua and ub are each segment's parameter at the crossing, and the
        /// point counts only when both lie in 0..1. Example: A (0,0)→(2,2), B (0,2)→(2,0): denom
        /// -8, ua = ub = 0.5, result (1,1). Parallel segments or crossings outside either segment
        /// return (+∞, +∞).
        /// </summary>
        public static PointF Intersection(XVector A, XVector B)
        {
            float denom = (float)(A.DeltaX * B.DeltaY - A.DeltaY * B.DeltaX);
            // denom is cast to float before this test, while IntersectionExt keeps it in double;
            // the threshold equals float epsilon.
            if (Math.Abs(denom) < 1.1920929e-07f)
            {
                return new PointF(float.PositiveInfinity, float.PositiveInfinity);
            }

            double diffX = (double)A.Start.X - B.Start.X;
            double diffY = (double)A.Start.Y - B.Start.Y;
            double ub = (A.DeltaX * diffY - A.DeltaY * diffX) / denom;
            double ua = (B.DeltaX * diffY - B.DeltaY * diffX) / denom;

            if (ub >= 0.0 && ub <= 1.0 && ua >= 0.0 && ua <= 1.0)
            {
                return new PointF((float)(A.Start.X + A.DeltaX * ua), (float)(A.Start.Y + A.DeltaY * ua));
            }
            return new PointF(float.PositiveInfinity, float.PositiveInfinity);
        }

        /// <summary>
        /// Treats both vectors as infinite lines, so any non-parallel pair yields a point; only a
        /// near-zero denom returns (+∞, +∞).
        /// </summary>
        public static PointF IntersectionExt(XVector A, XVector B)
        {
            double denom = A.DeltaX * B.DeltaY - A.DeltaY * B.DeltaX;
            if (Math.Abs(denom) < 1.1920928955078125e-07)
            {
                return new PointF(float.PositiveInfinity, float.PositiveInfinity);
            }

            double diffX = (double)A.Start.X - B.Start.X;
            double diffY = (double)A.Start.Y - B.Start.Y;
            double ua = (B.DeltaX * diffY - B.DeltaY * diffX) / denom;

            return new PointF((float)(A.Start.X + A.DeltaX * ua), (float)(A.Start.Y + A.DeltaY * ua));
        }

        /// <summary>
        /// The origin is the start when pos is 0, otherwise the point pos units along the vector;
        /// from there it moves distance in the vector's direction turned by angle.
        /// </summary>
        public PointF GetPoint(XRadian angle, double distance, double pos)
        {
            PointF origin = pos != 0.0 ? GetPoint(pos, true) : _start;
            XRadian a = Angle.op_Addition(angle);
            return new PointF((float)(origin.X + a.Cos * distance), (float)(origin.Y + a.Sin * distance));
        }

        /// <summary>
        /// When distanceIsAbsolute is true, the distance becomes a fraction of Length. Example:
        /// (0,0)→(4,0), distance 1 absolute gives 0.25 and (1,0); 0.5 relative gives (2,0). A
        /// zero-length vector maps an absolute distance to the start.
        /// </summary>
        public PointF GetPoint(double distance, bool distanceIsAbsolute)
        {
            if (distanceIsAbsolute)
            {
                double length = Length;
                distance = length == 0.0 ? 0.0 : distance / length;
            }
            return new PointF((float)(DeltaX * distance + _start.X), (float)(DeltaY * distance + _start.Y));
        }

        /// <summary>
        /// Rotates the end about the start by angle radians; the start stays put and the length is
        /// kept apart from float rounding.
        /// </summary>
        public void Rotate(double angle)
        {
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);
            double dx = (double)_end.X - _start.X;
            double dy = (double)_end.Y - _start.Y;
            double x = _start.X + (dx * cos - dy * sin);
            double y = _start.Y + (dy * cos + dx * sin);
            _end.X = (float)x;
            _end.Y = (float)y;
        }

        public void Translate(double deltaX, double deltaY)
        {
            float dx = (float)deltaX;
            float dy = (float)deltaY;
            _start.X = (float)((double)_start.X + dx);
            _start.Y = (float)((double)_start.Y + dy);
            _end.X = (float)((double)_end.X + dx);
            _end.Y = (float)((double)_end.Y + dy);
        }

        /// <summary>
        /// Adds this vector's delta to the point, moving it by the same offset as start to end.
        /// </summary>
        public PointF TranslatePoint(PointF other)
        {
            return new PointF((float)(DeltaX + other.X), (float)(DeltaY + other.Y));
        }

        /// <summary>
        /// Point reflection through a center: the result is 2·center - other, with center at the
        /// start or pos units along the vector.
        /// </summary>
        public PointF Mirror(PointF other, double pos)
        {
            PointF center = pos != 0.0 ? GetPoint(pos, true) : _start;
            return new PointF((float)(center.X * 2.0 - other.X), (float)(center.Y * 2.0 - other.Y));
        }

        public PointF ProjectPoint(PointF p)
        {
            return NearestPoint(p);
        }

        /// <summary>
        /// Vertical and horizontal vectors are handled first because the slope dy/dx below needs dx
        /// ≠ 0. Points exactly on the line return true. Example: (0,0)→(2,2) has slope 1, intercept
        /// 0; point (1,0) gives 0 ≤ 1, so true.
        /// </summary>
        public bool IsLeftOfVector(double ptX, double ptY)
        {
            double dx = (double)_end.X - _start.X;
            double dy = (double)_end.Y - _start.Y;

            if (dx == 0.0)
            {
                if (dy > 0.0)
                {
                    return ptX >= _start.X;
                }
                return ptX <= _start.X;
            }

            if (dy == 0.0)
            {
                if (dx > 0.0)
                {
                    return ptY <= _start.Y;
                }
                return ptY >= _start.Y;
            }

            double slope = dy / dx;
            double intercept = _start.Y - slope * _start.X;

            // A vector pointing toward negative x reverses the comparison so the answer follows
            // the vector's direction, not just the line.
            if (dx < 0.0)
            {
                return ptY >= slope * ptX + intercept;
            }
            return ptY <= slope * ptX + intercept;
        }

        public bool IsLeftOfVector(PointF p)
        {
            return IsLeftOfVector((double)p.X, (double)p.Y);
        }

        /// <summary>
        /// The second vector starts at this vector's end, so equal slopes mean the three points
        /// share one line. The slope tolerance is 0.5. Example: (0,0)→(2,2) and p (3,3.4) give
        /// slopes 1 and 1.4, a difference of 0.4, so true.
        /// </summary>
        public bool IsColinear(PointF p)
        {
            XVector other = new XVector(_end, p);
            double dx = DeltaX;
            double otherDx = other.DeltaX;

            // Both vertical counts as colinear; exactly one vertical does not, whatever the
            // tolerance.
            if (dx == 0.0)
            {
                return otherDx == 0.0;
            }
            if (otherDx == 0.0)
            {
                return false;
            }

            double diff = DeltaY / dx - other.DeltaY / otherDx;
            return Abs(diff) <= 0.5;
        }

        private double Abs(double a)
        {
            return a >= 0.0 ? a : -a;
        }

        private bool RoughlyEqual(double a, double b, double small_diff)
        {
            return Abs(a - b) <= small_diff;
        }

        public virtual PointF MiddlePoint
        {
            get
            {
                // Averages in double before casting, so large float coordinates are not summed in
                // float.
                return new PointF((float)(((double)_start.X + _end.X) * 0.5), (float)(((double)_start.Y + _end.Y) * 0.5));
            }
        }
    }
}
