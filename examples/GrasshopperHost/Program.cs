// Host example: does Grasshopper's part for the 004_SYRONIX plug-in through the Grasshopper
// stand-in. It loads the plug-in, lists the components and parameters it registers, and runs a
// definition file: components, input values, built-in UI values, wires; then it solves the
// document and prints every output and every runtime message.
// Usage: GrasshopperHost.exe [plugin.dll] [definition.txt]   (the plug-in defaults to 004_SYRONIX.dll beside the exe)
// Definition lines: component ID CLASS; set ID.PORT TYPE VALUE... (Values.Set: a value {0;1}
// starts that branch of a tree input; 'folder' gives a full path); ui ID GROUP ELEMENT ...;
// menu ID TEXT; wire ID.OUT ID.IN.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper;
using Grasshopper.Kernel;

namespace GrasshopperHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // The plug-in is the first argument ending in .dll, in any letter case; with none,
            // 004_SYRONIX.dll in the executable's base folder is used.
            string plugin = args.FirstOrDefault(a => a.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "004_SYRONIX.dll");
            // The definition is the first argument not ending in .dll, so the two arguments may
            // come in either order; it is null when there is none, and then Main stops after the
            // listing.
            string definition = args.FirstOrDefault(a => !a.EndsWith(".dll", StringComparison.OrdinalIgnoreCase));

            GH_AssemblyInfo info = Instances.ComponentServer.LoadPlugin(plugin);
            Console.WriteLine("Plug-in " + info.Name + " " + info.Id + " at " + info.Location);
            // A proxy whose LoadError is set is listed with that error instead of its name,
            // category and exposure.
            foreach (GH_ObjectProxy proxy in Instances.ComponentServer.ObjectProxies)
            {
                string kind = proxy.IsComponent ? "component" : "parameter";
                Console.WriteLine(proxy.LoadError != null
                    ? $"  {kind} {proxy.Type.Name}: not created: {proxy.LoadError}"
                    : $"  {kind} {proxy.Type.Name} \"{proxy.Name}\" ({proxy.Category}/{proxy.SubCategory}, {proxy.Exposure})");
            }
            if (definition == null) return 0;

            Console.WriteLine();
            Console.WriteLine("Definition " + definition);
            // A missing or unreadable definition file throws here, outside Run's per-line error
            // handling, and ends the program.
            new Definition().Run(File.ReadAllLines(definition));
            return 0;
        }
    }

    /// <summary>Builds a document from the definition's lines, solves it and prints the results.</summary>
    internal class Definition
    {
        /// <summary>
        /// Keyed by the IDs from component lines. Add throws on a repeated ID, which Run reports
        /// for that line, and the first component keeps the ID.
        /// </summary>
        private readonly Dictionary<string, GH_Component> components = new Dictionary<string, GH_Component>();
        private readonly GH_Document document = new GH_Document();

        public void Run(string[] lines)
        {
            // Each line is handled on its own: an error prints its 1-based line number and the
            // loop goes on, so later lines naming a component that failed to be created fail with
            // 'not created?'.
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                // A null separator array splits on any whitespace. A command with too few words
                // throws IndexOutOfRangeException, which is printed like any other error.
                string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (words[0])
                    {
                        case "component": Create(words[1], words[2]); break;
                        case "set": Values.Set(Port(words[1], true), words[2], words.Skip(3).ToArray(), line); break;
                        case "ui": UserInterface.Apply(Component(words[1]), words.Skip(2).ToArray()); break;
                        case "menu": UserInterface.Menu(Component(words[1]), string.Join(" ", words.Skip(2))); break;
                        // The output comes first on the line but is added last: 'wire a.0 b.x'
                        // adds output 0 of a as a source of input x of b.
                        case "wire": Port(words[2], true).AddSource(Port(words[1], false)); break;
                        default: throw new FormatException("unknown command '" + words[0] + "'");
                    }
                }
                catch (Exception exception)
                {
                    // Errors wrapped in TargetInvocationException are shown by their inner
                    // message; all others by their own message.
                    Console.WriteLine($"line {n + 1}: {(exception as TargetInvocationException)?.InnerException?.Message ?? exception.Message}");
                }
            }
            // Components join the document only after every line is read, and only those created
            // without error. The document is then solved once, before anything is printed.
            foreach (var component in components.Values) document.AddObject(component, false);
            document.NewSolution(false);
            foreach (var entry in components) Print(entry.Key, entry.Value);
        }

        /// <summary>Creates the component of that class; one whose constructor throws is reported.</summary>
        private void Create(string id, string className)
        {
            // Classes are matched by their simple type name, case-sensitively, among component
            // proxies only; the first match wins.
            var proxy = Instances.ComponentServer.ObjectProxies.FirstOrDefault(p => p.Type.Name == className && p.IsComponent)
                ?? throw new ArgumentException("no component class " + className);
            GH_Component component;
            try
            {
                component = (GH_Component)proxy.CreateInstance();
            }
            catch (TargetInvocationException exception)
            {
                throw new InvalidOperationException($"{id}: {className} could not be created: {exception.InnerException?.Message}");
            }
            // A repeated ID makes Add throw after the instance is built, so that instance is
            // neither kept nor listed.
            components.Add(id, component);
            Console.WriteLine($"{id} = {className}");
            for (int i = 0; i < component.Params.Input.Count; i++) Console.WriteLine($"  in  {i} {Describe(component.Params.Input[i])}");
            for (int i = 0; i < component.Params.Output.Count; i++) Console.WriteLine($"  out {i} {Describe(component.Params.Output[i])}");
        }

        private static string Describe(IGH_Param param) =>
            $"{param.NickName} ({param.TypeName}, {param.Access}{(param.Optional ? ", optional" : "")})";

        private GH_Component Component(string id) =>
            components.TryGetValue(id, out GH_Component component) ? component : throw new ArgumentException("no component '" + id + "' (not created?)");

        /// <summary>"id.port": the port is an index, or a parameter's NickName or Name.</summary>
        private IGH_Param Port(string reference, bool input)
        {
            // Only the first dot separates the ID, so a port name may contain dots but an ID may
            // not.
            int dot = reference.IndexOf('.');
            if (dot < 0) throw new FormatException("'" + reference + "' is not component.port");
            var component = Component(reference.Substring(0, dot));
            var list = input ? component.Params.Input : component.Params.Output;
            string port = reference.Substring(dot + 1);
            // A number in range picks by index. Any other text, including an out-of-range or
            // negative number, is looked up by NickName or Name, so 'a.5' on a component with
            // three inputs looks for a parameter named 5.
            var param = int.TryParse(port, out int index) && index >= 0 && index < list.Count
                ? list[index]
                : list.FirstOrDefault(p => p.NickName == port || p.Name == port);
            return param ?? throw new ArgumentException("no " + (input ? "input" : "output") + " '" + port + "' on " + component.GetType().Name);
        }

        private static void Print(string id, GH_Component component)
        {
            Console.WriteLine();
            Console.WriteLine($"== {id} ({component.GetType().Name})");
            // Messages are grouped by level, most severe first. Within each level, the component's
            // own messages come before those of its inputs, then its outputs.
            foreach (var level in new[] { GH_RuntimeMessageLevel.Error, GH_RuntimeMessageLevel.Warning, GH_RuntimeMessageLevel.Remark })
            {
                foreach (string message in component.RuntimeMessages(level)) Console.WriteLine($"  [{level}] {message}");
                foreach (var param in component.Params.Input.Concat(component.Params.Output))
                {
                    foreach (string message in param.RuntimeMessages(level)) Console.WriteLine($"  [{level}] {param.NickName}: {message}");
                }
            }
            for (int i = 0; i < component.Params.Output.Count; i++)
            {
                var output = component.Params.Output[i];
                var data = output.VolatileData;
                Console.WriteLine($"  out {i} {output.NickName}: {data.DataCount} item(s)");
                foreach (var path in data.Paths)
                {
                    var branch = data.get_Branch(path);
                    // Each item is printed with its branch path and its index within that branch;
                    // a null item prints as <null>.
                    for (int j = 0; j < branch.Count; j++) Console.WriteLine($"    {path} [{j}] {branch[j]?.ToString() ?? "<null>"}");
                }
            }
        }
    }
}
