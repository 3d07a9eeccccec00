/*
 * Lists the holder details and remaining license time of every .txt license file in a chosen
 * directory, as one data-tree branch per file, and can order those branches by time left. The
 * constructor decrypts and parses the locally installed license, and its Authority value both
 * hides the component in the toolbar and gates SolveInstance. CreateAttributes must run before
 * SolveInstance, because the sort mode is read from the dropdown stored in UI_Collection. Each
 * file is decrypted with the same routine as the local license and deserialized into the same JSON
 * type.
 */
using System;
using Grasshopper.Kernel;
using SYRONIX.Utils;
using System.Drawing;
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
using Grasshopper.Kernel.Data;
using System.Globalization;

namespace SYRONIX.GH.Setup
{
  public class LicenseDB : GH_Component
  {
    GH_String LicInString;
    /// <summary>
    /// Parsed local license, read by Exposure and SolveInstance and set only in the constructor, so
    /// a change to the installed license is seen only by a new instance.
    /// </summary>
    SYRONIXLicenseData_Json LicInformation;
    #region UI Elements
    List<string> lPkgType = new List<string>() { "Preferential" };
    List<List<string>> lPkgType_ID = new List<List<string>>() { new List<string>() { "PkgType", "Ugm", "Label" } };
    List<Builtin_UI_Group> UI_Collection;


    #endregion

    /// <summary>
    /// Initializes a new instance of the LicenseDB class.
    /// </summary>
    public LicenseDB()
      : base("License Base", "DB",
          "Here you can find SYRONIX's license",
          "SYRONIX",
          "Setup")
    {
      // Runs while the component is being built; nothing in this constructor catches a read,
      // decrypt or parse failure, so such a failure propagates out of it.
      LicInString = new GH_String(SYRONIXLicense.SYRONIXDecrypt(SYRONIXLicense.licenseRead(new GH_String(SYRONIXDirectory.SYRONIXLicDir()))));
      LicInformation = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(LicInString.Value);
    }

    public override void CreateAttributes()
    {
      UI_Collection = new List<Builtin_UI_Group>()
      {
        new Builtin_UI_Group("Kind",
        new List<UI_Element>()
        {
          new Builtin_Dropdown_UI(this, lPkgType, new List<int>(){ 1 }, lPkgType_ID, lPkgType[0], true)
        },
        true)
      };

      m_attributes = new Builtin_UI_Attributes(this, UI_Collection);
    }

    public override GH_Exposure Exposure
    {
      // Authority 0 shows the component in the secondary toolbar section, and any other value
      // hides it, matching the gate in SolveInstance.
      get { if (LicInformation.Authority == 0) return GH_Exposure.secondary; else return GH_Exposure.hidden; }
    }
    protected override Bitmap Icon
    {
      get { return Properties.Resources.base_icon; }
    }
    public override Guid ComponentGuid => new Guid("{561E7749-3442-45CB-9344-69125BB33051}");



    protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
    {
      pManager.AddTextParameter("Directory", "Dir", "Directory", GH_ParamAccess.item);
    }
    protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
    {
      pManager.AddTextParameter("InfoBase", "IB", "License database information to present." , GH_ParamAccess.tree);
    }

    protected override void SolveInstance(IGH_DataAccess DA)
    {
      if (LicInformation.Authority != 0) // Only power users (administrators) can access this component, since it is the component to manager configurations.
      {
        this.AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "  Only will administrators can access this component.");
      }
      else
      {
        GH_String dir = new GH_String();
        SYRONIXLicense license = new SYRONIXLicense(); // Load SYRONIX GH License Functions

        // Without a directory the solve ends with no output set.
        if (!DA.GetData("Directory", ref dir)) return;

        DirectoryInfo licDirInfo = new DirectoryInfo(dir.Value);
        // Only the top level is scanned, and every .txt file there is expected to hold one
        // encrypted license.
        FileInfo[] licensesDB = licDirInfo.GetFiles("*.txt");

        GH_Structure<GH_String> infoBase = new GH_Structure<GH_String>();

        // Branch {ubnd} holds name, company, e-mail and remaining time as items 0 to 3, in that
        // order; the sort below relies on item 3 being that time.
        for (int ubnd = 0; ubnd < licensesDB.Length; ubnd++)
        {
          GH_String licEnc = new GH_String(File.ReadAllText(licensesDB[ubnd].FullName));
          GH_String licDec = new GH_String(SYRONIXLicense.SYRONIXDecrypt(licEnc.Value));

          SYRONIXLicenseData_Json lic = JsonSerializer.Deserialize<SYRONIXLicenseData_Json>(licDec.Value);


          infoBase.Insert(new GH_String(lic.HolderName),
            new GH_Path(ubnd), 0);

          infoBase.Insert(new GH_String(lic.HolderCompany),
            new GH_Path(ubnd), 1);

          infoBase.Insert(new GH_String(lic.HolderEmail),
            new GH_Path(ubnd), 2);

          // AdjustToUniversal returns the stored beginning as UTC, and now below is UTC too.
          DateTime licBegUTC = DateTime.Parse(lic.LicenseBeginningUTC, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal); //Note that Utc is being specified!
          DateTime now = DateTime.UtcNow;
          DateTime licExpUTC;


          // Type 2 always gets a fixed 90-day term whatever LicensePeriod says, and other types
          // use LicensePeriod days. Example: a 90-day term checked 100 days after its beginning
          // gives a diff of -10 days.
          if (lic.Type == 2) licExpUTC = licBegUTC.AddDays(90);
          else licExpUTC = licBegUTC.AddDays(lic.LicensePeriod);
          
          TimeSpan diff = licExpUTC.Subtract(now);

          // Stored as text so it fits the string tree, and read back with TimeSpan.Parse in the
          // sort; a negative value means the license has already expired.
          infoBase.Insert(new GH_String(diff.ToString()), new GH_Path(ubnd), 3);
        }

        Builtin_Dropdown_UI updateRule = UI_Collection[0].UIElements[0] as Builtin_Dropdown_UI;
        GH_Integer ID = new GH_Integer(updateRule.SelectionsID[0]);

        switch(ID.Value)
        {
          // Insertion sort over branches by item 3, ascending. backup holds branch pass because
          // shifting larger branches up one path overwrites it, and the saved items then go to
          // path i+1. Example with times 10, 3, 7 days: pass 1 moves 10 up and puts 3 first,
          // giving 3, 10, 7; pass 2 shifts 10 up once and stops at 3, giving 3, 7, 10.
          case 0: //Order by Holder's license expiration, upcoming expiration first
            {
              for (int pass = 1; pass < infoBase.Branches.Count; pass++)
              {
                TimeSpan diff0 = TimeSpan.Parse(infoBase.Branches[pass][3].Value);
                List<GH_String> backup = new List<GH_String>();
                int i;

                for (int idx2 = 0; idx2 < infoBase.Branches[pass].Count; idx2++)
                {
                  backup.Add(infoBase.Branches[pass][idx2]);
                }

                for (i = pass - 1; i >= 0 && diff0 < TimeSpan.Parse(infoBase.Branches[i][3].Value); i--)
                {
                  for (int idx = 0; idx < infoBase.Branches[i].Count; idx++)
                  {
                    infoBase.Insert(infoBase.Branches[i][idx], new GH_Path(i + 1), idx);
                  }
                }

                for (int idx3 = 0; idx3 < infoBase.Branches[pass].Count; idx3++)
                {
                  infoBase.Insert(backup[idx3], new GH_Path(i + 1), idx3);
                }
              }
            }
            break;

          // Same insertion sort with the comparison reversed, so branches with more time left come
          // first and equal times keep their order.
          case 1: //Order by Holder's license expiration, later expiration first
            {
              for (int pass = 1; pass < infoBase.Branches.Count; pass++)
              {
                TimeSpan diff0 = TimeSpan.Parse(infoBase.Branches[pass][3].Value);
                List<GH_String> backup = new List<GH_String>();
                int i;

                for (int idx2 = 0; idx2 < infoBase.Branches[pass].Count; idx2++)
                {
                  backup.Add(infoBase.Branches[pass][idx2]);
                }

                for (i = pass - 1; i >= 0 && diff0 > TimeSpan.Parse(infoBase.Branches[i][3].Value); i--)
                {
                  for(int idx = 0; idx < infoBase.Branches[i].Count; idx++)
                  {
                    infoBase.Insert(infoBase.Branches[i][idx], new GH_Path(i + 1), idx);
                  }
                }

                for (int idx3 = 0; idx3 < infoBase.Branches[pass].Count; idx3++)
                {
                  infoBase.Insert(backup[idx3], new GH_Path(i + 1), idx3);
                }
              }
            }
            break;

          case 2:
            {
            }
            break;

          default:
            break;
        }


        // After sorting, branch paths are positions in the order, not indices into licensesDB.
        DA.SetDataTree(0, infoBase);
      }
    }

  }
}
