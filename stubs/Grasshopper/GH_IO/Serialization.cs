// Stand-in for GH_IO (Grasshopper's archive library): a chunk holds named values and named
// child chunks in memory, and is both the writer and the reader of what a component stores.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace GH_IO.Serialization
{
    public interface GH_IWriter
    {
        GH_IWriter CreateChunk(string name);
        void SetBoolean(string name, bool value);
        void SetInt32(string name, int value);
        void SetDouble(string name, double value);
        void SetString(string name, string value);
        void SetDrawingColor(string name, Color value);
        void SetPlane(string name, GH_IO.Types.GH_Plane value);
    }

    public interface GH_IReader
    {
        GH_IReader FindChunk(string name);
        bool GetBoolean(string name);
        int GetInt32(string name);
        double GetDouble(string name);
        string GetString(string name);
        bool TryGetString(string name, ref string value);
        bool ItemExists(string name);
        Color GetDrawingColor(string name);
        GH_IO.Types.GH_Plane GetPlane(string name);
    }

    /// <summary>A named node of an archive: values by name and child chunks by name.</summary>
    public class GH_Chunk : GH_IWriter, GH_IReader
    {
        private readonly Dictionary<string, object> items = new Dictionary<string, object>();
        private readonly Dictionary<string, GH_Chunk> chunks = new Dictionary<string, GH_Chunk>();

        public GH_Chunk(string name) { Name = name; }

        public string Name { get; }

        public GH_IWriter CreateChunk(string name)
        {
            var chunk = new GH_Chunk(name);
            // A second chunk with a name already used replaces the first one here. GH_IO keeps
            // both and tells them apart by index.
            chunks[name] = chunk;
            return chunk;
        }

        public GH_IReader FindChunk(string name) => chunks.TryGetValue(name, out GH_Chunk chunk) ? chunk : null;

        public void SetBoolean(string name, bool value) => items[name] = value;
        public void SetInt32(string name, int value) => items[name] = value;
        public void SetDouble(string name, double value) => items[name] = value;
        public void SetString(string name, string value) => items[name] = value;
        public void SetDrawingColor(string name, Color value) => items[name] = value;
        public void SetPlane(string name, GH_IO.Types.GH_Plane value) => items[name] = value;

        public bool GetBoolean(string name) => Get<bool>(name);
        public int GetInt32(string name) => Get<int>(name);
        public double GetDouble(string name) => Get<double>(name);
        public string GetString(string name) => Get<string>(name);
        public Color GetDrawingColor(string name) => Get<Color>(name);
        public GH_IO.Types.GH_Plane GetPlane(string name) => Get<GH_IO.Types.GH_Plane>(name);

        public bool ItemExists(string name) => items.ContainsKey(name);

        public bool TryGetString(string name, ref string value)
        {
            if (!(items.TryGetValue(name, out object item) && item is string text)) return false;
            value = text;
            return true;
        }

        private T Get<T>(string name)
        {
            if (!items.TryGetValue(name, out object item))
                throw new KeyNotFoundException("Item '" + name + "' not found in chunk '" + Name + "'");
            if (!(item is T value))
                throw new InvalidCastException("Item '" + name + "' is a " + item.GetType().Name + ", not a " + typeof(T).Name);
            return value;
        }
    }

    /// <summary>An archive: the root chunk that a document object writes to and is read from.</summary>
    public class GH_Archive
    {
        private GH_Chunk root;

        public GH_IWriter CreateTopLevelNode(string name)
        {
            root = new GH_Chunk(name);
            return root;
        }

        public GH_IReader GetRootNode => root;
    }
}
