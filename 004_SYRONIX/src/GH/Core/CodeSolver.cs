/*
 * Turns a SYRONIX code object into RAPID module text and, depending on two dropdowns, can also
 * send it to an ABB controller. CreateAttributes builds the online and generation dropdowns. Their
 * callbacks add or remove the split-count input and the three controller inputs, so the input list
 * matches the selected modes. SolveInstance reads the same dropdown selections, gives the Code
 * object its file name and directory, runs its writing steps in a fixed order and exports, then
 * connects and transfers when an online mode is chosen. The resulting tree is kept in code_mod,
 * and its branches feed the three text outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using GH_IO.Serialization;
using SYRONIX.Utils;
using SYRONIX.GH.Params;
using SYRONIX.GH.Goos;
using SYRONIX.GH.CustomUI;
using SYRONIX.GH.CustomUI.Containers;
using ABB.Robotics.Controllers.FileSystemDomain;
using Grasshopper.Kernel.Types;
using Grasshopper;

namespace SYRONIX.GH.Core
{
    /// <summary>
    /// Implements the variable-parameter interface so the dropdown callbacks can register and
    /// unregister inputs at run time.
    /// </summary>
    public class CodeSolver : GH_Component, IGH_VariableParameterComponent
    {
        /// <summary>
        /// Stays null until a solve with I/O Control on reaches a generation branch; the output
        /// step reads it only when it is non-null and has branches.
        /// </summary>
        public DataTree<string> code_mod;
        /// <summary>
        /// Built in CreateAttributes and read by SolveInstance by position: element 0 is the online
        /// dropdown and element 1 is the generation dropdown.
        /// </summary>
        List<Builtin_UI_Group> uiGroups;
        List<string> generationModes, onlineModes;
        /// <summary>
        /// Each inner list holds the options of one dropdown; an option's position becomes the
        /// SelectionsID value that the callbacks and SolveInstance test.
        /// </summary>
        List<List<string>> generationModeSections, onlineModeSections;
        /// <summary>
        /// One instance of each extra parameter is created here and reused, so unregistering and
        /// re-registering moves the same object in and out of the input list; whether it is present
        /// is detected by Name.
        /// </summary>
        IGH_Param[] generationParams, onlineParams;

        public CodeSolver() : base("Code Solver", "CodeSolver", "Writes the RAPID modules of a SYRONIX code into a folder, and can transfer them to a controller", "Builtin", "ABB Robotics")
        {
            onlineModes = new List<string> { "Online" };
            // Option order matters: index 0 is offline, 1 is transfer and 2 is transfer and load,
            // matching the checks in UpdateOnlineParams and SolveInstance.
            onlineModeSections = new List<List<string>> { new List<string> { "Offline", "Transfer", "Transfer and load" } };
            generationModes = new List<string> { "Modules" };
            // Index 0 is single module and index 1 is split modules, matching code_mode in
            // SolveInstance.
            generationModeSections = new List<List<string>> { new List<string> { "Single module", "Split modules" } };
            generationParams = new IGH_Param[] { new Grasshopper.Kernel.Parameters.Param_Integer { Name = "Split count", NickName = "Split count", Description = "Number of modules, at least 4", Access = GH_ParamAccess.item } };
            onlineParams = new IGH_Param[]
            {
                new Grasshopper.Kernel.Parameters.Param_String { Name = "RemoteOut Directory", NickName = "RemoteOut Directory", Description = "Folder on the controller", Access = GH_ParamAccess.item },
                new Grasshopper.Kernel.Parameters.Param_String { Name = "Target System Guid", NickName = "Target System Guid", Description = "Controller ID from Scan Controller", Access = GH_ParamAccess.item },
                new Grasshopper.Kernel.Parameters.Param_String { Name = "Target System Name", NickName = "Target System Name", Description = "Folder of the system on the controller", Access = GH_ParamAccess.item },
            };
        }
        public override void CreateAttributes()
        {
            // The order of elements in this list fixes the indices SolveInstance uses to find each
            // dropdown; swapping them would make it read the wrong selection.
            uiGroups = new List<Builtin_UI_Group>()
            {
                new Builtin_UI_Group
                (
                    "Build-in UI",
                        new List<UI_Element>()
                        {
                           new Builtin_Dropdown_UI
                           (
                               this,
                               onlineModes,
                               new List<int>{0},
                               onlineModeSections,
                               onlineModes[0],
                               true,
                               UpdateOnlineParams
                           ),
                           new Builtin_Dropdown_UI
                           (
                               this,
                               generationModes,
                               new List<int>{0},
                               generationModeSections,
                               generationModes[0],
                               true,
                               UpdateGenerationParams
                           )
                        },
                   true
                 )
            };
            // Replaces the default attributes so the dropdowns are drawn on the component; until
            // this runs, uiGroups is null.
            m_attributes = new Builtin_UI_Attributes(this, uiGroups);
        }

        /// <summary>
        /// Runs when the generation dropdown changes: split modules needs the Split count input,
        /// and single module removes it.
        /// </summary>
        public void UpdateGenerationParams(object sender, EventArgs e)
        {
            var dropDown = sender as Builtin_Dropdown_UI;

            // Change mode to normal creation without load and unload instructions
            if (dropDown.SelectionsID[0] == 0)
            {
                if (Params.Input.Any(a => a.Name == generationParams[0].Name))
                    Params.UnregisterInputParameter(Params.Input.First(a => a.Name == generationParams[0].Name), true);
            }
            // Change mode to single instruction split
            else if (dropDown.SelectionsID[0] == 1)
            {
                if (!Params.Input.Any(a => a.Name == generationParams[0].Name))
                    Params.RegisterInputParam(generationParams[0], 4);
            }

            // Grasshopper is told about the changed inputs before a new solve is forced, so that
            // solve sees the updated list.
            Params.OnParametersChanged();
            ExpireSolution(true);
        }
        /// <summary>
        /// Offline removes all three controller inputs; either online option makes sure each one is
        /// present, adding only the missing ones.
        /// </summary>
        public void UpdateOnlineParams(object sender, EventArgs e)
        {
            var dropDown = sender as Builtin_Dropdown_UI;

            // Change mode to offline
            if (dropDown.SelectionsID[0] == 0)
            {
                if (Params.Input.Any(a => a.Name == onlineParams[0].Name))
                    Params.UnregisterInputParameter(Params.Input.First(a => a.Name == onlineParams[0].Name), true);
                if (Params.Input.Any(a => a.Name == onlineParams[1].Name))
                    Params.UnregisterInputParameter(Params.Input.First(a => a.Name == onlineParams[1].Name), true);
                if (Params.Input.Any(a => a.Name == onlineParams[2].Name))
                    Params.UnregisterInputParameter(Params.Input.First(a => a.Name == onlineParams[2].Name), true);
            }
            // Change mode to transfer or transfer+execute
            else if (dropDown.SelectionsID[0] == 1 || dropDown.SelectionsID[0] == 2)
            {
                // The requested positions come from the input count at each call, taken after any
                // registration just before it, so they start at the end of the current list.
                if (!Params.Input.Any(a => a.Name == onlineParams[0].Name))
                    Params.RegisterInputParam(onlineParams[0], Params.Input.Count());
                if (!Params.Input.Any(a => a.Name == onlineParams[1].Name))
                    Params.RegisterInputParam(onlineParams[1], Params.Input.Count() + 1);
                if (!Params.Input.Any(a => a.Name == onlineParams[2].Name))
                    Params.RegisterInputParam(onlineParams[2], Params.Input.Count() + 2);
            }
            Params.OnParametersChanged();
            ExpireSolution(true);
        }

        public override GH_Exposure Exposure => GH_Exposure.primary;

        /// <summary>
        /// This GUID identifies the component in saved files, so it must stay the same.
        /// </summary>
        public override Guid ComponentGuid => new Guid("69a459ac-c768-4a49-b3d6-362766b17ee5");

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return Properties.Resources.CodeSolver_IconCS1;
            }
        }

        /// <summary>
        /// Inputs 0 to 3 are fixed. Only Source Code is optional, and I/O Control defaults to
        /// false, which leaves generation off.
        /// </summary>
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddParameter(new Param_SYRONIX_Code(), "SYRONIX_Code", "SYRONIX_Code", "SYRONIX_Code", GH_ParamAccess.item);
            pManager.AddTextParameter("Directory", "Directory", "The path of RAPID files on the local computer", GH_ParamAccess.item);
            pManager.AddTextParameter("Source Code", "Source Code (optional)", "Source Code (optional)", GH_ParamAccess.item);
            pManager[2].Optional = true;
            pManager.AddBooleanParameter("I/O Control", "I/O Control", "I/O Control", GH_ParamAccess.item, false);
        }

        /// <summary>
        /// Each output is a list filled from a branch of code_mod at the end of SolveInstance.
        /// </summary>
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("MainModule Code", "MainModule Code", "Main Module", GH_ParamAccess.list);
            pManager.AddTextParameter("SubProc Code", "SubProc Code", "SubProc Code", GH_ParamAccess.list);
            pManager.AddTextParameter("Source Code", "Source Code", "The modified source code", GH_ParamAccess.list);
        }

        /// <summary>
        /// Reads the dropdown modes and gathers inputs. When I/O Control is true, it generates
        /// either one module or a split set, with an optional controller transfer. The outputs come
        /// from code_mod.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            Code code = new Code();
            GH_Boolean on = new GH_Boolean(false);
            GH_String rapids_dir = new GH_String(string.Empty), filename = new GH_String(string.Empty);
            // The modes are read from the UI objects, not from inputs, so a mode change takes
            // effect on the solve that the dropdown callback forces.
            var DDUI = uiGroups[0].UIElements[1] as Builtin_Dropdown_UI;
            GH_Integer code_mode = new GH_Integer(DDUI.SelectionsID[0]);
            var DDUI2 = uiGroups[0].UIElements[0] as Builtin_Dropdown_UI;
            GH_Integer online_mode = new GH_Integer(DDUI2.SelectionsID[0]);

            // This is split modules with offline output; the load and unload instruction lines are
            // written only in the online branches further down.
            if (code_mode.Value == 1 && online_mode.Value == 0)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Note: The LoadRobTargetINS & UnloadRobTargetINS won't be generated in offline mode, you need to add them manually if you need to use them after writing the RAPID code");
            }
            // Each required input must be present, otherwise the solve stops and the outputs keep
            // their previous values in code_mod; without a source code name the files are named
            // from the empty name.
            if (!DA.GetData("SYRONIX_Code", ref code)) return;
            if (!DA.GetData("Directory", ref rapids_dir)) return;
            DA.GetData("Source Code", ref filename);
            if (!DA.GetData("I/O Control", ref on)) return;


            // File name and directory are set on the Code object before any writing or export
            // step; with I/O Control false, the whole generation and transfer block below is
            // skipped.
            code.FileName = filename;
            code.Dir = rapids_dir;
            //------------------------------------------------
            if (on.Value)
            {
                /********************* Single module *********************/
                if (code_mode.Value == 0)
                {
                    /********************* offline *********************/
                    GH_String mainmod_code = new GH_String();
                    {
                        // The three writing steps run in order (declarations, instructions,
                        // sub-procedures) before ExportCode collects them into the main module
                        // text.
                        code.Writing_Declation_Code();
                        code.Writing_Instruction_Code();
                        code.Writing_SubProcedure_Code();
                        mainmod_code = new GH_String(code.ExportCode());
                    }
                    /********************* online transfer only *********************/
                    if (online_mode.Value == 1)
                    {
                        GH_String remoteout_dir = new GH_String();
                        GH_Guid guid = new GH_Guid();
                        GH_String targetsys_name = new GH_String();
                        // These values come from the inputs that UpdateOnlineParams adds for modes
                        // 1 and 2.
                        DA.GetData("RemoteOut Directory", ref remoteout_dir);
                        DA.GetData("Target System Guid", ref guid);
                        DA.GetData("Target System Name", ref targetsys_name);
                        // A new controller object is created and connected on every solve in this
                        // mode, then the main module text is sent with the local directory and the
                        // remote folder.
                        var myABBcontroller = new ABBController(guid);
                        myABBcontroller.connectController();
                        myABBcontroller.trasnferRAPIDFiles(myABBcontroller, rapids_dir, remoteout_dir, targetsys_name, mainmod_code);
                    }
                    /********************* online transfer + execute *********************/
                    else if (online_mode.Value == 2)
                    {
                        GH_String remoteout_dir = new GH_String();
                        GH_Guid guid = new GH_Guid();
                        GH_String targetsys_name = new GH_String();
                        DA.GetData("RemoteOut Directory", ref remoteout_dir);
                        DA.GetData("Target System Guid", ref guid);
                        DA.GetData("Target System Name", ref targetsys_name);

                        var myABBcontroller = new ABBController(guid);
                        myABBcontroller.connectController();
                        myABBcontroller.trasnferRAPIDFiles(myABBcontroller, rapids_dir, remoteout_dir, targetsys_name, mainmod_code);
                        // After the transfer, the code is uploaded with the suffix "_01"; the
                        // split path below passes "_init" instead.
                        myABBcontroller.uploadRAPIDCode(myABBcontroller, filename, rapids_dir, remoteout_dir, targetsys_name, mainmod_code, "_01");
                    }

                    // Stored in the field so the output step after the mode branches can read it.
                    code_mod = code.Code_mod;
                }
                /********************* Multi-Modules *********************/
                else if (code_mode.Value == 1)
                {
                    GH_Integer par = new GH_Integer();
                    // Reads the input that UpdateGenerationParams adds for split modules.
                    DA.GetData("Split count", ref par);

                    // Below 4, only a warning is raised and no modules are written; code_mod is
                    // still refreshed from the Code object at the end of this branch.
                    if (par.Value < 4)
                    {
                        AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "The split count must be at least 4");
                    }
                    else
                    {
                        var display_name = new List<GH_String>();
                        for (int i = 0; i < par.Value; i++)
                        {
                            // Module names: with file name Job and split count 4, this gives
                            // Job_mod0 to Job_mod3.
                            display_name.Add(new GH_String(filename.Value + "_mod" + i.ToString()));
                        }

                        // Every module except the last takes pure_count instructions, and the last
                        // takes pure_count plus the remainder. With 10 instructions and split
                        // count 4, pure_count is 2 and the last count is 2 + 10 % 4 = 4, giving 2,
                        // 2, 2 and 4, which sums to 10.
                        GH_Integer pure_count = new GH_Integer(code.Used_Instructions.Count / par.Value);
                        GH_Integer remiainder_count = new GH_Integer(pure_count.Value + code.Used_Instructions.Count % par.Value);
                        var dt_ins = new GH_Structure<GH_ABB_Instruction>();
                        // c walks through Used_Instructions once across all branches, so branch i
                        // holds a consecutive slice starting at i * pure_count.
                        int c = 0;
                        for (int i = 0; i < par.Value; i++)
                        {
                            if (i < par.Value - 1)
                            {
                                for (int j = 0; j < pure_count.Value; j++)
                                {
                                    // Branch path {i} holds module i, and item j is the
                                    // instruction's position within that module.
                                    dt_ins.Insert(new GH_ABB_Instruction(code.Used_Instructions[c]), new GH_Path(i), j);
                                    c++;
                                }
                            }
                            else
                            {
                                for (int j = 0; j < remiainder_count.Value; j++)
                                {
                                    dt_ins.Insert(new GH_ABB_Instruction(code.Used_Instructions[c]), new GH_Path(i), j);
                                    c++;
                                }
                            }
                        }
                        // The same three counts go to the declaration and instruction writers, so
                        // their module split matches the distribution above.
                        code.Writing_Decleration_CodeForLoadAndUnload(par, pure_count, remiainder_count);
                        code.Writing_Instruction_CodeForLoadAndUnload(par, pure_count, remiainder_count);
                        code.Writing_SubProcedure_Code();
                        // The first export is the offline one: its init module has no Load/Unload lines.
                        code.Instructions_LoadUnload_code_List.Clear();
                        // The returned string becomes the last folder segment of the remote path
                        // in the online branches.
                        string dated = code.ExportCode_ForLoadAndUnload(par, online_mode, display_name);
                        /********************* online transfer only *********************/
                        if (online_mode.Value == 1)
                        {
                            GH_String remoteout_dir = new GH_String();
                            GH_Guid guid = new GH_Guid();
                            GH_String targetsys_name = new GH_String();
                            DA.GetData("RemoteOut Directory", ref remoteout_dir);
                            DA.GetData("Target System Guid", ref guid);
                            DA.GetData("Target System Name", ref targetsys_name);
                            var mainmodule_out = new GH_String();
                            {
                                // The init module needs the load and unload instructions pointing
                                // at the folder the transfer writes, so it is regenerated here and
                                // exported again after the offline export above.
                                code.Writing_LoadUnload_Instruction_forMainModule(par, new GH_String(remoteout_dir.Value + targetsys_name.Value + "/" + dated), display_name);
                                mainmodule_out = new GH_String(code.ExportCode_ForLoadAndUnload(par, online_mode, display_name));
                            }
                            var myABBcontroller = new ABBController(guid);
                            myABBcontroller.connectController();
                            // Only the init module text from the second export is passed on as the
                            // main module.
                            myABBcontroller.trasnferRAPIDFiles(myABBcontroller, rapids_dir, remoteout_dir, targetsys_name, mainmodule_out);
                        }
                        /********************* online transfer + execute *********************/
                        else if (online_mode.Value == 2)
                        {
                            GH_String remoteout_dir = new GH_String();
                            GH_Guid guid = new GH_Guid();
                            GH_String targetsys_name = new GH_String();
                            DA.GetData("RemoteOut Directory", ref remoteout_dir);
                            DA.GetData("Target System Guid", ref guid);
                            DA.GetData("Target System Name", ref targetsys_name);

                            var mainmodule_out = new GH_String();
                            {
                                // The remote path is plain concatenation (RemoteOut + system name
                                // + "/" + export result), so RemoteOut "HOME/" with system "Sys1"
                                // gives "HOME/Sys1/" followed by that result; RemoteOut must carry
                                // its own trailing separator.
                                code.Writing_LoadUnload_Instruction_forMainModule(par, new GH_String(remoteout_dir.Value + targetsys_name.Value + "/" + dated), display_name);
                                mainmodule_out = new GH_String(code.ExportCode_ForLoadAndUnload(par, online_mode, display_name));
                            }
                            var myABBcontroller = new ABBController(guid);
                            myABBcontroller.connectController();
                            myABBcontroller.trasnferRAPIDFiles(myABBcontroller, rapids_dir, remoteout_dir, targetsys_name, mainmodule_out);
                            // This is the same as transfer-only plus an upload step, with "_init"
                            // as the suffix.
                            myABBcontroller.uploadRAPIDCode(myABBcontroller, filename, rapids_dir, remoteout_dir, targetsys_name, mainmodule_out, "_init");
                        }
                        else if (online_mode.Value != 0)
                        {
                            // Covers any online selection other than the three known ones.
                            AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "Unknow compiling option");
                        }
                    }
                    code_mod = code.Code_mod;
                }
            }
            //------------------------------------------------

            if (code_mod != null && code_mod.BranchCount > 0)
            {
                // Branch(int) picks a branch by index: index 1 fills the main module output and
                // index 2 the sub-procedure output, and index 0 is not output.
                DA.SetDataList(0, code_mod.Branch(1));
                DA.SetDataList(1, code_mod.Branch(2));
                // The Source Code output is set only when the Code object holds sub-procedure
                // code.
                if (code.subProc_code.Count != 0)
                    DA.SetDataList(2, code_mod.Branch(3));
            }
        }
        /// <summary>
        /// Serialization is left entirely to the base component; this class writes and reads none
        /// of its own fields here.
        /// </summary>
        public override bool Write(GH_IWriter writer)
        {
            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            return base.Read(reader);
        }

        /// <summary>
        /// Refusing every insert and remove leaves the input list under the control of the dropdown
        /// callbacks alone, so users cannot add or delete inputs by hand.
        /// </summary>
        bool IGH_VariableParameterComponent.CanInsertParameter(GH_ParameterSide side, int index) => false;
        bool IGH_VariableParameterComponent.CanRemoveParameter(GH_ParameterSide side, int index) => false;
        IGH_Param IGH_VariableParameterComponent.CreateParameter(GH_ParameterSide side, int index) => null;
        bool IGH_VariableParameterComponent.DestroyParameter(GH_ParameterSide side, int index) => false;
        /// <summary>
        /// Empty, so parameters registered by the callbacks get no further adjustment here.
        /// </summary>
        void IGH_VariableParameterComponent.VariableParameterMaintenance()        {        }
    }

}
