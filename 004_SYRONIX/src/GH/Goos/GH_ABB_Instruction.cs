/*
 * Wraps an ABB_Instruction as Grasshopper goo and converts only between the bare instruction and
 * this wrapper, with no link to the GH_ABB_DataType family. Procedures reach this type because
 * GH_ABB_Procedure casts into it.
 */
using Grasshopper.Kernel.Types;
using SYRONIX.ABB_Instructions;

namespace SYRONIX.GH.Goos
{
    public class GH_ABB_Instruction : GH_Goo<ABB_Instruction>
    {
        public GH_ABB_Instruction()
        {
            this.Value = null;
        }
        public GH_ABB_Instruction(ABB_Instruction a)
        {
            this.Value = a;
        }
        public GH_ABB_Instruction(GH_ABB_Instruction a)
        {
            this.Value = a.Value;
        }
        /// <summary>
        /// An empty goo is invalid; otherwise the instruction's own IsValid decides.
        /// </summary>
        public override bool IsValid => Value != null && Value.IsValid;

        public override string TypeName => "SYRONIX.ABB_Instruction";

        public override string TypeDescription => "Instruction of a SYRONIX Robot";

        public override IGH_Goo Duplicate()
        {
            return new GH_ABB_Instruction(this);
        }
        /// <summary>
        /// An empty goo prints as NoneInstruction instead of null.
        /// </summary>
        public override string ToString()
        {
            if (Value == null)
                return "NoneInstruction";
            else
                return Value.ToString();
        }
        /// <summary>
        /// The first matching branch wins: an object target gets the bare instruction, and a goo
        /// target gets a new wrapper around the same instruction. With no value the cast still
        /// reports true and leaves the target at default.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)

        {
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
        public override bool CastFrom(object source)
        {
            if (source == null)
            {
                return false;
            }
            if (typeof(ABB_Instruction).IsAssignableFrom(source.GetType()))
            {
                this.Value = (ABB_Instruction)source;
                return true;
            }
            // Copies the other goo's Value even when it is null and reports success, so an empty
            // instruction goo converts into an empty one.
            if (typeof(GH_ABB_Instruction).IsAssignableFrom(source.GetType()))
            {
                GH_ABB_Instruction item = source as GH_ABB_Instruction;
                this.Value = item.Value;
                return true;
            }
            return false;
        }
    }
}
