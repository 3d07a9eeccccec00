using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.GlobalComponentHelper;
using SYRONIX.GH.Params;
using SYRONIX.Utils;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.ABB_DataTypes
{
    /// <summary>
    /// Grasshopper component that builds a WeaveData from a name, a shape, a type and three
    /// numbers. It uses the same license gating and name registration as the seam component.
    /// </summary>
    public class Define_WeaveData : GH_Component, IGERTYCompManager
    {
        #region fields and constructor

        SYRONIXLicense _SYRONIXLicense;
        GH_String lic;
        SYRONIXLicenseData_Json licDeserialized;
        GH_Boolean authAdvanced;
        GH_Boolean authSTD;
        SYRONIXCompManager compManager;
        
        //managed componentwise by IGERTYCompManager
        private List<string> registeredCompVar = new List<string>();
        private List<string> varToRegister = new List<string>();
        private bool _isUnique = true;

        /// <summary>
        /// Each implementation of GH_Component must provide a public constructor without any arguments.
        /// Category represents the Tab in which the component will appear, Subcategory the panel. If you use non-existing tab or panel names, new tabs/panels will automatically be created.
        /// </summary>
        public Define_WeaveData()
          : base("Weave Data"//Name
                ,"Weave"//Nickname
                ,"Define Weave Data"//Relevant Description
                ,"SYRONIX"//TabName
                ,"02 Weaves")//PanelName
        {
            _SYRONIXLicense = new SYRONIXLicense();
            lic = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licDeserialized = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(lic.Value);
            _SYRONIXLicense.licenseAvailability(licDeserialized);

            authAdvanced = new GH_Boolean(false);
            authSTD = new GH_Boolean(false);

            // authAdvanced is set only when some package entry equals 2. An empty Package array
            // leaves it false.
            for (int i = 0; i < licDeserialized.Package.Length; i++)
            {
                if (licDeserialized.Package[i] == 2)
                {
                    authAdvanced = new GH_Boolean(true);
                    break;
                }
                authAdvanced = new GH_Boolean(false);
            }
            // Authority 0 or 1 alone enables solving and keeps the component visible.
            if (licDeserialized.Authority == 0 || licDeserialized.Authority == 1)
            {
                authSTD = new GH_Boolean(true);
            }
            else authSTD = new GH_Boolean(false);
        }
        #endregion fields and constructor

        #region misc
        /// <summary>
        /// Let component be only exposed in trial/standard licensing or when Advanced is purchased
        /// </summary>
        public override GH_Exposure Exposure
        {
            get
            {
                if (licDeserialized.Authority == 0 || licDeserialized.Authority == 1)
                {
                    return GH_Exposure.tertiary;
                }
                else if (!authAdvanced.Value)
                {
                    return GH_Exposure.hidden;
                }
                return GH_Exposure.tertiary;
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// You can add image files to your project resources and access them like this:
        /// return Resources.BuiltinUI;
        /// </summary>
        protected override System.Drawing.Bitmap Icon => Properties.Resources.DefineWeaveData;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("6432fc04-0d66-4f48-ad8e-f3b53badaea0");

        /// <summary>
        /// Clearing the queued names on each data clear keeps ToRegister limited to the current
        /// solve.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            varToRegister.Clear();
        }
        #endregion misc

        #region IO
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("WeaveData Name", "WeaveName", "Specifies and gives context to the WeaveData being built", GH_ParamAccess.item, "Define Name");
            // The integer is cast directly to ArcWeaveShape in the solver, so the numbering in
            // this description must match that enum's values.
            pManager.AddIntegerParameter("WeaveData Shape", "WeaveData Shape", "0 = No weaving, 1 = Zigzag, 2 = V-shaped, 3 = Triangular, 4 = Circular", GH_ParamAccess.item);
            // The integer is cast directly to ArcWeaveType. Values outside the listed ones are
            // still cast, since no range check is made.
            pManager.AddIntegerParameter("WeaveData Type", "Weave Type", "0 = Geometric, 1 = Wrist, 2 = Rapid 1, 3 = Rapid 2", GH_ParamAccess.item);
            pManager.AddNumberParameter("Amplitude", "Amplitude", "Amplitude of specified weave once projected on the mirror plane. Given in [mm]", GH_ParamAccess.item);
            pManager.AddNumberParameter("Freuency", "Freuency", "Frequency of specified weave once projected on the mirror plane. Given in [mm]", GH_ParamAccess.item);
            pManager.AddNumberParameter("Whirl Angle", "ANGLE", "Amplitude of specified weave once projected on the mirror plane. Given in degrees [°]", GH_ParamAccess.item, 0.0);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddParameter(new Param_ABB_WeaveData(), "Weave Data", "Weave", "Weave Motion data which can be called by Weave instructions", GH_ParamAccess.item);
        }
        #endregion IO
        #region Solver
        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            #region license check
            if (_SYRONIXLicense.licAvailability is SYRONIXLicense.LicenseAvailability.Expired)
            {
                this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "SYRONIX license has expired. Please renew your license.");
                return;
            }
            #endregion license chck

            //exec
            if (authAdvanced.Value || authSTD.Value)
            {
                #region define objects to receive input data
                GH_String name = new GH_String("");
                GH_Integer shape = new GH_Integer(0);
                GH_Integer type = new GH_Integer(0);

                // NaN marks a value as unset. Every input is required below, so NaN never reaches
                // WeaveData.
                GH_Number amplitude = new GH_Number(double.NaN);
                GH_Number frequency = new GH_Number(double.NaN);
                GH_Number angle = new GH_Number(double.NaN);
                #endregion define objects to receive input data

                #region catch input data
                // Every input must be present; a single missing one ends the solve with no output
                // and no registered name. Angle defaults to 0.0, so it is never the cause.
                if (!DA.GetData(0, ref name)) return;
                if (!DA.GetData(1, ref shape)) return;
                if (!DA.GetData(2, ref type)) return;
                if (!DA.GetData(3, ref amplitude)) return;
                if (!DA.GetData(4, ref frequency)) return;
                if (!DA.GetData(5, ref angle)) return;
                #endregion catch input data

                #region compute
                // Shape and type are cast without validation, so for example shape 7 produces an
                // enum value that has no name.
                WeaveData ret = new WeaveData(name.Value, (ArcWeaveShape)shape.Value, (ArcWeaveType)type.Value, 
                    amplitude.Value, frequency.Value, angle.Value);
                #endregion compute

                #region parse output data
                DA.SetData(0, ret);

                // The name is queued after the output is set. The manager checks it for uniqueness
                // in the next step.
                varToRegister.Add(name.Value);
                #endregion parse output data

                #region SYRONIXDoc management
                GH_Document ghdoc = OnPingDocument();
                compManager = SYRONIXDocManager.GetSYRONIXCompManager(ghdoc);
                compManager.CheckVariableNames_and_StoreProgramData(this);
                if (ghdoc != null)
                {
                    // Removing the handler first keeps it attached once, however often this solves.
                    ghdoc.ObjectsDeleted -= DocumentObjectsDeleted;
                    ghdoc.ObjectsDeleted += DocumentObjectsDeleted;
                }
                #endregion SYRONIXDoc management
            }
            else if (!authAdvanced.Value)
            {
                if (!authAdvanced.Value && !authSTD.Value)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "SYRONIX is in trial mode only. Advanced functionality only available in SYRONIX - Software Licensed");
                    return;
                }
            }
        }
        #endregion Solver

        #region IGERTYCompManager
        public void DocumentObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            if (e.Objects.Contains(this))
            {
                compManager.DeleteManagedData(this);
            }
        }

        public bool IsUnique { get => _isUnique; set => _isUnique = value; }

        public List<string> Registered { get => registeredCompVar; set => registeredCompVar = value; }

        public List<string> ToRegister => varToRegister;
        #endregion IGERTYCompManager
    }
}
