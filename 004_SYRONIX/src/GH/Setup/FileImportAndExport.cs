/*
 * A Grasshopper component that copies a file chosen by the user into the SYRONIX folder as the
 * license file. CreateAttributes builds a group of two dropdowns and keeps it in Grps.
 * SolveInstance reads both dropdown selections from Grps, so the attributes must exist before a
 * solve. When both selections are 0, the input path's extension must be "sys", and the copy runs
 * only while Execute is true. Other selection combinations only raise error messages and touch no
 * files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows.Forms;

using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

using SYRONIX.GH.CustomUI.Containers;
using SYRONIX.GH.CustomUI;
using SYRONIX.Utils;

namespace SYRONIX.GH.Setup
{
    /// <summary>
    /// SYRONIX - File Import and Export
    /// Copies files to the SYRONIX directory
    /// </summary>
    public class FileImportAndExport : GH_Component
    {
        #region initialization
        public FileImportAndExport()
        : base("File Import and Export",
              "File Import and Export",
              "Copies a license file to the SYRONIX directory",
              "SYRONIX",
              "Setup")
        { }
        #endregion

        #region UI Options
        /// <summary>
        /// Set in CreateAttributes and read by index in SolveInstance; it stays null until the
        /// attributes have been created.
        /// </summary>
        List<Builtin_UI_Group> Grps;

        // Dropdown UI
        List<string> DopdwDI = new List<string>()
        {
            "Upload"
        };
        /// <summary>
        /// Entry lists passed to the first dropdown together with DopdwDI; each inner list starts
        /// with the label shown for that entry.
        /// </summary>
        List<List<string>> DopdwDPI = new List<List<string>>()
        {
            new List<string>() { "Upload Files", "fa-file-import"}
        };

        List<string> DopdwDI_1 = new List<string>()
        {
            "IPv4"
        };
        /// <summary>
        /// Entry lists for the second dropdown, in the same shape as DopdwDPI, with a third string
        /// of longer text.
        /// </summary>
        List<List<string>> DopdwDPI_1 = new List<List<string>>()
        {
            new List<string>() { "Operations", "fa-solid fa-feather", "This selection only converts the RAPID module to conform to the proper format. Almost same as copy pasting the module into auto path, the same could be done by editing the .sys using notepad. For more information, visit https://new.abb.com/products/robotics/controllers/robotware/events/robotware-7-12/autopath" }
        };
        #endregion

        #region setup
        public override void CreateAttributes()
        {
            // The order of the elements matters: SolveInstance takes index 0 as the Upload
            // dropdown and index 1 as the second dropdown.
            Builtin_UI_Group Grp = new Builtin_UI_Group("Function Name", new List<UI_Element>()
            {
                new Builtin_Dropdown_UI(this, DopdwDI, new List<int>() { 0 }, DopdwDPI, DopdwDI[0]),
                new Builtin_Dropdown_UI(this, DopdwDI_1, new List<int>() { 0 }, DopdwDPI_1, DopdwDI_1[0])
            });

            Grps = new List<Builtin_UI_Group>()
            {
                Grp
            };

            // Replaces the default component attributes so that the component draws the dropdown
            // group.
            m_attributes = new Builtin_UI_Attributes(this, Grps);
        }
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override Bitmap Icon => Properties.Resources.FileTransfer;
        public override Guid ComponentGuid => new Guid("709C48F2-71A9-4F4C-8277-B553DD140544");
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Filepath", "Fp", "Filepath location", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Execute Query", "E", "Execute Query", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // The first selection index of the second dropdown chooses the inner branch below.
            var dir = Grps[0].UIElements[1] as Builtin_Dropdown_UI;
            GH_Integer variable = new GH_Integer(dir.SelectionsID[0]);

            // The first selection index of the Upload dropdown chooses the outer branch.
            var dir1 = Grps[0].UIElements[0] as Builtin_Dropdown_UI;
            GH_Integer variable1 = new GH_Integer(dir1.SelectionsID[0]);


            GH_Boolean execute = new GH_Boolean();
            GH_String path = new GH_String();

            //Getting dat
            if (!DA.GetData("Filepath", ref path)) return;
            // If either input is missing, the solve stops here with no message and no copy.
            if (!DA.GetData("Execute Query", ref execute)) return;

            // For example, "C:\lic\key.sys" splits to a last segment "key.sys" and then to
            // ["key","sys"]. Only backslashes separate folders, so a path with forward slashes
            // keeps its folders in the name. A name with no dot yields the whole name as its
            // extension.
            string[] FullFileName = path.Value.Split('\\');
            GH_String FileName = new GH_String(FullFileName[FullFileName.Length-1]);
            string[] SplitFileName = FileName.Value.Split('.');


            if (variable1.Value == 0)
            {
                if (variable.Value == 0)
                {
                    // This takes the piece after the last dot, so "a.b.sys" gives "sys". The
                    // comparison is case-sensitive, so "SYS" is rejected.
                    GH_String nname = new GH_String(SplitFileName[SplitFileName.Length - 1]);
                    if (nname.Value != "sys")
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "It is required to provide a encrypted license file, end of license file ends with .license");
                        
                    }
                    else
                    {
                        // With Execute false the extension is still checked, but nothing is
                        // copied.
                        if (execute.Value)
                        {
                            if (Directory.Exists(SYRONIXDirectory.SYRONIXDir()))
                            {
                                // An existing license file is replaced only after the user
                                // confirms; Cancel leaves it unchanged.
                                if (File.Exists(SYRONIXDirectory.SYRONIXLicDir()))
                                {
                                    if (MessageBox.Show("Are you sure you want to overrite the file? Current license file will be lost.", "SYRONIX", MessageBoxButtons.OKCancel) == DialogResult.OK)
                                    {
                                        // The overwrite flag is required here because the target
                                        // exists; without it File.Copy throws an IOException.
                                        File.Copy(path.Value, SYRONIXDirectory.SYRONIXLicDir(), true);
                                    }
                                }
                                else
                                {
                                    // No overwrite flag is needed, since this branch runs only
                                    // when the target file is absent.
                                    File.Copy(path.Value, SYRONIXDirectory.SYRONIXLicDir());
                                }
                            }
                            else
                            {
                                // The folder that holds the licence file must exist before the
                                // copy, since File.Copy does not create missing directories.
                                Directory.CreateDirectory(SYRONIXDirectory.SYRONIXDir());
                                File.Copy(path.Value, SYRONIXDirectory.SYRONIXLicDir());
                            }

                        }
                    }
                }
                else if (variable.Value == 2)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "License from the selected address is not avaliable");
                }
            }
            else if(variable1.Value == 1)
            {
                // In this outer branch both cases only report an error; no file is read or
                // written.
                if (variable.Value == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Module name cannot be a blank string");
                }
                else
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "This operation doesn't require any file to input");
                }
            }

            

        }
        #endregion
    }
}
