/*
 * Wraps a Positioner as Grasshopper goo for passing between components. New wrappers made by the
 * constructors or Duplicate reference the same Positioner. CastTo tries the raw Positioner first
 * and then the wrapper type, and it returns false for anything else. CastFrom refuses null and any
 * source that is not a Positioner.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  public class GH_SYRONIX_Positioner : GH_Goo<Positioner> {

    public GH_SYRONIX_Positioner() {
      Value = null;
    }


    public GH_SYRONIX_Positioner(Positioner a) {
      Value = a;
    }


    public GH_SYRONIX_Positioner(GH_SYRONIX_Positioner a) {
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
        return "Positioner"; 
      }
    }


    public override string TypeDescription {
      get { 
        return "SYRONIX positioner"; 
      }
    }


    public override string ToString() {
      if (Value == null) return "Positioner is null";
      return Value.ToString();
    }


    public override bool CastTo<Q>(ref Q target) {
      if (typeof(Q).IsAssignableFrom(typeof(Positioner))) {
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)Value;
        }
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_SYRONIX_Positioner))){
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)new GH_SYRONIX_Positioner(Value);
        }
        return true;
      }
      else {
        // For unsupported types, target is cleared to default before the cast reports failure.
        target = default(Q);
        return false;
      }
    }


    public override bool CastFrom(object source) {
      // Returning early on null keeps GetType from being called on a null reference.
      if (source == null) { return false; }
      if (typeof(Positioner).IsAssignableFrom(source.GetType())) {
        Value = (Positioner)source;
        return true;
      }
      return false;
    }


    public override IGH_Goo Duplicate() {
      return new GH_SYRONIX_Positioner(this);
    }
  }
}
