/*
 * Grasshopper component that bundles a name and a flattened list of IO data into a TriggIOs object
 * of type TriggIOs, and registers that name with a per-document manager. Each solve records the
 * name in ToRegister, outputs the object, asks the manager to check names and store the data, and
 * attaches a deletion handler so the manager can drop this component's data when it is removed.
 * ClearData empties ToRegister, so the list only holds names from the current solution.
 */
using SYRONIX.Enum;
using SYRONIX.ABB_DataTypes;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.GlobalComponentHelper;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace SYRONIX.GH.ABB_DataTypes
{
    public class Define_TriggIOs : GH_Component, IGERTYCompManager
    {

        #region Constructors, Destructors and Bake (Boiler-plate code)

        public Define_TriggIOs() : base("Define TriggIOs", "Define TriggIOs", "You can initalise triggered instructions with this component.", "SYRONIX_ABB", "Motion & Path Configuration")
        {

        }

        public override GH_Exposure Exposure
        {
            get { return GH_Exposure.secondary; }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.dfi_triggIOs;

        public override Guid ComponentGuid => new Guid("31adc9d6-0f3a-48eb-920c-4abc26096aca");

        #endregion

        #region Inputs and Outputs

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name", "(Optional) Name of the ABB_DataTypes.TriggIOs object. If left empty the objects name is defaulted to tri_", GH_ParamAccess.item);
            pManager.AddParameter(new Param_ABB_IO_Data(), "IO_Data", "IO", "A list of IO data to be added to the IO instruction.", GH_ParamAccess.list);
            // Flattening puts every incoming IO item into one list for a single solve, instead of
            // running one solve per branch.
            pManager.get_Param(1).DataMapping = GH_DataMapping.Flatten;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_TriggIOs(), "ABB_DataTypes.TriggIOs", "TriggIOs", "A ABB_DataTypes.TriggIOs Object. This object represents a instruction that handles multiple triggerd IO instructions that can then be appended to a motion instruction", GH_ParamAccess.item);
        }

        #endregion

        #region Solution

        public override void ClearData()
        {
            base.ClearData();
            ToRegister.Clear();
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            GH_String Name = new GH_String();
            List<IO_Data> IO = new List<IO_Data>();
            
            // Without a name the solve stops here and outputs nothing.
            if (!DA.GetData(0, ref Name)) return;

            if (!DA.GetDataList(1, IO)) return;

            SYRONIX.ABB_DataTypes.TriggIOs triggIos = new SYRONIX.ABB_DataTypes.TriggIOs(Name.Value, IO, TriggIOsType.TriggIOs);
            // Queued here for the manager call below; repeated solves within one solution each add
            // their name.
            ToRegister.Add(Name.Value);

            DA.SetData(0, triggIos);
            //Register in global management 

            GH_Document doc = OnPingDocument();
            // Assigned before the handler is attached below, so the handler sees the manager from
            // the latest solve.
            managerSYRONIX = SYRONIXDocManager.GetSYRONIXCompManager(doc);
            managerSYRONIX.CheckVariableNames_and_StoreProgramData(this);

            //Pass over deletion scenario to the management

            if (doc != null)
            {
                // Removing the handler first keeps it attached once, however often this solves.
                doc.ObjectsDeleted -= DocumentObjectsDeleted;
                doc.ObjectsDeleted += DocumentObjectsDeleted;
            }



        }

        private SYRONIXCompManager managerSYRONIX;

        /// <summary>
        /// Fires for any deletion in the document; only a deletion that includes this component
        /// reaches the manager.
        /// </summary>
        public void DocumentObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            if (e.Objects.Contains(this))
            {
                managerSYRONIX.DeleteManagedData(this);
            }
        }

        /// <summary>
        /// Starts true; this class never changes it itself, leaving that to whatever uses the
        /// IGERTYCompManager members.
        /// </summary>
        bool _isUnique = true;
        public bool IsUnique { get { return _isUnique; } set { _isUnique = value; } }

        List<string> _registered = new List<string>();
        public List<string> Registered { get { return _registered; } set { _registered = value; } }

        /// <summary>
        /// Read-only list; ClearData empties it and SolveInstance appends to it.
        /// </summary>
        List<string> _toRegister = new List<string>();
        public List<string> ToRegister { get { return _toRegister; } }

        #endregion

        #region Others / Custom Additions
        #endregion
    }
}
