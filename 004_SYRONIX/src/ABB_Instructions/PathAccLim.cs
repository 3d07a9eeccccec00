/*
 * Represents a RAPID PathAccLim instruction as two on/off flags, each with a limit value. The
 * constructor clamps both limits. Write_RAPID_Instruction picks one of three text forms from the
 * flags and writes only the limits whose flag is set.
 */
using SYRONIX.Enum;
using System;
using System.Globalization;
using System.Linq;

namespace SYRONIX.ABB_Instructions
{
    public class PathAccLim : ABB_Instruction
    {
        // Instance Variables ///////////////////////////////////////////////////////////////////////////////////

        private static readonly InstructionID id = SYRONIX.Enum.InstructionID.PathAccLim;
        public bool AccLim { get; set; }      
        public double AccMax { get; set; }
        public bool DecelLim { get; set; }
        public double DecelMax { get; set; }


        //CONSTRUCTORS /////////////////////////////////////////////////////////////////////////////////////////////////////

        public PathAccLim(bool accLim, bool decLim, double accLimVal = double.NaN, double decLimVal = double.NaN)
        {
            AccLim = accLim;
            DecelLim = decLim;
            // Clamps into the range 0.1 to 4, so 5 becomes 4, 0.05 becomes 0.1 and 2.5 stays. The
            // NaN default passes through Math.Max and Math.Min unchanged, so an omitted limit
            // stays NaN.
            AccMax = Math.Min(Math.Max(0.1, accLimVal), 4);
            DecelMax = Math.Min(Math.Max(0.1, decLimVal), 4);
        }


        public PathAccLim(PathAccLim p)
        {
            this.AccLim = p.AccLim;
            this.DecelLim = p.DecelLim;
            this.AccMax = p.AccMax;
            this.DecelMax = p.DecelMax;

        }

        // METHODS ///////////////////////////////////////////////////////////////////////////////
        public override ABB_Instruction Duplicate()
        {
            return new PathAccLim(this);
        }

        public override string Write_RAPID_Instruction()
        {
            // bool.ToString gives True or False, which is upper-cased to the RAPID literals TRUE
            // and FALSE. With both flags set and limits 2 and 3, the result is PathAccLim TRUE
            // \AccMax:=2, TRUE \DecelMax:=3; and a flag that is false drops its limit. When
            // neither flag is set, the text is a line beginning with !! rather than an
            // instruction.
            string rapidCode;

            //Condition 1: Both
            if (AccLim && DecelLim)
                rapidCode = "PathAccLim" + " " + AccLim.ToString().ToUpper() + " \\AccMax:=" + AccMax.ToString(CultureInfo.InvariantCulture) + ", " + DecelLim.ToString().ToUpper() + " \\DecelMax:=" + DecelMax.ToString(CultureInfo.InvariantCulture) + ";";

            //Condition 2: AccLim Only
            else if (AccLim && !DecelLim)
                rapidCode = "PathAccLim" + " " + AccLim.ToString().ToUpper() + " \\AccMax:=" + AccMax.ToString(CultureInfo.InvariantCulture) + ", " + DecelLim.ToString().ToUpper() + ";";


            //Condition 3: Decel Only
            else if (!AccLim && DecelLim)
                rapidCode = "PathAccLim" + " " + AccLim.ToString().ToUpper() + ", " + DecelLim.ToString().ToUpper() + " \\DecelMax:=" + DecelMax.ToString(CultureInfo.InvariantCulture) + ";";


            else
                rapidCode = "!!CASE NOT SATISFIED - PathAccLim - Default AccLim and DecelLim False ";

            return rapidCode;

        }

        public override bool IsValid => true;
        public override int InstructionID => (int)id;

    }
}
