// Stand-in for GH_IO.Types (Grasshopper's archive value types): a point and a plane as stored in an archive.
namespace GH_IO.Types
{
    public struct GH_Point3D
    {
        public double x;
        public double y;
        public double z;

        public GH_Point3D(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct GH_Plane
    {
        public GH_Point3D Origin;
        public GH_Point3D XAxis;
        public GH_Point3D YAxis;

        public GH_Plane(double ox, double oy, double oz, double xx, double xy, double xz, double yx, double yy, double yz)
        {
            Origin = new GH_Point3D(ox, oy, oz);
            XAxis = new GH_Point3D(xx, xy, xz);
            YAxis = new GH_Point3D(yx, yy, yz);
        }
    }
}
