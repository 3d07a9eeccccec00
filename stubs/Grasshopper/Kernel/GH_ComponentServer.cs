// Stand-in for Grasshopper's component server and plug-in loading (Rhino's visual programming
// host): a plug-in assembly is loaded from a path, its GH_AssemblyInfo is registered with the
// assembly's location, and every document object class it holds is made once to read its
// names; a class whose constructor throws is kept with the message.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Grasshopper.Kernel
{
    public abstract class GH_AssemblyInfo
    {
        public virtual string Name => GetType().Assembly.GetName().Name;
        public abstract Guid Id { get; }

        /// <summary>The full path of the plug-in assembly, set when the server loads it.</summary>
        public string Location { get; internal set; }
    }

    /// <summary>A document object class of a plug-in, with what one instance of it told.</summary>
    public class GH_ObjectProxy
    {
        internal GH_ObjectProxy(Type type) { Type = type; }

        public Type Type { get; }
        public Guid Guid { get; internal set; }
        public string Name { get; internal set; }
        public string Category { get; internal set; }
        public string SubCategory { get; internal set; }
        public GH_Exposure Exposure { get; internal set; }
        public bool IsComponent => typeof(GH_Component).IsAssignableFrom(Type);

        /// <summary>Why no instance could be made, or null.</summary>
        public string LoadError { get; internal set; }

        public IGH_DocumentObject CreateInstance() => (IGH_DocumentObject)Activator.CreateInstance(Type);
    }

    public class GH_ComponentServer
    {
        private readonly List<GH_AssemblyInfo> assemblies = new List<GH_AssemblyInfo>();
        private readonly List<GH_ObjectProxy> proxies = new List<GH_ObjectProxy>();

        public IList<GH_ObjectProxy> ObjectProxies => proxies.AsReadOnly();

        /// <summary>Loads the plug-in at the path and returns its assembly info; a plug-in loads once.</summary>
        public GH_AssemblyInfo LoadPlugin(string assemblyPath)
        {
            lock (assemblies)
            {
                string location = Path.GetFullPath(assemblyPath);
                return assemblies.FirstOrDefault(a => a.Location == location) ?? Load(location);
            }
        }

        private GH_AssemblyInfo Load(string location)
        {
            Assembly assembly = Assembly.LoadFrom(location);
            Type[] types;
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException exception) { types = exception.Types.Where(t => t != null).ToArray(); }

            Type infoType = types.FirstOrDefault(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t) && !t.IsAbstract);
            if (infoType == null) throw new InvalidOperationException(location + " holds no GH_AssemblyInfo");
            var info = (GH_AssemblyInfo)Activator.CreateInstance(infoType);
            info.Location = location;
            assemblies.Add(info);

            foreach (Type type in types.Where(IsDocumentObject).OrderBy(t => t.FullName, StringComparer.Ordinal))
            {
                proxies.Add(Describe(type));
            }
            return info;
        }

        private static bool IsDocumentObject(Type type) =>
            typeof(GH_DocumentObject).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
            && type.IsPublic && type.GetConstructor(Type.EmptyTypes) != null;

        private static GH_ObjectProxy Describe(Type type)
        {
            var proxy = new GH_ObjectProxy(type);
            try
            {
                var obj = proxy.CreateInstance();
                proxy.Guid = obj.ComponentGuid;
                proxy.Name = obj.Name;
                proxy.Category = obj.Category;
                proxy.SubCategory = obj.SubCategory;
                proxy.Exposure = obj.Exposure;
            }
            catch (Exception exception)
            {
                var cause = exception is TargetInvocationException && exception.InnerException != null ? exception.InnerException : exception;
                proxy.LoadError = cause.GetType().Name + ": " + cause.Message;
            }
            return proxy;
        }

        public GH_AssemblyInfo FindAssembly(Guid id) => assemblies.FirstOrDefault(a => a.Id == id);
    }
}
