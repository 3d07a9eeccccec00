/*
 * Turns a list of ABB instructions, data types and procedures into RAPID source text and writes it
 * to .mod files in one of two layouts. In the normal layout, Writing_Declation_Code,
 * Writing_Instruction_Code and Writing_SubProcedure_Code fill plain string lists, and ExportCode
 * writes them into one numbered module beside a main module. In the load-and-unload layout, the
 * declaration and instruction passes cut Used_Instructions into consecutive per-module chunks held
 * as GH_Structure branches, and a third pass builds the Load/Unload sequence.
 * ExportCode_ForLoadAndUnload then writes a main module, an init module and one file per chunk.
 * Each export also mirrors the lines it writes into Code_mod, and the fill methods must run before
 * the export that reads their lists.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.DocObjects.Tables;
using Rhino.DocObjects;
using System.Runtime.Remoting.Messaging;
using System.Data.SqlTypes;
using Rhino.Display;
using SYRONIX.ABB_DataTypes;
using SYRONIX.ABB_Instructions;

namespace SYRONIX
{
    /// <summary>
    /// Holds both the inputs and the generated lines, so the passes and exports talk to each other
    /// only through these fields.
    /// </summary>
    public class Code
    {
        /// <summary>
        /// Root folder under which each export creates its dated subfolder; it is created first if
        /// it does not exist.
        /// </summary>
        public GH_String Dir { get; set; }
        /// <summary>
        /// Base name for the dated folder, the main module file and the generated procedure names.
        /// </summary>
        public GH_String FileName { get; set; }

        /// <summary>
        /// Returns the backing list itself, so changes a caller makes to it change what the
        /// declaration passes write.
        /// </summary>
        public List<ABB_DataType> used_dataTypes
        {
            get
            {
                return __used_dataTypes;
            }
        }
        private List<ABB_DataType> __used_dataTypes = new List<ABB_DataType>();
        /// <summary>
        /// Read in order by every pass. The load-and-unload passes walk it with one running counter
        /// across modules, so it must hold at least numofLine × (modules − 1) + numofLine_atLast
        /// entries.
        /// </summary>
        public List<ABB_Instruction> Used_Instructions = new List<ABB_Instruction>();
        private List<Procedure> __used_procedures = new List<Procedure>();

        /// <summary>
        /// Set by each export to FileName plus an underscore and a six-digit yyMMdd stamp; it is
        /// also the name of the output folder.
        /// </summary>
        private string FileName_withDetails;
        
        /// <summary>
        /// Allocates only the load-and-unload containers. Definition_code, Instructions_code,
        /// subProc_code, Code_mod and the two single-list fields stay null until assigned, so the
        /// normal passes and both exports need those fields set first.
        /// </summary>
        public Code()
        {
            Definition_code_str = new GH_Structure<GH_String>();
            Instructions_code_str = new GH_Structure<GH_String>();
            nonTarget_Definition_code_list = new List<GH_String>();
        }

        /// <summary>
        /// Records the mode. Only for LoadAndUnload does it allocate the same three containers as
        /// the parameterless constructor; in Normal mode it allocates nothing.
        /// </summary>
        public Code( codeSolMode _codeslvmode, GH_Integer checkNumofModules )
        {
            codeSolverMode = _codeslvmode;
            if ( _codeslvmode == codeSolMode.LoadAndUnload )
            {
                Definition_code_str = new GH_Structure<GH_String>();
                Instructions_code_str = new GH_Structure<GH_String>();
                nonTarget_Definition_code_list = new List<GH_String>();

            }
        }

        /// <summary>
        /// The only constructor that allocates every list. The given lists are stored by reference,
        /// and a null data-type or procedure list keeps the empty default instead.
        /// </summary>
        public Code(List<ABB_Instruction> _instructions, List<ABB_DataType> _dataTypes = null, List<Procedure> _procedure = null)
        {
            Definition_code = new List<string>();
            Instructions_code = new List<string>();
            subProc_code = new List<string>();
            Code_mod = new DataTree<string>();
            Definition_code_str = new GH_Structure<GH_String>();
            Instructions_code_str = new GH_Structure<GH_String>();
            nonTarget_Definition_code_list = new List<GH_String>();
            Instructions_onMainMoule_code_list = new List<GH_String>();
            Instructions_LoadUnload_code_List = new List<GH_String>();

            if ( _dataTypes != null )
                __used_dataTypes = _dataTypes;
            Used_Instructions = _instructions;
            if ( _procedure != null )
                __used_procedures = _procedure;
        }

        public bool IsValid 
        {
            get
            { 
                return true; 
            }
        }


        /// <summary>
        /// Normal-layout output, one RAPID line per entry, written in this order into the _01
        /// module.
        /// </summary>
        public List<string> Definition_code;
        public List<string> Instructions_code;
        public List<string> subProc_code;

        /// <summary>
        /// Load-and-unload output: branch {j} holds module j's robtarget declarations, or its
        /// instruction lines, in instruction order.
        /// </summary>
        public GH_Structure<GH_String> Definition_code_str;
        public GH_Structure<GH_String> Instructions_code_str;

        /// <summary>
        /// Lines bound for the init module: declarations of data with a non-zero ProgramDataID,
        /// instructions lifted out of the numbered modules, and the Load/Unload sequence.
        /// </summary>
        public List<GH_String> nonTarget_Definition_code_list;
        public List<GH_String> Instructions_onMainMoule_code_list;
        public List<GH_String> Instructions_LoadUnload_code_List;

        public List<string> code_Variables;
        public List<string> code_OptionalVariables;

        /// <summary>
        /// Mirror of the most recent export, keyed by path so each section can be read apart; it is
        /// cleared at the start of every export.
        /// </summary>
        public DataTree<string> Code_mod;

        public codeSolMode codeSolverMode;
        /// <summary>
        /// Normal exports one instruction module. LoadAndUnload spreads the instructions over
        /// several module files that the init procedure loads, runs and unloads in turn.
        /// </summary>
        public enum codeSolMode
        {
            Normal = 0,
            LoadAndUnload = 1
        }

        public GH_String ToolName;

        /// <summary>
        /// Rebuilds Definition_code from every used data type. It clears the list first, so
        /// repeated calls do not accumulate.
        /// </summary>
        public virtual void Writing_Declation_Code()
        {
            Definition_code.Clear();

            GH_Structure<GH_String> code = new GH_Structure<GH_String>();
            for (int i = 0; i < __used_dataTypes.Count; i++)
            {
                // The "as" cast yields null for a data type that does not implement IProgramData,
                // and reading ProgramDataID from it would then throw.
                IProgramData data = __used_dataTypes[i] as IProgramData;
                int id = data.ProgramDataID;
                string code_str = __used_dataTypes[i].Write_ABBType_Declaration();
                // Appending under path {id} groups declarations by ID. For example, types with IDs
                // 2, 0, 2 go into two branches, and the two ID-2 declarations stay in their list
                // order inside branch {2}.
                code.Append(new GH_String(code_str), new GH_Path(id)); //不做可能影響用在同位階的兩個wobj同樣名字的問題
            }

            // Flattening joins the branches into one list of plain strings, so declarations that
            // share an ID come out next to each other.
            Definition_code = code.FlattenData().ConvertAll(x => x.Value);
        }

        /// <summary>
        /// Builds the init module's non-target declarations and, per module, the robtarget
        /// declarations its instructions need. The counts must be the same ones later given to
        /// Writing_Instruction_CodeForLoadAndUnload, so that each module declares exactly the
        /// targets its own lines use.
        /// </summary>
        public void Writing_Decleration_CodeForLoadAndUnload( GH_Integer NumofModules, GH_Integer numofLine, GH_Integer numofLine_atLast )
        {
            Definition_code_str.Clear();
            nonTarget_Definition_code_list.Clear();

            // Data with ProgramDataID 0 is left out of the init list; robtargets reach the
            // numbered modules through the branches built below instead.
            for ( int i = 0; i < __used_dataTypes.Count; i++ )
            {
                 IProgramData data = __used_dataTypes[i] as IProgramData;
                int id = data.ProgramDataID;
                if ( id != 0 )
                {
                    string code_str = __used_dataTypes[i].Write_ABBType_Declaration();  // 當前module 非0 的data一定會被依次在module = 0的decleration中被調用
                    nonTarget_Definition_code_list.Add(new GH_String(code_str));
                }
            }

            // Running index into Used_Instructions across all modules. With 3 modules, numofLine
            // 50 and numofLine_atLast 20, modules 0 and 1 read entries 0–49 and 50–99, and module
            // 2 reads 100–119.
            int lineCounter_dec = 0;
            
            for ( int j = 0; j < NumofModules.Value; j++ )
            {
                // A branch for every module, empty when it holds no move; each target declared once.
                List<GH_String> declared = Definition_code_str.EnsurePath(new GH_Path(j));
                // If the counts run past the end of Used_Instructions, the indexer throws and the
                // empty catch ends this module's loop with its branch partly filled. Since
                // lineCounter_dec stops at the failing index, each later module throws at once and
                // keeps an empty branch.
                try
                {
                    // Every module but the last takes numofLine instructions; the last takes
                    // numofLine_atLast.
                    if ( j < NumofModules.Value - 1 )
                    {
                        int movcount = 0;
                        for ( int i = 0; i < numofLine.Value; i++ )
                        {
                            //标准wobj中也需定义 package call call module.
                            if ( Used_Instructions[lineCounter_dec] is IMotionInstruction _mov && !declared.Exists(d => d.Value == _mov.Robtarget.Write_ABBType_Declaration()) )
                            {
                                // movcount always equals the branch's current count, so each new
                                // declaration is appended. The Exists check sees it because
                                // declared is this same branch list, which keeps duplicates out
                                // within one module; a target used in two modules is declared in
                                // both.
                                this.Definition_code_str.Insert(new GH_String(_mov.Robtarget.Write_ABBType_Declaration()), new GH_Path(j), movcount); //不做可能影響用在同位階的兩個wobj同樣名字的問題
                                movcount += 1;
                            }
                            // Advances for every instruction, motion or not, so module boundaries
                            // follow instruction counts rather than motion counts.
                            lineCounter_dec += 1;
                        }
                    }
                    else
                    {
                        // The last module runs the same scan with its own line count.
                        int movcount = 0;
                        for ( int i = 0; i < numofLine_atLast.Value; i++ )
                        {
                            //标准wobj中也需定义 package call call module.
                            if ( Used_Instructions[lineCounter_dec] is IMotionInstruction _mov && !declared.Exists(d => d.Value == _mov.Robtarget.Write_ABBType_Declaration()) )
                            {
                                Definition_code_str.Insert(new GH_String(_mov.Robtarget.Write_ABBType_Declaration()), new GH_Path(j), movcount); //不做可能影響用在同位階的兩個wobj同樣名字的問題
                                movcount += 1;
                            }
                            lineCounter_dec += 1;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Wraps all instructions in PROC &lt;FileName&gt;_main for single-module export, one line per
        /// instruction.
        /// </summary>
        public virtual void Writing_Instruction_Code()
        {
            // Cleared first, so each call rebuilds the procedure from scratch.
            Instructions_code.Clear();

            Instructions_code.Add("PROC " + FileName + "_main()");  // 'Code Generator Output
            for (int i = 0; i < Used_Instructions.Count; i++)
            {
                // Each instruction renders its own RAPID line; nothing is filtered or deduplicated
                // here.
                Instructions_code.Add(Used_Instructions[i].Write_RAPID_Instruction());
            }
            Instructions_code.Add("ENDPROC");
        }

        /// <summary>
        /// Builds the init procedure's Load/Unload sequence so that the next module is loaded
        /// before the current one runs, and the previous one is unloaded after. For 3 modules it
        /// yields: Load f0, Load f1, run f0; blank, Load f2, run f1, Unload f0; blank, run f2,
        /// Unload f1, Unload f2.
        /// </summary>
        public void Writing_LoadUnload_Instruction_forMainModule( GH_Integer NumofModules, GH_String fileDir, List<GH_String> fileName )
        {
            Instructions_LoadUnload_code_List.Clear();

            for ( int j = 0; j < NumofModules.Value; j++ )
            {
                // The j == 0 case is tested first, so with a single module the last-module branch
                // never runs. This branch reads fileName[j + 1], so fileName needs at least two
                // entries.
                if ( j == 0 )
                {
                    Load ld0 = new Load(fileDir.Value, fileName[j].Value);
                    Load ld1 = new Load(fileDir.Value, fileName[j + 1].Value);

                    Instructions_LoadUnload_code_List.Add(new GH_String(ld0.Write_RAPID_Instruction()));
                    Instructions_LoadUnload_code_List.Add(new GH_String(ld1.Write_RAPID_Instruction()));
                    // Module 0 runs only after both it and module 1 have been loaded.
                    Instructions_LoadUnload_code_List.Add(new GH_String(ld0.Write_RAPID_Execution()));

                }
                else if ( j == NumofModules.Value - 1 )
                {
                    // The last module loads nothing new: it runs the module already loaded by the
                    // previous step, then unloads both the previous module and itself.
                    Load ld0 = new Load(fileDir.Value, fileName[j].Value);
                    Unload ul0 = new Unload(fileDir.Value, fileName[j - 1].Value);
                    Unload ul1 = new Unload(fileDir.Value, fileName[j].Value);

                    // A blank line separates each module's group of lines in the init procedure.
                    Instructions_LoadUnload_code_List.Add(new GH_String(""));
                    Instructions_LoadUnload_code_List.Add(new GH_String(ld0.Write_RAPID_Execution()));//PROC Init() 已執行過一次，此位置為Init內的第一個function
                    Instructions_LoadUnload_code_List.Add(new GH_String(ul0.Write_RAPID_Instruction()));
                    Instructions_LoadUnload_code_List.Add(new GH_String(ul1.Write_RAPID_Instruction()));
                }
                else
                {
                    // A middle module preloads its successor, runs itself, then unloads its
                    // predecessor; fileName must hold an entry for index j + 1.
                    Load ld0 = new Load(fileDir.Value, fileName[j].Value);
                    Load ld1 = new Load(fileDir.Value, fileName[j + 1].Value);
                    Unload ul0 = new Unload(fileDir.Value, fileName[j - 1].Value);

                    Instructions_LoadUnload_code_List.Add(new GH_String(""));
                    Instructions_LoadUnload_code_List.Add(new GH_String(ld1.Write_RAPID_Instruction()));
                    Instructions_LoadUnload_code_List.Add(new GH_String(ld0.Write_RAPID_Execution()));//PROC Init() 已執行過一次，此位置為Init內的第一個function
                    Instructions_LoadUnload_code_List.Add(new GH_String(ul0.Write_RAPID_Instruction()));
                }
            }
        }

        /// <summary>
        /// Splits the instructions into the bodies of the per-module procedures, one branch per
        /// module.
        /// </summary>
        public void Writing_Instruction_CodeForLoadAndUnload( GH_Integer NumofModules, GH_Integer numofLine, GH_Integer numofLine_atLast )
        {
            // Both outputs are cleared, so the main-module list ends up holding only what this
            // call routes to it.
            Instructions_code_str.Clear();
            Instructions_onMainMoule_code_list.Clear();

            // Must walk Used_Instructions with the same counts as the declaration pass, so that
            // branch j here matches branch j of Definition_code_str.
            int opcount = 0;

            for ( int j = 0; j < NumofModules.Value; j++ )
            {
                Instructions_code_str.EnsurePath(new GH_Path(j)); // a branch for every module, as in the declaration pass
                // Uses numofLine for every module but the last, like the declaration pass.
                if ( j < NumofModules.Value - 1 )
                {
                    int movcount = 0;
                    // AccSet and De_ActUnit lines go to the init procedure instead of this
                    // module's branch, yet they still use a slot of numofLine, so a module can
                    // hold fewer lines than numofLine.
                    for ( int i = 0; i < numofLine.Value; i++ )
                    {
                        //標準wobj中也需定義 package call call module.

                        if ( Used_Instructions[opcount].InstructionID == (int)SYRONIX.Enum.InstructionID.AccSet || Used_Instructions[opcount].InstructionID == (int)SYRONIX.Enum.InstructionID.De_ActUnit )
                        {
                            //check 使用者輸入 --若使用者direct 使用"Load"、"UnLoad"再輸入這兩行會出bug
                            Instructions_onMainMoule_code_list.Add(new GH_String(Used_Instructions[opcount].Write_RAPID_Instruction()));
                        }
                        else
                        {
                            // movcount tracks the branch count, so each kept line is appended in
                            // instruction order.
                            Instructions_code_str.Insert(new GH_String(Used_Instructions[opcount].Write_RAPID_Instruction()), new GH_Path(j), movcount); //不做可能影響用在同位階的兩個wobj同樣名字的問題
                            movcount += 1;
                        }
                        // Advances for routed and kept lines alike. This pass has no catch, so
                        // counts that run past the list throw out of the method.
                        opcount += 1;
                    }
                }
                else
                {
                    int movcount = 0;
                    // The last module uses numofLine_atLast under the same routing rule.
                    for ( int i = 0; i < numofLine_atLast.Value; i++ )
                    {
                        //標準wobj中也需定義 package call call module.

                        if ( Used_Instructions[opcount].InstructionID == (int)SYRONIX.Enum.InstructionID.AccSet || Used_Instructions[opcount].InstructionID == (int)SYRONIX.Enum.InstructionID.De_ActUnit )
                        {
                            // These lines are collected in the order met, across all modules,
                            // ahead of the Load/Unload lines in init.
                            Instructions_onMainMoule_code_list.Add(new GH_String(Used_Instructions[opcount].Write_RAPID_Instruction()));
                        }
                        else
                        {
                            // Appended after the earlier lines of the last module; the RETURN
                            // below then goes to index movcount, after all of them.
                            Instructions_code_str.Insert(new GH_String(Used_Instructions[opcount].Write_RAPID_Instruction()), new GH_Path(j), movcount); //不做可能影響用在同位階的兩個wobj同樣名字的問題
                            movcount += 1;
                        }
                        opcount += 1;
                    }

                    // Only the last module ends with RETURN.
                    Instructions_code_str.Insert(new GH_String("RETURN;"), new GH_Path(j), movcount);
                }
            }

            // A trailing blank line separates the lifted instructions from the Load/Unload lines
            // that ExportCode_ForLoadAndUnload writes after them.
            Instructions_onMainMoule_code_list.Add(new GH_String(""));
        }

        /// <summary>
        /// Concatenates the full RAPID text of each procedure in list order; the export writes it
        /// after the main instructions.
        /// </summary>
        public virtual void Writing_SubProcedure_Code()
        {
            subProc_code.Clear();
            foreach (Procedure _proc in __used_procedures)
            {
                subProc_code.AddRange(_proc.Write_RAPID_PROC_Code_in_Module());
            }
        }

        /// <summary>
        /// Writes &lt;Dir&gt;/&lt;FileName&gt;_&lt;yyMMdd&gt;/, holding &lt;FileName&gt;_main.mod,
        /// which only calls &lt;FileName&gt;_main, and &lt;FileName&gt;_01.mod, holding
        /// declarations, instructions and sub-procedures. Returns the folder name.
        /// </summary>
        public virtual string ExportCode()
        {
            Code_mod.Clear();
            // The six-digit day stamp keeps exports from different days in separate folders;
            // exports on the same day reuse one folder.
            string n = DateTime.Now.ToString("yyMMdd");
            int nInt = int.Parse(n);

            string timeUpdate = "_" + n;

            FileName_withDetails = FileName + timeUpdate;
            string dir = Dir.Value + @"/" + FileName_withDetails;
            string strPath = dir + "/" + FileName + "_main.mod";
            // Creates the root folder first, since the subfolder is made through it.
            DirectoryInfo d_dirInfo = new DirectoryInfo(Dir.Value);
            if (!d_dirInfo.Exists)
            {
                d_dirInfo.Create();
            }
            // The subfolder is created if missing, and an existing same-day folder is reused.
            DirectoryInfo dirInfo = d_dirInfo.CreateSubdirectory(FileName_withDetails);

            // The false argument overwrites any earlier file with the same path instead of
            // appending.
            using (StreamWriter sw1 = new StreamWriter(strPath, false))
            {
                sw1.WriteLine("");
                sw1.WriteLine("MODULE Module_From_SYRONIX");
                // The main procedure only calls the _main procedure written into the _01 module.
                sw1.WriteLine("PROC Main()" + "\n" + FileName + "_main;" + "\n" + "ENDPROC");
                sw1.WriteLine("ENDMODULE");
            }


            string strPath2 = dir + "/" + FileName + "_01" + ".mod";

            using (StreamWriter sw = new StreamWriter(strPath2, false))
            {
                sw.WriteLine("");
                sw.WriteLine("MODULE " + FileName + "_01");
                // Code_mod sections by path: a defCode marker at {0}, declarations at {1},
                // instructions at {2}, sub-procedures at {3}, and a trailing marker at {4}.
                Code_mod.Add("defCode", new GH_Path(0));
                foreach (string _dcf in Definition_code)
                {
                    sw.WriteLine(_dcf);
                }
                Code_mod.AddRange(Definition_code, new GH_Path(1));

                foreach (string _fcf in Instructions_code)
                {
                    sw.WriteLine(_fcf);
                }
                Code_mod.AddRange(Instructions_code, new GH_Path(2));

                // Sub-procedures are written after ENDPROC of the main procedure and before
                // ENDMODULE, so they sit in the same module.
                if (__used_procedures != null)
                {
                    foreach (string _scf in subProc_code)
                    {
                        sw.WriteLine(_scf);
                    }
                    Code_mod.AddRange(subProc_code, new GH_Path(3));
                    sw.WriteLine("ENDMODULE");
                    Code_mod.Add("main", new GH_Path(4));
                }
                else
                {
                    sw.WriteLine("main");
                    Code_mod.Add("ENDMODULE", new GH_Path(3));
                }
            }
            return FileName_withDetails;
        }

        /// <summary>
        /// Writes the main module, the init module and one file per numbered module.
        /// Returns the name of the dated folder.
        /// </summary>
        public string ExportCode_ForLoadAndUnload(GH_Integer NumofModules, GH_Integer codeSolverOnline, List<GH_String> fileName)
        {
            // Each export starts Code_mod from empty, so it reflects only this export's files.
            Code_mod.Clear();
            string n = DateTime.Now.ToString("yyMMdd");
            int nInt = int.Parse(n);

            string timeUpdate = "_" + n;

            FileName_withDetails = FileName + timeUpdate;

            // The folder is named the same way as in ExportCode, so both layouts on the same day
            // write into one folder.
            string dir = Dir.Value + @"/" + FileName_withDetails;
            string strPath = dir + "/" + FileName + "_main.mod";
            DirectoryInfo d_dirInfo = new DirectoryInfo(Dir.Value);
            if (!d_dirInfo.Exists)
            {
                d_dirInfo.Create();
            }
            DirectoryInfo dirInfo = d_dirInfo.CreateSubdirectory(FileName_withDetails);

            // Overwrites any earlier main module of the same name.
            using (StreamWriter sw1 = new StreamWriter(strPath, false))
            {
                sw1.WriteLine("");
                sw1.WriteLine("MODULE Module_From_SYRONIX");
                // Main only calls the init procedure, which loads and runs the numbered modules
                // through the Load/Unload lines.
                sw1.WriteLine("PROC Main()" + "\n" + FileName + "_init;" + "\n" + "RETURN;" + "\n" + "ENDPROC");
                sw1.WriteLine("ENDMODULE");
            }


            // The init module carries the shared declarations and the whole load, run and unload
            // sequence.
            string strPath2 = dir + "/" + FileName + "_init" + ".mod";

            // The init module is written in every mode; offline its Load/Unload list is empty.
            {
                using (StreamWriter sw = new StreamWriter(strPath2, false))
                {
                    sw.WriteLine("MODULE init");

                    // Code_mod sections here: defCode marker at {0}, non-target declarations at
                    // {1}, and at {2} a funcCode marker, the lifted instructions, the Load/Unload
                    // lines and ENDPROC, then sub-procedures at {3} and ENDMODULE at {4}.
                    Code_mod.Add("defCode", new GH_Path(0));
                    if ( nonTarget_Definition_code_list != null)
                    {
                        foreach (GH_String _dcf in nonTarget_Definition_code_list)
                        {
                            sw.WriteLine(_dcf.Value);
                        }
                    }
                    // ConvertAll runs outside the null check above, so the list must be allocated.
                    Code_mod.AddRange(nonTarget_Definition_code_list.ConvertAll(x => x.Value), new GH_Path(1));

                    sw.WriteLine("PROC " + FileName + "_init()");

                    // Lifted instructions such as AccSet are written first, so they run before any
                    // Load line.
                    Code_mod.Add("funcCode", new GH_Path(2));
                    if (Instructions_onMainMoule_code_list != null)
                    {
                        foreach (GH_String _fcf in Instructions_onMainMoule_code_list)
                        {
                            sw.WriteLine(_fcf.Value);
                        }
                    }
                    Code_mod.AddRange(Instructions_onMainMoule_code_list.ConvertAll(x => x.Value), new GH_Path(2));

                    // Written after the lifted instructions, in the order built by
                    // Writing_LoadUnload_Instruction_forMainModule.
                    if (Instructions_LoadUnload_code_List != null)
                    {
                        foreach (GH_String _fcf in Instructions_LoadUnload_code_List)
                        {
                            sw.WriteLine(_fcf.Value);
                        }
                    }
                    Code_mod.AddRange(Instructions_LoadUnload_code_List.ConvertAll(x => x.Value), new GH_Path(2));

                    // Closes the init procedure; any sub-procedures follow inside the same module.
                    sw.WriteLine("ENDPROC");
                    Code_mod.Add("ENDPROC", new GH_Path(2));

                    // Sub-procedure text is placed in the init module rather than in the numbered
                    // modules.
                    if ( __used_procedures != null )
                    {
                        foreach ( string _scf in subProc_code )
                        {
                            sw.WriteLine( _scf );
                        }
                        Code_mod.AddRange( subProc_code, new GH_Path( 3 ) );
                        sw.WriteLine( "ENDMODULE" );
                        Code_mod.Add( "ENDMODULE", new GH_Path( 4 ) );
                    }
                    else
                    {
                        sw.WriteLine("ENDMODULE");
                        Code_mod.Add("init", new GH_Path(3));
                    }
                }
            }

            // One file per module index. fileName must hold at least NumofModules entries, and
            // both structures must hold a branch at each index.
            for (int i = 0; i < NumofModules.Value; i++)
            {
                // Each file is named after its module entry, matching the names used in the
                // Load/Unload lines.
                string strPath3 = dir + "/" + fileName[i].Value + ".mod";

                using (StreamWriter sw = new StreamWriter(strPath3, false))
                {
                    // Each numbered file wraps its robtarget declarations and instructions in a
                    // single PROC named after the file, which init calls once the module is loaded.
                    sw.WriteLine("MODULE " + fileName[i].Value);
                    sw.WriteLine("PROC " + fileName[i].Value + "()");

                    // Branches is indexed by position. The EnsurePath calls in both passes create
                    // branch j for each module in order, so index i here is module i even when a
                    // branch is empty.
                    if (Definition_code_str.Branches[i].Count > 0)
                    {
                        foreach(GH_String _crv in Definition_code_str.Branches[i])
                        {
                            sw.WriteLine(_crv.Value);
                        }
                    }

                    // Instruction lines follow the declarations; for the last module they end with
                    // the RETURN added by the instruction pass.
                    if (Instructions_code_str.Branches[i].Count > 0)
                    {
                        foreach (GH_String _inst in Instructions_code_str.Branches[i])
                        {
                            sw.WriteLine(_inst.Value);
                        }
                    }

                    // Every numbered file is closed the same way, whether its branches held lines
                    // or not.
                    sw.WriteLine("ENDPROC");
                    sw.WriteLine("ENDMODULE");
                }
            }

            // Returns only the folder name, not the full path; the caller gets the location from
            // Dir and this value.
            return FileName_withDetails;
        }
    }
    
}
