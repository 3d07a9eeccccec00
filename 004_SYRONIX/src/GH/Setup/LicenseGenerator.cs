/*
 * Builds a license record from the canvas inputs and the UI selections, serializes it to JSON,
 * encrypts it and writes it to a per-holder file, then reads that file back to show its contents.
 * The constructor decrypts and parses the locally installed license and passes it to
 * SYRONIXLicense; SolveInstance proceeds only when that object reports Available and the local
 * Authority is 0. UI_Collection, built in CreateAttributes, supplies the package, belonging, type
 * and authority selections, read by their fixed positions 0 to 3 in the first group. The file it
 * writes uses the same encryption and JSON type that LicenseDB reads from a directory of .txt
 * files.
 */
using System;
using Grasshopper.Kernel;
using SYRONIX.Utils;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Encodings.Web;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.CustomUI;
using System.ComponentModel;
using Grasshopper.Kernel.Types;
using Grasshopper;

namespace SYRONIX.GH.Setup
{
  public class LicenseGenerator : GH_Component
  {
    SYRONIXLicense license;
    GH_String LicInString;
    SYRONIXLicenseData_Json LicInformation;
    #region UI Elements
    /// <summary>
    /// One checklist entry per LicensePackageType member, by name, in the order Enum.GetValues
    /// returns.
    /// </summary>
    List<string> lPkgType = System.Enum.GetValues(typeof(SYRONIX.Enum.LicensePackageType)).Cast<SYRONIX.Enum.LicensePackageType>().ToList().ConvertAll(pkg => pkg.ToString());
    List<string> lBelong = new List<string>() { "Personal" };
    List<List<string>> lBelong_ID = new List<List<string>>() { new List<string>() { "Belonging", "Ugm" } };
    List<string> lType = new List<string>() { "Basic" };
    List<List<string>> lType_ID = new List<List<string>>() { new List<string>() { "Type", "Ugm", "L-1" } };
    List<string> lAuth = new List<string>() { "Developer" };
    List<List<string>> lAuth_ID = new List<List<string>>() { new List<string>() { "Authority", "General", "T-0" } };

    List<Builtin_UI_Group> UI_Collection;


    #endregion

    /// <summary>
    /// Initializes a new instance of the LicenseGenerator class.
    /// </summary>
    public LicenseGenerator()
      : base("License Generator", "LicMake",
          "Here you can find SYRONIX's license",
          "SYRONIX",
          "Setup")
    {
      license = new SYRONIXLicense();
      LicInString = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
      LicInformation = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(LicInString.Value);
      // SolveInstance later reads license.licAvailability from this same instance.
      license.licenseAvailability(LicInformation);
    }

    public override void CreateAttributes()
    {
      UI_Collection = new List<Builtin_UI_Group>()
      {
        new Builtin_UI_Group("General",
        new List<UI_Element>()
        {
          new Builtin_CheckList_UI(this, "Package", new List<int>(){ 0 }, lPkgType, "Ugm", true),
          new Builtin_Dropdown_UI(this, lBelong, new List<int>(){ 0 }, lBelong_ID, lBelong[0], true),
          new Builtin_Dropdown_UI(this, lType, new List<int>(){ 0 }, lType_ID, lType[0], true),
          new Builtin_Dropdown_UI(this, lAuth, new List<int>(){ 0 }, lAuth_ID, lAuth[0], true)
        },
        true)
      };

      m_attributes = new Builtin_UI_Attributes(this, UI_Collection);
    }


    public override GH_Exposure Exposure
    {
      get { if(LicInformation.Authority == 0) return GH_Exposure.secondary; else return GH_Exposure.hidden; }
    }
    protected override Bitmap Icon
    {
      get { return Properties.Resources.generator_icon; }
    }
    public override Guid ComponentGuid => new Guid("{4CA2380F-57D6-4194-88CA-876C5792DB46}");

    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Dir", "Dir", "Directory", GH_ParamAccess.item);
      pManager.AddTimeParameter("Val", "Val", "Valid date.", GH_ParamAccess.item);
      pManager.AddTimeParameter("Exp", "Exp", "Expiration date.", GH_ParamAccess.item);
      pManager.AddTextParameter("* Name", "Name", "Holder's name.", GH_ParamAccess.item);
      pManager.AddTextParameter("Company", "Company", "Holder's company.", GH_ParamAccess.item);
      pManager.AddTextParameter("E-Mail", "E-Mail", "Holder's e-mail.", GH_ParamAccess.item);
      pManager.AddTextParameter("* UUIDTP", "UUIDTP", "* UUIDTP", GH_ParamAccess.item);
      pManager.AddBooleanParameter("Create", "Create", "Switch to allow license output right away.", GH_ParamAccess.item);
    }
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddTextParameter("License", "Lic", "Lic", GH_ParamAccess.list);
      pManager.AddTextParameter("Controller UID", "UID", "UID information of license holder's controller.", GH_ParamAccess.item);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (license.licAvailability == SYRONIXLicense.LicenseAvailability.Available)
      {

        if(LicInformation.Authority == 0)
        {
          Builtin_CheckList_UI chkList_Checker = UI_Collection[0].UIElements[0] as Builtin_CheckList_UI;
          // Package stores the keys of the checklist's selection dictionary, in the dictionary's
          // key order.
          int[] Package = chkList_Checker.SelectionsDic.Keys.ToArray();

          Builtin_Dropdown_UI belongDropDown_Checker = UI_Collection[0].UIElements[1] as Builtin_Dropdown_UI;
          GH_Integer BelongID = new GH_Integer(belongDropDown_Checker.SelectionsID[0]);

          Builtin_Dropdown_UI typeDropDown_Checker = UI_Collection[0].UIElements[2] as Builtin_Dropdown_UI;
          GH_Integer TypeID = new GH_Integer(typeDropDown_Checker.SelectionsID[0]);
          
          Builtin_Dropdown_UI authDropDown_Checker = UI_Collection[0].UIElements[3] as Builtin_Dropdown_UI;
          GH_Integer AuthID = new GH_Integer(authDropDown_Checker.SelectionsID[0]);

          GH_String Dir = new GH_String();
          DateTime Valid = new DateTime();
          DateTime Exp = new DateTime();
          GH_Integer Period = new GH_Integer();
          GH_String Addr = new GH_String();
          GH_String Name = new GH_String();
          GH_String Company = new GH_String();
          GH_String EMail = new GH_String();
          GH_Boolean CreateLic = new GH_Boolean();

          // Every input, Company and E-Mail included, is required; if any is missing, the solve
          // stops before anything is written or output.
          if (!DA.GetData("Dir", ref Dir)) return;
          if (!DA.GetData("Val", ref Valid)) return;
          if (!DA.GetData("Exp", ref Exp)) return;
          if (!DA.GetData("* UUIDTP", ref Addr)) return;
          if (!DA.GetData("* Name", ref Name)) return;
          if (!DA.GetData("Company", ref Company)) return;
          if (!DA.GetData("E-Mail", ref EMail)) return;
          if (!DA.GetData("Create", ref CreateLic)) return;

          // Whole days between the two times in UTC, truncated by the int cast: Exp 30.5 days
          // after Valid gives 30, and Exp before Valid gives a negative period.
          Period = new GH_Integer((int)Exp.ToUniversalTime().Subtract(Valid.ToUniversalTime()).TotalDays);
          // Written with InvariantCulture so that LicenseDB's invariant, universal parse reads
          // back the same instant.
          DateTime licBegUTC = Valid.ToUniversalTime();


          SYRONIXLicenseData_Json licenseInfo = new SYRONIXLicenseData_Json
          {
            SYRONIXVer = SYRONIXVersion.SYRONIXVersionNumbering(),
            SYRONIXVerAsInt = SYRONIXVersion.SYRONIXVersionNumberingAsInt(),
            LicenseBeginningUTC = licBegUTC.ToString(System.Globalization.CultureInfo.InvariantCulture),
            LicensePeriod = Period.Value,
            LicensebelongingType = BelongID.Value,
            MACAddressOrUSBID = Addr.Value,
            Authority = AuthID.Value,
            Type = TypeID.Value,
            Package = Package,
            HolderName = Name.Value,
            HolderCompany = Company.Value,
            HolderEmail = EMail.Value
          };

          JsonSerializerOptions jno = new JsonSerializerOptions
          {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping //Required to convert Unicode characters back and forth (UTF-16 <-> UTF-8)
          };

          string licInfotoJSON = JsonSerializer.Serialize(licenseInfo, jno);

          if(CreateLic.Value)
          {
            // The file name is built from Company and Name, so two holders with the same pair
            // share one file; Dir is joined with a forward slash, which Windows file APIs accept.
            if (File.Exists(Dir.Value + @"/SYRONIX_" + Company.Value + "_" + Name.Value + @"_License_LC.txt"))
            {
              DialogResult dialogResult = MessageBox.Show("[Alert] This will override a line. Do you wish to proceed?", "SYRONIX", MessageBoxButtons.OKCancel);
              // Cancel leaves the existing file unchanged, and the read-back below then shows that
              // older license.
              if (dialogResult == DialogResult.OK)
              {
                // A StreamWriter opened with only a path replaces the file's content; WriteLine
                // adds a trailing newline after the encrypted text.
                using (StreamWriter encFile = new StreamWriter(Dir.Value + @"/SYRONIX_" + Company.Value + "_" + Name.Value + @"_License_LC.txt"))
                {
                  encFile.WriteLine(SYRONIXLicense.SYRONIXEncrypt(licInfotoJSON));
                }
              }
            }
            else
            {
              using (StreamWriter encFile = new StreamWriter(Dir.Value + @"/SYRONIX_" + Company.Value + "_" + Name.Value + @"_License_LC.txt"))
              {
                encFile.WriteLine(SYRONIXLicense.SYRONIXEncrypt(licInfotoJSON));
              }
            }
          }


          // This runs even when Create is false, so the outputs show whatever license file already
          // exists at this path rather than the record built above.
          string licInString = (SYRONIXLicense.licenseRead(new GH_String(Dir.Value + @"/SYRONIX_" + Company.Value + "_" + Name.Value + @"_License_LC.txt")));
          string licDecString = SYRONIXLicense.SYRONIXDecrypt(licInString);

          SYRONIXLicenseData_Json licInfo = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licDecString);

          List<string> LicInfo2Print = license.licenseInfoJustShow(licInfo);
          DA.SetDataList(0, LicInfo2Print);
          // The UID output carries the encrypted text exactly as read from the file, not the
          // decrypted JSON.
          DA.SetData("Controller UID", licInString);

        }
        else AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "  Required higher authority level to employ.");
      }
      else
      {
        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "  Required valid license which supports Generator's usage.");
      }
    }

  }
}
