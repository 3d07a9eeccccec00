/*
 * Wraps a Robot as Grasshopper goo so it can be passed between components. Copies made by the
 * constructors and Duplicate share the same Robot instance. Validity and text come from the Robot
 * once one is present, and the casts move between the raw Robot and the wrapper.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  public class GH_SYRONIX_Robot : GH_Goo<Robot> {

    public GH_SYRONIX_Robot() {
      Value = null;
    }


    public GH_SYRONIX_Robot(Robot a) {
      Value = a;
    }


    public GH_SYRONIX_Robot(GH_SYRONIX_Robot a) {
      Value = a.Value;
    }


    public override bool IsValid {
      get { 
        if (Value == null) return false;
        return Value.IsValid;
      }
    }


    public override string TypeName {
      get { 
        return "Robot"; 
      }
    }


    public override string TypeDescription {
      get { 
        return "SYRONIX robot"; 
      }
    }


    public override string ToString() {
      if (Value == null) return "Robot is null";
      return Value.ToString();
    }


    public override bool CastTo<Q>(ref Q target) {
      // For example, with Q = object this test passes because object is assignable from Robot, so
      // target receives the Robot itself.
      if (typeof(Q).IsAssignableFrom(typeof(Robot))) {
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)Value;
        }
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_SYRONIX_Robot))){
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)new GH_SYRONIX_Robot(Value);
        }
        return true;
      }
      else {
        target = default(Q);
        return false;
      }
    }


    public override bool CastFrom(object source) {
      if (source == null) { return false; }
      // Subclasses of Robot are accepted here as well, because the test uses the runtime type.
      if (typeof(Robot).IsAssignableFrom(source.GetType())) {
        Value = (Robot)source;
        return true;
      }
      return false;
    }


    public override IGH_Goo Duplicate() {
      return new GH_SYRONIX_Robot(this);
    }
  }
}
