// Stand-in for RhinoCommon (Rhino.RhinoDoc): the open Rhino model as an in-memory document with model tolerances,
// a layer table and an object table that baked geometry is added to.
using Rhino.DocObjects.Tables;

namespace Rhino
{
    public class RhinoDoc
    {
        public static RhinoDoc ActiveDoc { get; set; } = new RhinoDoc();

        public double ModelAbsoluteTolerance { get; set; } = 0.001;
        public double ModelAngleToleranceRadians { get; set; } = RhinoMath.DefaultAngleTolerance;
        public ObjectTable Objects { get; } = new ObjectTable();
        public LayerTable Layers { get; } = new LayerTable();
    }
}
