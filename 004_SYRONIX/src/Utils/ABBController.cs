/*
 * Wraps an ABB robot controller for Grasshopper. It finds real or virtual controllers on the
 * network, connects to one by system GUID, and reads its pose, joint values, configuration entries
 * and I/O names into Grasshopper types. The parameterless instance holds the scanner and fills the
 * systemInfo_ghStr tree and systemID_list. The GUID instance must call connectController before
 * any method that uses controller or motionSystem. GetIOSystem caches the signal collection that
 * signalsInUnit later filters, so it has to run first, and the file transfer and upload methods
 * act on the controller of the ABBController they are passed rather than this instance's own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using ABB.Robotics.Controllers;
using ABB.Robotics.Controllers.MotionDomain;
using ABB.Robotics.Controllers.RapidDomain;
using ABB.Robotics.Controllers.Discovery;
using ABB.Robotics.Controllers.FileSystemDomain;
using ABB.Robotics.Controllers.IOSystemDomain;
using ABB.Robotics.Controllers.ConfigurationDomain;
using Rhino.Geometry;
using Rhino;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using SYRONIX.Enum;
using Grasshopper.Kernel;
using Eto.Forms;

namespace SYRONIX.Utils
{
    public class ABBController : SYRONIXController
    {
        /// <summary>
        /// Result of the latest scan, replaced on each call to scanningController.
        /// </summary>
        ControllerInfo[] controllerInfos;
        NetworkScanner networkScanner;
        /// <summary>
        /// Set only by the GUID constructor and read by connectController.
        /// </summary>
        GH_Guid systemGuid;
        /// <summary>
        /// Null until connectController runs; ReadMOC, GetIOSystem and the transfer and upload
        /// methods dereference it.
        /// </summary>
        public Controller controller;
        MotionSystem motionSystem;
        /// <summary>
        /// Six robot joint values, rebuilt by realtimeDisplay on each call.
        /// </summary>
        public GH_Number[] robAx;
        /// <summary>
        /// Six external-axis values, written only when realtimeDisplay is told an external axis is
        /// connected; otherwise it keeps whatever it held before.
        /// </summary>
        public GH_Number[] extAx;
        ABBRobots_ModelNo robotModel;
        /// <summary>
        /// Cached by GetIOSystem with its filter applied, so signalsInUnit only sees signals that
        /// passed that filter.
        /// </summary>
        SignalCollection signals;

        /// <summary>
        /// Scanning constructor: creates the scanner plus the empty output tree and ID list that
        /// scanningController appends to.
        /// </summary>
        public ABBController()
        {
            networkScanner = new NetworkScanner();
            systemInfo_ghStr = new GH_Structure<GH_String>();
            systemID_list = new List<GH_String>();
        }

        /// <summary>
        /// Connecting constructor: leaves the scanner and both output collections null, so
        /// scanningController cannot be used on this instance.
        /// </summary>
        public ABBController(GH_Guid systemId)
        {
            systemGuid = new GH_Guid(systemId);
        }

        public override void connectController()
        {
            controller = Controller.Connect(systemGuid.Value, ConnectionType.Standalone, autoConnect: false);
            // getPosition and realtimeDisplay read positions through this motion system, so it is
            // taken right after connecting.
            motionSystem = controller.MotionSystem;
        }

        /// <summary>
        /// Returns the first mechanical unit's pose in the coordinate system chosen by the integer,
        /// which is cast straight to CoordinateSystemType. Each basis vector is rotated by the
        /// sandwich product q·v·q̄ with the unit's orientation quaternion, Q1 being the scalar
        /// part. For example the identity orientation (1,0,0,0) leaves the X vector at (0,1,0,0),
        /// whose Vector part is (1,0,0).
        /// </summary>
        public Plane getPosition(GH_Integer coordSystemType)
        {
            var rt = motionSystem.MechanicalUnits[0].GetPosition((CoordinateSystemType)coordSystemType.Value);
            var x_vec = new Quaternion(0, 1, 0, 0);
            var z_vec = new Quaternion(0, 0, 1, 0);
            var rot = new Quaternion(rt.Rot.Q1, rt.Rot.Q2, rt.Rot.Q3, rt.Rot.Q4);
            x_vec = rot * x_vec * rot.Conjugate;
            z_vec = rot * z_vec * rot.Conjugate;

            var org = new Point3d(rt.Trans.X, rt.Trans.Y, rt.Trans.Z);
            // The rotated X and Z vectors are passed, in that order, as the plane's two direction
            // vectors, with the origin at the unit's translation.
            var rot_pln = new Plane(org, x_vec.Vector, z_vec.Vector);            
            return rot_pln;
        }
        /// <summary>
        /// Reads fourteen configuration values, each addressed by a domain, type, instance and
        /// attribute path, and returns them in the fixed order listed. Callers pick values by
        /// index, so adding or reordering entries shifts every later slot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GH_String[] ReadMOC()
        {
            ConfigurationDatabase cfgd = controller.Configuration;
            string[] cmdrob = { "RAPID", "TASK", "PERS", "tool0" };
            string[] cmdwobj = { "RAPID", "TASK", "PERS", "wobj0" };
            string[] cmdpay = { "RAPID", "TASK", "PERS", "payload" };
            string[] cmdspder = { "MOC", "SINGARTLIM", "SPEED_DEVIATION_A", "Value" };
            string[] cmdsdb = { "MOC", "SINGARTLIM", "SPEED_DEVIATION_B", "Value" };
            string[] cmdsdc = { "MOC", "SINGARTLIM", "SPEED_DEVIATION_C", "Value" };
            string[] cmdsdd = { "MOC", "SINGARTLIM", "SPEED_DEVIATION_D", "Value" };
            string[] cmdgdfa = { "MOC", "SINGARTLIM", "GOAL_DEVIATION_A", "Value" };
            string[] cmdgdfb = { "MOC", "SINGARTLIM", "GOAL_DEVIATION_B", "Value" };
            string[] cmdgdfc = { "MOC", "SINGARTLIM", "GOAL_DEVIATION_C", "Value" };
            string[] cmdgdfd = { "MOC", "SINGARTLIM", "GOAL_DEVIATION_D", "Value" };
            string[] cmdconv = { "MOC", "CONVEYOR", "ENC_MOT_RATIO", "Value" };
            string[] cmdpromax = { "MOC", "PROC", "MAX_ACCEL_SCALE", "Value" };
            // This stays the fourteenth entry, so the array length stays at 14.
            string[] cmdextra = { "", "", "", "" };

            // The last slot gets an empty string without a controller read whenever all four path
            // parts of cmdextra are empty, as they are here.
            GH_String[] controlist = new GH_String[14]
            {
            new GH_String(cfgd.Read(cmdrob)), new GH_String(cfgd.Read(cmdwobj)),
            new GH_String(cfgd.Read(cmdpay)), new GH_String(cfgd.Read(cmdspder)),
            new GH_String(cfgd.Read(cmdsdb)), new GH_String(cfgd.Read(cmdsdc)),
            new GH_String(cfgd.Read(cmdsdd)), new GH_String(cfgd.Read(cmdgdfa)),
            new GH_String(cfgd.Read(cmdgdfb)), new GH_String(cfgd.Read(cmdgdfc)),
            new GH_String(cfgd.Read(cmdgdfd)), new GH_String(cfgd.Read(cmdconv)),
            new GH_String(cfgd.Read(cmdpromax)), new GH_String(cmdextra.All(string.IsNullOrEmpty) ? "" : cfgd.Read(cmdextra))
            };
            return controlist;
        }


        /// <summary>
        /// Refreshes robAx from unit 0 and, when connected, extAx from unit 1; any other enum value
        /// leaves both arrays as they were.
        /// </summary>
        public void realtimeDisplay(ExternalAxisConnection externalAxisConnection)
        {
            if (externalAxisConnection == ExternalAxisConnection.Connected) // 외부 축 O
            {
                // Every element calls GetPosition again, so the six values come from six separate
                // readings and can differ if the robot moves between calls.
                robAx = new GH_Number[6];
                robAx[0] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_1);
                robAx[1] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_2);
                robAx[2] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_3);
                robAx[3] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_4);
                robAx[4] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_5);
                robAx[5] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_6);

                // Needs a second mechanical unit at index 1, from which the six external axes a to
                // f are taken.
                extAx = new GH_Number[6];
                extAx[0] = new GH_Number(motionSystem.MechanicalUnits[1].GetPosition().ExtAx.Eax_a);
                extAx[1] = new GH_Number(motionSystem.MechanicalUnits[1].GetPosition().ExtAx.Eax_b);
                extAx[2] = new GH_Number(motionSystem.MechanicalUnits[1].GetPosition().ExtAx.Eax_c);
                extAx[3] = new GH_Number(motionSystem.MechanicalUnits[1].GetPosition().ExtAx.Eax_d);
                extAx[4] = new GH_Number(motionSystem.MechanicalUnits[1].GetPosition().ExtAx.Eax_e);
                extAx[5] = new GH_Number(motionSystem.MechanicalUnits[1].GetPosition().ExtAx.Eax_f);
            }
            else if (externalAxisConnection == ExternalAxisConnection.NotConnected)
            {
                robAx = new GH_Number[6];
                robAx[0] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_1);
                robAx[1] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_2);
                robAx[2] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_3);
                robAx[3] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_4);
                robAx[4] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_5);
                robAx[5] = new GH_Number(motionSystem.MechanicalUnits[0].GetPosition().RobAx.Rax_6);
            }
        }

        /// <summary>
        /// Lists controllers of the requested kind; any kind other than Real or Virtual does
        /// nothing. Path {0} gets the count line, and controller i goes to path {i+1} with its name
        /// at index 0 and system ID at index 1, so systemID_list index i matches path {i+1}.
        /// Finding none throws after the count line was already inserted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void scanningController(ControllerType controllerType)
        {
            if (controllerType == ControllerType.Real)
            {
                controllerInfos = networkScanner.GetControllers(NetworkScannerSearchCriterias.Real);
                systemInfo_ghStr.Insert(new GH_String("Numbers of Real Controller : " + controllerInfos.Length.ToString()), new GH_Path(0), 0);

                if (controllerInfos.Length != 0)
                {
                    for (int i = 0; i < controllerInfos.Length; i++)
                    {
                        systemInfo_ghStr.Insert(new GH_String("Controller Name : " + controllerInfos[i].Name), new GH_Path(i + 1), 0);
                        systemInfo_ghStr.Insert(new GH_String("Controller ID : " + controllerInfos[i].SystemId.ToString()), new GH_Path(i + 1), 1);
                        // systemID_list is not cleared here, so a repeated scan appends its IDs
                        // after those of earlier scans.
                        systemID_list.Add(new GH_String(controllerInfos[i].SystemId.ToString()));
                    }
                }
                else
                    throw new Exception("We can't find any Real-Time controller");
            }
            else if(controllerType == ControllerType.Virtual)
            {
                controllerInfos = networkScanner.GetControllers(NetworkScannerSearchCriterias.Virtual);
                systemInfo_ghStr.Insert(new GH_String("Numbers of Virtual Controller : " + controllerInfos.Length.ToString()), new GH_Path(0), 0);

                if (controllerInfos.Length != 0)
                {
                    for (int i = 0; i < controllerInfos.Length; i++)
                    {
                        systemInfo_ghStr.Insert(new GH_String("Controller Name : " + controllerInfos[i].Name), new GH_Path(i + 1), 0);
                        systemInfo_ghStr.Insert(new GH_String("Controller ID : " + controllerInfos[i].SystemId.ToString()), new GH_Path(i + 1), 1);
                        systemID_list.Add(new GH_String(controllerInfos[i].SystemId.ToString()));
                    }
                }
                else
                {
                    throw new Exception("We can't find any Virtual controller");
                }
            }
        }

        /// <summary>
        /// Copies the local folder named dirNamewithTime into controllerDir on the controller. With
        /// ReadFtp, controllerDir is created when missing. Once it exists, the remote directory is
        /// extended by controllerDir and a trailing slash, and with WriteFtp the folder is put
        /// there under the same name. A folder of that name already present stops the transfer with
        /// a message box rather than an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void trasnferRAPIDFiles(ABBController abbCont, GH_String PCDir, GH_String remoteDir, GH_String controllerDir, GH_String dirNamewithTime)
        {
            UserAuthorizationSystem authSys = abbCont.controller.AuthenticationSystem;
            // Sets the PC-side and controller-side base directories that the file system calls
            // below work from.
            abbCont.controller.FileSystem.LocalDirectory = PCDir.Value;
            abbCont.controller.FileSystem.RemoteDirectory = remoteDir.Value;

            if (authSys.CheckDemandGrant(Grant.ReadFtp) == true)
            {
                if (abbCont.controller.FileSystem.DirectoryExists(controllerDir.Value) == false)
                {
                    abbCont.controller.FileSystem.CreateDirectory(controllerDir.Value);
                }
            }

            if (abbCont.controller.FileSystem.DirectoryExists(controllerDir.Value) == true)
            {
                // From here dirNamewithTime is checked and put under remoteDir + controllerDir +
                // "/", e.g. remoteDir "home/" and controllerDir "RAPID" give "home/RAPID/".
                abbCont.controller.FileSystem.RemoteDirectory = abbCont.controller.FileSystem.RemoteDirectory + "" + controllerDir.Value + "/";
                if (authSys.CheckDemandGrant(Grant.WriteFtp) == true)
                {
                    if (abbCont.controller.FileSystem.DirectoryExists(dirNamewithTime.Value) == true)
                    {
                        // The message text is built from the GH_String itself through its string
                        // conversion.
                        Rhino.UI.Dialogs.ShowMessage("" + dirNamewithTime + "/ Folder already exists in the controller. Transfer is impossible.", "Information");
                    }
                    else
                    {
                        // Source and destination folder names are the same value.
                        abbCont.controller.FileSystem.PutDirectory(dirNamewithTime.Value, dirNamewithTime.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Loads fileName_main.mod in place of the task's program and adds the module its Main calls,
        /// fileName + startModule (_01, or _init, which loads the numbered modules itself), both
        /// from the transferred folder, into every task whose name contains "Module0". This only
        /// happens in Auto mode and while holding mastership. In any other mode the method does
        /// nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void uploadRAPIDCode(ABBController abbCont, GH_String fileName, GH_String PCDir, GH_String remoteDir, GH_String controllerDir, GH_String dirNamewithTime, string startModule)
        {
            // The load path below starts from the RemoteDirectory set here.
            UserAuthorizationSystem authSys = abbCont.controller.AuthenticationSystem;
            abbCont.controller.FileSystem.LocalDirectory = PCDir.Value;
            abbCont.controller.FileSystem.RemoteDirectory = remoteDir.Value;

            try
            {
                if (abbCont.controller.OperatingMode == ControllerOperatingMode.Auto)
                {
                    ABB.Robotics.Controllers.RapidDomain.Task[] tasks = abbCont.controller.Rapid.GetTasks();
                    // Mastership is held for the whole loop and released when the using block
                    // ends, including when a load throws.
                    using (Mastership m = Mastership.Request(abbCont.controller))
                    {
                        foreach (ABB.Robotics.Controllers.RapidDomain.Task task in tasks)
                        {
                            if (task.Name.Contains("Module0"))
                            {
                                // "_main" goes first with Replace, which replaces the task's
                                // program, and startModule follows with Add so it joins that
                                // program instead of being wiped by the replace. Each path is
                                // RemoteDirectory/controllerDir/dirNamewithTime/fileName+module.mod,
                                // e.g. fileName "job" and startModule "_01" load job_main.mod,
                                // then job_01.mod. If startModule were "_main", both loads would
                                // use Add.
                                if (authSys.CheckDemandGrant(Grant.LoadRapidProgram))
                                    foreach (string module in new[] { "_main", startModule })
                                        task.LoadProgramFromFile(abbCont.controller.FileSystem.RemoteDirectory + "/" + controllerDir + "/" + dirNamewithTime + "/" + fileName.Value + module + ".mod", module == startModule ? RapidLoadMode.Add : RapidLoadMode.Replace);
                            }
                        }
                    }
                }
            }
            catch (ArgumentException)
            {
                // Rethrowing keeps the original stack trace; other exception types are not caught
                // either, so every failure reaches the caller.
                throw;
            }
        }

        /// <summary>
        /// Combines up to seven filter flags with bitwise OR, then lists the matching signals and
        /// all units.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GH_Structure<GH_String> GetIOSystem(int[] ioFilterType)
        {
            IOFilterTypes filter = 0;
            // A length of zero or more than seven matches no case and leaves filter at 0. For
            // example inputs 1 and 4 OR to 5, and a repeated flag such as 2 and 2 gives 2.
            switch (ioFilterType.Length)
            {
                case 1:
                    filter = (IOFilterTypes)ioFilterType[0]; break;
                case 2:
                    filter = (IOFilterTypes)(ioFilterType[0] | (ioFilterType[1])); break;
                case 3:
                    filter = (IOFilterTypes)(ioFilterType[0] | (ioFilterType[1]) | ioFilterType[2]); break;
                case 4:
                    filter = (IOFilterTypes)(ioFilterType[0] | (ioFilterType[1]) | ioFilterType[2] | ioFilterType[3]); break;
                case 5:
                    filter = (IOFilterTypes)(ioFilterType[0] | (ioFilterType[1]) | ioFilterType[2] | ioFilterType[3] | ioFilterType[4]); break;
                case 6:
                    filter = (IOFilterTypes)(ioFilterType[0] | (ioFilterType[1]) | ioFilterType[2] | ioFilterType[3] | ioFilterType[4] | ioFilterType[5]); break;
                case 7:
                    int sum = ioFilterType[0] | (ioFilterType[1]) | ioFilterType[2] | ioFilterType[3] | ioFilterType[4] | ioFilterType[5] | ioFilterType[6];
                    filter = (IOFilterTypes)sum;
                    filter = (IOFilterTypes)sum;
                    break;
            }

            // Units are not filtered; only signals take the filter.
            UnitCollection units = controller.IOSystem.GetUnits();
            // Stored in the field so signalsInUnit can reuse this filtered set.
            signals = controller.IOSystem.GetSignals(filter);
            GH_Structure<GH_String> ioStructure = new GH_Structure<GH_String>();
            int j = 1;
            // Path {1} holds a header at index 0 and signal names from index 1 in collection
            // order; path {0} holds the units the same way.
            ioStructure.Insert(new GH_String("ControllerSignal"), new GH_Path(1), 0);
            foreach (Signal o in signals)
            {
                ioStructure.Insert(new GH_String(o.Name), new GH_Path(1), j);
                j = j + 1;
            }
            int i = 1;
            ioStructure.Insert(new GH_String("ControllerUnit"), new GH_Path(0), 0);
            foreach (Unit g in units)
            {
                ioStructure.Insert(new GH_String(g.Name), new GH_Path(0), i);
                i = i + 1;
            }
            return ioStructure;
        }

        /// <summary>
        /// For each unit name i, path {i} gets a header at index 0 followed by the names of cached
        /// signals whose Unit matches.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GH_Structure<GH_String> signalsInUnit(List<GH_String> units)
        {
            GH_Structure<GH_String> unitSignals = new GH_Structure<GH_String>();
            for (int i = 0; i < units.Count; i++)
            {
                unitSignals.Insert(new GH_String("Signal of Unit : " + units[i].Value + ""), new GH_Path(i), 0);
                int j = 1;
                // Requires GetIOSystem to have filled signals first.
                foreach (Signal signal in signals)
                {
                    if (signal.Unit == units[i].Value)
                        unitSignals.Insert(new GH_String(signal.Name), new GH_Path(i), j);
                    // j advances for every signal, matching or not, so each name sits at its
                    // position in the full cached collection plus one, and the indices between
                    // matches stay empty.
                    j++;
                }
            }
            return unitSignals;
        }
    }
}
