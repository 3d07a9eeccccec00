/*
 * Models a RAPID move to a RobTarget and renders it as one tab-indented line. The line carries the
 * target's name as the ID argument, the speed, zone and tool names, and the target's work object.
 * The tool name is not a constructor argument and stays null until ToolDataName is set.
 */
using System;

using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;

namespace SYRONIX.ABB_Instructions
{
    public class Move : ABB_Instruction, IMotionInstruction
    {
        private static SYRONIX.Enum.InstructionID _instructionID = SYRONIX.Enum.InstructionID.Move;
        private ABB_DataTypes.RobTarget _robotTarget;
        private MoveType _moveType;
        private SpeedData _speedData;
        private ZoneData _zoneData;
        private string _toolDataName;

        public Move(ABB_DataTypes.RobTarget robTarget, SYRONIX.Enum.MoveType moveType, SpeedData speedData, SYRONIX.ABB_DataTypes.ZoneData zoneData)
        {
            _robotTarget = robTarget;
            _moveType = moveType;
            _speedData = speedData;
            _zoneData = zoneData;
        }
        /// <summary>
        /// The copy refers to the same RobTarget rather than duplicating it.
        /// </summary>
        public Move(Move A)
        {
            _robotTarget = A.Robtarget;
            _moveType = A.MoveType;
            _speedData = A.SpeedData;
            _zoneData = A.ZoneData;
            _toolDataName = A._toolDataName;
        }


        //Functions
        public override ABB_Instruction Duplicate() { return new Move(this); }
        public IMotionInstruction DuplicateInstruction() { return new Move(this); }
        public override string Write_RAPID_Instruction()
        {
            // The move type's enum name gets a trailing p, giving
            // <type>p\ID:=target,speed,zone,tool\WObj:=wobj; followed by a newline. A null tool
            // name concatenates as empty text.
            return
                "\t" +
                $"{MoveType}" +
                "p" +
                "\\" +
                $"ID:={_robotTarget.Name}" +
                "," +
                $"{_speedData.Name}" +
                "," +
                $"{_zoneData.Name}" +
                "," +
                $"{_toolDataName}" +
                $"\\WObj:={Robtarget.WobjData.Name}" +
                ";\n";
        }



        //Properties
        public ABB_DataTypes.RobTarget Robtarget { get => _robotTarget; }
        public MoveType MoveType { get => _moveType; set => _moveType = value; }
        public SpeedData SpeedData { get => _speedData; set => _speedData = value; }
        public ZoneData ZoneData { get => _zoneData; set => _zoneData = value; }

        public ABB_DataTypes.WobjData WorkObject { get => _robotTarget.WobjData; }
        public string ToolDataName { get => _toolDataName; set => _toolDataName = value; }
        public override int InstructionID => (int)_instructionID;
        /// <summary>
        /// Valid only when a target is present and its world plane is valid.
        /// </summary>
        public override bool IsValid => _robotTarget != null && _robotTarget.IsValid;
    }
}
