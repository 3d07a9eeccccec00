/*
 * Models a named RAPID procedure that holds a list of instructions. Write_RAPID_Instruction gives
 * the one-line call. Write_RAPID_PROC_Code_in_Module writes the PROC header, then the text of each
 * held instruction in list order, then ENDPROC.
 */
using SYRONIX.Enum;
using System.Collections.Generic;

namespace SYRONIX.ABB_Instructions
{
    public class Procedure : ABB_Instruction
    {

        // Instance Variables ///////////////////////////////////////////////////////////////////////////////////

        private static readonly InstructionID id = SYRONIX.Enum.InstructionID.Procedure;
        public string Name;
        private List<ABB_Instruction> instructions;
        

        //CONSTRUCTORS /////////////////////////////////////////////////////////////////////////////////////////////////////

        public Procedure(string name, List<ABB_Instruction> instructions)
        {
            Name = name;
            this.instructions = instructions;
        }


        public Procedure(Procedure p)
        {
            Name = p.Name;
            // Only the list reference is copied, so a duplicate and its source share one list, and
            // adding to or removing from it shows in both.
            this.instructions = p.instructions;
        }

        // METHODS ///////////////////////////////////////////////////////////////////////////////
        public override ABB_Instruction Duplicate()
        {
            return new Procedure(this);
        }
            

        /// <summary>
        /// Gives the call of the procedure. Write_RAPID_PROC_Code_in_Module gives the full block.
        /// </summary>
        public override string Write_RAPID_Instruction()
        {
            string rapidCode = (Name + ";");

            return rapidCode;
        }

        public List<string> Write_RAPID_PROC_Code_in_Module()
        {
            List<string> rapidCode = new List<string>();
            rapidCode.Add("PROC" + " " + Name + "()");
            // Each instruction writes its own line. A null list throws here, while an empty list
            // yields just the PROC and ENDPROC lines.
            foreach (ABB_Instruction instr in instructions)
            {
                rapidCode.Add(instr.Write_RAPID_Instruction());
            }

            rapidCode.Add("ENDPROC");
            return rapidCode;


        }


        public override bool IsValid
        {
            get
            {
                // Only a null name fails, so an empty name still counts as valid.
                if (Name is null) return false;
                return true;
            }
        }
        public override int InstructionID => (int)id;

    }
}
