/*
 * Wraps a Procedure as Grasshopper goo and lets it stand in wherever an instruction is expected.
 * CastTo returns the Procedure itself, or a Procedure or instruction wrapper, depending on the
 * target type. CastFrom accepts only a bare Procedure or another GH_ABB_Procedure.
 */
using Grasshopper.Kernel.Types;
using SYRONIX.ABB_Instructions;

namespace SYRONIX.GH.Goos
{
    public class GH_ABB_Procedure : GH_Goo<Procedure>
    {
        public GH_ABB_Procedure()
        {
            this.Value = null;
        }
        public GH_ABB_Procedure(Procedure a)
        {
            this.Value = a;
        }
        public GH_ABB_Procedure(GH_ABB_Procedure a)
        {
            this.Value = a.Value;
        }
        /// <summary>
        /// Validity needs a present value that also passes its own IsValid check.
        /// </summary>
        public override bool IsValid => Value != null && Value.IsValid;

        public override string TypeName => "SYRONIX.Procedure";

        public override string TypeDescription => "Procedure of a SYRONIX Robot";

        public override IGH_Goo Duplicate()
        {
            return new GH_ABB_Procedure(this);
        }
        public override string ToString()
        {
            // An empty goo prints as None.
            if (Value == null)
                return "None";
            else
                return Value.ToString();
        }
        /// <summary>
        /// A procedure can be handed out as itself or as the more general instruction. A
        /// GH_ABB_Instruction target gets a new instruction wrapper around the same Procedure,
        /// which lets procedures feed instruction inputs. An empty goo returns true with the target
        /// at default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)

        {
            if (typeof(Q).IsAssignableFrom(typeof(Procedure)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)Value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_Procedure)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)new GH_ABB_Procedure(Value);
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(ABB_Instruction)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)Value;
                return true;
            }
            if (typeof(Q).IsAssignableFrom(typeof(GH_ABB_Instruction)))
            {
                if (Value == null)
                    target = default;
                else
                    target = (Q)(object)new GH_ABB_Instruction(Value);
                return true;
            }
            target = default(Q);
            return false;
        }
        /// <summary>
        /// A GH_ABB_Instruction goo matches no branch here even when its content is a Procedure, so
        /// that input returns false.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }
            if (typeof(Procedure).IsAssignableFrom(source.GetType()))
            {
                this.Value = (Procedure)source;
                return true;
            }
            // Copies the other wrapper's Value as it is, including null, and reports success.
            if (typeof(GH_ABB_Procedure).IsAssignableFrom(source.GetType()))
            {
                GH_ABB_Procedure item = source as GH_ABB_Procedure;
                this.Value = item.Value;
                return true;
            }
            return false;
        }
    }
}
