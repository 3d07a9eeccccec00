// Stand-in for Grasshopper's data access (Rhino's visual programming host): what one iteration
// of a component reads from its inputs and writes to its outputs, by index or by the
// parameter's Name, with goo converted to the type the component asks for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel
{
    /// <summary>
    /// The real IGH_DataAccess has further members that this interface lacks, such as
    /// DisableGapLogic and AbortComponentSolution, so component code that calls them does not
    /// compile against this stub.
    /// </summary>
    public interface IGH_DataAccess
    {
        int Iteration { get; }
        bool GetData<T>(int index, ref T destination);
        bool GetData<T>(string name, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataList<T>(string name, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo;
        bool SetData(int index, object data);
        bool SetData(string name, object data);
        bool SetDataList(int index, IEnumerable data);
        bool SetDataList(string name, IEnumerable data);
        bool SetDataTree(int index, IGH_Structure tree);
        bool SetDataTree(int index, IGH_DataTree tree);
    }

    internal class GH_DataAccess : IGH_DataAccess
    {
        private readonly GH_Component component;
        private readonly int branch;
        private readonly int item;
        private readonly GH_Path path;
        private readonly bool manyItems;

        internal GH_DataAccess(GH_Component component, int iteration, int branch, int item, GH_Path path, bool manyItems)
        {
            this.component = component;
            Iteration = iteration;
            this.branch = branch;
            this.item = item;
            this.path = path;
            this.manyItems = manyItems;
        }

        public int Iteration { get; }

        private int InputIndex(string name) => Found(component.Params.IndexOfInputParam(name), name);
        private int OutputIndex(string name) => Found(component.Params.IndexOfOutputParam(name), name);

        private int Found(int index, string name)
        {
            if (index < 0) component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No parameter named '" + name + "'");
            return index;
        }

        private IGH_Param Input(int index) =>
            index >= 0 && index < component.Params.Input.Count ? component.Params.Input[index] : null;

        /// <summary>This iteration's branch of an input (all its items for tree access); none for no input.</summary>
        private IList Items(IGH_Param param)
        {
            if (param == null) return new List<IGH_Goo>();
            if (param.Access == GH_ParamAccess.tree) return param.VolatileData.AllGoo.ToList();
            return GH_Component.Branch(param, branch);
        }

        /// <summary>Converts goo to what the component asks for; a failed cast is reported.</summary>
        private bool Cast<T>(IGH_Goo goo, ref T destination)
        {
            if (goo == null) return false;
            if (goo is T same)
            {
                destination = same;
                return true;
            }
            T target = destination;
            if (goo.CastTo(ref target) || GH_Convert.CastValue(goo.ScriptVariable(), ref target))
            {
                destination = target;
                return true;
            }
            component.AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid cast: " + goo.TypeName + " » " + typeof(T).Name);
            return false;
        }

        public bool GetData<T>(int index, ref T destination)
        {
            var param = Input(index);
            IList items = Items(param);
            if (items.Count == 0) return false;
            int at = param.Access == GH_ParamAccess.item ? Math.Min(item, items.Count - 1) : 0;
            return Cast(items[at] as IGH_Goo, ref destination);
        }

        public bool GetData<T>(string name, ref T destination) => GetData(InputIndex(name), ref destination);

        public bool GetDataList<T>(int index, List<T> list)
        {
            IList items = Items(Input(index));
            if (items.Count == 0) return false;
            list.Clear();
            foreach (IGH_Goo goo in items)
            {
                T value = default(T);
                if (goo == null || Cast(goo, ref value)) list.Add(value);
            }
            return true;
        }

        public bool GetDataList<T>(string name, List<T> list) => GetDataList(InputIndex(name), list);

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree) where T : IGH_Goo
        {
            tree = null;
            var param = Input(index);
            if (param == null) return false;
            tree = new GH_Structure<T>();
            var data = param.VolatileData;
            foreach (var treePath in data.Paths)
            {
                var target = tree.EnsurePath(treePath);
                foreach (IGH_Goo goo in data.get_Branch(treePath))
                {
                    T value = default(T);
                    if (goo == null || Cast(goo, ref value)) target.Add(value);
                }
            }
            return true;
        }

        private IGH_Param Output(int index) =>
            index >= 0 && index < component.Params.Output.Count ? component.Params.Output[index] : null;

        /// <summary>List outputs of a component that runs several items per branch get a branch per item.</summary>
        private GH_Path OutputPath(IGH_Param param) =>
            param.Access == GH_ParamAccess.list && manyItems ? path.AppendElement(item) : path;

        public bool SetData(int index, object data)
        {
            var param = Output(index);
            if (param == null) return false;
            if (!(param is IGH_OutputData output)) return false;
            output.Append(data, OutputPath(param));
            return true;
        }

        public bool SetData(string name, object data) => SetData(OutputIndex(name), data);

        public bool SetDataList(int index, IEnumerable data)
        {
            var param = Output(index);
            if (param == null || !(param is IGH_OutputData output)) return false;
            var target = OutputPath(param);
            output.EnsurePath(target);
            if (data != null) foreach (var value in data) output.Append(value, target);
            return true;
        }

        public bool SetDataList(string name, IEnumerable data) => SetDataList(OutputIndex(name), data);

        public bool SetDataTree(int index, IGH_Structure tree) => tree != null && SetTree(index, tree.Paths, tree.get_Branch);

        public bool SetDataTree(int index, IGH_DataTree tree) => tree != null && SetTree(index, tree.Paths, tree.get_Branch);

        private bool SetTree(int index, IList<GH_Path> paths, Func<GH_Path, IList> branchAt)
        {
            var param = Output(index);
            if (param == null || !(param is IGH_OutputData output)) return false;
            foreach (var treePath in paths)
            {
                output.EnsurePath(treePath);
                foreach (var value in branchAt(treePath)) output.Append(value, treePath);
            }
            return true;
        }
    }

    /// <summary>How a component's iteration fills an output parameter.</summary>
    internal interface IGH_OutputData
    {
        void EnsurePath(GH_Path path);
        void Append(object data, GH_Path path);
    }
}
