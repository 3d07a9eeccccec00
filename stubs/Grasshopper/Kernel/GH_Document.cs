// Stand-in for Grasshopper's document (Rhino's visual programming host): it holds the objects,
// and a solution computes every expired object after everything wired into it (wire order).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Grasshopper.Kernel
{
    public class GH_DocObjectEventArgs : EventArgs
    {
        internal GH_DocObjectEventArgs(GH_Document document, IList<IGH_DocumentObject> objects)
        {
            Document = document;
            Objects = objects;
        }

        public GH_Document Document { get; }
        public IList<IGH_DocumentObject> Objects { get; }
    }

    public class GH_DocContextEventArgs : EventArgs
    {
        internal GH_DocContextEventArgs(GH_Document document, GH_DocumentContext context)
        {
            Document = document;
            Context = context;
        }

        public GH_Document Document { get; }
        public GH_DocumentContext Context { get; }
    }

    public class GH_DocFilePathEventArgs : EventArgs
    {
        internal GH_DocFilePathEventArgs(GH_Document document, string oldFilePath)
        {
            Document = document;
            OldFilePath = oldFilePath;
        }

        public GH_Document Document { get; }
        public string OldFilePath { get; }
    }

    public class GH_Document
    {
        private readonly List<IGH_DocumentObject> objects = new List<IGH_DocumentObject>();
        private readonly HashSet<GH_ActiveObject> computing = new HashSet<GH_ActiveObject>();
        private string filePath;
        private bool solving;

        public event EventHandler<GH_DocObjectEventArgs> ObjectsDeleted;
        public event EventHandler<GH_DocContextEventArgs> ContextChanged;
        public event EventHandler<GH_DocFilePathEventArgs> FilePathChanged;

        public Guid DocumentID { get; } = Guid.NewGuid();
        public IList<IGH_DocumentObject> Objects => objects.AsReadOnly();

        public string FilePath
        {
            get => filePath;
            set
            {
                if (value == filePath) return;
                string old = filePath;
                filePath = value;
                FilePathChanged?.Invoke(this, new GH_DocFilePathEventArgs(this, old));
            }
        }

        /// <summary>
        /// Adding raises no event in this stub, unlike Grasshopper, whose document raises
        /// ObjectsAdded for added objects; only removal raises an event here.
        /// </summary>
        public bool AddObject(IGH_DocumentObject obj, bool update)
        {
            if (obj == null || objects.Contains(obj)) return false;
            objects.Add(obj);
            if (obj is GH_DocumentObject documentObject) documentObject.document = this;
            if (obj.Attributes == null) obj.CreateAttributes();
            if (update) NewSolution(false);
            return true;
        }

        public bool RemoveObject(IGH_DocumentObject obj, bool update)
        {
            if (!objects.Contains(obj)) return false;
            foreach (var param in Params(obj)) Isolate(param);
            objects.Remove(obj);
            if (obj is GH_DocumentObject documentObject) documentObject.document = null;
            ObjectsDeleted?.Invoke(this, new GH_DocObjectEventArgs(this, new[] { obj }));
            if (update) NewSolution(false);
            return true;
        }

        /// <summary>Tells the objects that the document is closed.</summary>
        public void Close() => ContextChanged?.Invoke(this, new GH_DocContextEventArgs(this, GH_DocumentContext.Close));

        /// <summary>Computes every expired object, each after the objects wired into it.</summary>
        public void NewSolution(bool expireAllObjects)
        {
            if (solving) return;
            solving = true;
            try
            {
                if (expireAllObjects)
                {
                    foreach (var active in objects.OfType<GH_ActiveObject>()) active.ExpireDownstream();
                }
                foreach (var active in objects.OfType<GH_ActiveObject>()) Compute(active);
            }
            finally
            {
                solving = false;
                computing.Clear();
            }
        }

        private void Compute(GH_ActiveObject active)
        {
            if (!active.expired || !computing.Add(active)) return;
            foreach (var input in active.InputParams)
            {
                foreach (var source in input.Sources)
                {
                    var upstream = ActiveOwner(source);
                    if (upstream != null && upstream != active) Compute(upstream);
                }
            }
            active.ComputeData();
        }

        private static IEnumerable<IGH_Param> Params(IGH_DocumentObject obj)
        {
            if (obj is GH_Component component) return component.Params.Input.Concat(component.Params.Output);
            if (obj is IGH_Param param) return new[] { param };
            return Enumerable.Empty<IGH_Param>();
        }

        /// <summary>Cuts every wire into and out of the parameter.</summary>
        internal static void Isolate(IGH_Param param)
        {
            param.RemoveAllSources();
            foreach (var recipient in param.Recipients.ToList()) recipient.RemoveSource(param);
        }

        /// <summary>The object that computes a parameter's data: its component, or the parameter itself.</summary>
        internal static GH_ActiveObject ActiveOwner(IGH_Param param) =>
            param is IGH_ParamWires wires && wires.Owner != null ? wires.Owner : param as GH_ActiveObject;
    }
}
