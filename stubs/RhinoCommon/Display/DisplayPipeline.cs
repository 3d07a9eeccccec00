// Stand-in for RhinoCommon (Rhino.Display): Rhino's viewport renderer is not rebuilt; the draw calls are accepted
// and draw nothing, and display materials hold their colours.
using System.Collections.Generic;
using System.Drawing;
using Rhino.Geometry;

namespace Rhino.Display
{
    /// <summary>
    /// Materials hold colour and transparency; every DisplayPipeline draw call is empty and draws
    /// nothing, unlike RhinoCommon, which renders to the viewport.
    /// </summary>
    public class DisplayMaterial
    {
        public DisplayMaterial() : this(Color.White, 0) { }
        public DisplayMaterial(Color diffuse, double transparency) { Diffuse = diffuse; Transparency = transparency; }
        public DisplayMaterial(DisplayMaterial other) : this(other.Diffuse, other.Transparency) { }

        public Color Diffuse { get; set; }
        public double Transparency { get; set; }
    }

    public enum PointStyle { RoundSimple = 9 }

    public class DisplayPipeline
    {
        public void DrawMeshShaded(Mesh mesh, DisplayMaterial material) { }
        public void DrawLine(Line line, Color color) { }
        public void DrawLines(IEnumerable<Line> lines, Color color) { }
        public void DrawCurve(Curve curve, Color color) { }
        public void DrawCurve(Curve curve, Color color, int thickness) { }
        public void DrawPoints(IEnumerable<Point3d> points, PointStyle style, int radius, Color color) { }
        public void Draw2dText(string text, Color color, Point3d worldPosition, bool middleJustified, int height) { }
    }
}
