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
    /// <summary>
    /// Inserts values into every branch of a tree at given positions, reusing value and index
    /// branches cyclically when those trees have fewer branches than the data tree.
    /// </summary>
    public class Insert_Items_To_Tree : GH_Component
    {
        public Insert_Items_To_Tree()
          : base("Insert", "Insert", "Insert items into a tree", "SYRONIX", "Utils")
        {
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override System.Drawing.Bitmap Icon => Properties.Resources.insert;
        public override Guid ComponentGuid => new Guid("{AF38CE8D-16EC-4D6D-BB9D-164D34389142}");

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Tree", "T", "DataTree", GH_ParamAccess.tree);
            pManager.AddGenericParameter("InsertValue", "V", "ValuesToInsert", GH_ParamAccess.tree);
            // Index defaults to 0, so values are placed at the start of each list unless told
            // otherwise.
            pManager.AddIntegerParameter("Index", "I", "I", GH_ParamAccess.tree, 0);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Tree", "T", "Tree", GH_ParamAccess.tree);
        }



        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<IGH_Goo> treeIn,treeInser;
            GH_Structure<GH_Integer>indices = new GH_Structure<GH_Integer>();




            // if inputs are missing, stop
            if (!DA.GetDataTree(0, out treeIn)) return;
            if (!DA.GetDataTree(1, out treeInser)) return ;
            if (!DA.GetDataTree(2, out indices)) return;




            GH_Structure<IGH_Goo>newTree = new GH_Structure<IGH_Goo>();

            for (int i = 0; i < treeIn.PathCount; i++)
            {
                // Value and index trees wrap with modulo, so a single branch of each is applied to
                // every data branch.
                int index = i % treeInser.PathCount;
                int indIndex = i % indices.PathCount;
                Insertlist(treeInser.get_DataList(index), 
                                indices.get_DataList(indIndex).ConvertAll(x=>x.Value), 
                                treeIn.get_DataList(i),
                                treeIn.Paths[i], ref newTree);
                              
            }

            //Output
            DA.SetDataTree(0, newTree);
        }
        /// <summary>
        /// One index inserts all values as a block; otherwise there must be one index per value.
        /// Any other count adds a warning and leaves that branch out of the output entirely.
        /// </summary>
        public void Insertlist(List<IGH_Goo> insertValues, List<int> indices, List<IGH_Goo> data, GH_Path path, ref GH_Structure<IGH_Goo> resultDataTree) 
        {
          if (indices.Count == 1)
          {
            int listLength = data.Count;
            //if the provided index is NEGATIVE, we would want to set it such that it counts backwards.
            //i.e. index of -1 is the LAST index, -2 is the second-to-last, and so on
            int indx = indices[0] % (listLength + 1); // gets us back to our [0, inf] range after wrapping big numbers around
            if (indx < 0) indx = listLength + 1 + indx; // correct for negatives if needed

            // A copy is changed so the input list is left untouched.
            var newData = data.ToList();
            newData.InsertRange(indx, insertValues);
            resultDataTree.AppendRange(newData, path); // add the newly updated list to our out, keeping path info
          }
          else if (indices.Count == insertValues.Count)
          {
            // insert one by one into threaded list

            var newData = data.ToList();
            for (int j = 0; j < insertValues.Count; j++)
            {

              // Indices refer to the original list, so the length is taken from data, not the
              // growing newData.
              int listLength = data.Count;

              //if the provided index is NEGATIVE, we would want to set it such that it counts backwards.
              //i.e. index of -1 is the LAST index, -2 is the second-to-last, and so on

              int indx = indices[j] % (listLength + 1); // gets us back to our [0, inf] range after wrapping big numbers around
              if (indx < 0) indx = listLength + 1 + indx; // correct for negatives if needed

              // Each earlier insert shifts later positions by one, so j is added; e.g. indices {1,
              // 1} on {a, b} give {a, v0, v1, b}. This assumes indices are in ascending order.
              indx = indx + j;

              newData.Insert(indx, insertValues[j]);

            }
            resultDataTree.AppendRange(newData, path); // add the newly updated list to our out, keeping path info
          }
          else
          {
            this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Indices length must be either 1 (basic usage) or insertValues count (inserted into a structure)");
          }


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
