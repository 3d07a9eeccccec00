using SYRONIX.ABB_DataTypes;
using Rhino.Geometry;
using System;

namespace SYRONIX.ABB_Helper
{
    public static class Target_Helper
    {

        /// <summary>
        /// The target is copied first because Transform mutates the plane it is called on, and the
        /// caller's plane must stay unchanged. ChangeBasis from WorldXY to baseFrame gives the
        /// target's coordinates relative to the base frame.
        /// </summary>
        public static Pose GetPose_On_BasePlane(Plane baseFrame, Plane targetFrame)
        {
            //Make a copy of the targetPlane to prevent Plane object mutation
            Plane basedOnNewBase = new Plane(targetFrame);

            //Align this new plane to the robotbase plane
            basedOnNewBase.Transform(Transform.ChangeBasis(Plane.WorldXY, baseFrame));

            // Make a pose class - using a variant of the constructor 
            Pose pose_based_base = new Pose(basedOnNewBase,
                GetOrient_ABBQuaternion(basedOnNewBase));

            return pose_based_base;
        }

        /// <summary>
        /// Replication of ABBs Pose(XYZ / Quaternion Method in Delta V7) 
        /// </summary>
        public static Orient GetOrient_ABBQuaternion(Plane pl)
        {
            // Each magnitude comes from the diagonal of the rotation matrix. Math.Abs keeps
            // rounding noise from making the root's argument slightly negative and producing NaN.
            // Rounding to 9 places trims the float noise. For WorldXY the diagonal is 1, 1, 1,
            // which gives 1, 0, 0, 0.
            double[] orient = new double[4];
            orient[0] = Math.Round(Math.Sqrt(Math.Abs(pl.XAxis.X + pl.YAxis.Y + pl.ZAxis.Z + 1.0)) * 0.5, 9);
            orient[1] = Math.Round(Math.Sqrt(Math.Abs(pl.XAxis.X - pl.YAxis.Y - pl.ZAxis.Z + 1.0)) * 0.5, 9);
            orient[2] = Math.Round(Math.Sqrt(Math.Abs(pl.YAxis.Y - pl.XAxis.X - pl.ZAxis.Z + 1.0)) * 0.5, 9);
            orient[3] = Math.Round(Math.Sqrt(Math.Abs(pl.ZAxis.Z - pl.XAxis.X - pl.YAxis.Y + 1.0)) * 0.5, 9);

            // The signs of the imaginary parts come from the off-diagonal differences. When a
            // difference is 0, Math.Sign returns 0 and the part stays positive.
            if (Math.Sign(pl.YAxis.Z - pl.ZAxis.Y) < 0)
            {
                orient[1] = -1 * orient[1];
            }
            if (Math.Sign(pl.ZAxis.X - pl.XAxis.Z) < 0)
            {
                orient[2] = -1 * orient[2];
            }
            if (Math.Sign(pl.XAxis.Y - pl.YAxis.X) < 0)
            {
                orient[3] = -1 * orient[3];
            }
            Orient orientation = new Orient(orient[0], orient[1], orient[2], orient[3]);
            return orientation;
        }

        /// <summary>
        /// What Rhino uses - Created an Orient Quaternion based on Baseplane and Plane
        /// </summary>
        public static Orient GetOrient_RhinoQuaternion(Plane pl)
        {

            // Rhino's own rotation from WorldXY to the plane, copied directly in A, B, C, D order.
            // Its signs may differ from GetOrient_ABBQuaternion for the same plane.
            Quaternion q = Quaternion.Rotation(Plane.WorldXY, pl);
            Orient orientation = new Orient(q.A, q.B, q.C, q.D);
            return orientation;
        }
    }
}
