/*
 * Splits the branches of a tree between a True output and a False output by cycling a boolean
 * pattern over branch positions. Every branch keeps its original path. The default pattern {true,
 * false} sends branches at even positions to True and those at odd positions to False.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using GH_IO.Serialization;
using System.Drawing;
using System.Linq;

namespace SYRONIX.GH.Utils
{
    public class DispatchBranch : GH_Component
    {
        public DispatchBranch()
          : base("Dispatch Data Tree", "Dispatch", "Dispatch a data tree based on a boolean", "SYRONIX", "Utils")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.branchToList;
        public override Guid ComponentGuid => new Guid("{03A52A73-FC09-4317-882E-C17DBE0670F8}");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("T", "T", "DataTree", GH_ParamAccess.tree);
            pManager.AddBooleanParameter("Fractal", "F", "Fractal", GH_ParamAccess.list, new List<bool> {true,false });
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("True", "T", "TrueOutput", GH_ParamAccess.tree);
            pManager.AddGenericParameter("False", "F", "FalseOutput", GH_ParamAccess.tree);
        }



        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<IGH_Goo>treeIn;
            List<bool> fractal = new List<bool> ();


            // if inputs are missing, stop
            if (!DA.GetDataTree<IGH_Goo>(0, out treeIn)) return;
            // If either input can't be read, the method returns without setting any output.
            if (!DA.GetDataList(1,fractal)) return ;

            GH_Structure<IGH_Goo>treeTrue = new GH_Structure<IGH_Goo>();
            GH_Structure<IGH_Goo>treeFalse = new GH_Structure<IGH_Goo>();


             for (int i =0; i< treeIn.PathCount; i++)
            {
                // The modulo repeats the pattern over the branches. For example, with pattern
                // [true, true, false], branch 4 gives 4 % 3 = 1, which picks true.
                GH_Integer branchSelector = new GH_Integer(i % fractal.Count);
                bool moveTrue = fractal[branchSelector.Value];
                // The branch is appended under its own path in the chosen tree, so both outputs
                // keep the input's path structure and each holds only part of it.
                if (moveTrue) treeTrue.AppendRange(treeIn.Branches[i], treeIn.Paths[i]);
                  else treeFalse.AppendRange(treeIn.Branches[i], treeIn.Paths[i]);
            }

            //Output
            DA.SetDataTree(0, treeTrue);
            // A tree that receives no branches is still output, as an empty structure.
            DA.SetDataTree(1, treeFalse);
        }
    }
}
