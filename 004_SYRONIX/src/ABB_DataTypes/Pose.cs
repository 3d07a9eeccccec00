using System.Globalization;
using Rhino.Geometry;

namespace SYRONIX.ABB_DataTypes
{
    /// <summary>
    /// RAPID pose: the origin of a plane and its orientation, written as [[x,y,z],[q1,q2,q3,q4]].
    /// </summary>
    public class Pose : ABB_DataType
    {
        public Pose(Plane plane, Orient rot)
        {
            Trans = plane.Origin;
            Rot = rot;
        }
        public Pose(Pose a)
        {
            Trans = a.Trans;
            Rot = new Orient(a.Rot);
        }

        public Point3d Trans { get; set; }
        public Orient Rot { get; set; }

        public override ABB_DataType Duplicate() => new Pose(this);
        public override string Write_ABBType_Declaration() => "[[" + Trans.X.ToString(CultureInfo.InvariantCulture) + "," + Trans.Y.ToString(CultureInfo.InvariantCulture) + "," + Trans.Z.ToString(CultureInfo.InvariantCulture) + "]," + Rot.Write_ABBType_Declaration() + "]";
        public override bool IsValid => Trans.IsValid;
    }

    /// <summary>
    /// RAPID robjoint: the six robot axis angles in degrees.
    /// </summary>
    public class RobJoint
    {
        public double[] Axes { get; set; } = new double[6];
        public bool IsValid => Axes != null && Axes.Length == 6;
    }
}
