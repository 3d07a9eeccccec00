/*
 * Connects to a robot controller found on the local network by its IP address, reads its current
 * axis values and TCP plane, and previews the robot, tool, positioner and workbench meshes posed
 * at those values in the Rhino viewport. SolveInstance checks the license and the enable flags,
 * scans for the controller, connects, turns the axis values into text outputs, and passes the same
 * axes to a simulation object. It caches the transformed mesh lists that simulation returns in
 * fields. ClippingBox and DrawViewportMeshes later read those cached lists, and ClearData empties
 * them between solutions. A checklist in the custom UI calls UpdateOptionsParams, which adds or
 * removes the optional input and output parameters.
 */
using Grasshopper.Kernel;
using SYRONIX.Utils;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using Rhino.Geometry;
using Rhino.Display;
using ABB.Robotics.Controllers.Discovery;
using ABB.Robotics.Controllers;
using Rhino.Collections;
using System;
using Grasshopper.Kernel.Types;
using SYRONIX.Enum;
using GH_IO.Serialization;
using System.Collections.Generic;
using System.Linq;

namespace SYRONIX.GH.Controller
{
    /// <summary>
    /// Grasshopper component whose IGH_VariableParameterComponent members below refuse every manual
    /// edit, so its parameters change only through UpdateOptionsParams.
    /// </summary>
    public class RealTImeDisplay : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// License state set once in the constructor; its licAvailability value gates every solve.
        /// </summary>
        SYRONIXLicense license;
        /// <summary>
        /// Last value read from the "IP Adress" input; compared by equality against the IPAddress
        /// of each scanned controller.
        /// </summary>
        Grasshopper.Kernel.Types.GH_String ipAdress_;
        /// <summary>
        /// Deserialized license data; Authority and Package decide opTrigger and Exposure.
        /// </summary>
        SYRONIXLicenseData_Json licDate_;
        /// <summary>
        /// Set only in the constructor from the license data; when it and updateParams are both
        /// false, SolveInstance reports an error instead of contacting the controller.
        /// </summary>
        GH_Boolean opTrigger = new(false);
        /// <summary>
        /// Starts false; SolveInstance goes ahead when either this or opTrigger is true.
        /// </summary>
        GH_Boolean updateParams = new(false);
        /// <summary>
        /// Transformed robot meshes from the last simulation; replaced, not appended, on each solve
        /// in which the simulation returns a list.
        /// </summary>
        List<GH_Mesh> robmeshTrList;
        List<GH_Mesh> batlogoMeshTrList;
        List<GH_Mesh> toolMeshTrList;
        /// <summary>
        /// Grown only by workbench meshes in SolveInstance and reset to Empty in ClearData;
        /// ClippingBox adds the other mesh lists itself.
        /// </summary>
        Rhino.Geometry.BoundingBox controllerBoundingBox = BoundingBox.Empty;
        /// <summary>
        /// Default material until a robot with a material is solved, then black at 0.3
        /// transparency.
        /// </summary>
        Rhino.Display.DisplayMaterial batlogoMaterial = new();
        Rhino.Display.DisplayMaterial robotMaterial = new();
        Rhino.Display.DisplayMaterial toolMaterial = new();
        List<GH_Mesh> positionerMeshTrList;
        /// <summary>
        /// Unlike the other lists, created in the constructor and appended to on every solve, so it
        /// depends on ClearData to empty it between solutions.
        /// </summary>
        List<GH_Mesh> workbenchMeshTrList;
        Rhino.Display.DisplayMaterial workBenchMat = new();
        /// <summary>
        /// Built in CreateAttributes; SolveInstance reads the first element of the first group as
        /// the coordinate system dropdown, so element order matters.
        /// </summary>
        List<Builtin_UI_Group> uiData;
        /// <summary>
        /// The index of each label is the key that UpdateOptionsParams tests: 0 Robot, 1 External
        /// axes, 2 World zone, 3 Workpiece, 4 Tool.
        /// </summary>
        List<string> uiOptions;
        List<string> uiOptionsInputParams;
        /// <summary>
        /// One inner list per dropdown: the names of CoordinateSystemType in declaration order.
        /// </summary>
        List<List<string>> uiOptionsOutputParams;
        /// <summary>
        /// Fixed parameter instances that UpdateOptionsParams registers and unregisters; the same
        /// objects are reused each time an option is toggled.
        /// </summary>
        IGH_Param[] paramsInputs;
        /// <summary>
        /// Optional outputs in their display order: ExtPln, Zone, WPln, TPln.
        /// </summary>
        IGH_Param[] paramsOutputs;

        public RealTImeDisplay() : base("Realtime Display", "RTDisplay", "Shows the robot and positioner at the axis values that the controller reports", "Builtin", "ABB Robotics")
        {
            // Reads the license file from the license directory, decrypts it and deserializes the
            // JSON; licenseAvailability then sets licAvailability from that data.
            license = new SYRONIXLicense();
            licDate_ = System.Text.Json.JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            license.licenseAvailability(licDate_);
            // Like the other controller components: the DigitalTwin package (4) or authority 0.
            opTrigger = new(licDate_.Authority == 0 || licDate_.Package.Contains(4));
            uiOptions = new List<string> { "Robot", "External axes", "World zone", "Workpiece", "Tool" };
            uiOptionsInputParams = new List<string> { "Coordinate system" };
            uiOptionsOutputParams = new List<List<string>> { System.Enum.GetNames(typeof(ABB.Robotics.Controllers.MotionDomain.CoordinateSystemType)).ToList() };
            // Both optional inputs are single items, added or removed together with the Robot
            // option.
            paramsInputs = new IGH_Param[]
            {
                new Grasshopper.Kernel.Parameters.Param_Plane { Name = "Robot Base Plane", NickName = "RobBase", Description = "Robot base plane", Access = GH_ParamAccess.item },
                new Grasshopper.Kernel.Parameters.Param_Number { Name = "Robot Transparency", NickName = "RobTr", Description = "Robot transparency", Access = GH_ParamAccess.item },
            };
            paramsOutputs = new IGH_Param[]
            {
                new Grasshopper.Kernel.Parameters.Param_Plane { Name = "External Axis Planes", NickName = "ExtPln", Description = "External axis planes", Access = GH_ParamAccess.list },
                new Grasshopper.Kernel.Parameters.Param_Plane { Name = "World Zone", NickName = "Zone", Description = "World zone plane", Access = GH_ParamAccess.item },
                new Grasshopper.Kernel.Parameters.Param_Plane { Name = "Workpiece Plane", NickName = "WPln", Description = "Workpiece plane", Access = GH_ParamAccess.item },
                new Grasshopper.Kernel.Parameters.Param_Plane { Name = "Tool Plane", NickName = "TPln", Description = "Tool plane", Access = GH_ParamAccess.item },
            };
            // Only this mesh list exists from construction; the others stay null until a
            // simulation supplies them, so the draw and clipping code null-checks them.
            workbenchMeshTrList = new List<GH_Mesh>();
        }
        /// <summary>
        /// Replaces the default attributes with the custom UI: a dropdown whose SelectionsID[0]
        /// picks the frame of the TCP plane in SolveInstance, and a checklist whose changes call
        /// UpdateOptionsParams.
        /// </summary>
        public override void CreateAttributes()
        {
            uiData = new List<Builtin_UI_Group> { new Builtin_UI_Group("Changed Settings", new List<UI_Element>
            {
                new Builtin_Dropdown_UI(this,uiOptionsInputParams,new List<int> {1},uiOptionsOutputParams, uiOptionsInputParams[0], true, null),
                new Builtin_CheckList_UI(this,
                "Update:",
                new List<int>{10},
                uiOptions,
                "Activated", true,
                UpdateOptionsParams)
            }, true)};
            m_attributes = new Builtin_UI_Attributes(this, uiData);
        }
        /// <summary>
        /// Brings the parameters in line with the checklist: each selected key switches one option
        /// on, and every option that is off has its parameter unregistered. Each register call is
        /// guarded by a name check, so repeated events never duplicate a parameter.
        /// </summary>
        public void UpdateOptionsParams(object sender, EventArgs e)
        {
            // All options start off, and only keys present in SelectionsDic turn them on, so an
            // empty selection removes every optional parameter.
            GH_Boolean robot = new(false);
            GH_Boolean external = new(false);
            GH_Boolean worldZone = new(false);
            GH_Boolean workpiece = new(false);
            GH_Boolean tool = new(false);
            // The sender must be the checklist; its selection keys, not their values, decide the
            // options.
            Builtin_CheckList_UI s = sender as Builtin_CheckList_UI;
            int[] keys = s.SelectionsDic.Keys.ToArray();
            for (int i = 0; i < keys.Length; i++)
            {
                if (keys[i] == 0)
                { robot = new(true); }
                else if (keys[i] == 1)
                { external = new(true); }
                else if (keys[i] == 2)
                { worldZone = new(true); }
                else if (keys[i] == 3)
                { workpiece = new(true); }
                else if (keys[i] == 4)
                { tool = new(true); }
            }
            //input params
            if (robot.Value)
            {
                // The robot base plane and transparency inputs are placed after the existing
                // inputs.
                if (!Params.Input.Any(a => a.Name == paramsInputs[0].Name)) Params.RegisterInputParam(paramsInputs[0], Params.Input.Count);
                if (!Params.Input.Any(a => a.Name == paramsInputs[1].Name)) Params.RegisterInputParam(paramsInputs[1], Params.Input.Count + 1);
            }
            else
            {
                // Removal finds the registered parameter by Name and passes true so its wires are
                // also removed.
                if (Params.Input.Any(a => a.Name == paramsInputs[0].Name)) Params.UnregisterInputParameter(Params.Input.First(a => a.Name == paramsInputs[0].Name), true);
                if (Params.Input.Any(a => a.Name == paramsInputs[1].Name)) Params.UnregisterInputParameter(Params.Input.First(a => a.Name == paramsInputs[1].Name), true);
            }

            //output params
            if (external.Value)
            {
                // The three fixed outputs fill indices 0 to 2, so ExtPln, when on, always goes in
                // at 3.
                if (!Params.Output.Any(a => a.Name == paramsOutputs[0].Name)) Params.RegisterOutputParam(paramsOutputs[0], 3);
            }
            else
            {
                if (Params.Output.Any(a => a.Name == paramsOutputs[0].Name)) Params.UnregisterOutputParameter(Params.Output.First(a => a.Name == paramsOutputs[0].Name), true);

            }
            // Each later optional output goes in at 3 plus the number of earlier options that are
            // on, which keeps ExtPln, Zone, WPln and TPln in that order. Example: External axes on
            // gives Zone at 4, off gives 3.
            if (worldZone.Value)
            {
                if (external.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[1].Name)) Params.RegisterOutputParam(paramsOutputs[1], 4);
                }
                else
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[1].Name)) Params.RegisterOutputParam(paramsOutputs[1], 3);
                }
            }
            else
            {
                if (Params.Output.Any(a => a.Name == paramsOutputs[1].Name)) Params.UnregisterOutputParameter(Params.Output.First(a => a.Name == paramsOutputs[1].Name), true);
            }
            // Example: External axes off and World zone on puts WPln at 3 + 1 = 4.
            if (workpiece.Value)
            {
                if (worldZone.Value && external.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[2].Name)) Params.RegisterOutputParam(paramsOutputs[2], 5);
                }
                else if (!worldZone.Value && external.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[2].Name)) Params.RegisterOutputParam(paramsOutputs[2], 4);
                }
                else if (worldZone.Value && !external.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[2].Name)) Params.RegisterOutputParam(paramsOutputs[2], 4);
                }
                else
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[2].Name)) Params.RegisterOutputParam(paramsOutputs[2], 3);
                }
            }
            else
            {
                if (Params.Output.Any(a => a.Name == paramsOutputs[2].Name)) Params.UnregisterOutputParameter(Params.Output.First(a => a.Name == paramsOutputs[2].Name), true);
            }
            // All eight combinations of the three earlier options are spelled out; e.g. World zone
            // and Workpiece on with External axes off gives TPln at 3 + 2 = 5.
            if (tool.Value)
            {
                if (worldZone.Value && external.Value && workpiece.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.RegisterOutputParam(paramsOutputs[3], 6);
                }
                else if (!worldZone.Value && external.Value && workpiece.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.RegisterOutputParam(paramsOutputs[3], 5);
                }
                else if (worldZone.Value && !external.Value && workpiece.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.RegisterOutputParam(paramsOutputs[3], 5);
                }
                else if (worldZone.Value && external.Value && !workpiece.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.RegisterOutputParam(paramsOutputs[3], 5);
                }
                else if (!worldZone.Value && !external.Value && workpiece.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.RegisterOutputParam(paramsOutputs[3], 4);
                }
                else if (!worldZone.Value && external.Value && !workpiece.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.RegisterOutputParam(paramsOutputs[3], 4);
                }
                else if (worldZone.Value && !external.Value && !workpiece.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.RegisterOutputParam(paramsOutputs[3], 4);
                }
                else if (!worldZone.Value && !external.Value && !workpiece.Value)
                {
                    if (!Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.RegisterOutputParam(paramsOutputs[3], 3);
                }
            }
            else
            {
                if (Params.Output.Any(a => a.Name == paramsOutputs[3].Name)) Params.UnregisterOutputParameter(Params.Output.First(a => a.Name == paramsOutputs[3].Name), true);
            }
            // Tells Grasshopper the layout changed before expiring, so the canvas redraws and the
            // new outputs are solved.
            Params.OnParametersChanged();
            ExpireSolution(true);
        }
        /// <summary>
        /// Authority 0 always shows the component; otherwise it is hidden from the toolbar unless
        /// the license enabled opTrigger.
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                if (licDate_.Authority == 0) return GH_Exposure.primary;
                else if (!opTrigger.Value) return GH_Exposure.hidden;
                else return GH_Exposure.primary;
            }
        }
        /// <summary>
        /// Identifies the component type in saved files; changing it breaks loading of existing
        /// definitions.
        /// </summary>
        public override Guid ComponentGuid => new("EEFC0EBE-0952-4AED-9968-EDA51A111FCF");
        protected override System.Drawing.Bitmap Icon => Properties.Resources.abb;

        /// <summary>
        /// SolveInstance passes these names to DA.GetData, so renaming "Robot" or "IP Adress" here
        /// would break those lookups.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new SYRONIX.GH.Params.Param_SYRONIX_Robot(), "Robot", "Robot", "Robot", GH_ParamAccess.item);
            pManager.AddTextParameter("IP Adress", "IPAdr.", "Controller IP adress\n" + "The controller has to be connected to the local network and the PC must be ip accessable.", GH_ParamAccess.item);
        }
        /// <summary>
        /// These three outputs stay at indices 0 to 2, and optional outputs are inserted from index
        /// 3 on. SolveInstance sets the axis lists by index and TCP Plane by name.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Robot Axis Values", "Robot Axis Values", "A list of robot axis values", GH_ParamAccess.list);
            pManager.AddTextParameter("External Axis Values", "ExtAx", "ExtAx", GH_ParamAccess.list);
            pManager.AddPlaneParameter("TCP Plane", "TCP-Pln", "TCP-Pln", GH_ParamAccess.item);
        }
        /// <summary>
        /// Runs before a new solution and empties every cached mesh list and the bounding box, so
        /// the preview shows only the next solve; workbenchMeshTrList needs this because
        /// SolveInstance appends to it.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            if (robmeshTrList != null)
                robmeshTrList.Clear();
            if (batlogoMeshTrList != null)
                batlogoMeshTrList.Clear();
            if (toolMeshTrList != null)
                toolMeshTrList.Clear();
            if (positionerMeshTrList != null)
                positionerMeshTrList.Clear();
            if (workbenchMeshTrList != null)
                workbenchMeshTrList.Clear();
            controllerBoundingBox = BoundingBox.Empty;
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            if (license.licAvailability == SYRONIXLicense.LicenseAvailability.Available)
            {
                if ((opTrigger.Value || updateParams.Value))
                {
                    //1.Initiation
                    GH_SYRONIX_Robot rob = new();
                    // The cast relies on the dropdown being the first element of the first group,
                    // as built in CreateAttributes.
                    Builtin_Dropdown_UI positionDropdown = uiData[0].UIElements[0] as Builtin_Dropdown_UI;
                    // The dropdown's selected index is passed to getPosition to choose the frame
                    // in which the TCP plane is read.
                    GH_Integer operation = new(positionDropdown.SelectionsID[0]);
                    if (!DA.GetData("Robot", ref rob)) return;
                    // The controller is the one that the network scan finds at this address.
                    if (!DA.GetData("IP Adress", ref ipAdress_)) return;
                    // Real and virtual controllers are both searched; the first entry whose
                    // IPAddress equals the input text is used.
                    ControllerInfo found = new NetworkScanner().GetControllers(NetworkScannerSearchCriterias.Real | NetworkScannerSearchCriterias.Virtual).FirstOrDefault(c => c.IPAddress == ipAdress_.Value);
                    if (found == null) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No controller at " + ipAdress_.Value); return; }
                    // ABBController receives the controller's system id, not its address.
                    GH_Guid ctrlId = new(found.SystemId);
                    ABBController abbCtrl = new(ctrlId);
                    abbCtrl.connectController();
                    //Operation
                    GH_Plane tcpPln = new(abbCtrl.getPosition(operation));
                    SYRONIXSim ctrlSim;
                    // A robot without PositionerSetup fills only output 0; the external-axis
                    // output is left unset.
                    if (rob.Value.PositionerSetup == null)//No External Axes
                    {
                        abbCtrl.realtimeDisplay(SYRONIXController.ExternalAxisConnection.NotConnected);
                        // Each string is "Axis n:" plus a degree sign, the reported value and a
                        // fixed suffix per axis; indices 0 to 5 are read, so robAx must hold at
                        // least six values.
                        GH_String[] robAx = { new("Axis 1:" + "\u00B0" + abbCtrl.robAx[0] + "/70"), new("Axis 2:" + "\u00B0" + abbCtrl.robAx[1] + "/55"), new("Axis 3:" + "\u00B0" + abbCtrl.robAx[2] + "/70"), new("Axis 4:" + "\u00B0" + abbCtrl.robAx[3] + "/90"), new("Axis 5:" + "\u00B0" + abbCtrl.robAx[4] + "/90"), new("Axis 6:" + "\u00B0" + abbCtrl.robAx[5] + "/90") };
                        DA.SetDataList(0, robAx);
                    }
                    else if (rob.Value.PositionerSetup != null)//With External Axes
                    {
                        // This branch runs exactly when the first does not; it also reads six
                        // external values, and the first external string has no degree sign.
                        abbCtrl.realtimeDisplay(SYRONIXController.ExternalAxisConnection.Connected);
                        GH_String[] robAx = { new("Axis 1:" + "\u00B0" + abbCtrl.robAx[0] + "/70"), new("Axis 2:" + "\u00B0" + abbCtrl.robAx[1] + "/55"), new("Axis 3:" + "\u00B0" + abbCtrl.robAx[2] + "/70"), new("Axis 4:" + "\u00B0" + abbCtrl.robAx[3] + "/90"), new("Axis 5:" + "\u00B0" + abbCtrl.robAx[4] + "/90"), new("Axis 6:" + "\u00B0" + abbCtrl.robAx[5] + "/90") };
                        GH_String[] extAx = { new("Axis 1:" + abbCtrl.extAx[0] + "/5400" + ""), new("Axis 2:" + "\u00B0" + abbCtrl.extAx[1] + "/5400" + ""), new("Axis 3:" + "\u00B0" + abbCtrl.extAx[2] + "/8400" + ""), new("Axis 4:" + "\u00B0" + abbCtrl.extAx[3] + "/10400" + ""), new("Axis 5:" + "\u00B0" + abbCtrl.extAx[4] + "/10400" + ""), new("Axis 6:" + "\u00B0" + abbCtrl.extAx[5] + "/10400" + "") };
                        DA.SetDataList(0, robAx);
                        DA.SetDataList(1, extAx);
                    }
                    //Simulate
                    ctrlSim = new(rob.Value);
                    ctrlSim.realtimeSimulate(abbCtrl.robAx, abbCtrl.extAx);
                    // Each cached list is replaced only when the simulation returns one; otherwise
                    // the list emptied by ClearData stays as it is.
                    if (ctrlSim.RobMeshesTrList != null)
                    {
                        robmeshTrList = ctrlSim.RobMeshesTrList;
                    }
                    if (ctrlSim.BATLogoMeshTrList != null)
                    {

                        batlogoMeshTrList = ctrlSim.BATLogoMeshTrList;
                    }
                    if (ctrlSim.ToolMeshesTrList != null)
                    {
                        toolMeshTrList = ctrlSim.ToolMeshesTrList;
                    }
                    // Tool and positioner materials change only when tool geometry or a positioner
                    // is present; otherwise the earlier material is kept.
                    if (rob.Value.ToolData.ToolGeo != null) toolMaterial = rob.Value.ToolData.ToolMat;
                    if (rob.Value.PositionerSetup != null) workBenchMat = rob.Value.PositionerSetup.PositionerMat;
                    if (ctrlSim.PositionerMeshTrList != null)
                    {

                        positionerMeshTrList = ctrlSim.PositionerMeshTrList;
                    }
                    // Workbench meshes are appended, not assigned, and each one widens
                    // controllerBoundingBox, which is a struct field and so is changed in place.
                    if (ctrlSim.WorkBenchMeshTrList != null)
                    {
                        foreach (GH_Mesh m in ctrlSim.WorkBenchMeshTrList)
                        {
                            workbenchMeshTrList.Add(m);
                            controllerBoundingBox.Union(m.Value.GetBoundingBox(true));
                        }
                    }
                    // Both materials are set together, and only when the robot has a material.
                    if (rob.Value.RobotMat != null) { batlogoMaterial = new(System.Drawing.Color.Black, 0.3); robotMaterial = new(rob.Value.RobotMat); }
                    DA.SetData("TCP Plane", tcpPln);
                }
                else if (!opTrigger.Value && !updateParams.Value)
                {
                    // Reached when neither flag is set; no scan or connection is attempted.
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                    "There is no contact with the controller.\n" +
                    "'Enable' switch is deactivate!");
                }
            }
            else
            {
                // Without an available license no new data is read; cached meshes from earlier
                // solves stay until ClearData runs.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error,
                "There is no valid license! The licence was either removed or expired.");
            }
        }
        /// <summary>
        /// Lets Grasshopper call ClippingBox and DrawViewportMeshes for this component.
        /// </summary>
        public override bool IsPreviewCapable => true;
        public override BoundingBox ClippingBox
        {
            get
            {
                // The cached bounding box and the boxes of the drawn meshes are added to the base
                // clipping box so that geometry drawn only in DrawViewportMeshes is not clipped by
                // the viewport.
                BoundingBox box = controllerBoundingBox;
                // Workbench meshes are skipped here because their boxes are already in
                // controllerBoundingBox; logo meshes are added even though they are drawn only
                // with robot meshes.
                foreach (List<GH_Mesh> list in new[] { robmeshTrList, batlogoMeshTrList, toolMeshTrList, positionerMeshTrList })
                {
                    if (list == null) continue;
                    foreach (GH_Mesh m in list) box.Union(m.Value.GetBoundingBox(true));
                }
                return Rhino.Geometry.BoundingBox.Union(base.ClippingBox, box);
            }
        }
        /// <summary>
        /// Draws only from the cached lists and never contacts the controller, so the preview shows
        /// the pose from the last solve.
        /// </summary>
        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            // Hidden or locked components draw nothing.
            if (this.Hidden) return;
            if (this.Locked) return;
            if (robmeshTrList != null)
            {
                foreach (GH_Mesh m in robmeshTrList)
                {
                    args.Display.DrawMeshShaded(m.Value, robotMaterial);
                }
                // Logo meshes are drawn only when robot meshes exist.
                if (batlogoMeshTrList != null)
                {
                    foreach (GH_Mesh m in batlogoMeshTrList)
                    {
                        args.Display.DrawMeshShaded(m.Value, batlogoMaterial);
                    }
                }
            }
            if (toolMeshTrList != null)
            {
                foreach (GH_Mesh m in toolMeshTrList)
                {
                    args.Display.DrawMeshShaded(m.Value, toolMaterial);
                }
            }
            // Positioner and workbench meshes share workBenchMat, which is taken from
            // PositionerSetup.PositionerMat.
            if (positionerMeshTrList != null)
            {
                foreach (GH_Mesh m in positionerMeshTrList)
                {
                    args.Display.DrawMeshShaded(m.Value, workBenchMat);
                }
            }
            if (workbenchMeshTrList != null)
            {
                foreach (GH_Mesh m in workbenchMeshTrList)
                {
                    args.Display.DrawMeshShaded(m.Value, workBenchMat);
                }
            }
        }
        /// <summary>
        /// Adds nothing to base serialization, so this override writes none of the fields above.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }
        /// <summary>
        /// Mirrors Write: only base data is read back.
        /// </summary>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return base.Read(reader);
        }
        //Building Internal Inputs/Outputs
        bool IGH_VariableParameterComponent.CanInsertParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        bool IGH_VariableParameterComponent.CanRemoveParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        /// <summary>
        /// Not reached for insertion while CanInsertParameter returns false.
        /// </summary>
        IGH_Param IGH_VariableParameterComponent.CreateParameter(GH_ParameterSide side, int index)
        {
            return null;
        }

        bool IGH_VariableParameterComponent.DestroyParameter(GH_ParameterSide side, int index)
        {
            return false;
        }

        /// <summary>
        /// Nothing to resynchronize after changes; names and descriptions come from the fixed
        /// instances in paramsInputs and paramsOutputs.
        /// </summary>
        void IGH_VariableParameterComponent.VariableParameterMaintenance() { }
    }
}
