/*
 * Lets an Analysis object be stored and passed in Grasshopper data as goo. The constructors and
 * Duplicate hand the same Analysis instance to each new wrapper, and no clone is made. CastTo and
 * CastFrom convert to and from the raw Analysis. Once a value is present, IsValid and ToString
 * defer to it.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  public class GH_SYRONIX_Analysis : GH_Goo<Analysis> {

    public GH_SYRONIX_Analysis() {
      Value = null;
    }


    public GH_SYRONIX_Analysis(Analysis a) {
      Value = a;
    }


    public GH_SYRONIX_Analysis(GH_SYRONIX_Analysis a) {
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
        return "Analysis"; 
      }
    }


    public override string TypeDescription {
      get { 
        return "SYRONIX analysis"; 
      }
    }


    public override IGH_Goo Duplicate() {
      return new GH_SYRONIX_Analysis(this);
    }


    public override string ToString() {
      if (Value == null) return "SYRONIX Analysis is null";
      return Value.ToString();
    }


    public override bool CastTo<Q>(ref Q target) {
      if (typeof(Q).IsAssignableFrom(typeof(Analysis))) {
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)Value;
        }
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_SYRONIX_Analysis))){
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)new GH_SYRONIX_Analysis(Value);
        }
        return true;
      }
      else {
        target = default(Q);
        // Any other Q, for example an unrelated geometry type, fails here. Target is reset to
        // default before false is returned.
        return false;
      }
    }


    public override bool CastFrom(object source) {
      // A null source is refused here, before GetType is called on it.
      if (source == null) { return false; }
      if (typeof(Analysis).IsAssignableFrom(source.GetType())) {
        Value = (Analysis)source;
        return true;
      }
      return false;
    }
  }
}
