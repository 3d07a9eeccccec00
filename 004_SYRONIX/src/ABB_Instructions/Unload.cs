/*
 * Builds a RAPID UnLoad line that quotes the unload string and writes the save string as a file
 * name with .mod appended.
 */
using System;

namespace SYRONIX.ABB_Instructions
{
    public class Unload : ABB_Instruction
    {
        // Instance Variables ///////////////////////////////////////////////////////////////////////////////


        private string unload;
        private string save;

        //CONSTRUCTORS /////////////////////////////////////////////////////////////////////////////////////////////////////
        public Unload()
        {
           
        }

        public Unload(string unload, string save)
        {
            this.unload = unload;
            this.save = save;
        }



        // METHODS ///////////////////////////////////////////////////////////////////////////////
        public override bool IsValid => throw new NotImplementedException();
        public override int InstructionID => throw new NotImplementedException();
        public override ABB_Instruction Duplicate() => throw new NotImplementedException();


        public override string Write_RAPID_Instruction()
        {
            // With unload A and save B, the text is UnLoad \Save, "A" \File:="B.mod"; and the
            // parameterless constructor leaves both null, which concatenate as empty text.
            string rapidCode = "UnLoad \\Save, \"" + unload + "\" \\File:=\"" + save + ".mod\";";
            return rapidCode;
        }
    }
}
