/*
 * Declares read-only contracts for a short value and an object count.
 */
namespace BrataLix.CommonTypes
{
    public interface IAuthority
    {
        short Get { get; }
    }

    public interface IMachineVision
    {
        int NumMVObjects { get; }
    }
}
