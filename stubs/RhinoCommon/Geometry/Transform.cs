// Stand-in for RhinoCommon (Rhino.Geometry.Transform): a 4x4 homogeneous matrix, with real maths.
using System;

namespace Rhino.Geometry
{
    [Serializable]
    public struct Transform : IEquatable<Transform>
    {
        public double M00, M01, M02, M03, M10, M11, M12, M13, M20, M21, M22, M23, M30, M31, M32, M33;

        public Transform(double diagonalValue) : this()
        {
            M00 = M11 = M22 = diagonalValue;
            M33 = 1;
        }

        public static Transform Identity => new Transform(1);
        /// <summary>
        /// Every entry here is zero, M33 included, while RhinoCommon's ZeroTransformation keeps M33
        /// at 1, so a failed TryGetInverse leaves a matrix whose M33 differs from the library's.
        /// </summary>
        public static Transform ZeroTransformation => new Transform();

        public double this[int row, int column]
        {
            get
            {
                switch (row * 4 + column)
                {
                    case 0: return M00; case 1: return M01; case 2: return M02; case 3: return M03;
                    case 4: return M10; case 5: return M11; case 6: return M12; case 7: return M13;
                    case 8: return M20; case 9: return M21; case 10: return M22; case 11: return M23;
                    case 12: return M30; case 13: return M31; case 14: return M32; case 15: return M33;
                    default: throw new IndexOutOfRangeException();
                }
            }
            set
            {
                switch (row * 4 + column)
                {
                    case 0: M00 = value; break; case 1: M01 = value; break; case 2: M02 = value; break; case 3: M03 = value; break;
                    case 4: M10 = value; break; case 5: M11 = value; break; case 6: M12 = value; break; case 7: M13 = value; break;
                    case 8: M20 = value; break; case 9: M21 = value; break; case 10: M22 = value; break; case 11: M23 = value; break;
                    case 12: M30 = value; break; case 13: M31 = value; break; case 14: M32 = value; break; case 15: M33 = value; break;
                    default: throw new IndexOutOfRangeException();
                }
            }
        }

        public static Transform Translation(Vector3d motion)
        {
            var t = Identity;
            t.M03 = motion.X; t.M13 = motion.Y; t.M23 = motion.Z;
            return t;
        }

        /// <summary>Rotation by an angle around an axis through a centre (right-hand rule).</summary>
        public static Transform Rotation(double angleRadians, Vector3d rotationAxis, Point3d rotationCenter) =>
            Rotation(Math.Sin(angleRadians), Math.Cos(angleRadians), rotationAxis, rotationCenter);

        public static Transform Rotation(double angleRadians, Point3d rotationCenter) => Rotation(angleRadians, Vector3d.ZAxis, rotationCenter);

        public static Transform Rotation(double sinAngle, double cosAngle, Vector3d rotationAxis, Point3d rotationCenter)
        {
            Vector3d k = rotationAxis;
            if (!k.Unitize()) return Identity;
            double s = sinAngle, c = cosAngle, v = 1 - c;
            var r = Identity;
            r.M00 = c + k.X * k.X * v; r.M01 = k.X * k.Y * v - k.Z * s; r.M02 = k.X * k.Z * v + k.Y * s;
            r.M10 = k.Y * k.X * v + k.Z * s; r.M11 = c + k.Y * k.Y * v; r.M12 = k.Y * k.Z * v - k.X * s;
            r.M20 = k.Z * k.X * v - k.Y * s; r.M21 = k.Z * k.Y * v + k.X * s; r.M22 = c + k.Z * k.Z * v;
            Vector3d moved = r * (Vector3d)rotationCenter;
            r.M03 = rotationCenter.X - moved.X; r.M13 = rotationCenter.Y - moved.Y; r.M23 = rotationCenter.Z - moved.Z;
            return r;
        }

        /// <summary>Shortest rotation that turns one direction into another around a centre.</summary>
        public static Transform Rotation(Vector3d startDirection, Vector3d endDirection, Point3d rotationCenter)
        {
            if (!startDirection.Unitize() || !endDirection.Unitize()) return Identity;
            Vector3d axis = Vector3d.CrossProduct(startDirection, endDirection);
            double sin = axis.Length, cos = startDirection * endDirection;
            if (sin <= RhinoMath.ZeroTolerance)
            {
                if (cos > 0) return Identity;
                axis.PerpendicularTo(startDirection);
            }
            return Rotation(sin, cos, axis, rotationCenter);
        }

        /// <summary>Rotation about the origin that turns the first frame's axes into the second's.</summary>
        public static Transform Rotation(Vector3d x0, Vector3d y0, Vector3d z0, Vector3d x1, Vector3d y1, Vector3d z1)
        {
            var r = Identity;
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    r[i, j] = x1[i] * x0[j] + y1[i] * y0[j] + z1[i] * z0[j];
            return r;
        }

        /// <summary>Maps plane0's frame onto plane1's frame.</summary>
        public static Transform PlaneToPlane(Plane plane0, Plane plane1) => FromFrame(plane1) * ToFrame(plane0);

        /// <summary>Turns coordinates given in plane0's frame into coordinates in plane1's frame.</summary>
        public static Transform ChangeBasis(Plane plane0, Plane plane1) => ToFrame(plane1) * FromFrame(plane0);

        /// <summary>Projects points onto the plane along its normal.</summary>
        public static Transform PlanarProjection(Plane plane)
        {
            Vector3d n = plane.ZAxis;
            double d = (Vector3d)plane.Origin * n;
            var p = Identity;
            p.M00 = 1 - n.X * n.X; p.M01 = -n.X * n.Y; p.M02 = -n.X * n.Z; p.M03 = d * n.X;
            p.M10 = -n.Y * n.X; p.M11 = 1 - n.Y * n.Y; p.M12 = -n.Y * n.Z; p.M13 = d * n.Y;
            p.M20 = -n.Z * n.X; p.M21 = -n.Z * n.Y; p.M22 = 1 - n.Z * n.Z; p.M23 = d * n.Z;
            return p;
        }

        // Plane-local coordinates to world, and world to plane-local (the frame is orthonormal).
        static Transform FromFrame(Plane p)
        {
            var t = Identity;
            t.M00 = p.XAxis.X; t.M01 = p.YAxis.X; t.M02 = p.ZAxis.X; t.M03 = p.Origin.X;
            t.M10 = p.XAxis.Y; t.M11 = p.YAxis.Y; t.M12 = p.ZAxis.Y; t.M13 = p.Origin.Y;
            t.M20 = p.XAxis.Z; t.M21 = p.YAxis.Z; t.M22 = p.ZAxis.Z; t.M23 = p.Origin.Z;
            return t;
        }

        static Transform ToFrame(Plane p)
        {
            var t = Identity;
            Vector3d o = (Vector3d)p.Origin;
            t.M00 = p.XAxis.X; t.M01 = p.XAxis.Y; t.M02 = p.XAxis.Z; t.M03 = -(p.XAxis * o);
            t.M10 = p.YAxis.X; t.M11 = p.YAxis.Y; t.M12 = p.YAxis.Z; t.M13 = -(p.YAxis * o);
            t.M20 = p.ZAxis.X; t.M21 = p.ZAxis.Y; t.M22 = p.ZAxis.Z; t.M23 = -(p.ZAxis * o);
            return t;
        }

        public static Transform Multiply(Transform a, Transform b) => a * b;

        public static Transform operator *(Transform a, Transform b)
        {
            var r = new Transform();
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return r;
        }

        public static Point3d operator *(Transform m, Point3d p)
        {
            double w = m.M30 * p.X + m.M31 * p.Y + m.M32 * p.Z + m.M33;
            if (w == 0) w = 1;
            return new Point3d((m.M00 * p.X + m.M01 * p.Y + m.M02 * p.Z + m.M03) / w,
                               (m.M10 * p.X + m.M11 * p.Y + m.M12 * p.Z + m.M13) / w,
                               (m.M20 * p.X + m.M21 * p.Y + m.M22 * p.Z + m.M23) / w);
        }

        public static Vector3d operator *(Transform m, Vector3d v) =>
            new Vector3d(m.M00 * v.X + m.M01 * v.Y + m.M02 * v.Z,
                         m.M10 * v.X + m.M11 * v.Y + m.M12 * v.Z,
                         m.M20 * v.X + m.M21 * v.Y + m.M22 * v.Z);

        /// <summary>Inverse by Gauss-Jordan elimination with partial pivoting.</summary>
        public bool TryGetInverse(out Transform inverseTransform)
        {
            var a = this;
            inverseTransform = Identity;
            for (int col = 0; col < 4; col++)
            {
                int pivot = col;
                for (int r = col + 1; r < 4; r++) if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
                if (Math.Abs(a[pivot, col]) < 1e-300) { inverseTransform = ZeroTransformation; return false; }
                for (int c = 0; c < 4; c++)
                {
                    double t = a[col, c]; a[col, c] = a[pivot, c]; a[pivot, c] = t;
                    t = inverseTransform[col, c]; inverseTransform[col, c] = inverseTransform[pivot, c]; inverseTransform[pivot, c] = t;
                }
                double f = 1.0 / a[col, col];
                for (int c = 0; c < 4; c++) { a[col, c] *= f; inverseTransform[col, c] *= f; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col || a[r, col] == 0) continue;
                    double g = a[r, col];
                    for (int c = 0; c < 4; c++) { a[r, c] -= g * a[col, c]; inverseTransform[r, c] -= g * inverseTransform[col, c]; }
                }
            }
            return true;
        }

        public static bool operator ==(Transform a, Transform b)
        {
            for (int i = 0; i < 16; i++) if (a[i / 4, i % 4] != b[i / 4, i % 4]) return false;
            return true;
        }

        public static bool operator !=(Transform a, Transform b) => !(a == b);
        public bool Equals(Transform other) => this == other;
        public override bool Equals(object obj) => obj is Transform t && this == t;
        public override int GetHashCode() => M00.GetHashCode() ^ M03.GetHashCode() ^ M13.GetHashCode() ^ M23.GetHashCode();
        public override string ToString() => $"R0=({M00},{M01},{M02},{M03}), R1=({M10},{M11},{M12},{M13}), R2=({M20},{M21},{M22},{M23}), R3=({M30},{M31},{M32},{M33})";
    }
}
