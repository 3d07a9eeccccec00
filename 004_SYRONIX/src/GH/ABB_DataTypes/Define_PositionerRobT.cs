using System;
using System.Collections.Generic;
using System.Linq;
using SYRONIX.ABB_DataTypes;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.GlobalComponentHelper;
using SYRONIX.GH.Params;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using SYRONIX.GH.ToolPathHelper;
using Grasshopper.Kernel.Parameters;
using Rhino;
using Rhino.Geometry;

namespace SYRONIX.GH.ABB_DataTypes
{
    /// <summary>
    /// Represents a Grasshopper component that defines positions for
    /// a multi-axis positioner robot within the SYRONIX framework.
    /// This component takes input data like positioner configurations,
    /// goal planes, and related parameters to calculate and set target
    /// positions for the positioner and robot, providing a visual preview
    /// if necessary, and ensuring component variables are correctly managed.
    /// </summary>
    public class Define_PositionerRobT
        : GH_Component, 
          IGERTYCompManager, 
          IGH_VariableParameterComponent
    {
        /// <summary>
        /// Represents a structured collection of target planes organized in a hierarchical format,
        /// derived from positioner and goal plane data, used for defining multi-branch paths.
        /// </summary>
        /// <remarks>
        /// The <c>GH_Structure&lt;GH_Plane&gt;</c> is a specialized data structure (DataTree) designed to manage
        /// and organize target planes for the purpose of path planning, particularly in scenarios involving
        /// multi-axis systems or complex robotic kinematics. This structure includes multiple branches, where
        /// each branch represents a sequential path or sub-path of targets.
        /// </remarks>
        /// <type>
        /// <see cref="Grasshopper.Kernel.Data.GH_Structure{T}"/>, where T is <see cref="Grasshopper.Kernel.Types.GH_Plane"/>.
        /// </type>
        /// <value>
        /// Holds data organized into a tree-like structure, with hierarchical branches and paths
        /// representing segments of robot operations or targets defined by spatial transformations.
        /// </value>
        private GH_Structure<GH_Plane> _positioner_robtargets;
        
        /// <summary>
        /// Holds a collection of Grasshopper variable names registered within the component.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The <c>_registered</c> field maintains the list of Grasshopper variable names that have been registered
        /// for use within the component. It serves as the main source of truth for which variables are associated
        /// with the component, allowing for efficient tracking and interaction during the lifecycle of the component.
        /// </para>
        /// <para>
        /// This field is accessed and managed internally through its associated property
        /// <see cref="Registered"/>.
        /// </para>
        /// </remarks>
        private List<string> _registered;

        /// <summary>
        /// Represents a list of variable names that are pending registration within the component.
        /// </summary>
        /// <remarks>
        /// This field holds the names of variables that have been identified for registration within the associated Grasshopper document.
        /// The list is modified as part of the variable registration process and is used to manage the synchronization of variables
        /// across the document during runtime.
        /// </remarks>
        private List<string> _toRegister;
        
        /// <summary>
        /// Represents an instance of the SYRONIXCompManager class responsible for managing SYRONIX-specific
        /// functionalities within a Grasshopper component.
        /// </summary>
        /// <remarks>
        /// The _Syronix_manager field is used for checking user-defined variable names, storing the
        /// component's program data and removing the managed data when the component is deleted.
        /// </remarks>
        private SYRONIXCompManager _Syronix_manager;
        
        /// <summary>
        /// Field that stores a boolean value indicating whether the component instance has been marked as "unique."
        /// </summary>
        private bool _isUnique;
        
        /// <summary>
        /// Indicates whether the angle input is given in degrees and has to be converted to radians
        /// before solving.
        /// </summary>
        private bool _isLeading;
        
        /// <summary>
        /// Represents a list of user interface group containers used to organize UI elements
        /// within the component's attributes. This property serves as a storage for defining
        /// the hierarchical structure of UI elements, particularly in scenarios where custom
        /// behavior or dynamic interaction between UI elements is required.
        /// </summary>
        /// <remarks>
        /// This collection is utilized within the component's attributes to manage and control
        /// elements' visibility, spatial organization, and user interaction. Each group typically
        /// encapsulates user interface elements that can be dynamically updated or modified during
        /// component execution. This allows enhanced responsiveness and customization based on user input
        /// or specific component logic.
        /// </remarks>
        private List<Builtin_UI_Group> _attributeGroups;
        
        /// <summary>
        /// Stores an array of parameters mapped to specific output ports
        /// for dynamic option containers within the component.
        /// </summary>
        /// <remarks>
        /// This array is primarily used to track and manage the Grasshopper parameters
        /// associated with specific option containers in the positioner system.
        /// It enables dynamic toggling of outputs, adapting the component
        /// interface to match user-defined configurations for goal plane and quaternion outputs.
        /// </remarks>
        private IGH_Param[] _Options_Containers;

        public Define_PositionerRobT() : base("Define Positioner RobTarget", "PosRobT", "Robot targets on an IRBP positioner, with the positioner axis values of each target.", "SYRONIX_ABB", "Motion & Path Configuration")
        {
            _positioner_robtargets = new GH_Structure<GH_Plane>();
            _registered = new List<string>();
            _toRegister = new List<string>();
            _isUnique = true;
            // The outputs that the two switches add: the first and the last target of each branch.
            _Options_Containers = new IGH_Param[]
            {
                new Param_ABB_RobTarget { Name = "First RobT", NickName = "First", Description = "First target of each branch", Access = GH_ParamAccess.tree },
                new Param_ABB_RobTarget { Name = "Last RobT", NickName = "Last", Description = "Last target of each branch", Access = GH_ParamAccess.tree },
            };
        }

        /// <summary>
        /// Defines the exposure level of a Grasshopper component, which determines where
        /// the component will appear within the Grasshopper user interface. 
        /// The exposure level can group components into categories such as
        /// "Primary," "Secondary," or "Tertiary" in the component panel.
        /// </summary>
        /// <remarks>
        /// This property overrides the default exposure setting defined in
        /// the base Grasshopper component. It typically controls the visibility
        /// and placement of the component in the toolbar or ribbon panel.
        /// </remarks>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        
        /// <summary>
        /// Provides the icon representation for the Grasshopper component.
        /// </summary>
        /// <remarks>
        /// This property overrides the Grasshopper component's default icon,
        /// allowing the specification of a custom icon that visually represents
        /// the Define_PositionerRobT component within the Grasshopper environment.
        /// </remarks>
        /// <value>
        /// A <see cref="System.Drawing.Bitmap"/> that represents the custom icon
        /// assigned to the component for visual identification in the Grasshopper canvas or component panels.
        /// </value>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.Define_PositionerRobT;
        
        /// <summary>
        /// Gets the unique identifier (GUID) for the Grasshopper component.
        /// This GUID is used to uniquely identify the Define_PositionerRobT component
        /// within the Grasshopper environment.
        /// </summary>
        public override Guid ComponentGuid => new Guid("11c07ad3-9ce2-4429-a376-084d91d68674");
        
        /// <summary>
        /// Clears the data from the Grasshopper component, including pending variable names and positioner robot targets.
        /// </summary>
        /// <remarks>
        /// This method overrides the ClearData functionality of the base GH_Component class.
        /// It calls the base implementation, removes all entries from the _toRegister list,
        /// and clears the internal Positioner RobTargets structure.
        /// </remarks>
        public override void ClearData()
        {
            base.ClearData();
            // Pending names are cleared together with the outputs, so the manager sees only the
            // names from the latest solve.
            _toRegister.Clear();
            // Emptying the stored planes stops the preview from drawing targets from an earlier
            // solution.
            _positioner_robtargets.Clear();
        }
        
        /// <summary>
        /// Creates and assigns custom attributes for the component, including UI elements and grouping configuration.
        /// This method constructs a user interface for the component, with grouped elements dynamically organized
        /// within the defined structure. Additionally, it initializes the attributes for the component with the custom UI.
        /// </summary>
        public override void CreateAttributes()
        {
            // Both switches start off. With that setting, the RobT output is the only output,
            // which matches RegisterOutputParams.
            _attributeGroups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group("Define Input Type:", new List<UI_Element>
                {
                    new Builtin_Switch_UI(new List<string> { "Goal Plane", @"q_Quaternion" }, new List<bool> { false, false }, "", UpdateParams)
                }, true)
            };
            // The custom attributes hold the group list, and SolveInstance reads the switch state
            // back from its first element.
            m_attributes = new Builtin_UI_Attributes(this, _attributeGroups);
        }
        
        /// <summary>
        /// Updates parameters of the component based on the state of the graphical user interface (UI).
        /// Handles registration and unregistration logic for output parameters based on the switch state.
        /// </summary>
        /// <param name="sender">The source of the event, typically the UI component that triggered the event.</param>
        /// <param name="e">Event data containing information about the triggered event.</param>
        public void UpdateParams(object sender, EventArgs e)
        {
            // Retrieve the switch that raised the event
            Builtin_Switch_UI _b = sender as Builtin_Switch_UI;
            
            // Logic for handling the first switch (Goal Plane or GoalPlanePreview)
            if (_b.Values[0]) // If the switch is enabled
            {
                // Check if the target parameter (_Options_Containers[0]) is not already registered
                if (!Params.Output.Any(a => a.Name == _Options_Containers[0].Name))
                {
                    // Register the target parameter at the start of output parameters
                    Params.RegisterOutputParam(_Options_Containers[0], 0);
                }
            }
            else // If the switch is disabled
            {
                // Check if the target parameter is currently registered
                if (Params.Output.Any(a => a.Name == _Options_Containers[0].Name))
                {
                    // Unregister the target parameter
                    Params.UnregisterOutputParameter(Params.Output.First(a => a.Name == _Options_Containers[0].Name), true);
                }
            }
            
            // Logic for handling the second switch (Goal Plane Quarternion or GoalPlanePreview_Quaternion)
            if (_b.Values[1]) // If the switch is enabled
            {
                // Check if the target parameter (_Options_Containers[1]) is not already registered
                if (!Params.Output.Any(a => a.Name == _Options_Containers[1].Name))
                {
                    // Register the target parameter at the end of output parameters
                    Params.RegisterOutputParam(_Options_Containers[1], Params.Output.Count);
                }
            }
            else // If the switch is disabled
            {
                // Check if the target parameter is currently registered
                if (Params.Output.Any(a => a.Name == _Options_Containers[1].Name))
                {
                    // Unregister the target parameter
                    Params.UnregisterOutputParameter(Params.Output.First(a => a.Name == _Options_Containers[1].Name), true);
                }
            }
            
            // Trigger a solution refresh to reflect parameter changes
            Params.OnParametersChanged();
            ExpireSolution(true);
        }
        
        /// <summary>
        /// Registers input parameters for the component to initialize and manage the required inputs.
        /// </summary>
        /// <param name="pManager">
        /// The input parameter manager (<see cref="GH_InputParamManager"/>) used to add and configure the component's inputs.
        /// </param>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_Positioner(), @"Positioner", @"Positioner", @"Positioner Axis Config", GH_ParamAccess.item);
            pManager.AddTextParameter(@"VariableName", @"VName", @"Variable Name for RobotTargets", GH_ParamAccess.item);
            pManager.AddPlaneParameter(@"Positioner Goal Plane", @"PGPl", @"Position of the positioner movable or fixed TCP", GH_ParamAccess.tree);
            pManager.AddPlaneParameter(@"FCPL", @"FCPL", @"Positioner fixed CPL to move TCP around to work object.", GH_ParamAccess.item, Plane.WorldXY);
            pManager.AddAngleParameter(@"Add Angle", @"AA", @"Angle to add on the rotator axis", GH_ParamAccess.item, 0.0);
            pManager.AddParameter(new Param_ABB_WobjData(), @"WobjData", @"WObj", @"Work object data", GH_ParamAccess.item);
            
            // Input 4 is the angle. It is marked as an angle in degrees so that the user can type
            // degrees; the conversion to radians happens in SolveInstance.
            var a = pManager[4] as Param_Number;
            a!.AngleParameter = true;
            a.UseDegrees = true;
        }
        
        /// <summary>
        /// Registers the output parameters for this component within a Grasshopper document.
        /// This method defines the names, descriptions, and types of outputs for the component.
        /// </summary>
        /// <param name="pManager">The <see cref="Grasshopper.Kernel.GH_OutputParamManager"/> instance used to manage and register the component's output parameters.</param>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // This is the only fixed output, and it sits at index 0 until the first switch inserts
            // an output in front of it.
            pManager.AddParameter
                (new Param_ABB_RobTarget(), @"RobT", @"RobT_Prefix", @"Output robot target goals", 
                    GH_ParamAccess.tree);
        }
        
        /// <summary>
        /// Prepares the parameters and settings required before solving an instance of the component.
        /// This method performs pre-processing steps by reading and handling input configurations such as angle parameters
        /// and calling the base class implementation to ensure proper initialization in the component workflow.
        /// </summary>
        protected override void BeforeSolveInstance()
        {
            base.BeforeSolveInstance();
            //Read input parameters from the component
            var _angle_param = Params.Input[4] as Param_Number;
            // The angle flag is set again here before the degree setting is read. The rest of the
            // component assumes that input 4 keeps this index.
            _angle_param!.AngleParameter = true;
            // The flag is read from the parameter on every solve, so a change of the degree
            // setting between solutions takes effect at once. When it is set, SolveInstance
            // converts the angle to radians.
            _isLeading = _angle_param.UseDegrees; //Angle Param tells the component to convert to radians or not.
        }
        
        /// <summary>
        /// Executes the core logic of the component during an instance solution process.
        /// This method processes input parameters, performs trajectory computations for the multi-axis
        /// positioner, handles robot target generation, updates variable names, and manages output
        /// data based on the selected configuration options.
        /// </summary>
        /// <param name="DA">Provides access to the input and output data during the solution process.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            //Define Input Variables
            Positioner _Positioner = null;
            string _Variable = "";
            GH_Structure<GH_Plane> _GoalPlanes;
            Plane _FCPL = Plane.WorldXY;
            // NaN is only a starting value. Every path after this either reads the input or sets
            // the value to 0.
            double _Add_Angle = double.NaN;
            WobjData _wobjd = null;
            
            //Exit if Positioner is not found
            if (!DA.GetData(0, ref _Positioner)) return;
            // A missing variable name falls back to "empty". Targets are still produced and the
            // name is still registered.
            if (!DA.GetData(1, ref _Variable)) _Variable = "empty";
            // A missing positioner or goal-plane tree ends the solve before any output is set or
            // any name is registered.
            if (!DA.GetDataTree(2, out _GoalPlanes)) return;
            // If this input gives no data, the plane keeps its world XY value.
            DA.GetData(3, ref _FCPL);
            // With no angle given, the rotation is zero and the frame stays world XY.
            if (!DA.GetData(4, ref _Add_Angle)) _Add_Angle = 0.0;
            // With no work object given, a default WobjData is handed to the solver.
            if (!DA.GetData(5, ref _wobjd)) _wobjd = new WobjData();
            //Convert True Angle to Radians if Angle parameter setting is true
            if (_isLeading) _Add_Angle = RhinoMath.ToRadians(_Add_Angle);
            //Read the output switch state
            var _has_option = _attributeGroups[0].UIElements[0] as Builtin_Switch_UI;
            //Set Positioner Solver properties
            var _Positioner_Solver = _Positioner.Positioner_solver;
            // The solver is taken from the positioner and configured in place. This means the work
            // object and fixed plane from this solve stay set on the positioner's solver.
            _Positioner_Solver.Pos_WObjData = _wobjd;
            // The solver uses the positioner's own fixed plane here. The FCPL input is passed
            // separately to the target call below.
            _Positioner_Solver.Pos_FCPL = _Positioner.PositionerFCPl.Value;
            //Get Robot Targets from Solver.
            //Create Trees for each type if needed.
            var _RobT_single = new DataTree<RobTarget>();
            var _QuaT_single = new DataTree<RobTarget>();
            var _PosT_Single = new DataTree<RobTarget>();
            // The rotation frame starts as world XY and is turned about its own Z axis by the
            // extra angle, which by now is in radians. For example, an input of 90 degrees becomes
            // about 1.5708 radians, so the frame's X axis ends up along world Y. With no angle
            // given the frame stays world XY.
            var _RotF = Plane.WorldXY; _RotF.Rotate(_Add_Angle, _RotF.ZAxis);//Rotate the base for the robot's target group.
            // The three trees are filled through ref arguments. The returned planes are kept for
            // the viewport preview.
            _positioner_robtargets = _Positioner_Solver
                .Get_Robtargets_on_Multi_Axis_Positioner_Dynamic(_Variable, _GoalPlanes, _FCPL, _RotF, ref _QuaT_single, 
                    ref _RobT_single, ref _PosT_Single);
            //Set output to the right number of trees.
            if (_has_option!.Values[0])
            { //If we need GoalPlanePreview & GoalPlanePreview_quaternion
                DA.SetDataTree(0, _QuaT_single);
                if (_has_option.Values[1])
                { //If we need GoalPlanePreview
                    DA.SetDataTree(1, _RobT_single);
                    DA.SetDataTree(2, _PosT_Single);
                }
                else
                {
                    // With only the first switch on there are two outputs. The positioner targets
                    // therefore join the robot targets on output 1.
                    _RobT_single.MergeTree(_PosT_Single);
                    DA.SetDataTree(1, _RobT_single);
                }
            }
            else
            { // If we only need GoalPlanePreview.
                // With the first switch off, the quaternion targets have no output of their own,
                // so they are folded into the tree that goes to output 0.
                _QuaT_single.MergeTree(_RobT_single);
                if (_has_option.Values[1])
                { //If we need GoalPlanePreview
                    DA.SetDataTree(0, _QuaT_single);
                    DA.SetDataTree(1, _PosT_Single);
                }
                else
                {
                    // With both switches off, output 0 is the only output, so all three trees end
                    // up merged into it.
                    _QuaT_single.MergeTree(_PosT_Single);
                    DA.SetDataTree(0, _QuaT_single);
                }
            }
            
            //Register the variable name with the syronix manager.
            _toRegister.Add(_Variable);
            // Each solve adds the variable name to the pending list before the manager checks
            // names across the document. ClearData empties that list again before the next run.
            var _doc = OnPingDocument();
            _Syronix_manager = SYRONIXDocManager.GetSYRONIXCompManager(_doc);
            _Syronix_manager.CheckVariableNames_and_StoreProgramData(this);
            // This handler lets the manager's data for this component be removed when the
            // component is deleted from the document.
            if (_doc != null)
            {
                _doc.ObjectsDeleted -= DocumentObjectsDeleted;
                _doc.ObjectsDeleted += DocumentObjectsDeleted;
            }
        }
        
        /// <summary>
        /// Draws wires in the viewport representing the positioner robot's targets based on
        /// specific conditions and settings. The method determines whether the preview
        /// rendering should occur and uses the appropriate arguments to show visual feedback.
        /// </summary>
        /// <param name="args">
        /// The arguments for the viewport wire drawing, including the current preview context.
        /// </param>
        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            if (Hidden) return;
            if (Locked) return;
            // An empty plane tree means there is nothing to draw, so the preview call is skipped.
            if (_positioner_robtargets.DataCount == 0) return;
            // A scale of 1.00 is used, and selection state is passed so that the preview can mark
            // the component when it is selected.
            SYRONIXCustomPreview.SetTargetPlanesPreview(_positioner_robtargets, args, 1.00, Attributes.Selected);
        }
        
        /// <summary>
        /// Gets or sets a value indicating whether the variable in the SYRONIX-related class is unique.
        /// </summary>
        /// <remarks>
        /// This property is part of the SYRONIX interface and defines whether the variable is unique,
        /// which could be used as a specific condition within logic or processing pipelines.
        /// </remarks>
        public bool IsUnique
        {
            get => _isUnique;
            set => _isUnique = value;
        }
        
        /// <summary>
        /// Represents a collection of registered variable names within the <see cref="SYRONIXCompManager"/>.
        /// 
        /// <para>
        /// These registered names are utilized in processes such as de-registering variables or validating their uniqueness within a Grasshopper session.
        /// </para>
        /// </summary>
        public List<string> Registered
        {
            get => _registered;
            set => _registered = value;
        }
        
        /// <summary>
        /// Gets the collection of user-defined variable names intended for Grasshopper registration.
        /// 
        /// <para>
        /// This property holds the list of variable names pending registration in the Syronix Manager.
        /// </para>
        /// </summary>
        public List<string> ToRegister => _toRegister;

        /// <summary>
        /// Handles the event triggered when objects are deleted from the Grasshopper document.
        /// </summary>
        /// <param name="sender">
        /// The Grasshopper document that raised the event.
        /// </param>
        /// <param name="e">
        /// The event arguments containing information about the objects that were deleted.
        /// </param>
        /// <remarks>
        /// This method is responsible for managing and cleaning up references related to variable names
        /// when objects are deleted. It checks if the deleted objects include the current component and performs
        /// the necessary actions to ensure data consistency.
        /// </remarks>
        public void DocumentObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            // The event reports every deleted object. Cleanup runs only when this component is one
            // of them.
            if (e.Objects.Contains(this))
            {
                _Syronix_manager.DeleteManagedData(this);
            }
        }
        
        /// <summary>
        /// Writes the internal state or data of the component to a provided data writer.
        /// </summary>
        /// <param name="writer">The <see cref="GH_IO.Serialization.GH_IWriter"/> used to serialize the component's data.</param>
        /// <returns>True if the serialization is successful; otherwise, false.</returns>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }
        
        /// <summary>
        /// Reads data from a serialized source and restores the component's state.
        /// </summary>
        /// <param name="reader">The serialized data reader used for reconstructing the component's state.</param>
        /// <returns>True if the component data was successfully read and restored, otherwise false.</returns>
        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return base.Read(reader);
        }

        /// <summary>
        /// Inputs and outputs cannot be added or removed by hand. Only the switches change the
        /// outputs.
        /// </summary>
        bool IGH_VariableParameterComponent.CanInsertParameter(GH_ParameterSide side, int index) { return false; }

        bool IGH_VariableParameterComponent.CanRemoveParameter(GH_ParameterSide side, int index) { return false; }

        IGH_Param IGH_VariableParameterComponent.CreateParameter(GH_ParameterSide side, int index) { return null; }

        bool IGH_VariableParameterComponent.DestroyParameter(GH_ParameterSide side, int index) { return false; }

        void IGH_VariableParameterComponent.VariableParameterMaintenance()
        {
        }
    }
}
