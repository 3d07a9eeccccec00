/*
 * Carries a Code object through Grasshopper parameters as goo. Copies share the wrapped Code,
 * because the copy constructor and Duplicate only reassign Value. Casting out offers either the
 * raw Code or a fresh wrapper around it. Casting in accepts any object whose runtime type is Code
 * or derives from it.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  public class GH_SYRONIX_Code : GH_Goo<Code> {

    public GH_SYRONIX_Code() {
      Value = null;
    }


    public GH_SYRONIX_Code(Code a) {
      Value = a;
    }


    public GH_SYRONIX_Code(GH_SYRONIX_Code a) {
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
        return "Code"; 
      }
    }


    public override string TypeDescription {
      get { 
        return "SYRONIX robot code"; 
      }
    }


    public override IGH_Goo Duplicate() {
      return new GH_SYRONIX_Code(this);
    }


    public override string ToString() {
      if (Value == null) return "SYRONIX Code is null";
      return Value.ToString();
    }


    public override bool CastTo<Q>(ref Q target) {
      if (typeof(Q).IsAssignableFrom(typeof(Code))) {
        // A null Value still returns true. The cast counts as successful with target set to
        // default, which for a reference Q is null.
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)Value;
        }
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_SYRONIX_Code))){
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)new GH_SYRONIX_Code(Value);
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
      // GetType gives the runtime type, so a subclass of Code is also accepted and stored as Code.
      if (typeof(Code).IsAssignableFrom(source.GetType())) {
        Value = (Code)source;
        return true;
      }
      return false;
    }
  }
}
