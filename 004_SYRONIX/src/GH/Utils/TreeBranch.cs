/*
 * Grasshopper component that passes through a single branch of the input tree, chosen by a slider
 * on the component. The slider value wraps around the number of paths, and the chosen branch keeps
 * its original path in the output.
 */
using Grasshopper.Kernel;
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

using Rhino.Geometry;
using Grasshopper.GUI;
using GH_IO;
using GH_IO.Types;
using Grasshopper.GUI.Canvas;
using System.Drawing.Drawing2D;
using GH_IO.Serialization;
namespace SYRONIX.GH.Utils
{
    public class TreeBranch : GH_Component
    {

        /// <summary>
        /// Built in CreateAttributes and read in SolveInstance, so the attributes must exist before
        /// solving.
        /// </summary>
        List<CustomUI.Containers.Builtin_UI_Group> C_ui_grp;
        public TreeBranch()
          : base("Tree Branch", "TrBr",
              "Movebb",
              "Utils", "aa_Tree")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.Branch_24x24;
        public override Guid ComponentGuid => new Guid("{355be9a0-933b-4879-a542-830bf0e4de09}");
        #region UI_Region
        public override void CreateAttributes()
        {
            C_ui_grp = new List<CustomUI.Containers.Builtin_UI_Group>
                {
                    new CustomUI.Containers.Builtin_UI_Group("Control", new List<CustomUI.Containers.UI_Element> {new CustomUI.Containers.Builtin_Slider_UI("Branch: ",
                        -1,
                        10,
                        0,
                        0,
                        false)
                    }, true)
                };
            m_attributes = new CustomUI.Builtin_UI_Attributes(this, C_ui_grp);
        }
        #endregion
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Tree", "t", "Tree", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Branch", "b", "Longest", GH_ParamAccess.tree);
        }
        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();

        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<IGH_Goo> tree;
            DA.GetDataTree(0, out tree);
            CustomUI.Containers.Builtin_Slider_UI slider = (CustomUI.Containers.Builtin_Slider_UI)C_ui_grp[0].UIElements[0];
            // Wraps the slider into range: with 3 paths, 7 gives 1 and -1 gives -1, which the next
            // line turns into 2, the last branch. The tree needs at least one path, because with
            // zero the integer modulo divides by zero.
            int branch = (int)slider.CurrentValue % tree.PathCount;
            if (branch < 0) branch = tree.PathCount + branch;
            GH_Structure<IGH_Goo> Outtree = new GH_Structure<IGH_Goo>();
            Outtree.AppendRange(tree.get_DataList(branch), tree.Paths[branch]);
            DA.SetDataTree(0, Outtree);
        }
        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            return base.Read(reader);
        }
    }
}
