// Stand-in for Grasshopper's parameters (Rhino's visual programming host): a parameter holds a
// tree of goo, takes it from the outputs wired into it (or from its persistent data when
// nothing is wired), converts it to its own goo type and maps it (flatten, graft).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_Param : IGH_ActiveObject
    {
        GH_ParamAccess Access { get; set; }
        bool Optional { get; set; }
        GH_DataMapping DataMapping { get; set; }
        GH_ParamWireDisplay WireDisplay { get; set; }
        Type Type { get; }
        string TypeName { get; }
        IList<IGH_Param> Sources { get; }
        IList<IGH_Param> Recipients { get; }
        IGH_Structure VolatileData { get; }
        int VolatileDataCount { get; }
        void AddSource(IGH_Param source);
        void RemoveSource(IGH_Param source);
        void RemoveAllSources();
        void AddVolatileData(GH_Path path, int index, object data);
        void CollectData();
    }

    public abstract class GH_Param<T> : GH_ActiveObject, IGH_Param, IGH_ParamWires, IGH_OutputData where T : class, IGH_Goo
    {
        protected GH_Structure<T> m_data = new GH_Structure<T>();
        private readonly List<IGH_Param> sources = new List<IGH_Param>();
        private readonly List<IGH_Param> recipients = new List<IGH_Param>();
        internal GH_Component owner;

        protected GH_Param(string name, string nickname, string description, string category, string subCategory, GH_ParamAccess access)
            : base(name, nickname, description, category, subCategory)
        {
            Access = access;
        }

        public GH_ParamAccess Access { get; set; }
        public bool Optional { get; set; }
        public GH_DataMapping DataMapping { get; set; }
        public GH_ParamWireDisplay WireDisplay { get; set; }
        public Type Type => typeof(T);
        private string typeName;

        /// <summary>The name of this parameter's kind of goo.</summary>
        public virtual string TypeName => typeName ?? (typeName = typeof(T).IsAbstract || typeof(T).GetConstructor(Type.EmptyTypes) == null
            ? typeof(T).Name.Replace("GH_", "").Replace("IGH_", "")
            : ((T)Activator.CreateInstance(typeof(T))).TypeName);
        public IList<IGH_Param> Sources => sources.AsReadOnly();
        public IList<IGH_Param> Recipients => recipients.AsReadOnly();
        public IGH_Structure VolatileData => m_data;
        public int VolatileDataCount => m_data.DataCount;

        public override void CreateAttributes() => m_attributes = new GH_LinkedParamAttributes(this);

        internal override IEnumerable<IGH_Param> InputParams => new IGH_Param[] { this };
        internal override IEnumerable<IGH_Param> OutputParams => new IGH_Param[] { this };

        public void AddSource(IGH_Param source)
        {
            if (sources.Contains(source)) return;
            sources.Add(source);
            if (source is IGH_ParamWires wires) wires.AddRecipient(this);
            ExpireSolution(false);
        }

        public void RemoveSource(IGH_Param source)
        {
            if (!sources.Remove(source)) return;
            if (source is IGH_ParamWires wires) wires.RemoveRecipient(this);
            ExpireSolution(false);
        }

        public void RemoveAllSources()
        {
            foreach (var source in sources.ToList()) RemoveSource(source);
        }

        GH_Component IGH_ParamWires.Owner { get => owner; set => owner = value; }
        void IGH_ParamWires.AddRecipient(IGH_Param recipient) { if (!recipients.Contains(recipient)) recipients.Add(recipient); }
        void IGH_ParamWires.RemoveRecipient(IGH_Param recipient) => recipients.Remove(recipient);

        public override void ClearData()
        {
            base.ClearData();
            m_data.Clear();
        }

        /// <summary>A parameter of a component expires with its component.</summary>
        public override void ExpireSolution(bool recompute)
        {
            if (owner != null) owner.ExpireSolution(recompute);
            else base.ExpireSolution(recompute);
        }

        void IGH_OutputData.EnsurePath(GH_Path path) => m_data.EnsurePath(path);
        void IGH_OutputData.Append(object data, GH_Path path) => m_data.Append(Convert(data), path);

        public void AddVolatileData(GH_Path path, int index, object data) => m_data.Insert(Convert(data), path, index);

        /// <summary>
        /// Converts a value to this parameter's goo: the goo's own cast to it, then a new goo cast
        /// from the value or from what the goo holds; null with an error when none works.
        /// </summary>
        internal T Convert(object data)
        {
            if (data == null || data is T) return (T)data;
            T target = null;
            if (data is IGH_Goo source && source.CastTo(ref target) && target != null) return target;
            if (GH_Convert.CastValue(data, ref target)) return target;
            if (data is IGH_Goo goo && GH_Convert.CastValue(goo.ScriptVariable(), ref target)) return target;
            string from = data is IGH_Goo named ? named.TypeName : data.GetType().Name;
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Data conversion failed from " + from + " to " + TypeName);
            return null;
        }

        /// <summary>Takes the data of the wired outputs, or this parameter's own data when none is wired.</summary>
        public virtual void CollectData()
        {
            if (sources.Count > 0)
            {
                m_data.Clear();
                foreach (var source in sources)
                {
                    var tree = source.VolatileData;
                    foreach (var path in tree.Paths)
                    {
                        var branch = m_data.EnsurePath(path);
                        foreach (var item in tree.get_Branch(path)) branch.Add(Convert(item));
                    }
                }
            }
            else
            {
                CollectOwnData();
            }
            if (DataMapping == GH_DataMapping.Flatten) m_data.Flatten();
            else if (DataMapping == GH_DataMapping.Graft) m_data.Graft(GH_GraftMode.GraftAll);
        }

        /// <summary>Without wires a parameter keeps what was put in it.</summary>
        protected virtual void CollectOwnData() { }

        internal override void ComputeData()
        {
            CollectData();
            expired = false;
        }

        public override string ToString() => Name + " (" + TypeName + ", " + Access + ")";
    }

    /// <summary>The wiring side of a parameter that only the host touches.</summary>
    internal interface IGH_ParamWires
    {
        GH_Component Owner { get; set; }
        void AddRecipient(IGH_Param recipient);
        void RemoveRecipient(IGH_Param recipient);
    }

    /// <summary>What a user (or a host) types into a parameter that nothing is wired to.</summary>
    public interface IGH_PersistentParam : IGH_Param
    {
        void SetPersistentData(params object[] values);
    }

    internal interface IGH_PersistentDefault
    {
        void AssignPersistentData(object[] values);
    }

    /// <summary>A parameter whose value can be set by hand and is kept with the document.</summary>
    public abstract class GH_PersistentParam<T> : GH_Param<T>, IGH_PersistentParam, IGH_PersistentDefault where T : class, IGH_Goo
    {
        private readonly GH_Structure<T> persistent = new GH_Structure<T>();

        protected GH_PersistentParam(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory, GH_ParamAccess.item) { }

        public GH_Structure<T> PersistentData => persistent;

        /// <summary>Replaces the persistent data with the values, each converted to this parameter's goo.</summary>
        public void SetPersistentData(params object[] values)
        {
            AssignPersistentData(values);
            ExpireSolution(false);
        }

        /// <summary>Sets the data without expiring anything, as a default given while registering.</summary>
        void IGH_PersistentDefault.AssignPersistentData(object[] values) => AssignPersistentData(values);

        private void AssignPersistentData(object[] values)
        {
            persistent.Clear();
            foreach (var value in values) persistent.Append(Convert(value), new GH_Path(0));
        }

        protected override void CollectOwnData()
        {
            m_data.Clear();
            foreach (var path in persistent.Paths)
            {
                m_data.AppendRange(persistent.get_DataList(path).Select(x => x == null ? null : (T)x.Duplicate()), path);
            }
        }

        protected abstract GH_GetterResult Prompt_Singular(ref T value);
        protected abstract GH_GetterResult Prompt_Plural(ref List<T> values);
        protected virtual ToolStripMenuItem Menu_CustomSingleValueItem() => null;
        protected virtual ToolStripMenuItem Menu_CustomMultiValueItem() => null;

        /// <summary>The union of the boxes of the geometric goo this parameter holds.</summary>
        public BoundingBox Preview_ComputeClippingBox()
        {
            var box = BoundingBox.Empty;
            foreach (var goo in m_data.AllGoo.OfType<IGH_GeometricGoo>()) box.Union(goo.Boundingbox);
            return box;
        }

        /// <summary>None of the goo this stand-in knows draws itself, so there is nothing to draw.</summary>
        public void Preview_DrawWires(IGH_PreviewArgs args) { }

        public void Preview_DrawMeshes(IGH_PreviewArgs args) { }
    }
}
