// Stand-in for RhinoCommon (Rhino.Display): Rhino's viewport renderer is not rebuilt; the draw calls are accepted
// and draw nothing, and display materials hold their colours.
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
    public class DisplayMaterial
    {
        public DisplayMaterial() : this(Color.White) { }
        public DisplayMaterial(Color diffuse) : this(diffuse, 0) { }
        public DisplayMaterial(Color diffuse, double transparency) { Diffuse = diffuse; Transparency = transparency; }
        public DisplayMaterial(DisplayMaterial other) : this(other.Diffuse, other.Transparency) { }

        public Color Diffuse { get; set; }
        public double Transparency { get; set; }
    }

    public class DisplayPipeline
    {
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) { }
    }
}
