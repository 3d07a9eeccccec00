/*
 * Represents a RAPID TriggIO instruction and writes it as one line. Write_RAPID_Instruction joins
 * the trigger data's name and the distance or time. It then appends an optional timing switch
 * taken from TimingType and an output switch chosen by OutputType, followed by the signal name,
 * and finally the value.
 */
using System.Globalization;
using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;

namespace SYRONIX.ABB_Instructions
{
    public class TriggIO : ABB_Instruction
    {
        // Instance Variables ///////////////////////////////////////////////////////////////////////////////

        private static readonly InstructionID id = SYRONIX.Enum.InstructionID.TriggIO;

        /// <summary>
        /// Set trigger configuration.
        /// </summary>
        public TriggData TriggData { get; set; }

        public double Distance_Or_Time { get; set; }

        public TriggIO_TimingType TimingType { get; set; }
        public TriggOutputType OutputType { get; set; }

        public string SignalName { get; set; } 
        public double Value { get; set; } 


        //CONSTRUCTORS /////////////////////////////////////////////////////////////////////////////////////////////////////

        public TriggIO(
            TriggData tg,
            double dist_or_time,
            TriggIO_TimingType ttype,
            TriggOutputType otherType,
            string signalName, double val

            )
        {
            TriggData = tg;
            Distance_Or_Time = dist_or_time;
            TimingType = ttype;
            OutputType = otherType;
            SignalName = signalName;
            Value = val;

        }



        public TriggIO(TriggIO p)
        {

            TriggData = p.TriggData;
            Distance_Or_Time = p.Distance_Or_Time;
            TimingType = p.TimingType;
            OutputType = p.OutputType;
            SignalName = p.SignalName;
            Value = p.Value;

        }

        // METHODS ///////////////////////////////////////////////////////////////////////////////
        public override ABB_Instruction Duplicate()
        {
            return new TriggIO(this);
        }
        /// <summary>
        /// The as cast gives null instead of throwing when the duplicate is not an
        /// IMotionInstruction.
        /// </summary>
        public IMotionInstruction DuplicateInstruction() => Duplicate() as IMotionInstruction;


        public override string Write_RAPID_Instruction()
        {
            // A null TriggData throws here. No space follows the comma, so name t1 and distance 10
            // give TriggIO t1,10 at this point.
            string rapidCode = 
                /*Opening*/         "TriggIO" + " " + 
                /*TriggData*/       TriggData.Name + ',' + 
                /*Dist or Time*/    Distance_Or_Time.ToString(CultureInfo.InvariantCulture);

            
            
            // Start adds \Start and Time adds \Time; any other TimingType adds no switch.
            switch (TimingType)
            {
                case TriggIO_TimingType.Start:
                    rapidCode = rapidCode + "\\" + "Start";
                    break;

                case TriggIO_TimingType.Time:
                    rapidCode = rapidCode + "\\" + "Time";
                    break;
            }


            // GOp and AOp each pick their own switch, and every other OutputType falls to \DOp.
            // Each case ends with a comma ready for the value.
            switch(OutputType)
            {
                case TriggOutputType.GOp:
                    rapidCode = rapidCode + "\\" + "Gop" + ":=" + SignalName + ",";
                    break;

                case TriggOutputType.AOp:
                    rapidCode = rapidCode + "\\" + "AOp" + ":=" + SignalName + ",";
                    break;


                default:
                    rapidCode = rapidCode + "\\" + "DOp" + ":=" + SignalName + ",";
                    break;
            }

            // Value uses the invariant culture, so the decimal separator is always a point.
            rapidCode = rapidCode + Value.ToString(CultureInfo.InvariantCulture) + ";";

            // With Start, the default output, signal do1 and value 1, the finished line is TriggIO
            // t1,10\Start\DOp:=do1,1;
            return rapidCode;
        }




        public override bool IsValid => true;
        public override int InstructionID => (int)id;

    }
}
