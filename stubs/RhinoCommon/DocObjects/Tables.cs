// Stand-in for RhinoCommon (Rhino.DocObjects and Rhino.DocObjects.Tables): layers, object attributes and the
// document's object table, held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using Rhino.Geometry;

namespace Rhino.DocObjects
{
    public class ObjectAttributes
    {
        public int LayerIndex { get; set; }
    }

    public class Layer
    {
        public string Name { get; internal set; }
        public int Index { get; internal set; }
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

        /// <summary>Bakes a copy of the mesh with the attributes; returns the new object's id.</summary>
        public Guid AddMesh(Mesh mesh, ObjectAttributes attributes)
        {
            var o = new RhinoObject(mesh.DuplicateMesh(), new ObjectAttributes { LayerIndex = attributes?.LayerIndex ?? 0 });
            objects.Add(o);
            return o.Id;
        }

        public IEnumerator<RhinoObject> GetEnumerator() => objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class LayerTable
    {
        public Layer CurrentLayer { get; } = new Layer { Name = "Default", Index = 0 };
    }
}
