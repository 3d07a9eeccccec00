// Stand-in for RhinoCommon (Rhino.Geometry.Quaternion): A + B*i + C*j + D*k, with real maths for rotations.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public Quaternion(double a, double b, double c, double d) { A = a; B = b; C = c; D = d; }

        public double A { get; set; }
        public double B { get; set; }
        public double C { get; set; }
        public double D { get; set; }

        public Quaternion Conjugate => new Quaternion(A, -B, -C, -D);
        public Vector3d Vector => new Vector3d(B, C, D);
        public double Length => Math.Sqrt(A * A + B * B + C * C + D * D);

        public bool Unitize()
        {
            double l = Length;
            if (!(l > 0)) return false;
            A /= l; B /= l; C /= l; D /= l;
            return true;
        }

        /// <summary>Rotation that turns plane0's axes into plane1's axes (origins ignored).</summary>
        public static Quaternion Rotation(Plane plane0, Plane plane1) =>
            FromMatrix(Transform.Rotation(plane0.XAxis, plane0.YAxis, plane0.ZAxis, plane1.XAxis, plane1.YAxis, plane1.ZAxis));

        static Quaternion FromMatrix(Transform m)
        {
            double trace = m[0, 0] + m[1, 1] + m[2, 2];
            Quaternion q;
            if (trace > 0)
            {
                double s = 2 * Math.Sqrt(trace + 1);
                q = new Quaternion(0.25 * s, (m[2, 1] - m[1, 2]) / s, (m[0, 2] - m[2, 0]) / s, (m[1, 0] - m[0, 1]) / s);
            }
            else if (m[0, 0] > m[1, 1] && m[0, 0] > m[2, 2])
            {
                double s = 2 * Math.Sqrt(1 + m[0, 0] - m[1, 1] - m[2, 2]);
                q = new Quaternion((m[2, 1] - m[1, 2]) / s, 0.25 * s, (m[0, 1] + m[1, 0]) / s, (m[0, 2] + m[2, 0]) / s);
            }
            else if (m[1, 1] > m[2, 2])
            {
                double s = 2 * Math.Sqrt(1 + m[1, 1] - m[0, 0] - m[2, 2]);
                q = new Quaternion((m[0, 2] - m[2, 0]) / s, (m[0, 1] + m[1, 0]) / s, 0.25 * s, (m[1, 2] + m[2, 1]) / s);
            }
            else
            {
                double s = 2 * Math.Sqrt(1 + m[2, 2] - m[0, 0] - m[1, 1]);
                q = new Quaternion((m[1, 0] - m[0, 1]) / s, (m[0, 2] + m[2, 0]) / s, (m[1, 2] + m[2, 1]) / s, 0.25 * s);
            }
            q.Unitize();
            return q;
        }

        /// <summary>Rotates a vector: q v q*.</summary>
        public Vector3d Rotate(Vector3d v)
        {
            Quaternion q = this;
            if (!q.Unitize()) return v;
            return (q * new Quaternion(0, v.X, v.Y, v.Z) * q.Conjugate).Vector;
        }

        /// <summary>The world XY frame rotated by this quaternion, at the origin.</summary>
        public bool GetRotation(out Plane plane)
        {
            plane = Plane.WorldXY;
            if (!(Length > 0)) return false;
            plane = new Plane(Point3d.Origin, Rotate(Vector3d.XAxis), Rotate(Vector3d.YAxis));
            return true;
        }

        public static Quaternion operator *(Quaternion p, Quaternion q) => new Quaternion(
            p.A * q.A - p.B * q.B - p.C * q.C - p.D * q.D,
            p.A * q.B + p.B * q.A + p.C * q.D - p.D * q.C,
            p.A * q.C - p.B * q.D + p.C * q.A + p.D * q.B,
            p.A * q.D + p.B * q.C - p.C * q.B + p.D * q.A);

        public static bool operator ==(Quaternion p, Quaternion q) => p.A == q.A && p.B == q.B && p.C == q.C && p.D == q.D;
        public static bool operator !=(Quaternion p, Quaternion q) => !(p == q);
        public bool Equals(Quaternion other) => this == other;
        public override bool Equals(object obj) => obj is Quaternion q && this == q;
        public override int GetHashCode() => A.GetHashCode() ^ (B.GetHashCode() * 397) ^ (C.GetHashCode() * 7919) ^ (D.GetHashCode() * 104729);
        public override string ToString() => Format.Of(A, B, C, D);
    }
}
