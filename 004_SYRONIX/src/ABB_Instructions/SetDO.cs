/*
 * Represents a RAPID SetDO instruction that sets a named digital output to 0 or 1. It writes the
 * signal name and the boolean value converted to an integer.
 */
using SYRONIX.Enum;
using System;

namespace SYRONIX.ABB_Instructions
{
    public class SetDO : ABB_Instruction
    {

        // Instance Variables ///////////////////////////////////////////////////////////////////////////////

        private static readonly InstructionID id = SYRONIX.Enum.InstructionID.SetDO;
        public string SignalName { get; set; }
        /// <summary>
        /// Defaults to false, though both constructors assign it.
        /// </summary>
        public bool Value { get; set; } = false;

        //CONSTRUCTORS /////////////////////////////////////////////////////////////////////////////////////////////////////

        public SetDO(string signalName, bool value)
        {

            SignalName = signalName;
            Value = value;

        }



        public SetDO(SetDO p)
        {

            SignalName = p.SignalName;
            Value = p.Value;
        }



        // METHODS ///////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Return the int value of the boolean variable.
        /// </summary>
        private int GetSignalValue(bool value)
        {
            // Convert.ToInt32 maps true to 1 and false to 0.
            return Convert.ToInt32(value);
        }

        public override ABB_Instruction Duplicate()
        {
            return new SetDO(this);
        }




        /// <summary>
        /// For signal name doGrip and Value true, the text is SetDO doGrip, 1; and a false Value
        /// gives 0 in its place.
        /// </summary>
        public override string Write_RAPID_Instruction()
        {


            // The signal name is inserted as given, so a null name produces "SetDO , 0;".
            string rapidCode = ("SetDO" + " " + SignalName + ", " +
                (GetSignalValue(Value)).ToString() + ";");

            return rapidCode;
        }




        public override bool IsValid => true;
        public override int InstructionID => (int)id;

    }
}
