/*
 * Static converters between the managed MA enums and their native counterparts, in both
 * directions. Process status maps member by member, and values outside the listed members keep
 * their number. Action and result status map their known members and collapse any other value to
 * 0. The two GetMAAction overloads share a name and are chosen by the type of the argument. The
 * result and process status converters instead differ by letter case in their names.
 */
using MachineAudioLib;


namespace ZalbeRia.MA
{
    public class MAUtility
    {
        public static MATypes GetMAType(MachineAudioLib.MAType t)
        {
            return MATypes.None;
        }

        public static MachineAudioLib.MAType GetmaType(MATypes t)
        {
            return (MachineAudioLib.MAType)0;
        }

        /// <summary>
        /// Native to managed: None and Learn map by name, Process becomes the number 2, and
        /// anything else becomes 0. For example, an unlisted native value of 7 returns (MAAction)0.
        /// </summary>
        public static MAAction GetMAAction(MachineAudioLib.MAAction rs)
        {
            switch (rs)
            {
                case MachineAudioLib.MAAction.None:
                    return MAAction.None;
                case MachineAudioLib.MAAction.Learn:
                    return MAAction.Learn;
                default:
                    int i;
                    if (rs == MachineAudioLib.MAAction.Process)
                    {
                        i = 2;
                    }
                    else
                    {
                        i = 0;
                    }
                    return (MAAction)i;
            }
        }

        /// <summary>
        /// Managed to native, with the same rule: None and Learn by name, Process as native value
        /// 2, and any other value as native 0.
        /// </summary>
        public static MachineAudioLib.MAAction GetMAAction(MAAction rs)
        {
            int i;
            switch (rs)
            {
                case MAAction.None:
                    return MachineAudioLib.MAAction.None;
                case MAAction.Learn:
                    return MachineAudioLib.MAAction.Learn;
                default:
                    if (rs == MAAction.Process)
                    {
                        i = 2;
                    }
                    else
                    {
                        i = 0;
                    }
                    return (MachineAudioLib.MAAction)i;
            }
        }

        /// <summary>
        /// NotValid maps to NotValid and Valid maps to 1; any other input falls to 0. For example,
        /// a native 3 matches neither member, so i stays 0.
        /// </summary>
        public static MAResultStatus GetMAResultStatus(MachineAudioLib.MAResultStatus rs)
        {
            if (rs != MachineAudioLib.MAResultStatus.NotValid)
            {
                int i;
                if (rs == MachineAudioLib.MAResultStatus.Valid)
                {
                    i = 1;
                }
                else
                {
                    i = 0;
                }
                return (MAResultStatus)i;
            }
            return MAResultStatus.NotValid;
        }

        /// <summary>
        /// The mirror of GetMAResultStatus: NotValid maps by name, Valid becomes native 1, and any
        /// other managed value becomes native 0.
        /// </summary>
        public static MachineAudioLib.MAResultStatus GetmaResultStatus(MAResultStatus rs)
        {
            if (rs != MAResultStatus.NotValid)
            {
                int i;
                if (rs == MAResultStatus.Valid)
                {
                    i = 1;
                }
                else
                {
                    i = 0;
                }
                return (MachineAudioLib.MAResultStatus)i;
            }
            return MachineAudioLib.MAResultStatus.NotValid;
        }

        /// <summary>
        /// Name-for-name mapping, the same translation MAResults.ProcessStatus performs inline;
        /// unlisted values keep their number, so a native 20 returns (MAProcessStatus)20.
        /// </summary>
        public static MAProcessStatus GetMAProcessStatus(MachineAudioLib.MAProcessStatus ps)
        {
            switch (ps)
            {
                case MachineAudioLib.MAProcessStatus.Learning:
                    return MAProcessStatus.Learning;
                case MachineAudioLib.MAProcessStatus.LearnOk:
                    return MAProcessStatus.LearnOk;
                case MachineAudioLib.MAProcessStatus.LearnError:
                    return MAProcessStatus.LearnError;
                case MachineAudioLib.MAProcessStatus.Processing:
                    return MAProcessStatus.Processing;
                case MachineAudioLib.MAProcessStatus.ProcessError:
                    return MAProcessStatus.ProcessError;
                case MachineAudioLib.MAProcessStatus.ProcessOk:
                    return MAProcessStatus.ProcessOk;
                case MachineAudioLib.MAProcessStatus.Initializing:
                    return MAProcessStatus.Initializing;
                case MachineAudioLib.MAProcessStatus.Error:
                    return MAProcessStatus.Error;
                case MachineAudioLib.MAProcessStatus.Disabled:
                    return MAProcessStatus.Disabled;
                default:
                    return (MAProcessStatus)ps;
            }
        }

        /// <summary>
        /// The reverse direction with the same rule: listed members map by name and other values
        /// are cast by number.
        /// </summary>
        public static MachineAudioLib.MAProcessStatus GetmaProcessStatus(MAProcessStatus ps)
        {
            switch (ps)
            {
                case MAProcessStatus.Learning:
                    return MachineAudioLib.MAProcessStatus.Learning;
                case MAProcessStatus.LearnOk:
                    return MachineAudioLib.MAProcessStatus.LearnOk;
                case MAProcessStatus.LearnError:
                    return MachineAudioLib.MAProcessStatus.LearnError;
                case MAProcessStatus.Processing:
                    return MachineAudioLib.MAProcessStatus.Processing;
                case MAProcessStatus.ProcessError:
                    return MachineAudioLib.MAProcessStatus.ProcessError;
                case MAProcessStatus.ProcessOk:
                    return MachineAudioLib.MAProcessStatus.ProcessOk;
                case MAProcessStatus.Initializing:
                    return MachineAudioLib.MAProcessStatus.Initializing;
                case MAProcessStatus.Error:
                    return MachineAudioLib.MAProcessStatus.Error;
                case MAProcessStatus.Disabled:
                    return MachineAudioLib.MAProcessStatus.Disabled;
                default:
                    return (MachineAudioLib.MAProcessStatus)ps;
            }
        }

    }
}
