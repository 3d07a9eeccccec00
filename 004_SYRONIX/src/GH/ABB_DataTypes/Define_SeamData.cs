/*
 * Builds a SeamData value from a seam name, up to three ArcData inputs and the slider values of
 * the component's own UI, and outputs both the object and its ABB declaration text. The
 * constructor reads, decrypts and deserializes the license once, then derives two flags that drive
 * both Exposure and SolveInstance. CreateAttributes builds the slider groups that SolveInstance
 * later reads by position. Each successful solve adds the seam name to ToRegister and hands this
 * component to the document-wide comp manager. A document delete handler then releases the
 * manager's data for this component once it is removed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SYRONIX.ABB_DataTypes;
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
    public class Define_SeamData : GH_Component, IGERTYCompManager
    {
        #region fields and constructor

        /// <summary>
        /// Its licAvailability is set once by licenseAvailability in the constructor and checked at
        /// the start of every solve.
        /// </summary>
        SYRONIXLicense _SYRONIXLicense;
        GH_String lic;
        /// <summary>
        /// Package and Authority are read in the constructor, and Authority is read again on every
        /// Exposure query.
        /// </summary>
        SYRONIXLicenseData_Json licDeserialized;
        /// <summary>
        /// True only when some entry of Package equals 2.
        /// </summary>
        GH_Boolean authAdvanced;
        /// <summary>
        /// True only when Authority is 0 or 1.
        /// </summary>
        GH_Boolean authSTD;
        /// <summary>
        /// Reassigned on every successful solve. DocumentObjectsDeleted uses it, and that handler
        /// is attached only after this field has been set.
        /// </summary>
        SYRONIXCompManager compManager;
        
        //managed componentwise by IGERTYCompManager
        private List<string> registeredCompVar = new List<string>();
        /// <summary>
        /// Names queued during the current solve run. One is added per successful SolveInstance
        /// call, exposed through ToRegister, and emptied by ClearData.
        /// </summary>
        private List<string> varToRegister = new List<string>();
        /// <summary>
        /// Starts true and is only read or written through IsUnique.
        /// </summary>
        private bool _isUnique = true;
        /// <summary>
        /// Filled only by CreateAttributes. SolveInstance reads entries 0, 1 and 2 by index, so the
        /// group order here fixes which ArcData each slider set belongs to.
        /// </summary>
        private List<Builtin_UI_Group> uIElements2;

        /// <summary>
        /// Each implementation of GH_Component must provide a public constructor without any arguments.
        /// Category represents the Tab in which the component will appear, Subcategory the panel. If you use non-existing tab or panel names, new tabs/panels will automatically be created.
        /// </summary>
        public Define_SeamData()
          : base("Seam Data"//Name
                ,"Seam"//Nickname
                ,"Define SeamData in code and send to Mapping Bay"//Relevant Description
                ,"SYRONIX"//TabName
                ,"01 Weld")//PanelName
        {
            _SYRONIXLicense = new SYRONIXLicense();
            // The license text is read from the license directory, decrypted, and then wrapped so
            // its Value can be deserialized on the next line.
            lic = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
            licDeserialized = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(lic.Value);
            _SYRONIXLicense.licenseAvailability(licDeserialized);

            authAdvanced = new GH_Boolean(false);
            authSTD = new GH_Boolean(false);

            // Scans for package 2 and stops at the first match. For example, Package {1, 2} sets
            // false at i = 0 and true at i = 1, then breaks. An empty Package leaves the flag
            // false.
            for (int i = 0; i < licDeserialized.Package.Length; i++)
            {
                if (licDeserialized.Package[i] == 2)
                {
                    authAdvanced = new GH_Boolean(true);
                    break;
                }
                // Runs only for non-matching entries, so the flag can never turn from true back to
                // false.
                authAdvanced = new GH_Boolean(false);
            }
            // Authority 0 or 1 grants standard use regardless of which packages are present.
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
            // Authority 0 or 1 shows the component. Any other authority hides it unless package 2
            // is present. For example, Authority 2 with Package {1} gives hidden, while Package
            // {2} gives tertiary.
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
        protected override System.Drawing.Bitmap Icon => Properties.Resources.DefineSeamData;

        /// <summary>
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid => new Guid("b79f877c-0baf-4afe-901d-0cacb5a40d04");

        /// <summary>
        /// Clearing the queue here stops names from an earlier solution from piling up, since every
        /// solve appends one.
        /// </summary>
        public override void ClearData()
        {
            base.ClearData();
            varToRegister.Clear();
        }
        #endregion misc

        #region CreateAttributes
        public override void CreateAttributes()
        {
            // Three groups of sliders with the same arguments: the first and second groups hold
            // three sliders each, and the third holds five.
            uIElements2 = new List<Builtin_UI_Group>()
            {
                new Builtin_UI_Group("Robot - IRB 6700 200/2.80", new List<UI_Element>()
                {
                    new Builtin_Slider_UI("Axis 1 Start Position", 0, 10, 0, 1,true),
                    new Builtin_Slider_UI("Axis 1 End Position", 0, 10, 0, 1,true),
                    new Builtin_Slider_UI("Axis 1 Seek Amplitude", 0, 10, 0, 1,true),
                },true),
                new Builtin_UI_Group("External Axis - Robot Positioner", new List<UI_Element>()
                {
                    new Builtin_Slider_UI("Axis 2 Start Position", 0, 10, 0, 1,true),
                    new Builtin_Slider_UI("Axis 2 End Position", 0, 10, 0, 1,true),
                    new Builtin_Slider_UI("Axis 2 Seek Amplitude", 0, 10, 0, 1,true),
                },false),
                new Builtin_UI_Group("External Axis - Work Table", new List<UI_Element>()
                {
                    new Builtin_Slider_UI("Axis 3 Start Position", 0, 10, 0, 1,true),
                    new Builtin_Slider_UI("Axis 3 End Position", 0, 10, 0, 1,true),
                    new Builtin_Slider_UI("Axis 3 Seek Amplitude", 0, 10, 0, 1,true),
                    new Builtin_Slider_UI("Axis 4 Start Position", 0, 10, 0, 1,true),
                    new Builtin_Slider_UI("Axis 4 End Position", 0, 10, 0, 1,true),
                },false),
            };
            // The attributes receive the same list that SolveInstance reads slider values from.
            m_attributes = new Builtin_UI_Attributes(this, uIElements2);
        }
        #endregion CreateAttributes
        #region I/O
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // The default "Define Name" means this input yields a value unless it is connected to
            // something else.
            pManager.AddTextParameter("SeamData Name", "SeamName", "Specifies and gives context to the SeamData being built", GH_ParamAccess.item, "Define Name");
            pManager.AddParameter(new Param_ABB_ArcData(), "Weld ArcData", "Weld ArcData", "ArcData generated by SYRONIX or defined by a mix of ABB standard and user definitions", GH_ParamAccess.item);
            pManager.AddParameter(new Param_ABB_ArcData(), "Retr1 ArcData", "Retreat1 ArcData", "Deactivated ArcData which engages between the main weld and Retreat2", GH_ParamAccess.item);
            pManager.AddParameter(new Param_ABB_ArcData(), "Retr2 ArcData", "Retreat2 ArcData", "Deactivated ArcData which engages between Retreat1 and final rapid movement", GH_ParamAccess.item);
            // Inputs 1 to 3 may stay empty; SolveInstance then substitutes a default-constructed
            // ArcData for each.
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Output 0 carries the SeamData object, and output 1 carries the text from
            // Write_ABBType_Declaration.
            pManager.AddParameter(new Param_ABB_SeamData(), "SeamData", "Weld SeamData", "SeamData ready to be integrated with circular ArcMotions or triggered by LogicBlocks", GH_ParamAccess.item);
            pManager.AddTextParameter("SeamData(ABB Syntax)", "ABBSyntax_SeamData", "Prepared code ready to be logged into a .modx", GH_ParamAccess.item);
        }
        #endregion I/O
        #region solver
        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            #region license check
            // An expired license stops the solve before the authorization flags are consulted, so
            // no outputs are set and no name is registered.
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
                GH_String SeamDeclaration = new GH_String("");

                //Default arc specification for initial V/I
                ArcData aWeld = null;
                ArcData aRetreat1 = null;
                ArcData aRetreat2 = null;
                #endregion define objects to receive input data

                #region catch input data
                // Without a name the solve ends here, before any output, registration or document
                // handling.
                if (!DA.GetData(0, ref SeamDeclaration)) return;
                // Each missing ArcData falls back to a new ArcData(), so the SeamData constructor
                // always receives three non-null arc values.
                if (!DA.GetData(1, ref aWeld))
                    aWeld = new ArcData();
                if (!DA.GetData(2, ref aRetreat1))
                    aRetreat1 = new ArcData();
                if (!DA.GetData(3, ref aRetreat2))
                    aRetreat2 = new ArcData();
                #endregion catch input data

                #region ExternalAxis handling
                // Every element of group 0 must be a Builtin_Slider_UI, as CreateAttributes builds
                // it. The values keep the group order, for example start, end and seek amplitude
                // for Axis 1.
                List<double> uiEXP2 = uIElements2[0].UIElements.ConvertAll
                    (new Converter<UI_Element, Builtin_Slider_UI>((slider) =>
                    { return slider as Builtin_Slider_UI; })).Select(a => a.CurrentValue).ToList();
                // Group 1 supplies the Axis 2 slider values in the same way.
                List<double> uiEXP3 = uIElements2[1].UIElements.ConvertAll
                    (new Converter<UI_Element, Builtin_Slider_UI>((slider) =>
                    { return slider as Builtin_Slider_UI; })).Select(a => a.CurrentValue).ToList();
                // Group 2 yields five values rather than three, because it holds the Axis 3 and
                // Axis 4 sliders.
                List<double> uiEXP4 = uIElements2[2].UIElements.ConvertAll
                    (new Converter<UI_Element, Builtin_Slider_UI>((slider) =>
                    { return slider as Builtin_Slider_UI; })).Select(a => a.CurrentValue).ToList();
                #endregion ExternalAxis handling

                #region compute
                // The arguments pair each ArcData with one slider list: weld with group 0,
                // Retreat1 with group 1, and Retreat2 with group 2.
                SeamData ret = new SeamData(SeamDeclaration.Value, aWeld, uiEXP2, aRetreat1, uiEXP3, aRetreat2, uiEXP4);
                string ret_print = ret.Write_ABBType_Declaration();
                #endregion compute

                #region parse output data
                DA.SetData(0, ret);
                DA.SetData(1, ret_print);

                // Queued only after both outputs are set, so a solve that returned early registers
                // nothing.
                varToRegister.Add(SeamDeclaration.Value);
                #endregion parse output data


                #region SYRONIXDoc management
                // The manager is looked up for the owning document on each solve. It then receives
                // this component, whose IsUnique, Registered and ToRegister members it can use.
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
                // This branch is reached only when both flags are false, so this inner test always
                // passes here.
                if (!authAdvanced.Value && !authSTD.Value)
                {
                    this.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "SYRONIX is in trial mode only. Advanced functionality only available in SYRONIX - Software Licensed");
                    return;
                }
            }
        }
        #endregion solver

        #region IGERTYCompManager
        /// <summary>
        /// Fires for every deletion in the document but acts only when this component is among the
        /// deleted objects.
        /// </summary>
        public void DocumentObjectsDeleted(object sender, GH_DocObjectEventArgs e)
        {
            if (e.Objects.Contains(this))
            {
                compManager.DeleteManagedData(this);
            }
        }

        /// <summary>
        /// Stored here so the comp manager can set or read it for this component.
        /// </summary>
        public bool IsUnique { get => _isUnique; set => _isUnique = value; }

        /// <summary>
        /// Settable list that the comp manager can replace as a whole.
        /// </summary>
        public List<string> Registered { get => registeredCompVar; set => registeredCompVar = value; }

        /// <summary>
        /// Read-only view of the names queued during the current run.
        /// </summary>
        public List<string> ToRegister => varToRegister;
        #endregion IGERTYCompManager
    }
}
