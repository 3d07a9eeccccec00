/*
 * Wraps a WorkBench as geometric goo so it can pass through Grasshopper parameters and report
 * bounds taken from the workbench's ClippingBox. DuplicateGeometry and the constructors share one
 * WorkBench instance rather than copying it. CastTo offers the raw workbench or a new wrapper, and
 * CastFrom accepts any WorkBench, including subclasses.
 */
using Rhino.Geometry;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  public class GH_SYRONIX_WorkBench : GH_GeometricGoo<WorkBench> {

    public GH_SYRONIX_WorkBench() {
      Value = null;
    }


    public GH_SYRONIX_WorkBench(GH_SYRONIX_WorkBench a) {
      Value = a.Value;
    }


    public GH_SYRONIX_WorkBench(WorkBench a) {
      Value = a;
    }


    public override BoundingBox Boundingbox {
      get {
        return Value.ClippingBox;
      }
    }


    /// <summary>
    /// Unlike the other wrappers, validity here only needs a non-null value, and the WorkBench
    /// itself is not asked.
    /// </summary>
    public override bool IsValid => Value != null;


    public override string TypeName {
      get {
        return "WorkBench";
      }
    }


    public override string TypeDescription {
      get {
        return "SYRONIX workbench";
      }
    }


    public override IGH_GeometricGoo DuplicateGeometry() {
      return new GH_SYRONIX_WorkBench(this);
    }


    public override BoundingBox GetBoundingBox(Transform xform) {
      return Boundingbox;
    }


    public override IGH_GeometricGoo Morph(SpaceMorph xmorph) {
      return null;
    }


    /// <summary>
    /// The text is fixed and does not depend on Value, so it stays the same even when no workbench
    /// is held.
    /// </summary>
    public override string ToString() {
      return "SYRONIX Workbench";
    }


    public override IGH_GeometricGoo Transform(Transform xform) {
      return null;
    }


    public override bool CastTo<Q>(ref Q target) {
      // Q matches when it is WorkBench or any base of it. A null Value still returns true with
      // target set to default.
      if (typeof(Q).IsAssignableFrom(typeof(WorkBench))) {
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)Value;
        }
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_SYRONIX_WorkBench))){
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)new GH_SYRONIX_WorkBench(Value);
        }
        return true;
      }
      else {
        target = default(Q);
        return false;
      }
    }


    public override bool CastFrom(object source) {
      // The is test is false for null, so a null source returns false without touching Value.
      if (source is WorkBench) {
        Value = source as WorkBench;
        return true;
      }
      return false;
    }
  }
}
