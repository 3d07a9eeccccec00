/*
 * Builds a Grasshopper component that makes a work-object data item from a name and either an
 * origin plane (fixed mode) or a positioner (movable mode), and sends it to its single output. A
 * pair of radio items in the context menu switches the mode by replacing the second input and
 * solving again. The mode is saved in the file and shown as the component message before each
 * solve. Each solve adds the name to a pending list and passes the component to the document's
 * shared manager for name checks and data storage. It also hooks the document's delete event, so
 * the manager drops this component's data when the component is deleted.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using SYRONIX.GH.Params;
using SYRONIX.ABB_DataTypes;
using System.Windows.Forms;
using SYRONIX.GH.GlobalComponentHelper;
using SYRONIX.GH;

namespace SYRONIX.GH.ABB_Types
{
    /// <summary>
    /// The interfaces expose the name lists to the shared manager and let the component swap its
    /// own inputs, while the overrides below stop users adding or removing inputs themselves.
    /// </summary>
    public class Define_WobjData : GH_Component, IGERTYCompManager, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Set on every solve from the current document, so the delete handler uses whichever
        /// manager the last solve fetched.
        /// </summary>
        private SYRONIXCompManager compManager;
        private bool isUnique = true;
        /// <summary>
        /// Read and replaced by the manager through the Registered property.
        /// </summary>
        private List<string> registered = new List<string>();
        /// <summary>
        /// Names gathered during the current solution; ClearData empties it before the next one.
        /// </summary>
        private List<string> toRegister = new List<string>();

        // Radio button selections.
        private bool fixedWobj = true;
        public bool FixedWobj
        {
            get { return fixedWobj; }
            set { fixedWobj = value; }
        }

        /// <summary>
        /// Starts false, so a new component opens in fixed mode, which matches the plane input
        /// registered at construction.
        /// </summary>
        private bool movableWobj = false;
        public bool MovableWobj
        {
            get { return movableWobj; }
            set { movableWobj = value; }
        }


        public Define_WobjData()
          : base("Define Wobj", "dWobj", "Create Work Object data that is exported with Create Program component", "AbbRobot", "Robot") { }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        public override Guid ComponentGuid
        {
            get { return new Guid("{9ba55bd3-7d6d-49b3-8d39-bbbd41e73dd0}"); }
        }

        protected override System.Drawing.Bitmap Icon => Properties.Resources.Define_Wobj;

        /// <summary>
        /// Clearing here means ToRegister holds only names from the iterations of the solution
        /// about to run.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            toRegister.Clear();
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "N", "Name of the Work Object", GH_ParamAccess.item);
            pManager.AddPlaneParameter("Origin Frame", "P", "WorkObj origin frame", GH_ParamAccess.item, Plane.WorldXY);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_WobjData(), "Wobj Data", "W", "WobjData", GH_ParamAccess.item);


        }

        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();
            // Any state where FixedWobj is false shows "Movable".
            if (FixedWobj)
            {
                Message = "Fixed";
            }
            else
            {
                Message = "Movable";
            }
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string name = "";
            Plane origin = new Plane();
            Positioner BaseFrame = null;

            // Without a name the solve stops, which leaves the output empty and registers nothing.
            if (!DA.GetData(0, ref name)) return;


            WobjData WData = null;
            if (FixedWobj)
            {
                // An empty input means WorldXY.
                if (!DA.GetData(1, ref origin)) origin = Plane.WorldXY;
                WData = new WobjData(name, origin);
            }
            else if (MovableWobj)
            {
                // In movable mode, input 1 is the positioner parameter, so the same index reads a
                // Positioner instead of a plane.
                DA.GetData(1, ref BaseFrame);
                WData = new WobjData(name, BaseFrame);
            }



            DA.SetData(0, WData);

            // Each iteration adds its name, so three names in a list give three entries, and
            // repeated names stay for the manager's check.
            toRegister.Add(name);

            GH_Document doc = OnPingDocument();
            compManager = SYRONIXDocManager.GetSYRONIXCompManager(doc);
            compManager.CheckVariableNames_and_StoreProgramData(this);

            // Removing the handler first keeps it attached once, however often this solves.
            if (doc != null)
            {
                doc.ObjectsDeleted -= DocumentObjectsDeleted;
                doc.ObjectsDeleted += DocumentObjectsDeleted;
            }


        }

        public void DocumentObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            // The handler fires for any deletion in the document, so it acts only when this
            // component is among the deleted objects.
            if (e.Objects.Contains(this))
            {
                compManager.DeleteManagedData(this);
            }
        }


        // Create radio button menu item.
        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);
            // The fourth argument enables the item and the fifth ticks it, so only the active mode
            // appears checked.
            Menu_AppendItem(menu, "Fixed base frame", Fixed, true, FixedWobj);
            Menu_AppendItem(menu, "Movable base frame", Movable, true, MovableWobj);
        }

        private void Fixed(object sender, EventArgs e)
        {
            // Picking the active mode again does nothing, which avoids an empty undo record and a
            // needless input swap; the undo record is taken before any state changes.
            if (FixedWobj) return;
            RecordUndoEvent("Fixed Wobj");
            FixedWobj = true;
            MovableWobj = false;
            Param_Plane PlaneParam = new Param_Plane();
            PlaneParam.Name = "Origin Frame";
            PlaneParam.NickName = "P";
            PlaneParam.Description = "WorkObj origin frame";
            PlaneParam.Access = GH_ParamAccess.item;
            Param_Plane PlaneParamValue = PlaneParam;

            // Gives the new plane input a persistent WorldXY default, as RegisterInputParams does,
            // so it collects data while nothing is connected.
            PlaneParamValue.PersistentData.Append(new GH_Plane(Plane.WorldXY));

            // Removes the positioner input by name and appends the plane at the end, which puts it
            // back at index 1 where SolveInstance reads it; First() throws if no input has that
            // name.
            Params.UnregisterInputParameter(Params.Input.Where(x => x.Name == "Positioner").First(), true);
            Params.RegisterInputParam(PlaneParamValue, Params.Input.Count);

            // Refreshes the input layout, then expires the solution so the component solves again
            // with the new input.
            Params.OnParametersChanged();
            ExpireSolution(true);
        }
        private void Movable(object sender, EventArgs e)
        {
            if (MovableWobj) return;
            RecordUndoEvent("Movable Wobj");
            FixedWobj = false;
            MovableWobj = true;

            Param_SYRONIX_Positioner PositionerParam = new Param_SYRONIX_Positioner();
            PositionerParam.Name = "Positioner";
            PositionerParam.NickName = "Pr";
            PositionerParam.Description = "Robot Positioner";
            PositionerParam.Access = GH_ParamAccess.item;
            Param_SYRONIX_Positioner PositionerParamValue = PositionerParam;

            // Same swap in reverse: the positioner lands at index 1 in place of the plane.
            Params.UnregisterInputParameter(Params.Input.Where(x => x.Name == "Origin Frame").First(), true);
            Params.RegisterInputParam(PositionerParamValue, Params.Input.Count);

            Params.OnParametersChanged();
            ExpireSolution(true);
        }



        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            // radio button menu item.
            writer.SetBoolean("base_frame_1", FixedWobj);
            // Only the two mode flags are stored under these keys, and Read restores them from the
            // same keys before the base class restores the rest.
            writer.SetBoolean("base_frame_2", MovableWobj);
            return base.Write(writer);
        }


        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // radio button menu item.
            FixedWobj = reader.GetBoolean("base_frame_1");
            MovableWobj = reader.GetBoolean("base_frame_2");
            return base.Read(reader);
        }



        public bool IsUnique { get { return isUnique; } set { isUnique = value; } }
        public List<string> Registered { get => registered; set => registered = value; }
        public List<string> ToRegister { get => toRegister; }

        /// <summary>
        /// These four members refuse every insert and remove, so inputs change only through the
        /// menu handlers.
        /// </summary>
        public bool CanInsertParameter(GH_ParameterSide side, int index) => false;

        public bool CanRemoveParameter(GH_ParameterSide side, int index) => false;

        public IGH_Param CreateParameter(GH_ParameterSide side, int index) => null;

        public bool DestroyParameter(GH_ParameterSide side, int index) => false;

        public void VariableParameterMaintenance()
        {
        }
        public int GetMaxIntegerValue(int[] values)
        {
            int maxValue = 0;
            foreach (int aa in values)
            {
                // The result never falls below 0: {2, 7, 5} gives 7, {-3, -1} gives 0, and an
                // empty array gives 0.
                if (maxValue < aa)
                    maxValue = aa;
            }
            return maxValue;
        }
    }


}
