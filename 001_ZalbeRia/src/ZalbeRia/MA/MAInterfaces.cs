/*
 * Declares shared contracts for machine-audio processes: an enable switch, read-only result
 * identity with a writable status, and int-backed enums for actions, statuses, validity and types.
 */
namespace ZalbeRia.MA
{
    /// <summary>
    /// Common parameters of a machine-audio process.
    /// </summary>
    public interface IMAParameters
    {
        bool Enabled
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Common results of a machine-audio process.
    /// </summary>
    public interface IMAResults
    {
        int Handle
        {
            get;
        }

        MATypes MAType
        {
            get;
        }

        /// <summary>
        /// Unlike Handle and MAType, this has a setter, so any holder of the results can change the
        /// status.
        /// </summary>
        MAProcessStatus ProcessStatus
        {
            get;
            set;
        }
    }

    public enum MAAction : int
    {
        None = 0,
        Learn = 1,
        Process = 2,
    }

    public enum MAProcessStatus : int
    {
        Learning = 0,
        LearnOk = 1,
        LearnError = 2,
        Processing = 3,
        ProcessError = 4,
        ProcessOk = 5,
        Initializing = 6,
        Error = 7,
        Disabled = 8,
        AudioUnavailable = 9,
    }

    public enum MAResultStatus : int
    {
        NotValid = 0,
        Valid = 1,
    }

    /// <summary>
    /// Zero, as None, is the only named type.
    /// </summary>
    public enum MATypes : int
    {
        None = 0,
    }
}
