using Grasshopper.Kernel.Data;
using Rhino.Geometry;
using SYRONIX.GH.Goos;

namespace SYRONIX
{
    /// <summary>
    /// One slice of a solid after its shells: the innermost shell's rings (in the slicing plane's
    /// Clipper coordinates) that the infill components fill further.
    /// </summary>
    public class SYRONIXContour
    {
        public PolyTree PolyTree { get; set; }
        public Plane ConstPlane { get; set; }
        /// <summary>Number of shell rings made on this slice.</summary>
        public int SectionTargetPts_Counts { get; set; }
        /// <summary>Index of the slicing plane.</summary>
        public int ConPl_idx { get; set; }

        public override string ToString() =>
            $"SYRONIX Contour (plane {ConPl_idx}, {SectionTargetPts_Counts} rings)";
    }

    /// <summary>The slicing settings of a solid and its slices, handed from slicer to infill.</summary>
    public class SYRONIXShellData
    {
        public double LayerHeight { get; set; }
        public double LayerWidth { get; set; }
        public double Tolerance { get; set; }
        public double TiltVal { get; set; }
        public int Partition { get; set; }
        public int Order { get; set; }
        public GH_Structure<GH_SYRONIX_Contour> SYRONIXContourData { get; set; } = new GH_Structure<GH_SYRONIX_Contour>();

        public override string ToString() =>
            $"SYRONIX ShellData ({SYRONIXContourData.DataCount} slices, layer {LayerHeight} x {LayerWidth})";
    }
}
