using System;
using System.Drawing;

namespace BrataLix
{
    public partial class XRadian
    {
        public XRadian(double value)
        {
            _val = value;
        }

        /// <summary>Copies an angle, wrapped into [0, 2π] when normalize is set.</summary>
        public XRadian(XRadian angle, bool normalize)
        {
            _val = angle.Value;
            if (normalize) NormAngle();
        }
    }

    public partial class XVector
    {
        /// <summary>The point of the segment from Start to End nearest to p (Start for a zero-length vector).</summary>
        public PointF NearestPoint(PointF p)
        {
            double len2 = DeltaX * DeltaX + DeltaY * DeltaY;
            double t = len2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - _start.X) * DeltaX + (p.Y - _start.Y) * DeltaY) / len2));
            return GetPoint(t, false);
        }
    }

    public partial class PointFRoundRobin
    {
        /// <summary>Empty slots hold null and count as the origin.</summary>
        protected override ValueType SubtractAdd(ValueType accum, ValueType subtract, ValueType add)
        {
            PointF a = accum == null ? PointF.Empty : (PointF)accum, s = subtract == null ? PointF.Empty : (PointF)subtract, d = (PointF)add;
            return new PointF(a.X - s.X + d.X, a.Y - s.Y + d.Y);
        }

        protected override ValueType CalcAverage()
        {
            var s = (PointF)sum;
            return new PointF(s.X / count, s.Y / count);
        }

        protected override void ResetAccum()
        {
            sum = new PointF();
        }
    }
}
