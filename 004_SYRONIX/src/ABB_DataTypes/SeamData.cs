/*
 * Holds a weld seam as ignition, fill and extinguish phases, each with an ArcData plus timing and
 * check values, and writes them as one RAPID weldstructure constant. The long constructor reads
 * the phase numbers from three lists at fixed positions. The short constructor and the copy
 * constructor fill only the ignition arc, one arc placed in the extinguish slot, the fill time and
 * the postflow time, and zero the rest. The Fill_ArcData property reads and writes that extinguish
 * slot, so the copy constructor carries the short layout over from any source.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using SYRONIX.Enum;


namespace SYRONIX.ABB_DataTypes
{
    public class SeamData : ABB_DataType, IProgramData
    {
        private static ProgramDataID _programDataID = SYRONIX.Enum.ProgramDataID.SeamData;
        private string _name;
        private double _post_Ignition_AnalogOut;
        private double _post_Ignition_FlowCheck;
        private ArcData _Ignition_ArcData;
        private double _post_Ignition_WireRetractStickCheck;
        private double _post_Ignition_Time;
        private double _pre_Fill_Postflow;
        private double _pre_Fill_AnalogOut;
        private double _pre_Fill_Time;
        private ArcData _Fill_ArcData;
        private double _post_Fill_End;
        private double _post_Fill_Time;
        private ArcData _Extinguish_ArcData;
        private double _pre_Extinguish_WireStickCheck;
        private double _pre_Extinguish_Postflow;
        private ArcData _ExtinguishEnd_ArcData;
        private double _postflow_Time;


        //Constructors
        public SeamData() { }
        /// <summary>
        /// postIgnition needs at least three entries, preFillPost three and extinguishEnd five, or
        /// the indexing throws ArgumentOutOfRangeException. For extinguishEnd [a,b,c,d,e], a goes
        /// to post-fill end, b to post-fill time, c to the wire stick check, d to pre-extinguish
        /// postflow and e to postflow time. Post-ignition time is always 0.
        /// </summary>
        public SeamData(string name, ArcData ignitionArc, List<double> postIgnition, ArcData fillArc, List<double> preFillPost, ArcData extinguishArc, List<double> extinguishEnd)
        {
            _name = name;
            _Ignition_ArcData = ignitionArc;
            _post_Ignition_AnalogOut = postIgnition[0];
            _post_Ignition_FlowCheck = postIgnition[1];
            _post_Ignition_WireRetractStickCheck = postIgnition[2];
            _post_Ignition_Time = 0;
            _pre_Fill_Postflow = preFillPost[0];
            _pre_Fill_AnalogOut = preFillPost[1];
            _pre_Fill_Time = preFillPost[2];
            _Fill_ArcData = fillArc;
            _post_Fill_End = extinguishEnd[0];
            _post_Fill_Time = extinguishEnd[1];
            _Extinguish_ArcData = extinguishArc;
            _pre_Extinguish_WireStickCheck = extinguishEnd[2];
            _pre_Extinguish_Postflow = extinguishEnd[3];
            // The same extinguishArc object fills both the extinguish slot and the extinguish-end
            // slot.
            _ExtinguishEnd_ArcData = extinguishArc;
            _postflow_Time = extinguishEnd[4];
        }
        /// <summary>
        /// fillArc goes into the extinguish slot, while the fill slot and the extinguish-end slot
        /// get new ArcData built from zeros. fillTime becomes the post-fill time.
        /// </summary>
        public SeamData(string name, ArcData ignitionArc, ArcData fillArc, double fillTime, double postflowTime)
        {
            _name = name;
            _post_Ignition_AnalogOut = 0;
            _post_Ignition_FlowCheck = 0;
            _Ignition_ArcData = ignitionArc;
            _post_Ignition_WireRetractStickCheck = 0;
            _post_Ignition_Time = 0;
            _pre_Fill_Postflow = 0;
            _pre_Fill_AnalogOut = 0;
            _pre_Fill_Time = 0;
            _Fill_ArcData = new ArcData(0, 0, 0, 0, 0, 0);
            _post_Fill_End = 0;
            _post_Fill_Time = fillTime;
            _Extinguish_ArcData = fillArc;
            _pre_Extinguish_WireStickCheck = 0;
            _pre_Extinguish_Postflow = 0;
            _ExtinguishEnd_ArcData = new ArcData(0, 0, 0, 0, 0, 0);
            _postflow_Time = postflowTime;
        }
        /// <summary>
        /// Only Name, Ignition_ArcData, Fill_ArcData, Fill_Time and Postflow_Time are read from the
        /// source, and every other value is reset to zero or a zero arc. A seam built with the list
        /// constructor therefore keeps only those values when duplicated. The ArcData objects are
        /// shared with the source, not copied.
        /// </summary>
        public SeamData(SeamData a)
        {
            _name = a.Name;
            _post_Ignition_AnalogOut = 0;
            _post_Ignition_FlowCheck = 0;
            _Ignition_ArcData = a.Ignition_ArcData;
            _post_Ignition_WireRetractStickCheck = 0;
            _post_Ignition_Time = 0;
            _pre_Fill_Postflow = 0;
            _pre_Fill_AnalogOut = 0;
            _pre_Fill_Time = 0;
            _Fill_ArcData = new ArcData(0, 0, 0, 0, 0, 0);
            _post_Fill_End = 0;
            _post_Fill_Time = a.Fill_Time;
            _Extinguish_ArcData = a.Fill_ArcData;
            _pre_Extinguish_WireStickCheck = 0;
            _pre_Extinguish_Postflow = 0;
            _ExtinguishEnd_ArcData = new ArcData(0, 0, 0, 0, 0, 0);
            _postflow_Time = a.Postflow_Time;
        }



        //Functions
        public override ABB_DataType Duplicate() { return new SeamData(this); }
        public IProgramData DuplicateProgramData() { return new SeamData(this); }
        /// <summary>
        /// Seventeen comma-separated values; numbers use the invariant culture's format.
        /// </summary>
        public override string Write_ABBType_Declaration()
        {
            // Values are written in field order: the post-ignition values around the ignition arc,
            // the pre-fill values, the fill arc, the post-fill values, the extinguish arc, the
            // pre-extinguish values, the extinguish-end arc and finally the postflow time.
            return "CONST weldstructure "+
                _name+
                ":=[" +
                _post_Ignition_AnalogOut.ToString(CultureInfo.InvariantCulture) +
                "," +
                _post_Ignition_FlowCheck.ToString(CultureInfo.InvariantCulture) +
                "," +
                _Ignition_ArcData.Write_ABBType_Declaration() +
                "," +
                _post_Ignition_WireRetractStickCheck.ToString(CultureInfo.InvariantCulture) +
                "," +
                _post_Ignition_Time.ToString(CultureInfo.InvariantCulture) +
                "," +
                _pre_Fill_Postflow.ToString(CultureInfo.InvariantCulture) +
                "," +
                _pre_Fill_AnalogOut.ToString(CultureInfo.InvariantCulture) +
                "," +
                _pre_Fill_Time.ToString(CultureInfo.InvariantCulture) +
                "," +
                _Fill_ArcData.Write_ABBType_Declaration() +
                "," +
                _post_Fill_End.ToString(CultureInfo.InvariantCulture) +
                "," +
                _post_Fill_Time.ToString(CultureInfo.InvariantCulture) +
                "," +
                _Extinguish_ArcData.Write_ABBType_Declaration() +
                "," +
                _pre_Extinguish_WireStickCheck.ToString(CultureInfo.InvariantCulture) +
                "," +
                _pre_Extinguish_Postflow.ToString(CultureInfo.InvariantCulture) +
                "," +
                _ExtinguishEnd_ArcData.Write_ABBType_Declaration() +
                "," +
                _postflow_Time.ToString(CultureInfo.InvariantCulture) +
                "];\n";
        }
        public override bool IsValid
        {
            get
            {
                // All four arc slots must be valid; the first invalid one ends the check with
                // false.
                if (!_Ignition_ArcData.IsValid)
                    return false;
                else if (!_Fill_ArcData.IsValid)
                    return false;
                else if (!_Extinguish_ArcData.IsValid)
                    return false;
                else if (!_ExtinguishEnd_ArcData.IsValid)
                    return false;
                else
                    return true;
            }
        }



        //Properties
        public string Name { get => _name; set => _name = value; }
        public ArcData Ignition_ArcData { get => _Ignition_ArcData; set => _Ignition_ArcData = value; }
        /// <summary>
        /// Maps to the extinguish slot, the same field the short constructor fills with its fillArc
        /// argument; Fill_Time likewise maps to the post-fill time.
        /// </summary>
        public ArcData Fill_ArcData { get => _Extinguish_ArcData; set => _Extinguish_ArcData = value; }
        public double Fill_Time { get => _post_Fill_Time; set => _post_Fill_Time = value; }
        public double Postflow_Time { get => _postflow_Time; set => _postflow_Time = value; }
        public int ProgramDataID => (int)_programDataID;
    }
}
