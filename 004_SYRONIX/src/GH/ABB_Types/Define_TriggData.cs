/*
 * Wraps a text definition in a TriggData object for TriggMove and registers that text with the
 * document's SYRONIXCompManager. Each solve adds the text to ToRegister and then hands the whole
 * component to the manager, which reads the lists and flag exposed at the bottom of the class.
 * ClearData empties ToRegister, and a deletion handler tells the manager to drop this component's
 * data when it leaves the document.
 */
using SYRONIX.ABB_DataTypes;
using SYRONIX.GH.GlobalComponentHelper;
using SYRONIX.GH.Params;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SYRONIX.GH.ABB_Types
{
    public class Define_TriggData : GH_Component, IGERTYCompManager
    {
        #region Component_Manager
        SYRONIXCompManager _SYRONIXCompManager;
        
        /// <summary>
        /// Registered, toRegister and isUnique are exposed only through the properties at the end,
        /// for the manager called in SolveInstance.
        /// </summary>
        List<string> registered = new List<string>();
        List<string> toRegister = new List<string>();
        bool isUnique = true;
        #endregion

        /// <summary>
        /// Clearing toRegister along with the output keeps it from growing across recomputes, so it
        /// holds only the texts of the current solution.
        /// </summary>
        public override void ClearData() { base.ClearData(); toRegister.Clear(); }

        public Define_TriggData() : base("Define TriggData", "TriggData", "Defines trigg actions and corresponding conditions for the move instruction \"TriggMove\".", CategoryName.Name(), SubCategoryName.Cat7())
        { }

        public override GH_Exposure Exposure => GH_Exposure.secondary;

        protected override System.Drawing.Bitmap Icon => Properties.Resources.triggdata;

        public override Guid ComponentGuid => new Guid("7DFC5E4A-99C6-4250-9A22-10EC0E316AB5");

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Define TriggData", "TriggData", "Define Your TriggData Here", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_TriggData(), "TriggData", "TriggData", "Defines trigg actions and corresponding conditions for the move instruction \"TriggMove\".", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            String triggDataText = "";
            if (!DA.GetData(0, ref triggDataText)) { return; }

            // The raw text is passed to TriggData as is; no check on its content happens in this
            // component.
            TriggData tdata = new TriggData(triggDataText);

            DA.SetData(0, tdata);

            // The text is queued before the manager call below so that the manager sees this
            // solve's definition.
            toRegister.Add(triggDataText);

            // The manager is fetched again on each solve, so the field holds the one belonging to
            // the document the component is in at that time.
            _SYRONIXCompManager = SYRONIXDocManager.GetSYRONIXCompManager(OnPingDocument());

            _SYRONIXCompManager.CheckVariableNames_and_StoreProgramData(this);

            var doc = OnPingDocument();
            // Removing the handler first keeps it attached once; it only acts when this component
            // is among the deleted objects.
            if (!(doc is null))
            {
                doc.ObjectsDeleted -= DocumentObjectsDeleted;
                doc.ObjectsDeleted += DocumentObjectsDeleted;
            }
        }

        /// <summary>
        /// Runs for every deletion in the document; the Contains test limits the cleanup to
        /// deletions that include this component.
        /// </summary>
        public void DocumentObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            if (e.Objects.Contains(this))
            {
                // Uses the manager saved by the last solve, so it depends on SolveInstance having
                // reached that assignment at least once.
                _SYRONIXCompManager.DeleteManagedData(this);
            }
        }

        public bool IsUnique { get => isUnique; set => isUnique = value; }
        public List<string> Registered { get => registered; set => registered = value; }
        public List<string> ToRegister => toRegister;
    }
}
