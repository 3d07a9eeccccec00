// Stand-in for Grasshopper's components (Rhino's visual programming host): registration of
// inputs and outputs, the iterations of a solution over the input data, and previews.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public interface IGH_VariableParameterComponent
    {
        bool CanInsertParameter(GH_ParameterSide side, int index);
        bool CanRemoveParameter(GH_ParameterSide side, int index);
        IGH_Param CreateParameter(GH_ParameterSide side, int index);
        bool DestroyParameter(GH_ParameterSide side, int index);
        void VariableParameterMaintenance();
    }

    public abstract class GH_Component : GH_ActiveObject
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname, description, category, subCategory)
        {
            Params = new GH_ComponentParamServer(this);
            RegisterInputParams(new GH_InputParamManager(this));
            RegisterOutputParams(new GH_OutputParamManager(this));
        }

        protected GH_Component() : this(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty) { }

        public GH_ComponentParamServer Params { get; }
        public string Message { get; set; }
        public bool Hidden { get => m_hidden; set => m_hidden = value; }
        public virtual bool IsPreviewCapable => true;
        public virtual bool IsBakeCapable => false;
        /// <summary>
        /// This stub always gives an empty box. Grasshopper's default unites the clipping boxes of
        /// the outputs that can preview.
        /// </summary>
        public virtual BoundingBox ClippingBox => BoundingBox.Empty;

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        protected virtual void BeforeSolveInstance() { }

        public override void CreateAttributes() => m_attributes = new GH_ComponentAttributes(this);

        /// <summary>
        /// Both preview methods are empty here, so a component shows nothing unless it overrides
        /// them. Grasshopper's defaults draw the wires and meshes of the outputs that can preview.
        /// </summary>
        public virtual void DrawViewportWires(IGH_PreviewArgs args) { }
        public virtual void DrawViewportMeshes(IGH_PreviewArgs args) { }
        public virtual void BakeGeometry(RhinoDoc doc, ObjectAttributes att, List<Guid> obj_ids) { }

        internal override IEnumerable<IGH_Param> InputParams => Params.Input;
        internal override IEnumerable<IGH_Param> OutputParams => Params.Output;

        public override void ClearData()
        {
            base.ClearData();
            foreach (var param in Params.Input.Concat(Params.Output)) param.ClearData();
        }

        /// <summary>
        /// Collects the inputs and runs SolveInstance once per iteration. Inputs with item
        /// access give one item per iteration and list access one branch; the shorter input
        /// repeats its last item or branch (longest list). Tree access gives the whole tree.
        /// </summary>
        internal override void ComputeData()
        {
            foreach (var input in Params.Input) input.CollectData();
            expired = false;
            foreach (var input in Params.Input)
            {
                if (!input.Optional && input.VolatileDataCount == 0)
                {
                    AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Input parameter " + input.NickName + " failed to collect data");
                    return;
                }
            }
            try
            {
                BeforeSolveInstance();
                SolveIterations();
            }
            catch (Exception exception)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Solution exception:" + (exception.InnerException ?? exception).Message);
            }
        }

        internal virtual void SolveIterations()
        {
            foreach (var access in Iterations()) SolveInstance(access);
        }

        internal IEnumerable<GH_DataAccess> Iterations()
        {
            var matched = Params.Input.Where(p => p.Access != GH_ParamAccess.tree).ToList();
            var items = matched.Where(p => p.Access == GH_ParamAccess.item).ToList();
            int branches = matched.Count == 0 ? 1 : Math.Max(1, matched.Max(p => p.VolatileData.PathCount));
            IGH_Param master = matched.OrderByDescending(p => p.VolatileData.PathCount).FirstOrDefault();
            int iteration = 0;
            for (int b = 0; b < branches; b++)
            {
                GH_Path path = master == null || master.VolatileData.PathCount == 0
                    ? new GH_Path(0)
                    : master.VolatileData.Paths[Math.Min(b, master.VolatileData.PathCount - 1)];
                int count = items.Count == 0 ? 1 : Math.Max(1, items.Max(p => Branch(p, b).Count));
                for (int i = 0; i < count; i++)
                {
                    yield return new GH_DataAccess(this, iteration++, b, i, path, count > 1);
                }
            }
        }

        /// <summary>The branch that an input gives to the b-th branch iteration.</summary>
        internal static System.Collections.IList Branch(IGH_Param param, int b)
        {
            var tree = param.VolatileData;
            if (tree.PathCount == 0) return new List<IGH_Goo>();
            return tree.get_Branch(tree.Paths[Math.Min(b, tree.PathCount - 1)]);
        }

        /// <summary>Adds parameters to one side of a component; each call returns the new parameter's index.</summary>
        public abstract class GH_ParamManager
        {
            private readonly List<IGH_Param> side;

            internal GH_ParamManager(List<IGH_Param> side) { this.side = side; }

            public IGH_Param this[int index] => side[index];
            public IGH_Param get_Param(int index) => this[index];

            public int AddParameter(IGH_Param param)
            {
                Register(param);
                return side.Count - 1;
            }

            public int AddParameter(IGH_Param param, string name, string nickname, string description, GH_ParamAccess access)
            {
                param.Name = name;
                param.NickName = nickname;
                param.Description = description;
                param.Access = access;
                return AddParameter(param);
            }

            private protected abstract void Register(IGH_Param param);
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            private readonly GH_Component owner;

            internal GH_InputParamManager(GH_Component owner) : base(owner.Params.Input) { this.owner = owner; }

            private protected override void Register(IGH_Param param) => owner.Params.RegisterInputParam(param);

            private int Add<P>(P param, string name, string nickname, string description, GH_ParamAccess access, IEnumerable<object> defaults)
                where P : IGH_PersistentParam
            {
                int index = AddParameter(param, name, nickname, description, access);
                if (defaults != null)
                {
                    ((IGH_PersistentDefault)param).AssignPersistentData(defaults.ToArray());
                    param.Optional = true;
                }
                return index;
            }

            private static IEnumerable<object> One(object value) => new[] { value };

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Number(), name, nickname, description, access, null);
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double @default) => Add(new Param_Number(), name, nickname, description, access, One(@default));
            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, IEnumerable<double> @default) => Add(new Param_Number(), name, nickname, description, access, @default.Cast<object>());

            public int AddAngleParameter(string name, string nickname, string description, GH_ParamAccess access)
            {
                int index = AddNumberParameter(name, nickname, description, access);
                ((Param_Number)this[index]).AngleParameter = true;
                return index;
            }

            public int AddAngleParameter(string name, string nickname, string description, GH_ParamAccess access, double @default)
            {
                int index = AddNumberParameter(name, nickname, description, access, @default);
                ((Param_Number)this[index]).AngleParameter = true;
                return index;
            }

            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Integer(), name, nickname, description, access, null);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int @default) => Add(new Param_Integer(), name, nickname, description, access, One(@default));
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_String(), name, nickname, description, access, null);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default) => Add(new Param_String(), name, nickname, description, access, One(@default));
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, IEnumerable<string> @default) => Add(new Param_String(), name, nickname, description, access, @default);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Boolean(), name, nickname, description, access, null);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool @default) => Add(new Param_Boolean(), name, nickname, description, access, One(@default));
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, IEnumerable<bool> @default) => Add(new Param_Boolean(), name, nickname, description, access, @default.Cast<object>());
            public int AddTimeParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Time(), name, nickname, description, access, null);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Point(), name, nickname, description, access, null);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Vector(), name, nickname, description, access, null);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access, Vector3d @default) => Add(new Param_Vector(), name, nickname, description, access, One(@default));
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Plane(), name, nickname, description, access, null);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access, Plane @default) => Add(new Param_Plane(), name, nickname, description, access, One(@default));
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Curve(), name, nickname, description, access, null);
            public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Surface(), name, nickname, description, access, null);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Brep(), name, nickname, description, access, null);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Box(), name, nickname, description, access, null);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Mesh(), name, nickname, description, access, null);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_Geometry(), name, nickname, description, access, null);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(new Param_GenericObject(), name, nickname, description, access, null);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            private readonly GH_Component owner;

            internal GH_OutputParamManager(GH_Component owner) : base(owner.Params.Output) { this.owner = owner; }

            private protected override void Register(IGH_Param param) => owner.Params.RegisterOutputParam(param);

            public int AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Number(), name, nickname, description, access);
            public int AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Integer(), name, nickname, description, access);
            public int AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_String(), name, nickname, description, access);
            public int AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Boolean(), name, nickname, description, access);
            public int AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Point(), name, nickname, description, access);
            public int AddVectorParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Vector(), name, nickname, description, access);
            public int AddPlaneParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Plane(), name, nickname, description, access);
            public int AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Curve(), name, nickname, description, access);
            public int AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Surface(), name, nickname, description, access);
            public int AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Brep(), name, nickname, description, access);
            public int AddBoxParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Box(), name, nickname, description, access);
            public int AddMeshParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Mesh(), name, nickname, description, access);
            public int AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_Geometry(), name, nickname, description, access);
            public int AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => AddParameter(new Param_GenericObject(), name, nickname, description, access);
        }
    }

    /// <summary>The inputs and outputs of a component.</summary>
    public class GH_ComponentParamServer
    {
        private readonly GH_Component owner;
        private readonly List<IGH_Param> input = new List<IGH_Param>();
        private readonly List<IGH_Param> output = new List<IGH_Param>();

        internal GH_ComponentParamServer(GH_Component owner) { this.owner = owner; }

        public List<IGH_Param> Input => input;
        public List<IGH_Param> Output => output;

        /// <summary>Width of the input grips: the widest nickname.</summary>
        public int InputWidth => Width(input);
        public int OutputWidth => Width(output);

        private static int Width(List<IGH_Param> parameters) =>
            parameters.Count == 0 ? 0 : parameters.Max(p => GH_FontServer.StringWidth(p.NickName, GH_FontServer.StandardAdjusted)) + 6;

        public bool RegisterInputParam(IGH_Param param) => RegisterInputParam(param, input.Count);
        public bool RegisterOutputParam(IGH_Param param) => RegisterOutputParam(param, output.Count);
        public bool RegisterInputParam(IGH_Param param, int index) => Register(input, param, index);
        public bool RegisterOutputParam(IGH_Param param, int index) => Register(output, param, index);

        /// <summary>An index past the end appends.</summary>
        private bool Register(List<IGH_Param> list, IGH_Param param, int index)
        {
            if (param == null || list.Contains(param)) return false;
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), param);
            SetOwner(param, owner);
            return true;
        }

        public bool UnregisterInputParameter(IGH_Param param) => Unregister(input, param, true);
        public bool UnregisterInputParameter(IGH_Param param, bool isolate) => Unregister(input, param, isolate);
        public bool UnregisterOutputParameter(IGH_Param param) => Unregister(output, param, true);
        public bool UnregisterOutputParameter(IGH_Param param, bool isolate) => Unregister(output, param, isolate);

        private bool Unregister(List<IGH_Param> list, IGH_Param param, bool isolate)
        {
            if (!list.Remove(param)) return false;
            if (isolate) GH_Document.Isolate(param);
            SetOwner(param, null);
            return true;
        }

        private static void SetOwner(IGH_Param param, GH_Component component)
        {
            if (param is IGH_ParamWires wires) wires.Owner = component;
        }

        /// <summary>After inputs or outputs change, the component is laid out anew.</summary>
        public void OnParametersChanged() => owner.Attributes.ExpireLayout();

        public int IndexOfInputParam(string name) => input.FindIndex(p => p.Name == name);
        public int IndexOfOutputParam(string name) => output.FindIndex(p => p.Name == name);
    }
}
