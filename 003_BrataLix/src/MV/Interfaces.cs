/*
 * Declares the contracts shared by the machine-vision tools. These cover Canny edge thresholds, a
 * tool's type, AOI and enable flag, and a result's handle and status.
 */
using System.Drawing;

namespace BrataLix.MV
{
    public interface ICannyParameters
    {
        int LowEdgeThreshold { get; set; }
        int HighEdgeThreshold { get; set; }
        int BlurKernelSize { get; set; }
    }

    public interface IMVParameters
    {
        MVTypes MVType { get; }

        /// <summary>
        /// Tells whether the tool accepts a given image kind, so a caller can check it before
        /// handing an image over.
        /// </summary>
        bool CanProcess(MVImageType imgType);

        Rectangle AOI { get; set; }

        bool Enabled { get; set; }
    }

    public interface IMVResults
    {
        int Handle { get; }
        MVTypes MVType { get; }
        MVProcessStatus ProcessStatus { get; set; }
    }
}
