// Stand-in for Grasshopper's DataTree<T> (Rhino's visual programming host): a tree of plain values,
// one list per sorted branch path, that components hand to SetDataTree.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Data;

namespace Grasshopper
{
    public class DataTree<T> : IGH_DataTree
    {
        private readonly SortedList<GH_Path, List<T>> branches = new SortedList<GH_Path, List<T>>();

        public DataTree() { }

        public DataTree(DataTree<T> other)
        {
            foreach (var branch in other.branches) branches.Add(branch.Key, new List<T>(branch.Value));
        }

        public int BranchCount => branches.Count;
        public int DataCount => branches.Values.Sum(b => b.Count);
        public IList<GH_Path> Paths => branches.Keys;
        public IList<List<T>> Branches => branches.Values;

        public List<T> Branch(int index) => branches.Values[index];
        public List<T> Branch(GH_Path path) => branches.TryGetValue(path, out List<T> branch) ? branch : null;
        public List<T> Branch(params int[] path) => Branch(new GH_Path(path));
        IList IGH_DataTree.get_Branch(GH_Path path) => Branch(path);

        public List<T> EnsurePath(GH_Path path)
        {
            if (!branches.TryGetValue(path, out List<T> branch))
            {
                branch = new List<T>();
                branches.Add(new GH_Path(path), branch);
            }
            return branch;
        }

        public void Add(T data) => Add(data, new GH_Path(0));
        public void Add(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void AddRange(IEnumerable<T> data) => AddRange(data, new GH_Path(0));
        public void AddRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data);

        /// <summary>Puts the item at the index of the branch, over the one there; gaps are defaults.</summary>
        public void Insert(T data, GH_Path path, int index)
        {
            var branch = EnsurePath(path);
            while (branch.Count <= index) branch.Add(default(T));
            branch[index] = data;
        }

        /// <summary>Appends the other tree's branches to the branches of the same path.</summary>
        public void MergeTree(DataTree<T> other)
        {
            foreach (var branch in other.branches) AddRange(branch.Value, branch.Key);
        }

        public List<T> AllData() => branches.Values.SelectMany(b => b).ToList();

        public void Clear() => branches.Clear();

        public override string ToString() => BranchCount + " branches, " + DataCount + " items";
    }
}
