/*
 * Turns a tree of target planes into named RobTarget objects, rotating each plane about its own Z
 * axis and, when a stored workobject frame differs from the incoming one, re-mapping it onto the
 * incoming frame. A two-value switch can split the first and/or last plane of every branch onto
 * extra outputs, and UpdateParams adds or removes those outputs so SolveInstance can write to them
 * by position. Every solved plane is also collected into PointData for the viewport preview, and
 * ClearData empties it before the next solution. After each solve the name is queued and the
 * component is passed to the document's SYRONIXCompManager, which is told to drop the component's
 * data when it is deleted. The stored workobject plane is written to and read back from the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ABB.Robotics.Controllers.MotionDomain;
using SYRONIX.ABB_DataTypes;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.GlobalComponentHelper;
using SYRONIX.GH.Params;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Rhino;
using SYRONIX.GH.Goos;
using SYRONIX.GH.ToolPathHelper;
using SYRONIX.GH.CustomUI.Containers;
using ABB.Robotics.Controllers;

namespace SYRONIX.GH.ABB_DataTypes
{
    /// <summary>
    /// Creates named RobTargets from target planes, optionally in relation to a
    /// stored workobject, and registers the program data names with the
    /// component manager of the current Grasshopper Document.
    /// </summary>
    public class Define_RobTarget : GH_Component, IGERTYCompManager, IGH_VariableParameterComponent
    {
        #region Globals
        /// <summary>
        /// Holds every transformed plane from all SolveInstance iterations of the current solution,
        /// so DrawViewportWires can preview them all.
        /// </summary>
        GH_Structure<GH_Plane> PointData;
        private List<string> registered;
        /// <summary>
        /// Gets one name per SolveInstance iteration, including empty names; ClearData empties it
        /// between solutions.
        /// </summary>
        private List<string> toRegister;
        private SYRONIXCompManager Manager;
        public bool IsUnique { get; set; } = false;
        public List<string> Registered { get => registered; set => registered = value; }
        public List<string> ToRegister { get => toRegister; }
        private bool useDegrees;
        /// <summary>
        /// Frame that targets are mapped from. It is overwritten with the incoming workobject frame
        /// whenever Adjust Workobject is false. When Adjust Workobject is true it keeps its last
        /// value, either from an earlier solve or from the file.
        /// </summary>
        private Plane wobj;
        private List<Builtin_UI_Group> Addditional_UI_Elements;
        /// <summary>
        /// The extra outputs are built once, so the same parameter instances are registered again
        /// each time a switch is turned back on.
        /// </summary>
        private IGH_Param[] UI_elements;
        #endregion
        public Define_RobTarget() : base("Define RobTarget", "RobTarget", "Creates named RobTargets from target planes, optionally re-mapped onto a work object.", "SYRONIX_ABB", "Motion & Path Configuration")
        {
            PointData = new GH_Structure<GH_Plane>();
            registered = new List<string>();
            toRegister = new List<string>();
            // The outputs that the first and last target switches add.
            UI_elements = new IGH_Param[]
            {
                new Param_ABB_RobTarget { Name = "First RobTargets", NickName = "First", Description = "First target of each branch", Access = GH_ParamAccess.tree },
                new Param_ABB_RobTarget { Name = "Last RobTargets", NickName = "Last", Description = "Last target of each branch", Access = GH_ParamAccess.tree },
            };
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.SYRONIX_RobtTarget;
        public override Guid ComponentGuid => new Guid("d1d211c2-1eb7-455e-b1e3-542123bc1a90");

        public override void ClearData()
        {
            base.ClearData();
            toRegister.Clear();
            PointData.Clear();
        }

        public override void CreateAttributes()
        {
            // Switch value 0 controls the First output and value 1 the Last output; both start
            // off, and every toggle calls UpdateParams.
            Addditional_UI_Elements = new List<Builtin_UI_Group>()
            { new Builtin_UI_Group("Create secondary instruction for:",
                  new List<UI_Element>()
                    {
                    new Builtin_Switch_UI(new List<string>(){ "First Target", "Last Target"},new List<bool>(){false,false}, "", UpdateParams)
                    }, true)
            };

            m_attributes = new Builtin_UI_Attributes(this, Addditional_UI_Elements);
        }

        /// <summary>
        /// Keeps the output layout that SolveInstance expects: First (if on), then the main
        /// RobTargets, then Last (if on).
        /// </summary>
        public void UpdateParams(object sender, EventArgs e)
        {
            Builtin_Switch_UI SwitchState = sender as Builtin_Switch_UI;
            if (SwitchState.Values[0])
            {
                // Inserting at index 0 pushes the main output to index 1, which is why
                // SolveInstance writes Targets to index 1 when First is on.
                if (!Params.Output.Any(a => a.Name == UI_elements[0].Name)) Params.RegisterOutputParam(UI_elements[0], 0);
            }
            else
            {
                // Looks the output up by name, because its index depends on which other switches
                // are on.
                if (Params.Output.Any(a => a.Name == UI_elements[0].Name)) Params.UnregisterOutputParameter(Params.Output.First(a => a.Name == UI_elements[0].Name), true);
            }

            if (SwitchState.Values[1])
            {
                // Appended after whatever outputs already exist, so Last is always the final
                // output.
                if (!Params.Output.Any(a => a.Name == UI_elements[1].Name)) Params.RegisterOutputParam(UI_elements[1], Params.Output.Count);
            }
            else
            {
                if (Params.Output.Any(a => a.Name == UI_elements[1].Name)) Params.UnregisterOutputParameter(Params.Output.First(a => a.Name == UI_elements[1].Name), true);
            }

            // Without these calls the canvas would keep the old output layout, and the outputs
            // would not be refilled until some other change.
            Params.OnParametersChanged();
            ExpireSolution(true);
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Name", "Name", "Program Data name", GH_ParamAccess.item); //0
            pManager.AddPlaneParameter("Targets", "Targets", "Target planes", GH_ParamAccess.tree); //1
            pManager.AddNumberParameter("Rotation", "Rotation", "Allows to rotate the Tooldir parameter of the target plane for each target independently.", GH_ParamAccess.item, 0); //2
            pManager.AddParameter(new Param_ABB_WobjData(), "Wobj", "Wobj", "Active Workobject.", GH_ParamAccess.item); //3
            pManager.AddBooleanParameter("Adjust Workobject", "Adjust Workobject", "If True, targets still needs to be transformed in relation to the workobject.", GH_ParamAccess.item, false); //4
            pManager[0].Optional = true;
            pManager[3].Optional = true;

            // Input 2 is Rotation; marking it as an angle in degrees lets the user switch units
            // from the parameter menu.
            Param_Number a = (Params.Input[2] as Param_Number);
            a.AngleParameter = true;
            a.UseDegrees = true;
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_RobTarget(), "RobTargets", "RobTargets", "Rapid code placeholder", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Reads the unit once per solution, because the user may have switched Rotation between
        /// degrees and radians since the last run.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();
            // Mark the rotation input as angle and read its current unit
            Param_Number a = (Params.Input[2] as Param_Number);
            a.AngleParameter = true;
            useDegrees = a.UseDegrees;
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            
            string name = "";
            GH_Structure<GH_Plane> Target_points;
            double rotation = double.NaN;
            WobjData _wobj = null;
            bool adjustwobj = false;
            // With no name the targets are labelled by the counter alone, for example "0", "1",
            // "2".
            if (!DA.GetData(0, ref name)) name = "";
            if (!DA.GetDataTree(1, out Target_points)) return;
            if (!DA.GetData(2, ref rotation)) rotation = 0; //Not strictly necessary for the Component to function
            // Without a workobject a default WobjData is used, and its ObjectFramePl serves as the
            // target frame.
            if (!DA.GetData(3, ref _wobj)) _wobj = new WobjData(); // workobject for the targets
            if (!DA.GetData(4, ref adjustwobj)) return;
            // This is the switch instance built in CreateAttributes, so attributes must exist
            // before solving.
            Builtin_Switch_UI SwitchState = Addditional_UI_Elements[0].UIElements[0] as Builtin_Switch_UI;

            GH_Structure<GH_ABB_RobTarget> firsttarget = new GH_Structure<GH_ABB_RobTarget>();
            // Convert the rotation to radians if it is given in degrees
            if (useDegrees) rotation = RhinoMath.ToRadians(rotation);
            // Unless targets are to be adjusted, store the current workobject plane so no transformation is applied
            if (!adjustwobj) wobj = _wobj.ObjectFramePl;
            GH_Structure<GH_ABB_RobTarget> Targets = new GH_Structure<GH_ABB_RobTarget>();
            GH_Structure<GH_ABB_RobTarget> secondtarget = new GH_Structure<GH_ABB_RobTarget>();
            // The counter runs across all branches rather than restarting per branch: name "p"
            // with two branches of two planes gives p0, p1, p2, p3.
            int count = 0;
            // When Adjust Workobject is false, wobj was just set to the incoming frame, so this
            // test fails and the plain branch runs. Otherwise the stored frame is compared with
            // the incoming one. Example: stored origin (0,0,0) and incoming origin (100,0,0) with
            // the same axes move every target +100 in X.
            if (wobj != _wobj.ObjectFramePl)
            {
                // Iterate over all cartesian targets with the rotation input, convert to RobTarget and add to Structure
                for (int i = 0; i < Target_points.PathCount; i++)
                {
                    for (int j = 0; j < Target_points.Branches[i].Count; j++)
                    {
                        GH_Path path = Target_points.Paths[i];
                        GH_Plane tempPlane = Target_points.Branches[i][j];
                        GH_Plane RobPlane = new GH_Plane(tempPlane.Value);
                        // The re-mapping comes first, so the following rotation turns the plane
                        // about its Z axis at its new position.
                        RobPlane.Transform(Transform.PlaneToPlane(wobj, _wobj.ObjectFramePl));
                        RobPlane.Transform(Transform.Rotation(rotation, RobPlane.Value.ZAxis, RobPlane.Value.Origin));
                        // The preview receives every plane, including those routed to the First
                        // and Last outputs.
                        PointData.Append(RobPlane, path);
                        // The first-item test wins, so a one-plane branch with both switches on
                        // gives only a First target. With a three-plane branch, item 0 goes to
                        // First, item 1 to RobTargets and item 2 to Last.
                        if (j == 0 && SwitchState.Values[0])
                        {
                            firsttarget.Append(new GH_ABB_RobTarget(new RobTarget($"{name}{count}", RobPlane.Value, _wobj)), path);
                        }
                        else if (j == Target_points.Branches[i].Count - 1 && SwitchState.Values[1])
                        {
                            secondtarget.Append(new GH_ABB_RobTarget(new RobTarget($"{name}{count}", RobPlane.Value, _wobj)), path);
                        }
                        else
                        {
                            Targets.Append(new GH_ABB_RobTarget(new RobTarget($"{name}{count}", RobPlane.Value, _wobj)), path);
                        }
                        count++;
                    }
                }
            }
            else
            {
                // Same routing and naming as above, but with no frame re-mapping, only the
                // per-plane rotation.
                for (int i = 0; i < Target_points.PathCount; i++)
                {
                    for (int j = 0; j < Target_points.Branches[i].Count; j++)
                    {
                        GH_Path path = Target_points.Paths[i];
                        GH_Plane tempPlane = Target_points.Branches[i][j];
                        GH_Plane RobPlane = new GH_Plane(tempPlane.Value);
                        RobPlane.Transform(Transform.Rotation(rotation, RobPlane.Value.ZAxis, RobPlane.Value.Origin));
                        PointData.Append(RobPlane, path);
                        if (j == 0 && SwitchState.Values[0])
                        {
                            firsttarget.Append(new GH_ABB_RobTarget(new RobTarget($"{name}{count}", RobPlane.Value, _wobj)), path);
                        }
                        else if (j == Target_points.Branches[i].Count - 1 && SwitchState.Values[1])
                        {
                            secondtarget.Append(new GH_ABB_RobTarget(new RobTarget($"{name}{count}", RobPlane.Value, _wobj)), path);
                        }
                        else
                        {
                            Targets.Append(new GH_ABB_RobTarget(new RobTarget($"{name}{count}", RobPlane.Value, _wobj)), path);
                        }
                        count++;
                    }
                }
            }
            // Output indices follow the layout built by UpdateParams: with First off, RobTargets
            // is 0 and Last is 1; with First on, they are 0 First, 1 RobTargets, 2 Last.
            if (!SwitchState.Values[0])
            {
                DA.SetDataTree(0, Targets);
                if (SwitchState.Values[1]) DA.SetDataTree(1, secondtarget);

            }
            else
            {
                DA.SetDataTree(0, firsttarget);
                DA.SetDataTree(1, Targets);
                if (SwitchState.Values[1]) DA.SetDataTree(2, secondtarget);
            }
            // The name is queued before the manager is handed this component, so the check covers
            // the name from this iteration.
            toRegister.Add(name);
            var doc = OnPingDocument();
            Manager = SYRONIXDocManager.GetSYRONIXCompManager(doc);
            Manager.CheckVariableNames_and_StoreProgramData(this);
            if (doc != null)
            {
                // Removing the handler before adding it keeps a single subscription no matter how
                // often SolveInstance runs.
                doc.ObjectsDeleted -= DocumentObjectsDeleted;
                doc.ObjectsDeleted += DocumentObjectsDeleted;
            }
        }
        /// <summary>
        /// Skips drawing when the component is hidden, locked or has no planes; the selection state
        /// controls how the targets are highlighted.
        /// </summary>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden) return;
            if (Locked) return;
            if (PointData.DataCount == 0) return;
            SYRONIXCustomPreview.SetTargetPlanesPreview(PointData, args, 1, Attributes.Selected);
        }
        public void DocumentObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            // The document event reports every deleted object, so the manager is only told when
            // this component is one of them.
            if (e.Objects.Contains(this)) Manager.DeleteManagedData(this);
        }
        #region (de)serialization
        public override bool Write(GH_IWriter writer)
        {
            Plane plane = this.wobj;
            // Only the origin, X axis and Y axis are written; Read rebuilds the plane from those,
            // so its Z axis comes from their cross product.
            writer.SetPlane("WObjPlane", new GH_IO.Types.GH_Plane(plane.Origin.X, plane.Origin.Y, plane.Origin.Z, plane.XAxis.X, plane.XAxis.Y, plane.XAxis.Z, plane.YAxis.X, plane.YAxis.Y, plane.YAxis.Z));
            return base.Write(writer);
        }
        public override bool Read(GH_IReader reader)
        {
            GH_IO.Types.GH_Plane a = reader.GetPlane("WObjPlane");
            // Restoring wobj means a file saved with Adjust Workobject on still re-maps targets
            // from the saved frame after reopening.
            this.wobj = new Plane(new Point3d(a.Origin.x, a.Origin.y, a.Origin.z), new Vector3d(a.XAxis.x, a.XAxis.y, a.XAxis.z), new Vector3d(a.YAxis.x, a.YAxis.y, a.YAxis.z));
            return base.Read(reader);
        }
        #endregion

        #region registration methods

        /// <summary>
        /// Returning false here and in the following members stops users from adding or removing
        /// parameters by hand; outputs change only through the switch.
        /// </summary>
        bool IGH_VariableParameterComponent.CanInsertParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        bool IGH_VariableParameterComponent.CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        IGH_Param IGH_VariableParameterComponent.CreateParameter(GH_ParameterSide side, int index)
        {
            return null;
        }

        bool IGH_VariableParameterComponent.DestroyParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        void IGH_VariableParameterComponent.VariableParameterMaintenance()
        {
            return;
        }
        #endregion
    }
}
