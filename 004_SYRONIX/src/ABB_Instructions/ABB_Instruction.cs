/*
 * Abstract base for RAPID instruction objects; each subclass checks itself, reports a numeric ID,
 * clones itself and renders its RAPID line.
 */
using System;

namespace SYRONIX.ABB_Instructions
{
    public abstract class ABB_Instruction
    {
        protected ABB_Instruction()
        {

        }

        public abstract bool IsValid { get; }

        public abstract ABB_Instruction Duplicate();

        public abstract String Write_RAPID_Instruction();

        public abstract int InstructionID { get; }

        /// <summary>The RAPID line, as the parameters show it.</summary>
        public override string ToString() => Write_RAPID_Instruction().Trim();
    }
}
