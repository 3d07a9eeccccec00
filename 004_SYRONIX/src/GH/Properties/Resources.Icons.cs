// The plug-in's named icons. Their images are not in the first commit (only the hidden
// resources Image01..Image70 are, under hidden names), so each is a blank placeholder bitmap.
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace SYRONIX.GH.Properties
{
    internal partial class Resources
    {
        /// <summary>
        /// Backing field for Blank. It stays null until the first read of Blank creates the 24x24
        /// bitmap, and every later read returns that same instance.
        /// </summary>
        private static Bitmap blank;

        /// <summary>A blank 24x24 placeholder icon.</summary>
        internal static Bitmap Blank => blank ?? (blank = new Bitmap(24, 24));

        /// <summary>
        /// Each icon property below returns Blank itself, not a copy, so all of them are one shared
        /// Bitmap object. Comparing two icons by reference yields true, and disposing or drawing on
        /// any one changes what every other property returns.
        /// </summary>
        internal static Bitmap ABB_IRBP_Positioner => Blank;
        internal static Bitmap ABB_IRBP_Workbench => Blank;
        internal static Bitmap AD_IOSys_v2 => Blank;
        internal static Bitmap AD_ScanController_v2 => Blank;
        internal static Bitmap BlockLaying1 => Blank;
        internal static Bitmap BlockSupply => Blank;
        internal static Bitmap Branch_24x24 => Blank;
        internal static Bitmap CA_SubProc => Blank;
        internal static Bitmap CodeSolver_IconCS1 => Blank;
        internal static Bitmap DC_Path => Blank;
        internal static Bitmap DefineSeamData => Blank;
        internal static Bitmap DefineWeaveData => Blank;
        internal static Bitmap Define_PositionerRobT => Blank;
        internal static Bitmap Define_Wobj => Blank;
        internal static Bitmap FANUCWeldProgram => Blank;
        internal static Bitmap FileTransfer => Blank;
        internal static Bitmap FlyBy => Blank;
        internal static Bitmap FlybyBranch => Blank;
        internal static Bitmap FyB => Blank;
        internal static Bitmap GERTYabb_AccSet => Blank;
        internal static Bitmap HotWireToolPathFromSrf => Blank;
        internal static Bitmap IO_Data => Blank;
        internal static Bitmap IRB1520_IDB => Blank;
        internal static Bitmap Key => Blank;
        internal static Bitmap Onion_Peeling_Icon => Blank;
        internal static Bitmap ParallelFinishingMotion => Blank;
        internal static Bitmap ReadAndWriteMOCData => Blank;
        internal static Bitmap RobotDataExporter => Blank;
        internal static Bitmap Roughing_Obj_Icon => Blank;
        internal static Bitmap SYRONIXIgtoInverseSolversDisplay => Blank;
        internal static Bitmap SYRONIXIgto_InverseSolversUI => Blank;
        /// <summary>
        /// The _Expired icon returns Blank as well, so it looks exactly like
        /// SYRONIXIgto_InverseSolversUI above.
        /// </summary>
        internal static Bitmap SYRONIXIgto_InverseSolversUI_Expired => Blank;
        internal static Bitmap SYRONIX_Icon_v2_ToolPath_FillSlicingBaked_b => Blank;
        internal static Bitmap SYRONIX_RobArcMove => Blank;
        internal static Bitmap SYRONIX_RobDeActUnit => Blank;
        internal static Bitmap SYRONIX_RobMove => Blank;
        internal static Bitmap SYRONIX_RobPathAccLim => Blank;
        internal static Bitmap SYRONIX_RobtTarget => Blank;
        internal static Bitmap SetDO => Blank;
        internal static Bitmap Slicer_3_InfillOffset36x24 => Blank;
        internal static Bitmap SplitTreeBranch => Blank;
        internal static Bitmap SurfaceFrame => Blank;
        internal static Bitmap Sword => Blank;
        internal static Bitmap Syronix_Library_Generator => Blank;
        internal static Bitmap TK_AnaDeconstructor_v2 => Blank;
        internal static Bitmap ToolPath_Plane_Extended_24x24 => Blank;
        internal static Bitmap TriggIO => Blank;
        internal static Bitmap TriggIOsMove => Blank;
        internal static Bitmap UVFinishing => Blank;
        internal static Bitmap Usb => Blank;
        internal static Bitmap WeldDefinition => Blank;
        internal static Bitmap WeldProgram => Blank;
        /// <summary>
        /// Property names keep the exact case of the icon names. abb and ABB_IRBP_Positioner are
        /// distinct properties that return the same bitmap.
        /// </summary>
        internal static Bitmap abb => Blank;
        internal static Bitmap base_icon => Blank;
        internal static Bitmap branchPathRemapper => Blank;
        internal static Bitmap branchToList => Blank;
        internal static Bitmap dfi_toolRAPID => Blank;
        internal static Bitmap dfi_triggIOs => Blank;
        internal static Bitmap generator_icon => Blank;
        internal static Bitmap insert => Blank;
        internal static Bitmap licInfo => Blank;
        internal static Bitmap roboClock => Blank;
        internal static Bitmap roboClock_variable => Blank;
        internal static Bitmap slicer => Blank;
        internal static Bitmap triggdata => Blank;
        internal static Bitmap triggmove_build => Blank;

        /// <summary>
        /// Answers a blank bitmap for a resource the assembly does not embed, so the hidden
        /// ImageNN lookups keep working without their images.
        /// </summary>
        private class BlankFallbackResourceManager : ResourceManager
        {
            /// <summary>
            /// Passes the base name and assembly straight to ResourceManager, which looks up the
            /// embedded resources stream of that name in the assembly's manifest.
            /// </summary>
            internal BlankFallbackResourceManager(string baseName, System.Reflection.Assembly assembly) : base(baseName, assembly) { }

            /// <summary>
            /// Falls back to Blank in two cases. In the first, the stream exists but has no entry
            /// of that name, so the base returns null. In the second, no stream for the base name
            /// is embedded, so the base throws MissingManifestResourceException. Any other
            /// exception still reaches the caller. For example, looking up any name in an assembly
            /// without the stream returns the shared Blank bitmap.
            /// </summary>
            public override object GetObject(string name, CultureInfo culture)
            {
                // The fallback is the shared Blank instance, so a caller that disposes the result
                // also disposes every named icon above. An existing entry of any type is returned
                // unchanged.
                try { return base.GetObject(name, culture) ?? Blank; }
                catch (MissingManifestResourceException) { return Blank; }
            }
        }
    }
}
