using Grasshopper.Kernel.Types;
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
            Assert.True(speed.CastFrom(new GH_Integer(100)));
            Assert.Equal("v100", speed.Value.Name);

            GH_ABB_DataType shared = null;
            Assert.True(speed.CastTo(ref shared));
            var back = new GH_ABB_SpeedData();
            Assert.True(back.CastFrom(shared));
            Assert.Same(speed.Value, back.Value);
            Assert.False(new GH_ABB_ZoneData().CastFrom(shared));
        }
    }
}
