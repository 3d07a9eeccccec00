using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  /// <summary>
  /// Wraps a SYRONIXToolPath so it can pass between components. Copies made by the copy constructor
  /// and Duplicate share the same toolpath object.
  /// </summary>
  public class GH_SYRONIX_ToolPath : GH_Goo<SYRONIXToolPath> {

    public GH_SYRONIX_ToolPath() {
      Value = null;
    }


    public GH_SYRONIX_ToolPath(SYRONIXToolPath a) {
      Value = a;
    }


    public GH_SYRONIX_ToolPath(GH_SYRONIX_ToolPath a) {
      Value = a.Value;
    }


    public override bool IsValid {
      get {
        // An empty wrapper is invalid. Otherwise the toolpath reports its own validity.
        if (Value == null) return false;
        return Value.IsValid;
      }
    }

    public override string TypeName {
      get {
        return "SYRONIX ToolPath";
      }
    }


    public override string TypeDescription {
      get {
        return "SYRONIX toolpath";
      }
    }


    public override string ToString() {
      if (Value == null) return "SYRONIX ToolPath is null";
      return Value.ToString();
    }


    public override bool CastTo<Q>(ref Q target) {
      // Q may be SYRONIXToolPath or any base of it. A null Value still counts as success, with
      // target left at default.
      if (typeof(Q).IsAssignableFrom(typeof(SYRONIXToolPath))) {
        if (Value == null) {
          target = default(Q);
        } else {
          target = (Q)(object)Value;
        }
        return true;
      } else if (typeof(Q).IsAssignableFrom(typeof(GH_SYRONIX_ToolPath))) {
        if (Value == null) {
          target = default(Q);
        } else {
          target = (Q)(object)new GH_SYRONIX_ToolPath(Value);
        }
        return true;
      } else {
        target = default(Q);
        return false;
      }
    }


    public override bool CastFrom(object source) {
      if (source == null) {
        return false;
      }
      // Subclasses are accepted. Null and unrelated types return false.
      if (typeof(SYRONIXToolPath).IsAssignableFrom(source.GetType())) {
        Value = (SYRONIXToolPath)source;
        return true;
      }
      return false;
    }


    public override IGH_Goo Duplicate() {
      return new GH_SYRONIX_ToolPath(this);
    }
  }
}
