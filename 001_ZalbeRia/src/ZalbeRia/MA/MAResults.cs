/*
 * Base managed wrapper over a native results pointer that it neither allocates nor frees. The
 * pointer comes in through a constructor or AttachResults and can be replaced at any time.
 * ProcessStatus and ResultStatus translate between the managed and native enums in both
 * directions, and Handle reads its value from native code. Every accessor first checks for a null
 * pointer; in that case getters return a fixed fallback value and setters do nothing.
 * AudioStatsResults derives from this class and reads its statistics through the same pointer.
 */
using System;

namespace ZalbeRia.MA
{
    public class MAResults : IMAResults, IDisposable
    {
        /// <summary>
        /// A borrowed pointer: Dispose leaves it alone, so the native results must stay alive for
        /// as long as this wrapper reads them.
        /// </summary>
        protected unsafe MachineAudioLib.CMAResults* _maResults;

        public unsafe MAResults(MachineAudioLib.CMAResults* mvResults)
        {
            this._maResults = mvResults;
        }

        public unsafe MAResults()
        {
            _maResults = null;
        }

        private void ReleaseResources()
        {
        }

        /// <summary>
        /// Replaces the pointer without releasing the old one; attaching null makes every getter
        /// return its fallback value.
        /// </summary>
        public unsafe void AttachResults(MachineAudioLib.CMAResults* mvResults)
        {
            this._maResults = mvResults;
        }

        /// <summary>
        /// Each listed native status maps to the managed member of the same name; any other value
        /// is cast through unchanged, so a native 42 comes back as (MAProcessStatus)42. With no
        /// pointer the result is Error.
        /// </summary>
        public virtual unsafe MAProcessStatus ProcessStatus
        {
            get
            {
                MAProcessStatus c;

                MachineAudioLib.MAProcessStatus ps;
                MachineAudioLib.CMAResults* p = this._maResults;
                if (p != null)
                {
                    ps = NativeMethods.GetResultsProcessStatus(p);

                    switch (ps)
                    {
                        case MachineAudioLib.MAProcessStatus.Learning:
                            c = MAProcessStatus.Learning;
                            break;
                        case MachineAudioLib.MAProcessStatus.LearnOk:
                            c = MAProcessStatus.LearnOk;
                            break;
                        case MachineAudioLib.MAProcessStatus.LearnError:
                            c = MAProcessStatus.LearnError;
                            break;
                        case MachineAudioLib.MAProcessStatus.Processing:
                            c = MAProcessStatus.Processing;
                            break;
                        case MachineAudioLib.MAProcessStatus.ProcessError:
                            c = MAProcessStatus.ProcessError;
                            break;
                        case MachineAudioLib.MAProcessStatus.ProcessOk:
                            c = MAProcessStatus.ProcessOk;
                            break;
                        case MachineAudioLib.MAProcessStatus.Initializing:
                            c = MAProcessStatus.Initializing;
                            break;
                        case MachineAudioLib.MAProcessStatus.Error:
                            c = MAProcessStatus.Error;
                            break;
                        case MachineAudioLib.MAProcessStatus.Disabled:
                            c = MAProcessStatus.Disabled;
                            break;
                        default:
                            c = (MAProcessStatus)ps;
                            break;
                    }
                }
                else
                {
                    c = MAProcessStatus.Error;
                }
                return c;
            }
            // Mirrors the getter: listed members map by name and other values pass by number, and
            // with no native results the write is dropped.
            set
            {
                MachineAudioLib.MAProcessStatus ps;
                unsafe
                {
                    MachineAudioLib.CMAResults* p = this._maResults;
                    if (p != null)
                    {
                        switch (value)
                        {
                            case MAProcessStatus.Learning:
                                ps = MachineAudioLib.MAProcessStatus.Learning;
                                break;
                            case MAProcessStatus.LearnOk:
                                ps = MachineAudioLib.MAProcessStatus.LearnOk;
                                break;
                            case MAProcessStatus.LearnError:
                                ps = MachineAudioLib.MAProcessStatus.LearnError;
                                break;
                            case MAProcessStatus.Processing:
                                ps = MachineAudioLib.MAProcessStatus.Processing;
                                break;
                            case MAProcessStatus.ProcessError:
                                ps = MachineAudioLib.MAProcessStatus.ProcessError;
                                break;
                            case MAProcessStatus.ProcessOk:
                                ps = MachineAudioLib.MAProcessStatus.ProcessOk;
                                break;
                            case MAProcessStatus.Initializing:
                                ps = MachineAudioLib.MAProcessStatus.Initializing;
                                break;
                            case MAProcessStatus.Error:
                                ps = MachineAudioLib.MAProcessStatus.Error;
                                break;
                            case MAProcessStatus.Disabled:
                                ps = MachineAudioLib.MAProcessStatus.Disabled;
                                break;

                            default:
                                ps = (MachineAudioLib.MAProcessStatus)value;
                                break;
                        }

                        NativeMethods.SetResultsProcessStatus(p, ps);
                    }
                }
            }
        }

        /// <summary>
        /// A return of 0 can mean either that no results are attached or that the native handle is
        /// 0.
        /// </summary>
        public virtual int Handle
        {
            get
            {
                unsafe
                {
                    MachineAudioLib.CMAResults* p = this._maResults;
                    if (p != null)
                    {
                        return NativeMethods.GetResultsHandle(p);
                    }
                }
                return 0;
            }
        }

        public virtual MATypes MAType
        {
            get
            {
                unsafe
                {
                    MachineAudioLib.CMAResults* p = this._maResults;
                    if (p != null)
                    {
                        MachineAudioLib.MAType t = NativeMethods.GetResultsType(p);
                    }
                }
                return MATypes.None;
            }
        }

        /// <summary>
        /// Only a native Valid yields Valid; NotValid, any other native value and a missing pointer
        /// all yield NotValid. For example, a native 5 reads as NotValid, whereas ProcessStatus
        /// would pass a 5 through unchanged.
        /// </summary>
        public virtual MAResultStatus ResultStatus
        {
            get
            {
                unsafe
                {
                    MachineAudioLib.CMAResults* p = this._maResults;
                    if (p != null)
                    {
                        MAResultStatus c;
                        MachineAudioLib.MAResultStatus s = NativeMethods.GetResultsStatus(p);

                        switch (s)
                        {
                            case MachineAudioLib.MAResultStatus.NotValid:
                                c = MAResultStatus.NotValid;
                                break;
                            case MachineAudioLib.MAResultStatus.Valid:
                                c = MAResultStatus.Valid;
                                break;
                            default:
                                c = MAResultStatus.NotValid;
                                break;
                        }
                        return c;
                    }
                }
                return MAResultStatus.NotValid;
            }
            // Any managed value other than Valid is written as NotValid, so out-of-range numbers
            // are not passed to native code.
            set
            {
                unsafe
                {
                    MachineAudioLib.MAResultStatus s;
                    MachineAudioLib.CMAResults* p = this._maResults;
                    if (p != null)
                    {
                        switch (value)
                        {
                            case MAResultStatus.NotValid:
                                s = MachineAudioLib.MAResultStatus.NotValid;
                                break;
                            case MAResultStatus.Valid:
                                s = MachineAudioLib.MAResultStatus.Valid;
                                break;
                            default:
                                s = MachineAudioLib.MAResultStatus.NotValid;
                                break;
                        }

                        NativeMethods.SetResultsStatus(p, s);
                    }
                }
            }

        }

        /// <summary>
        /// Nothing to release, because the native results are not owned here.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
