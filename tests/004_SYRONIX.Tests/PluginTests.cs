using System;
using System.IO;
using System.Linq;
using Grasshopper;
using SYRONIX.Utils;
using Xunit;

namespace SYRONIX.Tests
{
    public class PluginTests
    {
        [Fact]
        public void LoadingThePluginRegistersItUnderItsIdWithItsFolderAndDistinctObjectIds()
        {
            Plugin.Load();

            // The plug-in is found by its own id, and its folder must be the one SYRONIXDirectory
            // uses.
            var info = Instances.ComponentServer.FindAssembly(new Guid("fba45905-4167-48b8-9b17-041e2519ba15"));
            Assert.Same(Plugin.Info, info);
            Assert.Equal(Path.GetDirectoryName(info.Location), SYRONIXDirectory.SYRONIXDir());

            // Hidden ids (made from hidden strings) as well as plain ones must name one class each.
            var ids = Instances.ComponentServer.ObjectProxies.Where(p => p.LoadError == null).Select(p => p.Guid).ToList();
            // Only proxies that loaded are counted. An equal count after Distinct means no id is
            // shared by two classes.
            Assert.Contains(ids, id => id == new SYRONIX.GH.Params.Param_ABB_Instruction().ComponentGuid);
            Assert.Equal(ids.Count, ids.Distinct().Count());
        }
    }
}
