/*
 * Shared contract for motion instructions: duplication, validity, target and settable tool-data
 * name.
 */
namespace SYRONIX.ABB_Instructions
{
    public interface IMotionInstruction
    {
        IMotionInstruction DuplicateInstruction();

        bool IsValid { get; }

        SYRONIX.ABB_DataTypes.RobTarget Robtarget { get; }

        string ToolDataName { get; set; }
    }
}
