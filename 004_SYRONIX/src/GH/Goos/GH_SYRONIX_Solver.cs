/*
 * Wraps a Solver as Grasshopper goo so components can pass it along. The constructors and
 * Duplicate copy only the reference, so all derived wrappers share one Solver. CastTo offers the
 * raw Solver or a new wrapper, and CastFrom accepts Solver and its subclasses.
 */
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace SYRONIX.GH.Goos {
  public class GH_SYRONIX_Solver : GH_Goo<Solver> {

    public GH_SYRONIX_Solver() {
      Value = null;
    }


    public GH_SYRONIX_Solver(Solver a) {
      Value = a;
    }


    public GH_SYRONIX_Solver(GH_SYRONIX_Solver a) {
      Value = a.Value;
    }


    public override bool IsValid {
      get { 
        if (Value == null) return false;
        // Once a value exists, validity is delegated entirely to Solver.IsValid.
        return Value.IsValid;
      }
    }


    public override string TypeName {
      get { 
        return "Solver"; 
      }
    }


    public override string TypeDescription {
      get { 
        return "SYRONIX solver"; 
      }
    }


    public override IGH_Goo Duplicate() {
      return new GH_SYRONIX_Solver(this);
    }


    public override string ToString() {
      if (Value == null) return "Solver is null";
      return Value.ToString();
    }


    public override bool CastTo<Q>(ref Q target) {
      if (typeof(Q).IsAssignableFrom(typeof(Solver))) {
        if (Value == null) { target = default(Q); }
        else { 
          target = (Q)(object)Value;
        }
        return true;
      }
      else if (typeof(Q).IsAssignableFrom(typeof(GH_SYRONIX_Solver))){
        if (Value == null) { target = default(Q); }
        else { 
          // Each successful wrapper cast creates a new GH_SYRONIX_Solver, but it still holds the
          // same Solver object.
          target = (Q)(object)new GH_SYRONIX_Solver(Value);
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
      // The runtime type is checked, so a derived Solver is accepted and stored as Solver.
      if (typeof(Solver).IsAssignableFrom(source.GetType())) {
        Value = (Solver)source;
        return true;
      }
      return false;
    }
  }
}
