/*
 * Base wrapper around a pointer to a native MachineVisionLib parameter block, shared by the
 * tool-specific parameter classes, which reinterpret the protected _mvParams field as their own
 * struct type. Enabled, FramesToSkip, image type, AOI and tool type read and write that block
 * directly. DrawAll, Visible and PixelUnits live only in managed fields and never reach native
 * memory. A wrapper can be built around an existing pointer, or unattached and bound later with
 * AttachParameters; until then each pass-through getter returns a fallback and each pass-through
 * setter discards its value.
 */
using System;
using System.Drawing;
using MachineVisionLib;
using System.Runtime.InteropServices;

using LorlaviaCommon;

namespace BrataLix.MV
{
    [Serializable]
    public class MVParameters : IMVParameters, IDisposable
    {
        /// <summary>
        /// Constructor defining parameters from specified pointer (passed back from MachineVisionLib) 
        /// </summary>
        /// <param name="mvParams"></param>
        public unsafe MVParameters(CMVParameters* mvParams)
        {
            // Both constructors set the same managed display defaults: DrawAll off, Visible on,
            // PixelUnits on. None of these is read from the native block.
            _drawAll = false;
            _visible = true;
            _pixelUnits = true;
            // The pointer is stored as given, including null. The wrapper neither allocates nor
            // frees the block it points to.
            _mvParams = mvParams;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public unsafe MVParameters()
        {
            _drawAll = false;
            _visible = true;
            _pixelUnits = true;
            _mvParams = null;
        }

        /// <summary>
        /// Attach parameters to pointer in MachineVisionLib
        /// </summary>
        /// <param name="mvParams"></param>
        public unsafe void AttachParameters(CMVParameters* mvParams)
        {
            // Only the pointer changes: DrawAll, Visible and PixelUnits keep their values.
            // Pass-through settings assigned while unattached were already discarded and are not
            // applied to the new block. Passing null detaches the wrapper.
            _mvParams = mvParams;
        }

        /// <summary>
        /// current units of parameter
        /// </summary>
        public virtual bool PixelUnits
        {
            get
            {
                // Managed only; the native block never sees this flag.
                return _pixelUnits;
            }
            set
            {
                _pixelUnits = value;
            }
        }

        /// <summary>
        /// if true draw all graphics in displays
        /// </summary>
        public bool DrawAll
        {
            get
            {
                return _drawAll;
            }
            set
            {
                _drawAll = value;
            }
        }

        /// <summary>
        /// MV Type
        /// </summary>
        public virtual MVTypes MVType
        {
            get
            {
                unsafe{
                    // Every test repeats the null check, so an unattached wrapper falls through
                    // all of them to None. A native type outside this list also reads as None.
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.None)
                        return MVTypes.None;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.SharpnessIndex)
                        return MVTypes.SharpnessIndex;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.BlobAnalysis)
                        return MVTypes.BlobAnalysis;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.EdgeDetection)
                        return MVTypes.EdgeDetection;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.Caliper)
                        return MVTypes.Caliper;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.LightMeter)
                        return MVTypes.LightMeter;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.SeamTracker)
                        return MVTypes.SeamTracker;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.Convolution)
                        return MVTypes.Convolution;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.PatternMatch)
                        return MVTypes.PatternMatch;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.CannyEdge)
                        return MVTypes.CannyEdge;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.HoughTransform)
                        return MVTypes.HoughTransform;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.Sobel)
                        return MVTypes.Sobel;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.TemplMatch)
                        return MVTypes.TemplMatch;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.LineProfile)
                        return MVTypes.LineProfile;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.WeldPool)
                        return MVTypes.WeldPool;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.BlurFilter)
                        return MVTypes.BlurFilter;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.FourierTransform)
                        return MVTypes.FourierTransform;
                    if (_mvParams != null && _mvParams->MVType == MachineVisionLib.MVType.FeatureMatching)
                        return MVTypes.FeatureMatching;

                     return MVTypes.None;
                }
            }
        }

        /// <summary>
        /// Enabled (passes through to process).
        /// </summary>
        public virtual bool Enabled 
        {
            get
            {
                unsafe{
                    // The native field is an integer. Any non-zero value reads as true, and the
                    // setter writes exactly 1 or 0.
                    return _mvParams != null && _mvParams->Enabled != 0;
                }
            }
            set
            {
                unsafe{
                    if (_mvParams != null) 
                        _mvParams->Enabled = value ? 1 : 0;
                }
            }
        }
        
        /// <summary>
        /// UI uses Visible state to determine if MV result should
        /// be displayed.
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
            }
        }


        /// <summary>
        /// FramesToSkip - pass through to MachineVisionLib
        /// Be default, frames to skip is set to zero.
        /// </summary>
        public virtual int FramesToSkip
        {
            get 
            {
                unsafe{
                    // Unattached reads return 0, matching the documented default. Negative values
                    // are passed through unchanged.
                    return _mvParams != null ? _mvParams->FramesToSkip : 0;
                }
            }
            set
            {
                unsafe{

                    if (_mvParams != null)
                         _mvParams->FramesToSkip = value;
                }
            }
        }

        /// <summary>
        /// Specify image type to process.  Passes through to MVParameters
        /// value in MachineVisionLib
        /// </summary>
        public virtual MVImageType ImageToProcess
        {
            get
            {
                unsafe {
                    // Reads as ToneMapped while unattached; writes are ignored.
                    if (_mvParams == null)
                        return MVImageType.ToneMapped;
                    // Palette and ToneMapped both read back as ToneMapped. For example, setting
                    // ToneMapped stores Palette (see the setter), and reading then returns
                    // ToneMapped again, so the round trip holds.
                    LorlaviaCommon.ProcessImageType imgTypeToProcess = _mvParams->ImageToProcess;

                    if (imgTypeToProcess == LorlaviaCommon.ProcessImageType.ToneMapped ||
                        imgTypeToProcess == LorlaviaCommon.ProcessImageType.Palette)
                        return MVImageType.ToneMapped;
                    if (imgTypeToProcess == LorlaviaCommon.ProcessImageType.Unpacked)
                        return MVImageType.Unpacked;
                    if (imgTypeToProcess == LorlaviaCommon.ProcessImageType.Temperature)
                        return MVImageType.Temperature;

                    return MVImageType.ToneMapped;
                }
            }
            set
            {
                unsafe {
                    // The value is translated before the null check, so an unattached write still
                    // computes it and then drops it. Any managed value other than ToneMapped or
                    // Temperature is stored as Unpacked; this mapping matches ToProcessImageType.
                    LorlaviaCommon.ProcessImageType val = value == MVImageType.ToneMapped
                        ? LorlaviaCommon.ProcessImageType.Palette
                        : (value == MVImageType.Temperature
                            ? LorlaviaCommon.ProcessImageType.Temperature
                            : LorlaviaCommon.ProcessImageType.Unpacked);

                    if (_mvParams != null)
                        _mvParams->ImageToProcess = val;
                }
            }
        }

        /// <summary>
        /// Whether the tool can work on images of this type. False while unattached.
        /// </summary>
        public virtual bool CanProcess(MVImageType imgType)
        {
            unsafe {
                // Translates with ToProcessImageType, so asking about ToneMapped queries the
                // native Palette type.
                return _mvParams != null && _mvParams->CanProcess(ToProcessImageType(imgType));
            }
        }

        /// <summary>
        /// The area of the image the tool works on; an empty rectangle means the whole image.
        /// Empty while unattached, and writes are then dropped.
        /// </summary>
        public virtual Rectangle AOI
        {
            get
            {
                unsafe {
                    // Unattached returns Rectangle.Empty, the same value that means a whole-image
                    // AOI. Callers cannot tell the two cases apart by this value alone.
                    return _mvParams == null ? Rectangle.Empty : new Rectangle(_mvParams->AoiX, _mvParams->AoiY, _mvParams->AoiWidth, _mvParams->AoiHeight);
                }
            }
            set
            {
                unsafe {
                    if (_mvParams != null) {
                        // The four fields are written one at a time. A Rectangle with negative
                        // width or height is stored as given.
                        _mvParams->AoiX = value.X;
                        _mvParams->AoiY = value.Y;
                        _mvParams->AoiWidth = value.Width;
                        _mvParams->AoiHeight = value.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Converts from MVImageType to LorlaviaCommon ProcessImageType
        /// </summary>
        private LorlaviaCommon.ProcessImageType ToProcessImageType(MVImageType imgType)
        {
            if (imgType == MVImageType.ToneMapped)
                return LorlaviaCommon.ProcessImageType.Palette;
            if (imgType == MVImageType.Temperature)
                return LorlaviaCommon.ProcessImageType.Temperature;
            return LorlaviaCommon.ProcessImageType.Unpacked;
        }

        /// <summary>
        /// Dispose 
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            // Dispose(true) runs the subclass override chain. GC.SuppressFinalize then tells the
            // garbage collector not to call a finalizer for this object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed-only display state, kept outside the native block and preserved across
        /// AttachParameters.
        /// </summary>
        private bool _drawAll;
        private bool _visible;
        private bool _pixelUnits;
        /// <summary>
        /// Protected so that subclasses can cast it to their own native layout. It is a raw
        /// pointer, so the wrapper must not be used after the block it points to is released.
        /// </summary>
        protected unsafe CMVParameters* _mvParams;
    }
}
