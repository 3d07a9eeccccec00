using System;
using System.Collections.Generic;
using SYRONIX.GH.Properties;
using Grasshopper.Kernel;
using SYRONIX.GH.Goos;
using Grasshopper.Kernel.Types;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace SYRONIX.GH.Params
{
    public partial class Param_ABB_RobTarget : GH_PersistentParam<GH_ABB_RobTarget>
    {
        /// <summary>
        /// Hidden keeps this parameter off the toolbar; it only carries data between components.
        /// </summary>
        public override Grasshopper.Kernel.GH_Exposure Exposure => Grasshopper.Kernel.GH_Exposure.hidden;

        public override Guid ComponentGuid
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get => new Guid("{7929EBFE-FC24-4A59-873F-959A1F263BA4}");
        }

        /// <summary>
        /// Cancel turns off picking values from the viewport; values only come from wires.
        /// </summary>
        protected override GH_GetterResult Prompt_Plural(ref List<GH_ABB_RobTarget> values)
        {
            return GH_GetterResult.cancel;
        }

        protected override GH_GetterResult Prompt_Singular(ref GH_ABB_RobTarget value)
        {
            return GH_GetterResult.cancel;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomMultiValueItem()
        {
            // The invisible item replaces the default menu entry for setting values, which removes
            // it from the context menu.
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "beforeSource";
            item.Visible = false;

            return item;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override ToolStripMenuItem Menu_CustomSingleValueItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "stored_data";
            item.Visible = false;

            return item;
        }

        public Rhino.Geometry.BoundingBox ClippingBox
        {
            get { return Preview_ComputeClippingBox(); }
        }

        public void DrawViewportWires(IGH_PreviewArgs args)
        {
            Preview_DrawWires(args);
        }

        public void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            Preview_DrawMeshes(args);
        }

        /// <summary>
        /// Exposes the preview state and draw calls so the parameter can work as a viewport
        /// preview.
        /// </summary>
        public bool Hidden { get => m_hidden; set => m_hidden = value; }

        public bool IsPreviewCapable { get => true; }

    }
}
