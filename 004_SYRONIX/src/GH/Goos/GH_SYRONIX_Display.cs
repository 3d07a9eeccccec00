/*
 * Wraps a Display object so Grasshopper components can exchange it as goo. Every constructor and
 * Duplicate store a reference to an existing Display rather than a copy. IsValid and ToString
 * defer to the Display once one is held. CastTo serves the raw Display or a new wrapper, and
 * CastFrom accepts Display and its subclasses.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  public class GH_SYRONIX_Display : GH_Goo<Display> {

    public GH_SYRONIX_Display() {
      Value = null;
    }


    public GH_SYRONIX_Display(Display a) {
      Value = a;
    }


    public GH_SYRONIX_Display(GH_SYRONIX_Display a) {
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
        return "Display"; 
      }
    }


    public override string TypeDescription {
      get { 
        return "SYRONIX display"; 
      }
    }


    public override IGH_Goo Duplicate() {
      return new GH_SYRONIX_Display(this);
    }


    public override string ToString() {
      if (Value == null) return "SYRONIX Display is null";
      return Value.ToString();
    }


    public override bool CastTo<Q>(ref Q target) {
      // Q matches when it is Display or any base of it. A null Value still counts as success, and
      // target is left at default.
      if (typeof(Q).IsAssignableFrom(typeof(Display))) {
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)Value;
        }
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_SYRONIX_Display))){
        if (Value == null) { target = default(Q); }
        else { 
          // Asking for the wrapper type yields a fresh GH_SYRONIX_Display around the same Display,
          // not this instance.
          target = (Q)(object)new GH_SYRONIX_Display(Value);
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
      // A subclass of Display passes this test too and is stored through the base type.
      if (typeof(Display).IsAssignableFrom(source.GetType())) {
        Value = (Display)source;
        return true;
      }
      return false;
    }
  }
}
