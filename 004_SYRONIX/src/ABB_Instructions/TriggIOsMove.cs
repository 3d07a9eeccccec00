/*
 * Models a triggered move that fires a set of I/O triggers. It renders as one RAPID line carrying
 * the target name, the speed, the trigger-I/O type as a number, the trigger-I/O data name, the
 * zone, the tool name and the work object. The TriggIOs object appears here only by its name.
 */
using System;

using SYRONIX.ABB_DataTypes;
using SYRONIX.Enum;

namespace SYRONIX.ABB_Instructions
{
    public class TriggIOsMove : ABB_Instruction, IMotionInstruction
    {
        private static SYRONIX.Enum.InstructionID _instructionID = SYRONIX.Enum.InstructionID.TriggIOsMove;
        private ABB_DataTypes.RobTarget _robotTarget;
        private TriggIOsMoveType _triggIOsMoveType;
        private SpeedData _speedData;
        private ZoneData _zoneData;
        private TriggIOs _triggIOsData;
        private string _toolDataName;

        public TriggIOsMove(SYRONIX.ABB_DataTypes.RobTarget rt, SYRONIX.Enum.TriggIOsMoveType type, SpeedData speed, SYRONIX.ABB_DataTypes.TriggIOs triggIOs, SYRONIX.ABB_DataTypes.ZoneData zone)
        {
            _robotTarget = rt;
            _triggIOsMoveType = type;
            _speedData = speed;
            _triggIOsData = triggIOs;
            _zoneData = zone;
        }
        /// <summary>
        /// Copies share the target and TriggIOs objects with the source, and the tool name is
        /// copied as well.
        /// </summary>
        public TriggIOsMove(TriggIOsMove A)
        {
            _robotTarget = A.Robtarget;
            _triggIOsMoveType = A.TriggIOsMoveType;
            _speedData = A.SpeedData;
            _triggIOsData = A.TriggIOsData;
            _zoneData = A.ZoneData;
            _toolDataName = A._toolDataName;
        }



        //Functions
        public override ABB_Instruction Duplicate() { return new TriggIOsMove(this); }
        public IMotionInstruction DuplicateInstruction() { return new TriggIOsMove(this); }
        public override string Write_RAPID_Instruction()
        {
            // The trigger-I/O type is cast to int, so the argument is the enum's numeric value
            // rather than its name. The move type's name gets a trailing p before the ID argument.
            return
                "\t" +
                $"{_triggIOsMoveType}" +
                "p" +
                "\\" +
                "ID:=" + _robotTarget.Name +
                "," +
                _speedData.Name +
                "," +
                (int)_triggIOsData.TriggIOsType +
                "," +
                _triggIOsData.Name +
                "," +
                _zoneData.Name +
                "," +
                _toolDataName +
                $"\\WObj:={Robtarget.WobjData.Name}" +
                ";\n";
        }


        //Properties
        public ABB_DataTypes.RobTarget Robtarget { get => _robotTarget; set => _robotTarget = value; }
        public TriggIOsMoveType TriggIOsMoveType { get => _triggIOsMoveType; set => _triggIOsMoveType = value; }
        public SpeedData SpeedData { get => _speedData; set => _speedData = value; }
        public ZoneData ZoneData { get => _zoneData; set => _zoneData = value; }
        public TriggIOs TriggIOsData { get => _triggIOsData; set => _triggIOsData = value; }
        /// <summary>
        /// Reads the work object through the target, so it throws NullReferenceException if no
        /// target is set.
        /// </summary>
        public WobjData WorkObject { get => _robotTarget.WobjData; }
        public string ToolDataName { get => _toolDataName; set => _toolDataName = value; }
        public override int InstructionID => (int)_instructionID;
        /// <summary>
        /// Checks only the target; the speed, zone and trigger data are not checked.
        /// </summary>
        public override bool IsValid => _robotTarget != null && _robotTarget.IsValid;
    }
}
