/*
 * Grasshopper component that turns a program number, a synergy number and a set of on-canvas
 * slider values into an ABB ArcData object and its Robotware declaration text. The constructor
 * reads and decrypts a license file, parses it as JSON and derives package and authority flags.
 * Those flags decide whether the component is shown in the toolbar and whether SolveInstance runs.
 * CreateAttributes builds the slider groups that SolveInstance later reads. A context menu
 * switches wire-feed units between mm and m, resetting the wire-feed sliders, and Write/Read
 * persist that choice with the document.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.Json;
using SYRONIX.ABB_DataTypes;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.Params;
using SYRONIX.Utils;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;

using GH_IO.Serialization;

using System.Windows.Forms;

namespace SYRONIX.GH.ABB_DataTypes
{
    public class Define_ArcData : GH_Component
    {

        private SYRONIXLicense license;
        private GH_String licenseString;

        private SYRONIXLicenseData_Json licenseData;


        private GH_Boolean hasPackage;

        private GH_Boolean hasAuthority;

        /// <summary>
        /// Set only in CreateAttributes, so SolveInstance, the menu handlers and UpdateSlider
        /// depend on the attributes having been created first.
        /// </summary>
        private List<Builtin_UI_Group> uiGroups;

        public bool Using_mmPSecUnits
        {
            get
            {
                return usingMmPerSecUnits;
            }
            set
            {
                usingMmPerSecUnits = value;
            }
        }

        public bool Using_mPMinUnits
        {
            get
            {
                return usingMPerMinUnits;
            }
            set
            {
                usingMPerMinUnits = value;
            }
        }

        private bool usingMmPerSecUnits = false;
        /// <summary>
        /// Exactly one of the two unit flags is meant to be true; the menu handlers always set them
        /// as a pair, and m is the starting mode.
        /// </summary>
        private bool usingMPerMinUnits = true;
    public Define_ArcData() : base("Define_ArcData", "DArc", "Define ArcData", "SYRONIX", "ABB_DataTypes") 
	{
		license = new SYRONIXLicense();
		licenseString = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
		licenseData = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licenseString.Value);
		license.licenseAvailability(licenseData);
		hasPackage = new GH_Boolean(false);
		hasAuthority = new GH_Boolean(false);
		// Package access is granted if any entry in the license's Package array equals 2; an empty
		// array leaves it false.
		for (int i = 0; i < licenseData.Package.Length; i++)
		{
			if (licenseData.Package[i] == 2)
			{
				hasPackage = new GH_Boolean(true);
				break;
			}
			hasPackage = new GH_Boolean(false);
		}
		// An Authority value of 0 or 1 grants access on its own, regardless of the package result.
		if (licenseData.Authority == 0 || licenseData.Authority == 1)
		{
			hasAuthority = new GH_Boolean(true);
			return;
		}
		hasAuthority = new GH_Boolean(false);
	}

	public override GH_Exposure Exposure
	{
		get
		{
			if (licenseData.Authority == 0 || licenseData.Authority == 1)
			{
				return GH_Exposure.tertiary;
			}
			// The component is hidden only when neither authority nor the package check grants
			// access.
			if (!hasPackage.Value)
			{
				return GH_Exposure.hidden;
			}
			return GH_Exposure.tertiary;
		}
	}

	protected override Bitmap Icon => Properties.Resources.DC_Path;

	public override Guid ComponentGuid => new Guid("14043655-161a-4929-a892-1e8758b5eb61");

	public override void CreateAttributes()
	{
		// The sliders are read in list order by SolveInstance: the four Cartesian sliders, then
		// the three Weaving sliders. Reordering or inserting elements changes which ArcData field
		// each value fills.
		uiGroups = new List<Builtin_UI_Group>
		{
			new Builtin_UI_Group("Cartesian", new List<UI_Element>
			{
				new Builtin_Slider_UI("Voltage", -20.0, 20.0, 0.0, 1, true),
				new Builtin_Slider_UI("Wirefeed", 1.0, 15.0, 3.0, 1, false),
				new Builtin_Slider_UI("Correction", -10.0, 10.0, 0.0, 1, true),
				new Builtin_Slider_UI("Current", 0.0, 10.0, 0.0, 1, true)
			}, true),
			new Builtin_UI_Group("Weaving", new List<UI_Element>
			{
				new Builtin_Slider_UI("Voltage", -20.0, 20.0, 0.0, 1, true),
				new Builtin_Slider_UI("Wirefeed", 0.0, 15.0, 0.0, 1, false),
				new Builtin_Slider_UI("Correction", -10.0, 10.0, 0.0, 1, true)
			}, false)
		};
		m_attributes = new Builtin_UI_Attributes(this, uiGroups);
	}

	protected override void RegisterInputParams(GH_InputParamManager pManager)
	{
		pManager.AddIntegerParameter("Program Num", "PrNum", "Program Number", GH_ParamAccess.item);
		pManager.AddIntegerParameter("Synergy Num", "SyNum", "Synergy Number", GH_ParamAccess.item, 0);
	}

	protected override void RegisterOutputParams(GH_OutputParamManager pManager)
	{
		pManager.AddParameter(new Param_ABB_ArcData(), "ABB_ArcData", "Data", "ABB Arc Data Structure", GH_ParamAccess.item);
		pManager.AddTextParameter("Robotware Code", "Code", "Robotware Code for ArcData", GH_ParamAccess.item);
	}

	protected override void SolveInstance(IGH_DataAccess DA)
	{
		if (license.licAvailability == SYRONIXLicense.LicenseAvailability.Expired)
		{
			// An expired license stops the solve here and no outputs are set.
			AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "58");
		}
		else
		{
			if (!hasPackage.Value && !hasAuthority.Value)
			{
				AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Commercial License is required to use this Component. Please contact us via support@vendor.example to get license file.");
				return;
			}
			GH_Integer gH_Integer = new GH_Integer(0);
			GH_Integer gH_Integer2 = new GH_Integer(0);
			// Both inputs must yield a value. The synergy input has a default of 0, so leaving it
			// unconnected is accepted.
			if (!DA.GetData(0, ref gH_Integer) || !DA.GetData(1, ref gH_Integer2))
			{
				return;
			}
			List<double> list = new List<double>
			{
				gH_Integer.Value,
				gH_Integer2.Value
			};
			// The groups are flattened and each element's CurrentValue is taken, so every element
			// placed in uiGroups must be a Builtin_Slider_UI.
			IEnumerable<double> sliderValues = uiGroups
				.Select(group => group.UIElements)
				.SelectMany(elements => elements)
				.Select(element => element as Builtin_Slider_UI)
				.Select(bslider => bslider.CurrentValue);
			// The result is 9 values: program number, synergy number, four Cartesian values, then
			// three Weaving values.
			double[] inputArray = list.Concat(sliderValues).ToArray();
			ArcData arcData = new ArcData(inputArray);
			if (Using_mPMinUnits)
			{
				// In m mode the slider holds m/min, and this converts it to mm/s rounded to one
				// decimal. For example, the default 3.0 gives 3.0 × 1000 / 60 = 50.0, which
				// matches the mm-mode slider default.
				arcData.WireFeed = Math.Round(arcData.WireFeed * 1000.0 / 60.0, 1);
				arcData.WireFeed2 = Math.Round(arcData.WireFeed2 * 1000.0 / 60.0, 1);
			}
			DA.SetData(0, arcData);
			DA.SetData(1, new GH_String(arcData.Write_ABBType_Declaration()));
		}
	}

	public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
	{
		base.AppendAdditionalMenuItems(menu);
		// The checked state of each item mirrors the current unit flag.
		Menu_AppendItem(menu, "mm", OnMmPerSecUnitsClicked, true, Using_mmPSecUnits);
		Menu_AppendItem(menu, "m", OnMPerMinUnitsClicked, true, Using_mPMinUnits);
	}

	private void OnMmPerSecUnitsClicked(object sender, EventArgs e)
	{
		RecordUndoEvent("mm");
		Using_mmPSecUnits = true;
		Using_mPMinUnits = false;
		// Index 1 in each group is the Wirefeed slider, per the lists built in CreateAttributes.
		Builtin_Slider_UI builtin_Slider_UI = uiGroups[0].UIElements[1] as Builtin_Slider_UI;
		Builtin_Slider_UI builtin_Slider_UI2 = uiGroups[1].UIElements[1] as Builtin_Slider_UI;
		UpdateSlider(builtin_Slider_UI, builtin_Slider_UI2);
		ExpireSolution(true);
	}

	private void OnMPerMinUnitsClicked(object sender, EventArgs e)
	{
		RecordUndoEvent("m");
		Using_mmPSecUnits = false;
		Using_mPMinUnits = true;
		Builtin_Slider_UI builtin_Slider_UI = uiGroups[0].UIElements[1] as Builtin_Slider_UI;
		Builtin_Slider_UI builtin_Slider_UI2 = uiGroups[1].UIElements[1] as Builtin_Slider_UI;
		UpdateSlider(builtin_Slider_UI, builtin_Slider_UI2);
		ExpireSolution(true);
	}

	/// <summary>
	/// Reconfigures both wire-feed sliders for the active unit mode and resets their values to that
	/// mode's defaults, so any previous setting is discarded on every switch.
	/// </summary>
	public void UpdateSlider(Builtin_Slider_UI bslider_wireFeed, Builtin_Slider_UI bslider_wireFeed2)
	{
		if (Using_mmPSecUnits)
		{
			// The mm range is 20–200 with a default of 50, with snapping on; the second slider may
			// go down to 0.
			bslider_wireFeed.Name = "mmPSec";
			bslider_wireFeed.ResetSliderFlag = true;
			bslider_wireFeed.MaxValue = 200.0;
			bslider_wireFeed.MinValue = 20.0;
			bslider_wireFeed.CurrentValue = 50.0;
			bslider_wireFeed.EnableSnap = true;
			bslider_wireFeed2.Name = "mmPSec";
			bslider_wireFeed2.ResetSliderFlag = true;
			bslider_wireFeed2.MaxValue = 200.0;
			bslider_wireFeed2.MinValue = 0.0;
			bslider_wireFeed2.CurrentValue = 0.0;
			bslider_wireFeed2.EnableSnap = true;
			ExpireSolution(true);
		}
		else
		{
			// The m range is 1–15 with a default of 3, with snapping off, matching the initial
			// Cartesian Wirefeed slider.
			bslider_wireFeed.Name = "mPMin";
			bslider_wireFeed.ResetSliderFlag = true;
			bslider_wireFeed.MaxValue = 15.0;
			bslider_wireFeed.MinValue = 1.0;
			bslider_wireFeed.CurrentValue = 3.0;
			bslider_wireFeed.EnableSnap = false;
			bslider_wireFeed2.Name = "Wirefeed2";
			bslider_wireFeed2.ResetSliderFlag = true;
			bslider_wireFeed2.MaxValue = 15.0;
			bslider_wireFeed2.MinValue = 0.0;
			bslider_wireFeed2.CurrentValue = 0.0;
			bslider_wireFeed2.EnableSnap = false;
		}
	}

	public override bool Write(GH_IWriter writer)
	{
		// Both flags are stored under "Mode1" and "Mode2", the keys Read expects.
		writer.SetBoolean("Mode1", Using_mmPSecUnits);
		writer.SetBoolean("Mode2", Using_mPMinUnits);
		return base.Write(writer);
	}

	public override bool Read(GH_IReader reader)
	{
		// Read restores the unit flags before the base class reads the rest of the component
		// state.
		Using_mmPSecUnits = reader.GetBoolean("Mode1");
		Using_mPMinUnits = reader.GetBoolean("Mode2");
		return base.Read(reader);
	}
}
}
