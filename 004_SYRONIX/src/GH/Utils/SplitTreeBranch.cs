/*
 * Splits a data tree into two trees by branch position, taking the index from a slider on the
 * component rather than from an input. CreateAttributes builds the slider group and stores it in
 * grps. SolveInstance reads the slider back from that list by position, so the attributes must
 * exist before solving. Branches up to and including the index go to the first output and the rest
 * to the second, each keeping its original path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;

namespace SYRONIX.GH.Utils {
    /// <summary>
    /// Grasshopper component for splitting a data tree at a specified branch index.
    /// </summary>
    public class SplitTreeBranch : GH_Component {
        /// <summary>
        /// Holds the custom UI groups shared between CreateAttributes, which fills the list, and
        /// SolveInstance, which reads group 0, element 0 as the branch index.
        /// </summary>
        private List<Builtin_UI_Group> grps;

        /// <summary>
        /// Initializes a new instance of the <see cref="SplitTreeBranch"/> class.
        /// </summary>
        public SplitTreeBranch()
            : base(
                "SplitTreeBranch",
                "SplitTreeBranch",
                "Split Datatree at a passed index.",
                "SYRONIX",
                "Params"
            ) {
        }

        /* ******************************
        * * PROPERTIES * *
        * ******************************/

        ///<inheritdoc/>
        public override GH_Exposure Exposure => GH_Exposure.primary;

        protected override Bitmap Icon => Properties.Resources.SplitTreeBranch;

        ///<inheritdoc/>
        public override Guid ComponentGuid => new Guid("{F949E7C1-E124-46E1-9AB4-EBE59BDB954C}");

        /* ******************************
        * * METHODS * *
        * ******************************/

        ///<inheritdoc/>
        public override void CreateAttributes() {
            // The slider is the only element of the only group, and SolveInstance relies on that
            // position in this list.
            grps = new List<Builtin_UI_Group> {
                new Builtin_UI_Group(
                    "Tree Split Branch",
                    new List<UI_Element> {
                        new Builtin_Slider_UI(
                            "Branch Index", -1, 10, 0, 0, false
                        )
                    },
                    true
                )
            };

            m_attributes = new Builtin_UI_Attributes(this, grps);
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager) {
            pManager.AddGenericParameter("Tree", "Tree", "Input Datatree to split.", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager) {
            pManager.AddGenericParameter("Upper Branch", "Upper Branch", "Upper Branch.", GH_ParamAccess.tree);
            pManager.AddGenericParameter("Lower Branch", "Lower Branch", "Lower Branch.", GH_ParamAccess.tree);
        }

        ///<inheritdoc/>
        protected override void BeforeSolveInstance() {
            base.BeforeSolveInstance();
        }

        ///<inheritdoc/>
        protected override void SolveInstance(IGH_DataAccess DA) {
            GH_Structure<IGH_Goo> inTree;
            DA.GetDataTree(0, out inTree);

            Builtin_Slider_UI sd = grps[0].UIElements[0] as Builtin_Slider_UI;

            // Get the index to split the tree.
            GH_Integer inLoc = new GH_Integer((int) sd.CurrentValue % inTree.PathCount);
            // The cast applies before %, and C# keeps the dividend's sign, so a negative remainder
            // is wrapped from the end. With 5 branches, -1 stays -1 and becomes 4, so every branch
            // goes to Upper; 7 gives 2, so branches 0 to 2 go to Upper and 3 and 4 to Lower.
            if (inLoc.Value < 0)
                inLoc = new GH_Integer(inTree.PathCount + inLoc.Value);

            GH_Structure<IGH_Goo> upHalf = new GH_Structure<IGH_Goo>();
            GH_Structure<IGH_Goo> dwHalf = new GH_Structure<IGH_Goo>();
            // Branches are compared by their position in Paths, not by path values, and each one
            // is appended under its own path so both outputs keep the input's structure.
            for (int i = 0; i < inTree.Paths.Count; i++) {
                if (i <= inLoc.Value) {
                    upHalf.AppendRange(inTree.get_DataList(i), inTree.Paths[i]);
                } else {
                    dwHalf.AppendRange(inTree.get_DataList(i), inTree.Paths[i]);
                }
            }

            DA.SetDataTree(0, upHalf);
            DA.SetDataTree(1, dwHalf);
        }

        public override bool Write(GH_IO.Serialization.GH_IWriter writer) {
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader) {
            return base.Read(reader);
        }
    }
}
