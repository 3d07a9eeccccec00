/*
 * Models RAPID ActUnit and DeactUnit: one object holds a mechanical unit name and a flag, and the
 * flag picks which of the two instructions is written.
 */
using System;

namespace SYRONIX.ABB_Instructions
{
    public class De_ActUnit : ABB_Instruction
    {
        #region fields

        static readonly SYRONIX.Enum.InstructionID _instructionID = Enum.InstructionID.De_ActUnit;

        string mechUnit = "Manipulator";
        bool isAct = false;

        #endregion

        #region constructors

        public De_ActUnit()
        {

        }
        public De_ActUnit(string _MechUnit, bool _IsAct)
        {
            mechUnit = "Manipulator";
            isAct = false;

            mechUnit = _MechUnit;
            isAct = _IsAct;
        }

        /// <summary>
        /// Copies both values into a new object, so later changes to the clone leave the source as
        /// it was.
        /// </summary>
        public De_ActUnit(De_ActUnit _D)
        {
            mechUnit = _D.MechUnit;
            isAct = _D.IsAct;
        }


        #endregion

        #region properties

        public string MechUnit
        {
            get { return mechUnit; }
            set { mechUnit = value; }
        }

        public bool IsAct
        {
            get { return isAct; }
            set { isAct = value; }
        }
        public override ABB_Instruction Duplicate()
        {
            return new De_ActUnit(this);
        }

        public override string Write_RAPID_Instruction()
        {
            string _instruction;
            // The name goes in verbatim: Manipulator with IsAct true writes ActUnit Manipulator;
            // and with false writes DeactUnit Manipulator;, while a null name leaves just the
            // keyword, a space and the semicolon.
            if (IsAct) _instruction = "ActUnit " + mechUnit + ";";
            else _instruction = "DeactUnit " + mechUnit + ";";

            return _instruction;
        }
        public override bool IsValid
        {
            get { return true; }
        }

        public override int InstructionID
        {
            get { return (int)_instructionID; }
        }


        #endregion
    }
}
