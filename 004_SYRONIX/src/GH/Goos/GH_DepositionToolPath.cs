/*
 * Wraps a DepositionToolPath as Grasshopper goo so it can travel through component parameters. The
 * constructors and Duplicate pass the same Value along without cloning it, so every wrapper made
 * from another one points at the same toolpath. IsValid, ToString and the casts all defer to the
 * wrapped value, and each handles a null value as its own case.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  public class GH_DepositionToolPath : GH_Goo<DepositionToolPath> {

    public GH_DepositionToolPath() {
      Value = null;
    }


    public GH_DepositionToolPath(DepositionToolPath a) {
      Value = a;
    }


    public GH_DepositionToolPath(GH_DepositionToolPath a) {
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
        return "DepositionToolPath"; 
      }
    }


    public override string TypeDescription {
      get { 
        return "Deposition toolpath"; 
      }
    }


    public override string ToString() {
      if (Value == null) return "DepositionToolPath is null";
      return Value.ToString();
    }


    public override bool CastTo<Q>(ref Q target) {
      // IsAssignableFrom on typeof(Q) accepts DepositionToolPath itself and any base class of it,
      // such as object. This branch is tested first, so asking for object yields the bare toolpath
      // rather than a new wrapper.
      if (typeof(Q).IsAssignableFrom(typeof(DepositionToolPath))) {
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)Value;
        }
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_DepositionToolPath))){
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)new GH_DepositionToolPath(Value);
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
      if (typeof(DepositionToolPath).IsAssignableFrom(source.GetType())) {
        Value = (DepositionToolPath)source;
        return true;
      }
      return false;
    }


    public override IGH_Goo Duplicate() {
      return new GH_DepositionToolPath(this);
    }
  }
}
