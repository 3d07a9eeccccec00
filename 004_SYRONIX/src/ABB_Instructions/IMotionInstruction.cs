namespace SYRONIX.ABB_Instructions
{
    /// <summary>
    /// This is implemented by motion instructions that can be copied independently of their
    /// container.
    /// </summary>
    public interface IMotionInstruction
    {
        IMotionInstruction DuplicateInstruction();

        bool IsValid { get; }
    }
}
