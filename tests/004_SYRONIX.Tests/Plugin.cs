// Shared by the 004 test files: loads the plug-in through the Grasshopper stand-in's component
// server, as the host does at start, so that SYRONIXDirectory finds the plug-in's folder.
using Grasshopper;
using Grasshopper.Kernel;

namespace SYRONIX.Tests
{
    public static class Plugin
    {
        /// <summary>The plug-in's assembly info, loaded once for all tests.</summary>
        public static GH_AssemblyInfo Info { get; } =
            Instances.ComponentServer.LoadPlugin(typeof(SYRONIX.GH.SYRONIXInfo).Assembly.Location);

        /// <summary>Makes sure the plug-in is loaded before a test uses it.</summary>
        public static void Load() => _ = Info;
    }
}
