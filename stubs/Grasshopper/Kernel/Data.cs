// Stand-in for Grasshopper's data trees (Grasshopper.Kernel.Data): branch paths and the goo
// tree that parameters and components exchange. Paths are kept sorted, as on the canvas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel.Types;

namespace Grasshopper.Kernel.Data
{
    public sealed class GH_Path : IComparable<GH_Path>, IEquatable<GH_Path>
    {
        private readonly int[] indices;

        public GH_Path() : this(0) { }
        public GH_Path(params int[] indices) { this.indices = (int[])indices.Clone(); }
        public GH_Path(GH_Path other) { indices = (int[])other.indices.Clone(); }

        public int[] Indices => (int[])indices.Clone();
        public int Length => indices.Length;
        public int this[int index] => indices[index];
        public int get_Dimension(int dimension) => indices[dimension];

        public GH_Path AppendElement(int element) => new GH_Path(indices.Concat(new[] { element }).ToArray());
        public GH_Path PrependElement(int element) => new GH_Path(new[] { element }.Concat(indices).ToArray());
        public GH_Path CullElement() => new GH_Path(indices.Take(Math.Max(0, indices.Length - 1)).ToArray());
        public GH_Path CullFirstElement() => new GH_Path(indices.Skip(1).ToArray());

        public int CompareTo(GH_Path other)
        {
            for (int i = 0; i < Math.Min(indices.Length, other.indices.Length); i++)
            {
                if (indices[i] != other.indices[i]) return indices[i].CompareTo(other.indices[i]);
            }
            return indices.Length.CompareTo(other.indices.Length);
        }

        public bool Equals(GH_Path other) => other is object && CompareTo(other) == 0;
        public override bool Equals(object obj) => Equals(obj as GH_Path);
        public override int GetHashCode() => indices.Aggregate(17, (hash, i) => hash * 31 + i);
        public override string ToString() => "{" + string.Join(";", indices) + "}";
    }

    public interface IGH_Structure
    {
        int PathCount { get; }
        int DataCount { get; }
        IList<GH_Path> Paths { get; }
        IList get_Branch(GH_Path path);
        IEnumerable<IGH_Goo> AllGoo { get; }
    }

    /// <summary>A tree of plain values as components hand it to SetDataTree.</summary>
    public interface IGH_DataTree
    {
        IList<GH_Path> Paths { get; }
        IList get_Branch(GH_Path path);
    }

    /// <summary>A tree of goo: one list of items per path; enumerating it gives all items, path by path.</summary>
    public class GH_Structure<T> : IGH_Structure, IEnumerable<T> where T : IGH_Goo
    {
        private readonly SortedList<GH_Path, List<T>> branches = new SortedList<GH_Path, List<T>>();

        public GH_Structure() { }

        public GH_Structure(GH_Structure<T> other, bool shallowCopy)
        {
            foreach (var branch in other.branches)
            {
                branches.Add(branch.Key, branch.Value.Select(x => shallowCopy || x == null ? x : (T)x.Duplicate()).ToList());
            }
        }

        public int PathCount => branches.Count;
        public int DataCount => branches.Values.Sum(b => b.Count);
        public bool IsEmpty => DataCount == 0;
        public IList<GH_Path> Paths => branches.Keys;
        public IList<List<T>> Branches => branches.Values;
        public IEnumerable<IGH_Goo> AllGoo => branches.Values.SelectMany(b => b).Cast<IGH_Goo>();

        public List<T> EnsurePath(GH_Path path)
        {
            if (!branches.TryGetValue(path, out List<T> branch))
            {
                branch = new List<T>();
                branches.Add(new GH_Path(path), branch);
            }
            return branch;
        }

        public List<T> get_DataList(int index) => branches.Values[index];
        public List<T> get_DataList(GH_Path path) => branches.TryGetValue(path, out List<T> branch) ? branch : null;
        public List<T> get_Branch(GH_Path path) => get_DataList(path);
        IList IGH_Structure.get_Branch(GH_Path path) => get_DataList(path);

        public void Append(T data) => Append(data, new GH_Path(0));
        public void Append(T data, GH_Path path) => EnsurePath(path).Add(data);
        public void AppendRange(IEnumerable<T> data) => AppendRange(data, new GH_Path(0));
        public void AppendRange(IEnumerable<T> data, GH_Path path) => EnsurePath(path).AddRange(data);

        /// <summary>Puts the item at the index of the branch, over the one there; gaps are nulls.</summary>
        public void Insert(T data, GH_Path path, int index)
        {
            var branch = EnsurePath(path);
            while (branch.Count <= index) branch.Add(default(T));
            branch[index] = data;
        }

        public void Clear() => branches.Clear();

        public List<T> FlattenData() => branches.Values.SelectMany(b => b).ToList();

        public void Flatten(GH_Path path = null)
        {
            var all = FlattenData();
            branches.Clear();
            EnsurePath(path ?? new GH_Path(0)).AddRange(all);
        }

        public void Graft(GH_GraftMode mode)
        {
            if (mode == GH_GraftMode.None) return;
            var old = branches.ToList();
            branches.Clear();
            foreach (var branch in old)
            {
                if (branch.Value.Count == 0) EnsurePath(branch.Key);
                for (int i = 0; i < branch.Value.Count; i++) Append(branch.Value[i], branch.Key.AppendElement(i));
            }
        }

        /// <summary>Drops the path elements that all paths share (leading ones only, or all).</summary>
        public void Simplify(GH_SimplificationMode mode)
        {
            if (mode == GH_SimplificationMode.None || branches.Count == 0) return;
            var paths = branches.Keys.Select(p => p.Indices).ToList();
            int length = paths.Min(p => p.Length);
            var keep = new List<int>();
            bool leading = true;
            for (int i = 0; i < length; i++)
            {
                bool shared = paths.All(p => p[i] == paths[0][i]);
                if (shared && (leading || mode == GH_SimplificationMode.CollapseAllOverlaps)) continue;
                leading = false;
                keep.Add(i);
            }
            if (keep.Count == length) return;
            var old = branches.ToList();
            branches.Clear();
            foreach (var branch in old)
            {
                var idx = branch.Key.Indices;
                var simplified = keep.Select(i => idx[i]).Concat(idx.Skip(length)).ToArray();
                AppendRange(branch.Value, simplified.Length == 0 ? new GH_Path(0) : new GH_Path(simplified));
            }
        }

        public IEnumerator<T> GetEnumerator() => FlattenData().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString() => PathCount + " branches, " + DataCount + " items";
    }
}
