// Stand-in for RhinoCommon (Rhino.DocObjects and Rhino.DocObjects.Tables): layers, object attributes and the
// document's object table, held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    public class ObjectAttributes
    {
        public int LayerIndex { get; set; }
        public string Name { get; set; }
        public Color ObjectColor { get; set; } = Color.Black;
        public ObjectAttributes Duplicate() => (ObjectAttributes)MemberwiseClone();
    }

    public class Layer
    {
        public string Name { get; set; }
        public Color Color { get; set; } = Color.Black;
        public int Index { get; internal set; }
        public Guid Id { get; internal set; } = Guid.NewGuid();
    }

    /// <summary>An object added to the document: its id, geometry and attributes.</summary>
    public class RhinoObject
    {
        internal RhinoObject(GeometryBase geometry, ObjectAttributes attributes) { Geometry = geometry; Attributes = attributes; }
        public Guid Id { get; } = Guid.NewGuid();
        public GeometryBase Geometry { get; }
        public ObjectAttributes Attributes { get; }
    }
}

namespace Rhino.DocObjects.Tables
{
    public class ObjectTable : IEnumerable<RhinoObject>
    {
        readonly List<RhinoObject> objects = new List<RhinoObject>();
        public int Count => objects.Count;

        public Guid Add(GeometryBase geometry, ObjectAttributes attributes)
        {
            var o = new RhinoObject(geometry.Duplicate(), (attributes ?? new ObjectAttributes()).Duplicate());
            objects.Add(o);
            return o.Id;
        }

        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes) => Add(mesh, attributes);
        public Guid AddMesh(Mesh mesh) => Add(mesh, null);
        public RhinoObject FindId(Guid id) => objects.Find(o => o.Id == id);
        public IEnumerator<RhinoObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LayerTable : IEnumerable<Layer>
    {
        readonly List<Layer> layers = new List<Layer> { new Layer { Name = "Default", Index = 0 } };
        public int Count => layers.Count;
        public Layer this[int index] => layers[index];
        public int CurrentLayerIndex { get; private set; }
        public Layer CurrentLayer => layers[CurrentLayerIndex];
        public bool SetCurrentLayerIndex(int layerIndex, bool quiet) { if (layerIndex < 0 || layerIndex >= layers.Count) return false; CurrentLayerIndex = layerIndex; return true; }

        public int Add(Layer layer)
        {
            layer.Index = layers.Count;
            layers.Add(layer);
            return layer.Index;
        }

        public int Add(string layerName, Color layerColor) => Add(new Layer { Name = layerName, Color = layerColor });
        public IEnumerator<Layer> GetEnumerator() => layers.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
