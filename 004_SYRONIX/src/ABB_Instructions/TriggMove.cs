/*
 * Models a triggered move that refers to a TriggData by name and renders it as one RAPID line. The
 * line holds the move type with a trailing p, the target name as ID, then the speed, trigger data
 * name, zone, tool name and the target's work object. The tool name is set through ToolDataName
 * after construction, and copies share the target and trigger objects.
 */
using System;

using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;

namespace SYRONIX.ABB_Instructions
{
    public class TriggMove : ABB_Instruction, IMotionInstruction
    {
        private static SYRONIX.Enum.InstructionID _instructionID = SYRONIX.Enum.InstructionID.TriggMove;
        private ABB_DataTypes.RobTarget _robotTarget;
        private TriggMoveType _triggMoveType;
        private SpeedData _speedData;
        private ZoneData _zoneData;
        private TriggData _triggData;
        private string _toolDataName;

        //Constructors
        public TriggMove(ABB_DataTypes.RobTarget rt, SYRONIX.Enum.TriggMoveType type, SpeedData speed, ABB_DataTypes.TriggData trigg, ABB_DataTypes.ZoneData zone)
        {
            _robotTarget = rt;
            _triggMoveType = type;
            _speedData = speed;
            _triggData = trigg;
            _zoneData = zone;
        }
        public TriggMove(TriggMove A)
        {
            _robotTarget = A.Robtarget;
            _triggMoveType = A.TriggMoveType;
            _speedData = A.SpeedData;
            _triggData = A.TriggData;
            _zoneData = A.ZoneData;
            _toolDataName = A._toolDataName;
        }



        //Functions
        public override ABB_Instruction Duplicate() { return new TriggMove(this); }
        public IMotionInstruction DuplicateInstruction() { return new TriggMove(this); }
        /// <summary>
        /// For example, with target A, speed S, trigger T, zone Z, tool K and work object W, the
        /// line reads a tab, the type name, then p\ID:=A,S,T,Z,K\WObj:=W; and a newline.
        /// </summary>
        public override string Write_RAPID_Instruction()
        {
            return
                "\t" +
                $"{_triggMoveType}" +
                "p" +
                $"\\ID:={_robotTarget.Name}" +
                "," +
                $"{_speedData.Name}" +
                "," +
                $"{_triggData.Name}" +
                "," +
                $"{_zoneData.Name}" +
                "," +
                $"{_toolDataName}" +
                $"\\WObj:={Robtarget.WobjData.Name}" +
                ";\n";
        }



        //Properties
        public ABB_DataTypes.RobTarget Robtarget { get => _robotTarget; set => _robotTarget = value; }
        public TriggMoveType TriggMoveType { get => _triggMoveType; set => _triggMoveType = value; }
        public SpeedData SpeedData { get => _speedData; set => _speedData = value; }
        public TriggData TriggData { get => _triggData; set => _triggData = value; }
        public ZoneData ZoneData { get => _zoneData; set => _zoneData = value; }
        /// <summary>
        /// Reads the work object through the current target, which the Robtarget setter can
        /// replace.
        /// </summary>
        public WobjData WorkObject { get => _robotTarget.WobjData; }
        public string ToolDataName { get => _toolDataName; set => _toolDataName = value; }
        public override int InstructionID => (int)_instructionID;
        /// <summary>
        /// Only the target's presence and its world plane decide validity.
        /// </summary>
        public override bool IsValid => _robotTarget != null && _robotTarget.IsValid;
    }
}
