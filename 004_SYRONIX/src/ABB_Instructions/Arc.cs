/*
 * Holds one arc-welding move and writes it as a single RAPID line. The main constructor fills
 * target, arc type, speed, zone, seam and weld data, sets weave data to null and leaves the
 * tool-data name null; the copy constructor carries every field across, and both duplicate methods
 * use it. Write_RAPID_Instruction only reads names from the stored objects and from the target's
 * work object, so ToolDataName has to be set before writing or that slot comes out empty.
 */
namespace SYRONIX.ABB_Instructions
{
    public class Arc : ABB_Instruction, IMotionInstruction
    {
        private static readonly SYRONIX.Enum.InstructionID _instructionID = SYRONIX.Enum.InstructionID.Arc;

        private SYRONIX.ABB_DataTypes.RobTarget _robTarget;
        private SYRONIX.Enum.ArcType _arcType;
        private SYRONIX.ABB_DataTypes.SpeedData _speedData;
        private SYRONIX.ABB_DataTypes.ZoneData _zoneData;
        private SYRONIX.ABB_DataTypes.SeamData _seamData;
        private SYRONIX.ABB_DataTypes.WeldData _weldData;
        private SYRONIX.ABB_DataTypes.WeaveData _weaveData;
        /// <summary>
        /// Appended straight after the arc type with no separator; a null value adds nothing
        /// because string.Concat treats null as an empty string.
        /// </summary>
        private string _arcStartEndPhase;
        private string _toolDataName;

        public Arc(SYRONIX.ABB_DataTypes.RobTarget robTarget, SYRONIX.Enum.ArcType arcType, SYRONIX.ABB_DataTypes.SpeedData speedData, SYRONIX.ABB_DataTypes.ZoneData zoneData, SYRONIX.ABB_DataTypes.SeamData seamData, SYRONIX.ABB_DataTypes.WeldData weldData, string arcStartEndPhase = null)
        {
            _robTarget = robTarget;
            _arcType = arcType;
            _speedData = speedData;
            _zoneData = zoneData;
            _seamData = seamData;
            _weldData = weldData;
            _weaveData = null;
            _arcStartEndPhase = arcStartEndPhase;
        }

        /// <summary>
        /// Unlike the main constructor, this also carries over the tool-data name and the weave
        /// data.
        /// </summary>
        public Arc(Arc other)
        {
            _robTarget = other.Robtarget;
            _arcType = other.ArcType;
            _speedData = other.SpeedData;
            _zoneData = other.ZoneData;
            _seamData = other.SeamData;
            _weldData = other.WeldData;
            _weaveData = other.WeaveData;
            _arcStartEndPhase = other.ArcStartEndPhase;
            _toolDataName = other._toolDataName;
        }

        public override ABB_Instruction Duplicate()
        {
            return new Arc(this);
        }

        /// <summary>
        /// Same copy as Duplicate, returned through the IMotionInstruction contract instead of the
        /// ABB_Instruction base.
        /// </summary>
        public IMotionInstruction DuplicateInstruction()
        {
            return new Arc(this);
        }

        public override string Write_RAPID_Instruction()
        {
            // With arc type ArcL, no phase, an empty weave suffix, and names p10, v100, sm1, wd1,
            // z10 and tool1 on work object wobj1, this yields a tab followed by "ArcL p10, v100,
            // sm1, wd1, z10, tool1\WObj:=wobj1;".
            string instruction = string.Concat(new string[]
            {
                "\t",
                _arcType.ToString(),
                _arcStartEndPhase,
                " ",
                _robTarget.Name,
                ", ",
                _speedData.Name,
                ", ",
                _seamData.Name,
                ", ",
                _weldData.Name,
                _weldData.Optiona_Instruction_for_WeaveData,
                ", ",
                _zoneData.Name,
                ", ",
                _toolDataName,
                "\\WObj:=",
                Robtarget.WobjData.Name,
                ";"
            });
            return instruction;
        }

        public SYRONIX.ABB_DataTypes.RobTarget Robtarget
        {
            get { return _robTarget; }
            set { _robTarget = value; }
        }

        public SYRONIX.Enum.ArcType ArcType
        {
            get { return _arcType; }
            set { _arcType = value; }
        }

        public SYRONIX.ABB_DataTypes.SpeedData SpeedData
        {
            get { return _speedData; }
            set { _speedData = value; }
        }

        public SYRONIX.ABB_DataTypes.ZoneData ZoneData
        {
            get { return _zoneData; }
            set { _zoneData = value; }
        }

        public SYRONIX.ABB_DataTypes.SeamData SeamData
        {
            get { return _seamData; }
            set { _seamData = value; }
        }

        public SYRONIX.ABB_DataTypes.WeldData WeldData
        {
            get { return _weldData; }
            set { _weldData = value; }
        }

        public SYRONIX.ABB_DataTypes.WeaveData WeaveData
        {
            get { return _weaveData; }
            set { _weaveData = value; }
        }

        public string ArcStartEndPhase
        {
            get { return _arcStartEndPhase; }
            set { _arcStartEndPhase = value; }
        }

        /// <summary>
        /// Derived from the target on every read, so assigning a new Robtarget changes the work
        /// object as well.
        /// </summary>
        public SYRONIX.ABB_DataTypes.WobjData WorkObject
        {
            get { return _robTarget.WobjData; }
        }

        public string ToolDataName
        {
            get { return _toolDataName; }
            set { _toolDataName = value; }
        }

        /// <summary>
        /// Only the target is checked, not the speed, zone, seam or weld data that
        /// Write_RAPID_Instruction also reads.
        /// </summary>
        public override bool IsValid => _robTarget != null && _robTarget.IsValid;

        public override int InstructionID
        {
            get { return (int)_instructionID; }
        }
    }
}
