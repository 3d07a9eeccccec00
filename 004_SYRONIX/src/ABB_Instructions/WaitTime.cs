/*
 * Represents a RAPID WaitTime instruction. The InPose flag chooses between the plain form and the
 * form carrying the \InPos switch, with the time written in invariant culture.
 */
using System;
using System.Globalization;

namespace SYRONIX.ABB_Instructions
{
    public class WaitTime : ABB_Instruction
    {

        // Instance Variables ///////////////////////////////////////////////////////////////////////////////

        private static readonly SYRONIX.Enum.InstructionID id = SYRONIX.Enum.InstructionID.WaitTime;
        /// <summary>
        /// Written unchanged, with no clamping or sign check.
        /// </summary>
        public double Time { get; set; }
        public bool InPose { get; set; }

        //CONSTRUCTORS /////////////////////////////////////////////////////////////////////////////////////////////////////

        public WaitTime(double time, bool inPose)
        {
            Time = time;
            InPose = inPose;
        }



        public WaitTime(WaitTime p)
        {

            Time = p.Time;
            InPose = p.InPose;

        }
        // METHODS ///////////////////////////////////////////////////////////////////////////////
        public override ABB_Instruction Duplicate()
        {
            return new WaitTime(this);
        }

        public override string Write_RAPID_Instruction()
        {
            // Time 0.5 gives WaitTime 0.5; when InPose is false and WaitTime \InPos, 0.5; when it
            // is true. The empty start value is always replaced by one of the two branches.
            string rapidCode = "";

            // With InPose set, Time follows the \InPos switch.
            if (InPose) rapidCode = "WaitTime \\InPos, " + Time.ToString(CultureInfo.InvariantCulture) + ";";

            else rapidCode = ("WaitTime" + " " + Time.ToString(CultureInfo.InvariantCulture) + ";");

            return rapidCode;

        }


        public override bool IsValid => true;
        public override int InstructionID => (int)id;

    }
}
