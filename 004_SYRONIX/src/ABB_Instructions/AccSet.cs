/*
 * Models the RAPID AccSet instruction: acceleration and ramp percentages plus an optional
 * fine-point ramp, clamped on construction and written as one RAPID line with invariant-culture
 * numbers.
 */
using System;
using System.Globalization;
using System.Linq;

namespace SYRONIX.ABB_Instructions
{
    public class AccSet : ABB_Instruction
    {
        #region fields

        static readonly SYRONIX.Enum.InstructionID _instructionID = Enum.InstructionID.AccSet;

        double acc;
        double ramp;
        double fPRamp;

        #endregion

        #region properties

        public double ACC
        {
            // Setters store raw values, so the getters re-apply only the lower bound; 150 set here
            // reads back as 150.
            get { return Math.Max(acc, 20.0); }
            set { acc = value; }
        }

        public double Ramp
        {
            get { return Math.Max(ramp, 10.0); }
            set { ramp = value; }
        }
        public double FinePointRamp
        {
            // Math.Max passes NaN through, so an omitted fine-point ramp still reads as NaN here.
            get { return Math.Max(fPRamp, 1.0); }
            set { fPRamp = value; }
        }

        #endregion

        #region constructors


        /// <summary>
        /// Clamps acc to 20..100 and ramp to 10..100, e.g. 5 becomes 20 and 150 becomes 100; a NaN
        /// fine-point ramp marks the optional switch as absent and skips clamping.
        /// </summary>
        public AccSet(double _Acc, double _Ramp, double _FPRamp = double.NaN)
        {
            acc = Math.Min(Math.Max(_Acc, 20.0), 100.0);
            ramp = Math.Min(Math.Max(_Ramp, 10.0), 100.0);
            fPRamp = _FPRamp;

            if (!double.IsNaN(fPRamp)) fPRamp = Math.Min(Math.Max(fPRamp, 1.0), 100.0);
        }

        public AccSet(AccSet _A)
        {
            acc = _A.ACC;
            ramp = _A.Ramp;
            fPRamp = _A.fPRamp;
        }

        #endregion

        public override ABB_Instruction Duplicate()
        {
            return new AccSet(this);
        }

        public override string Write_RAPID_Instruction()
        {
            string _instruction = "";

            // Emits the raw fields, e.g. 50, 30, 10 gives AccSet 50,30 \FinePointRamp:=10; while a
            // NaN fine-point ramp drops the switch.
            if (double.IsNaN(fPRamp)) _instruction = "AccSet " + acc.ToString(CultureInfo.InvariantCulture) + "," + ramp.ToString(CultureInfo.InvariantCulture) + ";";
            else _instruction = "AccSet " + acc.ToString(CultureInfo.InvariantCulture) + "," + ramp.ToString(CultureInfo.InvariantCulture) + " \\FinePointRamp:=" + fPRamp.ToString(CultureInfo.InvariantCulture) + ";";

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
    }
}
