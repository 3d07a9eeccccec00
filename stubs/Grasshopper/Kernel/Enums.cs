// Stand-in for Grasshopper (Rhino's visual programming host): the kernel's enumerations as the plug-in uses them.
using System;

namespace Grasshopper.Kernel
{
    /// <summary>Toolbar section a component shows in; hidden keeps it off the toolbar.</summary>
    [Flags]
    public enum GH_Exposure
    {
        hidden = -1,
        primary = 2,
        secondary = 4,
        tertiary = 8,
        quarternary = 16,
        quinary = 32,
    }

    public enum GH_ParamAccess { item, list, tree }

    public enum GH_RuntimeMessageLevel { Blank, Remark, Warning, Error }

    public enum GH_GetterResult { success, cancel, accept }

    public enum GH_ParameterSide { Input, Output }

    public enum GH_DataMapping { None, Flatten, Graft }

    public enum GH_ParamWireDisplay { @default, faint, hidden }

    public enum GH_DocumentContext { None, Loaded, Open, Close, Unloaded }

    [Flags]
    public enum GH_Conversion { Primary = 1, Secondary = 2, Both = 3 }

    public enum GH_ObjectResponse { Ignore, Capture, Release, Handled }
}

namespace Grasshopper.Kernel.Data
{
    public enum GH_SimplificationMode { None, CollapseLeadingOverlaps, CollapseAllOverlaps }

    public enum GH_GraftMode { None, GraftAll }
}
