/*
 * Grasshopper component that checks a stored license, solves a robot program and, when allowed,
 * emits generated code. The constructor reads and decodes the license file once and records its
 * availability. The Icon and SolveInstance both consult that state, so an expired license blocks
 * every solve and switches the icon. Each solve gathers the robot, data types, instructions and
 * optional procedures, then runs the spherical-wrist solver and analyses the result. Code is built
 * only when the analysis report is empty or the force-export switch is on. The two switches are
 * read by position from uiGroups, which CreateAttributes must fill first.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Goos;
using SYRONIX.GH.Params;
using SYRONIX.Utils;
using Grasshopper.Kernel;
using GH_IO.Serialization;
using GH_IO.Types;
using Grasshopper.Kernel.Types;
using Eto.Forms;
using Rhino.Geometry;
using Button = Eto.Forms.Button;


// ReSharper disable HeuristicUnreachableCode
// ReSharper disable PossibleNullReferenceException
// ReSharper disable RedundantNameQualifier

namespace SYRONIX.GH.Core
{
    public class SYRONIXCore : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// licenseAvailability is called on this object only in the constructor, and Icon and
        /// SolveInstance read the licAvailability it leaves behind.
        /// </summary>
        SYRONIXLicense license;
        GH_String jsonString;
        SYRONIXLicenseData_Json _licenseData;

        private List<Builtin_UI_Group> uiGroups;

        public SYRONIXCore() : base(Module.ei<string>(620935352), Module.el<string>(-1610005914), Module.ek<string>(1117146577), Module.eh<string>(-897279008), Module.ej<string>(-817234246))
        {
            license = new SYRONIXLicense();
            // The license file location comes from the directory helper. Its contents pass through
            // licenseRead and then SYRONIXDecrypt before being held as a JSON string.
            jsonString = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            // Deserialization happens at construction, so malformed JSON makes JsonSerializer
            // throw while the component is being created rather than during a solve.
            _licenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(jsonString.Value);
            license.licenseAvailability(_licenseData);
            
        }
        public override void CreateAttributes()
        {
            // Switch 0 sets the integer flag given to the solver, and switch 1 allows code export
            // despite analysis findings. SolveInstance reads both by these positions.
            uiGroups = new List<Builtin_UI_Group>
            {
                new Builtin_UI_Group(Module.ei<string>(-93282909),  new List<UI_Element>
                {
                    new Builtin_Switch_UI(new List<string> {Module.ek<string>(-1893618125)}, new List<bool> {false}, "", null), new Builtin_Switch_UI (new List<string> {Module.el<string>(-394574647)}, new List<bool> {false}, "", null),
                }, true),
            };
            m_attributes = new Builtin_UI_Attributes(this, uiGroups);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                if (license.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
                    return Properties.Resources.SYRONIXIgto_InverseSolversUI_Expired;
                return Properties.Resources.SYRONIXIgto_InverseSolversUI;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid(Module.ej<string>(1378858030)); }
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_Robot(), Module.eh<string>(-1064551383), Module.eh<string>(-1064551383), Module.ej<string>(570713926), GH_ParamAccess.item);
            pManager.AddParameter(new Param_ABB_DataType(), Module.ei<string>(242245855), Module.ej<string>(-1269165040), Module.ej<string>(2024723412), GH_ParamAccess.list);
            pManager.AddParameter(new Param_ABB_Instruction(), Module.ei<string>(488565771), Module.ek<string>(-485371514), Module.eh<string>(507011578), GH_ParamAccess.list);
            pManager.AddParameter(new Param_ABB_Procedure(), Module.ei<string>(-363348728), Module.ei<string>(-363348728), Module.eh<string>(-432666298), GH_ParamAccess.list);

            // Flattening means a data tree of any shape arrives as one list in branch order. The
            // wires into input 1 are also hidden on the canvas.
            pManager[1].DataMapping = GH_DataMapping.Flatten;
            pManager[1].WireDisplay = GH_ParamWireDisplay.hidden;
            pManager[2].DataMapping = GH_DataMapping.Flatten;
            // Procedures may be left unconnected. SolveInstance ignores the GetDataList result for
            // this input and carries on with an empty list.
            pManager[3].Optional = true;

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_Solver(), Module.ei<string>(39086672), Module.ei<string>(39086672), Module.ek<string>(372098457), GH_ParamAccess.item);
            pManager.AddParameter(new Param_SYRONIX_Analysis(), Module.ej<string>(-2141245781), Module.el<string>(-1910107276), Module.eh<string>(1682710440), GH_ParamAccess.item);
            pManager.AddParameter(new Param_SYRONIX_Code(), Module.eh<string>(-2073833339), Module.el<string>(1886029697), Module.ei<string>(-1223029159), GH_ParamAccess.item);

        }
        #region Run the component

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // An expired license ends the solve with an error message before any input is read, so
            // every output stays empty.
            if (license.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, Module.ej<string>(830209904));
                return;
            }
            // This is only an initial value; GetData assigns the connected robot through the ref
            // argument.
            Robot abbRobot = new ABBRobot();
            List<SYRONIX.ABB_Instructions.ABB_Instruction> abbTargets = new List<SYRONIX.ABB_Instructions.ABB_Instruction>();
            List<SYRONIX.ABB_DataTypes.ABB_DataType> dataTypes = new List<SYRONIX.ABB_DataTypes.ABB_DataType>();
            List<SYRONIX.ABB_Instructions.Procedure> addPrcodures = new List<SYRONIX.ABB_Instructions.Procedure>();

            Builtin_Switch_UI showIGA = uiGroups[0].UIElements[0] as Builtin_Switch_UI;
            // Convert.ToInt32 turns the switch state into 1 or 0, which is wrapped as a GH_Integer
            // for the solver constructor.
            GH_Integer showIGAInt = new GH_Integer(Convert.ToInt32(showIGA.Values[0]));

            Builtin_Switch_UI forceExportSwitch = uiGroups[0].UIElements[1] as Builtin_Switch_UI;
            GH_Boolean forceExport = new GH_Boolean(forceExportSwitch.Values[0]);

            // Robot, data types and instructions are required inputs. If any of them cannot be
            // read, the solve stops before anything is set.
            if (!DA.GetData(0, ref abbRobot))
                return;
            if (!DA.GetDataList(1, dataTypes))
                return;
            if (!DA.GetDataList(2, abbTargets))
                return;
            DA.GetDataList(3, addPrcodures);

            // Inverse_Forward_Solver runs before the Analysis is constructed, because the analysis
            // receives this solver object and TotalCheck fills SortedReport.
            Solver solver = new SphericalWristSolver(abbRobot, abbTargets, showIGAInt);
            solver.Inverse_Forward_Solver();
            Analysis analysis = new Analysis(abbRobot, solver, abbTargets);
            analysis.TotalCheck();

            // For example, a report with 2 entries and the force switch off gives false, so output
            // 2 stays empty while outputs 0 and 1 are still set. With 0 entries, code is generated
            // whatever the switch says.
            bool generateCode = analysis.SortedReport.Count == 0 ? true : forceExport.Value;
            if(generateCode)
            {
                Code RAPIDCode;
                // The four branches differ only in passing null instead of an empty list. Code
                // therefore receives null for data types or procedures whenever that list has no
                // items.
                if (dataTypes.Count > 0)
                {
                    if (addPrcodures.Count == 0)
                        RAPIDCode = new Code(abbTargets, dataTypes, null);
                    else
                    {
                        RAPIDCode = new Code(abbTargets, dataTypes, addPrcodures);
                    }

                }
                else
                {
                    if (addPrcodures.Count == 0)
                        RAPIDCode = new Code(abbTargets, null, null);
                    else
                    {
                        RAPIDCode = new Code(abbTargets, null, addPrcodures);
                    }
                }
                DA.SetData(2, new GH_SYRONIX_Code(RAPIDCode));
            }


            // Solver and analysis are output on every solve that gets past the required inputs,
            // whether or not code was generated.
            DA.SetData(0, new GH_SYRONIX_Solver(solver));
            DA.SetData(1, new GH_SYRONIX_Analysis(analysis));
                
            
            
        }
        #endregion
        #region Variable Parameters

        /// <summary>
        /// All the variable-parameter hooks refuse changes: nothing can be inserted, removed or
        /// created, so the four registered inputs and three outputs stay fixed.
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
        }
        /// <summary>
        /// Write and Read only defer to the base class and add no fields of their own to the saved
        /// document.
        /// </summary>
        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            return base.Read(reader);
        }

        #endregion

 

    }
}
