/*
 * Adapts a native machine-vision result object to the managed IMVResults interface. The pointer
 * comes from the constructor or AttachResults and may be null. Every property checks for null
 * first, so a detached object reads as Error, handle 0, type None and NotValid, and ignores
 * writes. Values cross between the native and managed enums through switch tables, with fallbacks
 * described on each property. Dispose(bool) has an empty body, so this class never frees the
 * native results.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using MachineVisionLib;
using static BrataLix.NativeMethods;
namespace BrataLix.MV
{
    public class MVResults : IMVResults, IDisposable
    {
        /// <summary>
        /// Protected so derived result classes can reach the same native object; it is not freed in
        /// this class.
        /// </summary>
        protected unsafe MachineVisionLib.CMVResults* _mvResults;
        public unsafe MVResults(MachineVisionLib.CMVResults* mvResults)
        {
            _mvResults = mvResults;
        }
        /// <summary>
        /// Starts detached; AttachResults can supply the native object later.
        /// </summary>
        public unsafe MVResults()
        {
            _mvResults = null;
        }
        public unsafe void AttachResults(MachineVisionLib.CMVResults* mvResults)
        {
            // Replaces any earlier pointer without freeing it; passing null returns the object to
            // the detached state.
            _mvResults = mvResults;
        }
        /// <summary>
        /// ProcessStatus is both read and written through the native object, so a set followed by a
        /// get shows whatever native code stored.
        /// </summary>
        public virtual unsafe MVProcessStatus ProcessStatus
        {
            get {
                if (_mvResults != null)
                {
                    // Each native status maps to the managed value of the same name. A value with
                    // no case is passed through by numeric cast, so it lands on whichever managed
                    // member has that number.
                    MachineVisionLib.MVProcessStatus mvexporterPS = CMVResultsGetProcessStatus(_mvResults);
                    switch (mvexporterPS)
                    {
                        case MachineVisionLib.MVProcessStatus.Learning:
                            return MVProcessStatus.Learning;

                        case MachineVisionLib.MVProcessStatus.LearnOk:
                            return MVProcessStatus.LearnOk;

                        case MachineVisionLib.MVProcessStatus.LearnError:
                            return MVProcessStatus.LearnError;

                        case MachineVisionLib.MVProcessStatus.Processing:
                            return MVProcessStatus.Processing;

                        case MachineVisionLib.MVProcessStatus.ProcessError:
                            return MVProcessStatus.ProcessError;

                        case MachineVisionLib.MVProcessStatus.ProcessOk:
                            return MVProcessStatus.ProcessOk;

                        case MachineVisionLib.MVProcessStatus.Initializing:
                            return MVProcessStatus.Initializing;

                        case MachineVisionLib.MVProcessStatus.Error:
                            return MVProcessStatus.Error;

                        case MachineVisionLib.MVProcessStatus.Disabled:
                            return MVProcessStatus.Disabled;

                        case MachineVisionLib.MVProcessStatus.ImageUnavailable:
                            return MVProcessStatus.ImageUnavailable;

                        default:
                            return (MVProcessStatus)mvexporterPS;
                    }
                }
                else
                {
                    // A detached object reports Error instead of throwing.
                    return MVProcessStatus.Error;
                }
            }
            set {
                MachineVisionLib.MVProcessStatus mvexporterPS;
                // With no native object, the assignment is dropped without notice.
                if (_mvResults != null)
                {
                    // ProcessOk, ImageUnavailable and any other value without a case go through
                    // the default branch as a numeric cast, so their native value is whichever
                    // member shares that number.
                    switch (value)
                    {
                        case MVProcessStatus.Learning:
                            mvexporterPS = MachineVisionLib.MVProcessStatus.Learning;
                            break;

                        case MVProcessStatus.LearnOk:
                            mvexporterPS = MachineVisionLib.MVProcessStatus.LearnOk;
                            break;

                        case MVProcessStatus.LearnError:
                            mvexporterPS = MachineVisionLib.MVProcessStatus.LearnError;
                            break;

                        case MVProcessStatus.Processing:
                            mvexporterPS = MachineVisionLib.MVProcessStatus.Processing;
                            break;

                        case MVProcessStatus.ProcessError:
                            mvexporterPS = MachineVisionLib.MVProcessStatus.ProcessError;
                            break;

                        case MVProcessStatus.Initializing:
                            mvexporterPS = MachineVisionLib.MVProcessStatus.Initializing;
                            break;

                        case MVProcessStatus.Error:
                            mvexporterPS = MachineVisionLib.MVProcessStatus.Error;
                            break;

                        case MVProcessStatus.Disabled:
                            mvexporterPS = MachineVisionLib.MVProcessStatus.Disabled;
                            break;

                        default:
                            mvexporterPS = (MachineVisionLib.MVProcessStatus)value;
                            break;
                    }
                    CMVResultsSetProcessStatus(_mvResults, mvexporterPS);
                }
            }
        }
        public virtual unsafe int Handle
        {
            get {
                // Copies the field to a local so the null check and the call use the same pointer.
                MachineVisionLib.CMVResults* tempResults = _mvResults;
                if (tempResults != null)
                {
                    return CMVResultsGetHandle(tempResults);
                }
                // A detached object returns 0.
                return 0;
            }
        }
        /// <summary>
        /// The type is read from native code on every get; no managed copy is kept.
        /// </summary>
        public virtual unsafe MVTypes MVType
        {
            get {
                MVTypes type;
                MachineVisionLib.CMVResults* tempResults = _mvResults;
                if (tempResults != null)
                {
                    // Eighteen native types map one-to-one by name. Any other native value becomes
                    // None, the same as a detached object, with no numeric pass-through as in
                    // ProcessStatus.
                    switch (CMVResultsGetMvType(tempResults))
                    {
                        case MachineVisionLib.MVType.None:
                            type = MVTypes.None;
                            break;

                        case MachineVisionLib.MVType.SharpnessIndex:
                            type = MVTypes.SharpnessIndex;
                            break;

                        case MachineVisionLib.MVType.BlobAnalysis:
                            type = MVTypes.BlobAnalysis;
                            break;

                        case MachineVisionLib.MVType.EdgeDetection:
                            type = MVTypes.EdgeDetection;
                            break;

                        case MachineVisionLib.MVType.Caliper:
                            type = MVTypes.Caliper;
                            break;

                        case MachineVisionLib.MVType.LightMeter:
                            type = MVTypes.LightMeter;
                            break;

                        case MachineVisionLib.MVType.SeamTracker:
                            type = MVTypes.SeamTracker;
                            break;

                        case MachineVisionLib.MVType.Convolution:
                            type = MVTypes.Convolution;
                            break;

                        case MachineVisionLib.MVType.PatternMatch:
                            type = MVTypes.PatternMatch;
                            break;

                        case MachineVisionLib.MVType.CannyEdge:
                            type = MVTypes.CannyEdge;
                            break;

                        case MachineVisionLib.MVType.HoughTransform:
                            type = MVTypes.HoughTransform;
                            break;

                        case MachineVisionLib.MVType.Sobel:
                            type = MVTypes.Sobel;
                            break;

                        case MachineVisionLib.MVType.TemplMatch:
                            type = MVTypes.TemplMatch;
                            break;

                        case MachineVisionLib.MVType.LineProfile:
                            type = MVTypes.LineProfile;
                            break;

                        case MachineVisionLib.MVType.WeldPool:
                            type = MVTypes.WeldPool;
                            break;

                        case MachineVisionLib.MVType.BlurFilter:
                            type = MVTypes.BlurFilter;
                            break;

                        case MachineVisionLib.MVType.FourierTransform:
                            type = MVTypes.FourierTransform;
                            break;

                        case MachineVisionLib.MVType.FeatureMatching:
                            type = MVTypes.FeatureMatching;
                            break;

                        default:
                            type = MVTypes.None;
                            break;
                    }
                    return type;
                }
                return MVTypes.None;
            }
        }
        public virtual unsafe MVResultStatus ResultStatus
        {
            get {
                MVResultStatus mvexporterDS;
                MachineVisionLib.CMVResults* results = _mvResults;
                if (results != null)
                {
                    // Only a native Valid yields Valid; NotValid and any unlisted value give
                    // NotValid, so an unknown status is never reported as valid.
                    switch (CMVResultsGetResultsStatus(results))
                    {
                        case MachineVisionLib.MVResultStatus.NotValid:
                            mvexporterDS = MVResultStatus.NotValid;
                            break;

                        case MachineVisionLib.MVResultStatus.Valid:
                            mvexporterDS = MVResultStatus.Valid;
                            break;

                        default:
                            mvexporterDS = MVResultStatus.NotValid;
                            break;
                    }
                    return mvexporterDS;
                }
                return MVResultStatus.NotValid;
            }
            set {
                MachineVisionLib.MVResultStatus mvsyApi;
                MachineVisionLib.CMVResults* results = _mvResults;
                if (results != null)
                {
                    // The same narrowing applies on the way in: anything other than Valid is
                    // written as NotValid, and a detached object drops the write.
                    switch (value)
                    {
                        case MVResultStatus.NotValid:
                            mvsyApi = MachineVisionLib.MVResultStatus.NotValid;
                            break;

                        case MVResultStatus.Valid:
                            mvsyApi = MachineVisionLib.MVResultStatus.Valid;
                            break;

                        default:
                            mvsyApi = MachineVisionLib.MVResultStatus.NotValid;
                            break;
                    }
                    CMVResultsSetResultsStatus(results, mvsyApi);
                }
            }
        }
        /// <summary>
        /// Virtual and empty, so a derived class can override it to release what it holds;
        /// Dispose() otherwise only suppresses finalization.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
