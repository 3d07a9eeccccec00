// Stand-in for ABB's PC SDK (ABB.Robotics.Controllers, assembly ABB.Robotics.Controllers.PC): a
// controller is a device that commands a robot, so here it is a plain virtual controller whose
// state lives in a folder. ABB_CONTROLLERS_DIR names a folder holding one sub-folder per
// controller:
//   system.txt  Name=, SystemId=<guid>, Virtual=true|false, IPAddress=, OperatingMode=Auto|...,
//               Tasks=<task,...>, Grants=<grant,...> (all grants when absent)
//   motion.txt  one mechanical unit a line: <name> rax=6 angles eax=6 values trans=x,y,z rot=q1,q2,q3,q4
//   moc.txt     configuration: DOMAIN/TYPE/INSTANCE/ATTRIBUTE=value
//   io.txt      one signal a line: <unit> <signal> <DI|DO|AI|AO|GI|GO> [system]
//   HOME/       the controller's file system; RAPID/<task>/ the modules loaded into each task.
// Nothing is reached over a network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ABB.Robotics.Controllers.ConfigurationDomain;
using ABB.Robotics.Controllers.FileSystemDomain;
using ABB.Robotics.Controllers.IOSystemDomain;
using ABB.Robotics.Controllers.MotionDomain;
using ABB.Robotics.Controllers.RapidDomain;

namespace ABB.Robotics.Controllers
{
    public enum ConnectionType { Standalone, RobotStudio }

    public enum ControllerOperatingMode { Init, AutoChange, ManualFullSpeedChange, ManualReducedSpeed, ManualFullSpeed, Auto, NotApplicable }

    public class ControllerInfo
    {
        internal ControllerInfo(string folder)
        {
            Folder = folder;
            var system = Controller.ReadPairs(Path.Combine(folder, "system.txt"));
            Name = system.TryGetValue("Name", out string name) ? name : Path.GetFileName(folder);
            SystemId = Guid.Parse(system["SystemId"]);
            IsVirtual = !system.TryGetValue("Virtual", out string v) || bool.Parse(v);
            IPAddress = system.TryGetValue("IPAddress", out string ip) ? ip : "";
        }

        internal string Folder { get; }
        public string Name { get; }
        public Guid SystemId { get; }
        public bool IsVirtual { get; }
        public string IPAddress { get; }

        /// <summary>The controllers kept under ABB_CONTROLLERS_DIR.</summary>
        internal static IEnumerable<ControllerInfo> All()
        {
            string root = Environment.GetEnvironmentVariable("ABB_CONTROLLERS_DIR");
            if (string.IsNullOrEmpty(root) || !Directory.Exists(root)) return Enumerable.Empty<ControllerInfo>();
            return Directory.GetDirectories(root).Where(d => File.Exists(Path.Combine(d, "system.txt")))
                .OrderBy(d => d, StringComparer.Ordinal).Select(d => new ControllerInfo(d));
        }
    }

    public class Controller
    {
        private Controller(ControllerInfo info)
        {
            Folder = info.Folder;
            var system = ReadPairs(Path.Combine(Folder, "system.txt"));
            OperatingMode = system.TryGetValue("OperatingMode", out string mode)
                ? (ControllerOperatingMode)System.Enum.Parse(typeof(ControllerOperatingMode), mode) : ControllerOperatingMode.Auto;
            MotionSystem = new MotionSystem(this);
            Configuration = new ConfigurationDatabase(this);
            AuthenticationSystem = new UserAuthorizationSystem(system.TryGetValue("Grants", out string grants) ? grants.Split(',') : null);
            FileSystem = new FileSystem(this);
            Rapid = new Rapid(this, system.TryGetValue("Tasks", out string tasks) ? tasks.Split(',') : new[] { "T_ROB1" });
            IOSystem = new IOSystem(this);
        }

        internal string Folder { get; }
        public ControllerOperatingMode OperatingMode { get; }
        public MotionSystem MotionSystem { get; }
        public ConfigurationDatabase Configuration { get; }
        public UserAuthorizationSystem AuthenticationSystem { get; }
        public FileSystem FileSystem { get; }
        public Rapid Rapid { get; }
        public IOSystem IOSystem { get; }

        public static Controller Connect(Guid systemId, ConnectionType connectionType, bool autoConnect = true)
        {
            ControllerInfo info = ControllerInfo.All().FirstOrDefault(c => c.SystemId == systemId);
            if (info == null) throw new InvalidOperationException("No controller with system id " + systemId);
            return new Controller(info);
        }

        /// <summary>The lines of a state file, blank when the file is missing.</summary>
        internal string[] ReadLines(string file)
        {
            string path = Path.Combine(Folder, file);
            return File.Exists(path) ? File.ReadAllLines(path).Where(l => l.Trim().Length > 0).ToArray() : new string[0];
        }

        internal static Dictionary<string, string> ReadPairs(string path) => File.ReadAllLines(path)
            .Where(l => l.Contains("=")).ToDictionary(l => l.Substring(0, l.IndexOf('=')).Trim(), l => l.Substring(l.IndexOf('=') + 1).Trim());
    }

    /// <summary>Names of the grants that CheckDemandGrant checks.</summary>
    public static class Grant
    {
        public const string ReadFtp = "ReadFtp";
        public const string WriteFtp = "WriteFtp";
        public const string LoadRapidProgram = "LoadRapidProgram";
    }

    public class UserAuthorizationSystem
    {
        private readonly string[] grants;
        internal UserAuthorizationSystem(string[] grants) => this.grants = grants;
        public bool CheckDemandGrant(string grant) => grants == null || grants.Contains(grant);
    }

    /// <summary>Write access to the controller for as long as it is held.</summary>
    public class Mastership : IDisposable
    {
        private Mastership() { }
        public static Mastership Request(Controller controller) => new Mastership();
        public void Dispose() { }
    }
}

namespace ABB.Robotics.Controllers.Discovery
{
    [Flags]
    public enum NetworkScannerSearchCriterias { Real = 1, Virtual = 2 }

    public class NetworkScanner
    {
        public ControllerInfo[] GetControllers(NetworkScannerSearchCriterias criterias) => ControllerInfo.All()
            .Where(c => criterias.HasFlag(c.IsVirtual ? NetworkScannerSearchCriterias.Virtual : NetworkScannerSearchCriterias.Real)).ToArray();
    }
}

namespace ABB.Robotics.Controllers.ConfigurationDomain
{
    public class ConfigurationDatabase
    {
        private readonly Controller controller;
        internal ConfigurationDatabase(Controller controller) => this.controller = controller;

        /// <summary>The value at DOMAIN/TYPE/INSTANCE/ATTRIBUTE, empty when the database has none.</summary>
        public string Read(params string[] path)
        {
            string key = string.Join("/", path) + "=";
            string line = controller.ReadLines("moc.txt").FirstOrDefault(l => l.StartsWith(key, StringComparison.Ordinal));
            return line == null ? "" : line.Substring(key.Length);
        }
    }
}
