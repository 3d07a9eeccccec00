/*
 * Goo casts checked without a solution: ABB data goos round-tripping through the shared data-type
 * goo, and Rhino geometry in Surface and Box parameters reaching the types that components read.
 */
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SYRONIX.GH.Goos;
using Xunit;

namespace SYRONIX.Tests
{
    public class GooCastTests
    {
        [Fact]
        public void DataGoosPassThroughTheSharedDataTypeGooAndBackOnlyToTheirOwnType()
        {
            var speed = new GH_ABB_SpeedData();
            // An integer 100 casts into speed data named "v100".
            Assert.True(speed.CastFrom(new GH_Integer(100)));
            Assert.Equal("v100", speed.Value.Name);

            GH_ABB_DataType shared = null;
            Assert.True(speed.CastTo(ref shared));
            var back = new GH_ABB_SpeedData();
            Assert.True(back.CastFrom(shared));
            // Going out through GH_ABB_DataType and back yields the very same value instance,
            // while zone data refuses a goo that holds speed data.
            Assert.Same(speed.Value, back.Value);
            Assert.False(new GH_ABB_ZoneData().CastFrom(shared));
        }

        [Fact]
        public void AOneFaceBrepReachesASurfaceInputAndABoxABoxInput()
        {
            // HotWireToolPathFromSrf's GetData casts the Surface input's goo to a Surface.
            var surfaceInput = new Param_Surface();
            // Four corner points give a one-face brep, stored as persistent data of a Surface
            // parameter.
            surfaceInput.SetPersistentData(Brep.CreateFromCornerPoints(new Point3d(0, 0, 0), new Point3d(40, 0, 0), new Point3d(40, 30, 20), new Point3d(0, 30, 20), 0.001));
            Surface surface = null;
            Assert.True(Assert.Single(surfaceInput.PersistentData.FlattenData()).CastTo(ref surface));
            // The surface evaluated at the upper end of both domains is the third corner, (40, 30,
            // 20).
            Assert.Equal(new Point3d(40, 30, 20), surface.PointAt(surface.Domain(0).T1, surface.Domain(1).T1));

            // BlockDesign and BlockSupply take their Box inputs' goo and read the box's sizes.
            var boxInput = new Param_Box();
            boxInput.SetPersistentData(new Box(new BoundingBox(0, 0, 0, 50, 30, 25)));
            Box box = Assert.Single(boxInput.PersistentData.FlattenData()).Value;
            // The box's three interval lengths are the bounding box's sizes 50, 30 and 25.
            Assert.Equal(new[] { 50.0, 30.0, 25.0 }, new[] { box.X.Length, box.Y.Length, box.Z.Length });
        }
    }
}
