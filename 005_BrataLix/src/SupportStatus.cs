/*
 * A three-state support flag; Unknown is zero, so it is the enum's default value.
 */
namespace BrataLix
{
    public enum SupportStatus
    {
        Unknown = 0,
        Supported = 1,
        NotSupported = 2
    }
}
