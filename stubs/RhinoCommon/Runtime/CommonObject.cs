// Stand-in for RhinoCommon (Rhino.Runtime.CommonObject): base of every geometry object, with the stand-in's own
// compact binary form (used by the Grasshopper stand-in's GH_Convert and by the plug-in's robot data files).
// Layout, little-endian: a tag byte, then
//   'M' mesh:  int32 vertex count, float32 x,y,z each; int32 face count, int32 a,b,c,d each (c == d for triangles);
//              int32 normal count (0 or the vertex count), float32 x,y,z each.
//   'P' point: float64 x,y,z.
using System;
using System.IO;
using Rhino.Geometry;

namespace Rhino.Runtime
{
    [Serializable]
    public abstract class CommonObject : IDisposable
    {
        public virtual bool IsValid => true;
        public void Dispose() { }

        /// <summary>The object in the stand-in's binary form, or null for a kind it does not write.</summary>
        internal static byte[] ToByteArray(CommonObject geometry)
        {
            var stream = new MemoryStream();
            using (var w = new BinaryWriter(stream))
            {
                switch (geometry)
                {
                    case Mesh mesh:
                        w.Write((byte)'M');
                        w.Write(mesh.Vertices.Count);
                        foreach (Point3f v in mesh.Vertices) { w.Write(v.X); w.Write(v.Y); w.Write(v.Z); }
                        w.Write(mesh.Faces.Count);
                        foreach (MeshFace f in mesh.Faces) { w.Write(f.A); w.Write(f.B); w.Write(f.C); w.Write(f.D); }
                        w.Write(mesh.Normals.Count);
                        foreach (Vector3f n in mesh.Normals) { w.Write(n.X); w.Write(n.Y); w.Write(n.Z); }
                        break;
                    case Point point:
                        w.Write((byte)'P');
                        w.Write(point.Location.X); w.Write(point.Location.Y); w.Write(point.Location.Z);
                        break;
                    default:
                        return null;
                }
            }
            return stream.ToArray();
        }

        /// <summary>Reads an object written by ToByteArray; null when the bytes hold none.</summary>
        internal static CommonObject FromByteArray(byte[] data)
        {
            if (data == null || data.Length == 0) return null;
            try
            {
                using (var r = new BinaryReader(new MemoryStream(data)))
                {
                    switch ((char)r.ReadByte())
                    {
                        case 'M':
                            var mesh = new Mesh();
                            for (int i = r.ReadInt32(); i > 0; i--) mesh.Vertices.Add(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                            for (int i = r.ReadInt32(); i > 0; i--) mesh.Faces.AddFace(r.ReadInt32(), r.ReadInt32(), r.ReadInt32(), r.ReadInt32());
                            for (int i = r.ReadInt32(); i > 0; i--) mesh.Normals.Add(new Vector3f(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()));
                            return mesh;
                        case 'P':
                            return new Point(new Point3d(r.ReadDouble(), r.ReadDouble(), r.ReadDouble()));
                        default:
                            return null;
                    }
                }
            }
            catch (EndOfStreamException) { return null; }
        }
    }
}
