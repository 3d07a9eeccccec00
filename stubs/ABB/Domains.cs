// Stand-in for ABB's PC SDK (motion, RAPID, file system and I/O domains of a controller): each
// reads and writes the controller's state folder described in Controller.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ABB.Robotics.Controllers.RapidDomain;

namespace ABB.Robotics.Controllers.MotionDomain
{
    public enum CoordinateSystemType { World, Base, Tool, WorkObject }

    public class MotionSystem
    {
        private readonly Controller controller;
        internal MotionSystem(Controller controller) => this.controller = controller;

        /// <summary>The units of motion.txt, read at each access so that they follow the file.</summary>
        public MechanicalUnit[] MechanicalUnits => controller.ReadLines("motion.txt").Select(l => new MechanicalUnit(l)).ToArray();
    }

    public class MechanicalUnit
    {
        private readonly Dictionary<string, double[]> values;

        internal MechanicalUnit(string line)
        {
            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            values = parts.Skip(1).ToDictionary(p => p.Substring(0, p.IndexOf('=')),
                p => p.Substring(p.IndexOf('=') + 1).Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray());
        }

        private double[] Get(string key, int count) => values.TryGetValue(key, out double[] v) ? v : Enumerable.Repeat(9E9, count).ToArray();

        /// <summary>The unit's stored TCP pose; the controller keeps one pose for all frames.</summary>
        public RobTarget GetPosition(CoordinateSystemType coordinateSystem)
        {
            double[] t = Get("trans", 3), q = Get("rot", 4);
            return new RobTarget { Trans = new Pos { X = (float)t[0], Y = (float)t[1], Z = (float)t[2] }, Rot = new Orient { Q1 = q[0], Q2 = q[1], Q3 = q[2], Q4 = q[3] } };
        }

        public JointTarget GetPosition()
        {
            double[] r = Get("rax", 6), e = Get("eax", 6);
            return new JointTarget
            {
                RobAx = new RobJoint { Rax_1 = (float)r[0], Rax_2 = (float)r[1], Rax_3 = (float)r[2], Rax_4 = (float)r[3], Rax_5 = (float)r[4], Rax_6 = (float)r[5] },
                ExtAx = new ExtJoint { Eax_a = (float)e[0], Eax_b = (float)e[1], Eax_c = (float)e[2], Eax_d = (float)e[3], Eax_e = (float)e[4], Eax_f = (float)e[5] }
            };
        }
    }
}

namespace ABB.Robotics.Controllers.RapidDomain
{
    public struct Pos { public float X, Y, Z; }
    public struct Orient { public double Q1, Q2, Q3, Q4; }
    public struct RobTarget { public Pos Trans; public Orient Rot; }
    public struct RobJoint { public float Rax_1, Rax_2, Rax_3, Rax_4, Rax_5, Rax_6; }
    public struct ExtJoint { public float Eax_a, Eax_b, Eax_c, Eax_d, Eax_e, Eax_f; }
    public struct JointTarget { public RobJoint RobAx; public ExtJoint ExtAx; }

    public enum RapidLoadMode { Add, Replace }

    public class Rapid
    {
        private readonly Task[] tasks;
        internal Rapid(Controller controller, string[] names) => tasks = names.Select(n => new Task(controller, n.Trim())).ToArray();
        public Task[] GetTasks() => tasks;
    }

    public class Task
    {
        private readonly Controller controller;
        internal Task(Controller controller, string name) { this.controller = controller; Name = name; }

        public string Name { get; }

        /// <summary>Folder of the modules loaded into this task.</summary>
        internal string ModuleFolder => Path.Combine(controller.Folder, "RAPID", Name);

        /// <summary>
        /// Loads a program from the controller's file system: a .pgf lists its module files, any
        /// other file is the program's one module. Replace unloads the modules loaded before.
        /// </summary>
        public void LoadProgramFromFile(string path, RapidLoadMode mode)
        {
            string file = controller.FileSystem.OnController(path);
            if (!File.Exists(file)) throw new ArgumentException("No program file " + path);
            if (mode == RapidLoadMode.Replace && Directory.Exists(ModuleFolder)) Directory.Delete(ModuleFolder, true);
            Directory.CreateDirectory(ModuleFolder);
            IEnumerable<string> modules = file.EndsWith(".pgf", StringComparison.OrdinalIgnoreCase)
                ? Regex.Matches(File.ReadAllText(file), @"[\w.-]+\.mod").Cast<Match>().Select(m => Path.Combine(Path.GetDirectoryName(file), m.Value))
                : new[] { file };
            foreach (string module in modules) File.Copy(module, Path.Combine(ModuleFolder, Path.GetFileName(module)), true);
        }
    }
}

namespace ABB.Robotics.Controllers.FileSystemDomain
{
    public class FileSystem
    {
        private readonly Controller controller;
        internal FileSystem(Controller controller) => this.controller = controller;

        /// <summary>Folder on this PC that local paths are relative to.</summary>
        public string LocalDirectory { get; set; } = "";
        /// <summary>Folder on the controller that remote paths are relative to.</summary>
        public string RemoteDirectory { get; set; } = "";

        /// <summary>A path of the controller's file system as a path in its HOME folder.</summary>
        internal string OnController(string path) => Path.Combine(controller.Folder, "HOME", path.Replace('\\', '/').TrimStart('/'));

        private string Remote(string path) => OnController(RemoteDirectory.TrimEnd('/') + "/" + path);

        public bool DirectoryExists(string path) => Directory.Exists(Remote(path));
        public void CreateDirectory(string path) => Directory.CreateDirectory(Remote(path));

        /// <summary>Copies a local folder, with its files and sub-folders, onto the controller.</summary>
        public void PutDirectory(string localDirectory, string remoteDirectory)
        {
            string source = Path.Combine(LocalDirectory, localDirectory), target = Remote(remoteDirectory);
            foreach (string dir in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(Path.Combine(target, dir.Substring(source.Length).TrimStart('/', '\\')));
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                File.Copy(file, Path.Combine(target, file.Substring(source.Length).TrimStart('/', '\\')), true);
        }
    }
}

namespace ABB.Robotics.Controllers.IOSystemDomain
{
    [Flags]
    public enum IOFilterTypes { System = 1, Digital = 2, Analog = 4, Group = 8, Input = 16, Output = 32, Common = 128 }

    public class Unit
    {
        internal Unit(string name) => Name = name;
        public string Name { get; }
    }

    public class Signal
    {
        internal Signal(string line)
        {
            string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            Unit = parts[0];
            Name = parts[1];
            Type = parts[2].ToUpperInvariant();
            IsSystem = parts.Length > 3 && parts[3] == "system";
        }

        public string Name { get; }
        public string Unit { get; }
        /// <summary>DI, DO, AI, AO, GI or GO.</summary>
        public string Type { get; }
        internal bool IsSystem { get; }

        /// <summary>
        /// True when the signal has one of the asked kinds (digital, analog, group) and one of the
        /// asked directions, each where the filter names any; System asks for system signals.
        /// Common and an empty filter pass every signal.
        /// </summary>
        internal bool Matches(IOFilterTypes filter)
        {
            IOFilterTypes kind = Type[0] == 'D' ? IOFilterTypes.Digital : Type[0] == 'A' ? IOFilterTypes.Analog : IOFilterTypes.Group;
            IOFilterTypes direction = Type[1] == 'I' ? IOFilterTypes.Input : IOFilterTypes.Output;
            const IOFilterTypes kinds = IOFilterTypes.Digital | IOFilterTypes.Analog | IOFilterTypes.Group, directions = IOFilterTypes.Input | IOFilterTypes.Output;
            return ((filter & kinds) == 0 || (filter & kind) != 0)
                && ((filter & directions) == 0 || (filter & direction) != 0)
                && ((filter & IOFilterTypes.System) == 0 || IsSystem);
        }
    }

    public class UnitCollection : IEnumerable<Unit>
    {
        private readonly List<Unit> units;
        internal UnitCollection(IEnumerable<Unit> units) => this.units = units.ToList();
        public IEnumerator<Unit> GetEnumerator() => units.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SignalCollection : IEnumerable<Signal>
    {
        private readonly List<Signal> signals;
        internal SignalCollection(IEnumerable<Signal> signals) => this.signals = signals.ToList();
        public IEnumerator<Signal> GetEnumerator() => signals.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class IOSystem
    {
        private readonly Controller controller;
        internal IOSystem(Controller controller) => this.controller = controller;

        private IEnumerable<Signal> All() => controller.ReadLines("io.txt").Select(l => new Signal(l));

        /// <summary>The units that the signals of io.txt belong to, in order of appearance.</summary>
        public UnitCollection GetUnits() => new UnitCollection(All().Select(s => s.Unit).Distinct().Select(u => new Unit(u)));

        public SignalCollection GetSignals(IOFilterTypes filter) => new SignalCollection(All().Where(s => s.Matches(filter)));
    }
}
