using System;
using System.Runtime.CompilerServices;
using Grasshopper.Kernel;
using Grasshopper;

namespace SYRONIX.Utils
{
    /// <summary>
    /// Builds paths relative to the folder holding the loaded plug-in assembly.
    /// </summary>
    public static class SYRONIXDirectory
    {
        private static Guid ComponentID = new Guid("fba45905-4167-48b8-9b17-041e2519ba15"); // 어셈블리 GUID
        /// <summary>
        /// These fields are initialised once when the class is first used, so the assembly must
        /// already be registered with the component server at that point.
        /// </summary>
        private static GH_AssemblyInfo SYRONIXAssemblyGUI = Instances.ComponentServer.FindAssembly(ComponentID);
        private static string ComponentLocation = SYRONIXAssemblyGUI.Location;
        /// <summary>
        /// Splitting on '/' only strips the file name when Location uses forward slashes. With a
        /// backslashed path the array has one element, and SYRONIXLicDir returns a bare suffix.
        /// </summary>
        private static string[] SYRONIXFile = ComponentLocation.Split('/');
        /// <summary>
        /// Splitting on both '/' and '\' strips the file name whichever separator Location uses.
        /// SYRONIXDir builds its path from this in a local, apart from the shared GERTYpath that
        /// SYRONIXLicDir uses; TPSiXMLDir and TPSXMLDir add their folder to SYRONIXDir.
        /// </summary>
        private static string[] SYRONIXPathParts = ComponentLocation.Split('/', '\\');
        //Requiered Directories
        static string GERTYpath = null;

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static string SYRONIXDir()
        { string path = null; for (int i = 0; i < SYRONIXPathParts.Length - 1; i++) { if (i == 0) path = SYRONIXPathParts[i]; else path = path + "/" + SYRONIXPathParts[i]; } return path; }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static string SYRONIXLicDir()
        { for (int i = 0; i < SYRONIXFile.Length - 1; i++) { if (i == 0) GERTYpath = SYRONIXFile[i]; else GERTYpath = GERTYpath + "/" + SYRONIXFile[i]; } return GERTYpath + "/License";}
        
        [MethodImpl(MethodImplOptions.NoInlining)]

        public static string TPSiXMLDir()
        { return SYRONIXDir() + "/XMLSys"; }

        [MethodImpl(MethodImplOptions.NoInlining)]

        public static string TPSXMLDir()
        { return SYRONIXDir() + "/resources"; }
    }
}
