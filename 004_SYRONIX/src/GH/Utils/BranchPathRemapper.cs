/*
 * Gives each branch of the incoming tree a new single-index path, picked by one of three numbering
 * modes: sequential (0, 1, 2), odd (1, 3, 5) or even (0, 2, 4). The mode lives in three boolean
 * flags. Each context-menu callback sets one flag, clears the other two, records an undo step and
 * re-solves. BeforeSolveInstance writes the active mode into the component message, and
 * SolveInstance builds the output from the same flags. Write and Read store the flags in the
 * document, so the mode survives save and reload.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace SYRONIX.GH.Utils
{
    public class BranchPathRemapper : GH_Component
    {
        /// <summary>
        /// The flags are kept so that exactly one is true. SolveInstance and BeforeSolveInstance
        /// test only the first two, so even numbering is used whenever neither of them is set,
        /// whatever _unitListPath holds.
        /// </summary>
        private bool _normalPath = true;
        private bool _weirdPath = false;
        private bool _unitListPath = false;

        /// <summary>
        /// The property names differ from the field names behind them. The menu, the callbacks and
        /// serialization all go through these properties.
        /// </summary>
        public bool SequentialPath { get => _normalPath; set => _normalPath = value; }
        public bool OddNumberedPath { get => _weirdPath; set => _weirdPath = value; }
        public bool EvenNumberedPath { get => _unitListPath; set => _unitListPath = value; }
        public BranchPathRemapper()
          : base("In active BranchPath Remapper", "NONE", "Change branch path to another kind", "SYRONIX", "Utils")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.branchPathRemapper;
        public override Guid ComponentGuid => new Guid("{9E01EAA8-EE9F-4B80-AB42-344F8067B372}");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("BranchObjects", "Tree", "BranchObjects", GH_ParamAccess.tree);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Branch Path", "T", "Branch Path", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Checks the flags in the same order as SolveInstance, so the label always matches the
        /// numbering that is produced.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();

            // default to normal Path
            if (this.SequentialPath) Message = "Sequential   0, 1, 2, 3....";
            else if (this.OddNumberedPath) Message = "Odd Number Path";
            else Message = "Even Number Path";
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure <IGH_Goo> treeIn        ;
            DA.GetDataTree<IGH_Goo>(0, out treeIn);

            GH_Structure<IGH_Goo> treeRes = new GH_Structure<IGH_Goo>();

            if (SequentialPath)
            { 
                // Only a branch's position in Paths matters, not its original path. For example,
                // input paths {0;0}, {0;1}, {2;5} become {0}, {1}, {2}, and the original depth and
                // indices are dropped.
                for (int i = 0; i < treeIn.Paths.Count; i++)
                {
                    GH_Path newPath = new GH_Path(i);
                    // get_DataList(i) fetches the branch at position i, so its items move
                    // unchanged and in order to the new path.
                    treeRes.AppendRange(treeIn.get_DataList(i), newPath);
                }
            }
            else if (OddNumberedPath)
            {
                for (int i = 0; i < treeIn.Paths.Count; i++)
                {
                    // Positions 0, 1, 2 map to paths {1}, {3}, {5}.
                    GH_Path newPath = new GH_Path(2 * i + 1);
                    treeRes.AppendRange(treeIn.get_DataList(i), newPath);
                }
            }
            else
            {
                for (int i = 0; i < treeIn.Paths.Count; i++)
                {
                    // Positions 0, 1, 2 map to paths {0}, {2}, {4}.
                    GH_Path newPath = new GH_Path(2 * i);
                    treeRes.AppendRange(treeIn.get_DataList(i), newPath);
                }
            }


            DA.SetDataTree(0, treeRes);
        }

        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            // The last argument sets the check mark from the current flag, so only the active mode
            // appears ticked.
            Menu_AppendItem(menu, "Sequential   0, 1, 2, 3....", SeqCallBack, true, this.SequentialPath);
            Menu_AppendItem(menu, "Weird (Odd)   1, 3, 5, 7....", OddCallBack, true, this.OddNumberedPath);
            Menu_AppendItem(menu, "Unit List (Even)   0, 2, 4, 6...", EvenCallBack, true, this.EvenNumberedPath);
        }

        private void SeqCallBack(object sender, EventArgs e)
        {
            // The undo event is recorded before the flags change, so undoing brings back the
            // previous mode.
            RecordUndoEvent("Changed Menu to Sequential Branch");
            this.SequentialPath = true;
            this.OddNumberedPath = false;
            this.EvenNumberedPath = false;
            // Passing true recomputes the solution at once, so both the output tree and the
            // message update.
            this.ExpireSolution(true);
        }

        private void OddCallBack(object sender, EventArgs e)
        {
            RecordUndoEvent("Changed Menu to Odd Only");
            this.SequentialPath = false;
            this.OddNumberedPath = true;
            this.EvenNumberedPath = false;
            this.ExpireSolution(true);
        }

        private void EvenCallBack(object sender, EventArgs e)
        {
            RecordUndoEvent("Changed Menu to Even Only");
            this.SequentialPath = false;
            this.OddNumberedPath = false;
            this.EvenNumberedPath = true;
            this.ExpireSolution(true);
        }

        public override bool Write(GH_IWriter writer)
        {
            // These key strings must match the ones Read uses, or a saved mode will not load back.
            writer.SetBoolean("SequentialPath", this.SequentialPath);
            writer.SetBoolean("OddNumberedPath", this.OddNumberedPath);
            writer.SetBoolean("EvenNumberedPath", this.EvenNumberedPath);
           
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            // Reads all three flags directly and does not enforce the one-true rule, so the stored
            // values decide the mode on load.
            this.SequentialPath = reader.GetBoolean("SequentialPath");
            this.OddNumberedPath = reader.GetBoolean("OddNumberedPath");
            this.EvenNumberedPath = reader.GetBoolean("EvenNumberedPath");
            
            return base.Read(reader);
        }
        
        
    }
}
