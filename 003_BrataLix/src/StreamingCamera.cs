/*
 * Wraps native streaming cameras for managed callers. StreamingCamera allocates a native
 * event-handler object bound to managed delegates; native callbacks arrive in the Handle methods,
 * which convert arguments and raise the public events through the On methods. VirtualCamera adds
 * properties that forward to its native virtual-camera pointers. Most of its setters throw when
 * the native call reports failure. Disposal runs the subclass cleanup first and then the base
 * cleanup.
 */
using System;
using System.ComponentModel;
using LorlaviaCommon;
using ZalbeRia;
using System.Runtime.ExceptionServices;


namespace BrataLix
{
	/// <summary>
	/// Common ancestor class to Camera and VirtualCamera
	/// </summary>
	public abstract partial class StreamingCamera : IDisposable
	{
		/// <summary>
		/// Backing delegates are protected so subclasses can raise or inspect them directly, not
		/// only through the public event accessors.
		/// </summary>
		protected EventHandler<CameraReadyEventArgs> _cameraReady;
		protected EventHandler<CameraBufferReadyEventArgs> _bufferReady;
		protected EventHandler<CameraStreamingEventArgs> _streamingStateChanged;
		
		private DeviceCapabilities _devCaps;
		private EventHandler<DeviceCapabilitiesEventArgs> _deviceCapabilitiesChanged;

		// store delegates here so they don't get GC'd
		// should only need store delegates for callbacks that require a response
		protected unsafe CameraEventHandler* pCameraEventsHandler;
		BufferReadyDelegate bufferReadyDelegate;
		StreamingStateChangedDelegate streamingStateChangedDelegate;
		DeviceCapabilitiesChangedDelegate devCapsChangedDelegate;
		CameraReadyDelegate cameraReadyDelegate;


		public unsafe StreamingCamera()
		{
			bufferReadyDelegate = new BufferReadyDelegate(HandleBufferReady);
			streamingStateChangedDelegate = new StreamingStateChangedDelegate(HandleStreamingStateChanged);
			// Allocates 104 bytes of native memory for the handler; the same size is passed to
			// delete if construction fails.
			CameraEventHandler* handler = (CameraEventHandler*)Module1.@new(104ul);
			bool constructed = false;
			try
			{
				// On a null allocation the delegates for camera-ready and capability changes are
				// never created and no native construction happens, so pCameraEventsHandler ends
				// up null.
				if (handler != null)
				{
					cameraReadyDelegate = new CameraReadyDelegate(HandleCameraReady);
					devCapsChangedDelegate = new DeviceCapabilitiesChangedDelegate(HandleDeviceCapabilitiesChanged);
					// Construct returns the pointer that is stored, binding all four managed
					// delegates; the two null arguments leave the remaining callbacks unset.
					handler = handler->Construct(bufferReadyDelegate, streamingStateChangedDelegate,
						devCapsChangedDelegate, cameraReadyDelegate, null, null);
				}
				// Set only after Construct returns, so an exception thrown inside it makes the
				// finally block free the native memory.
				constructed = true;
			}
			finally
			{
				if (!constructed)
					Module1.delete((void*)handler, 104ul);
			}
			pCameraEventsHandler = handler;
		}

		private void Release()
		{
			Delete();
		}

		public event EventHandler<CameraReadyEventArgs> CameraReady
		{
			add		{_cameraReady += value;}
			remove	{_cameraReady -= value;}
		}

		public virtual event EventHandler<CameraBufferReadyEventArgs> BufferReady
		{
			add		{_bufferReady += value;}
			remove	{_bufferReady -= value;}
		}

		public virtual event EventHandler<CameraStreamingEventArgs> StreamingStateChanged
		{
			add		{_streamingStateChanged += value;}
			remove	{_streamingStateChanged -= value;}
		}

		/// <summary>
		/// Converts the native argument into the managed CameraReadyEventArgs before raising the
		/// public event.
		/// </summary>
		protected virtual void HandleCameraReady(WeldSDK.CameraReadyEventArgs args)
		{
			// Actually all of the prefabricated events (like this one) should really be performed through
			// events that are consumed from the CStreamingSourceEvents queue. This would be a big
			// change in this class though, so leave as is for now (maybe long term design for Center Brain)
                OnCameraReady(new CameraReadyEventArgs(args));
		}

		protected virtual void HandleDeviceCapabilitiesChanged(WeldSDK.DeviceCapabilitiesEventArgs args)
		{
		}

		protected virtual void HandleFocusPositionChanged(WeldSDK.FocusPositionEventArgs args)
		{
		}

		protected virtual void OnCameraReady(CameraReadyEventArgs args)
		{
			// Actually all of the prefabricated events (like this one) should really be performed through
			// events that are consumed from the CStreamingSourceEvents queue. This would be a big
			// change in this class though, so leave as is for now (maybe long term design for Center Brain)

			if (_cameraReady != null)
				_cameraReady(this, args);
		}
		protected virtual void OnStreamStateChanged(CameraStreamingEventArgs args)
		{
			if (_streamingStateChanged != null)
				_streamingStateChanged(this, args);
		}

		protected virtual void OnDeviceCapabilitiesChanged(DeviceCapabilitiesEventArgs args)
		{
		}

		protected virtual void OnPixelDepthChanged(PixelDepths depth)
		{
		}


		#region IDisposable Members
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose(bool disposing)
		{
			// Both paths run Delete; the finalizer path returns early before reaching the
			// managed-dispose path.
			if (disposing == false)
			{
				// call destructor method used for the OS to handle cleaning up any non garbage collect supported objects (do that in the destructor)
				Delete();
				return;
			}

			// call destructor method used WHILE IN your object  DELETE any local objects (do that in the destructor)
			Delete();
		}

		public void Dispose()
		{
			Dispose(true);
			// Tells the garbage collector not to run a finalizer for this instance, since cleanup
			// has already happened.
			GC.SuppressFinalize(this);
		}
		#endregion

		public abstract string LoadedThermographyCalFile { get; }
		
		public virtual DeviceCapabilities DeviceCapability
		{
			get { return _devCaps; }
			set {_devCaps = value;}
		}
		public virtual event EventHandler<DeviceCapabilitiesEventArgs> DeviceCapabilitiesChanged
		{
			add		{_deviceCapabilitiesChanged += value;}
			remove	{_deviceCapabilitiesChanged -= value;}
		}
	}

	#region VirtualCamera
	///<summary>
	/// Encapsulates a Virtual Camera.
	/// </summary>
	public partial class VirtualCamera : StreamingCamera, IPlaybackControl, IAudioFrameSource, ISeekableImageStreamingSource
	{
		#region Prefabricated camera settings

		private string _source;

		/// <summary>
		/// Handle to the source stream that this virtual camera works off
		/// </summary>
		public string Source { get { return _source; } }

		/// <summary>
		/// Separate from the base field of the same name; handlers added through VirtualCamera are
		/// stored here and raised only by the override of HandleDeviceCapabilitiesChanged below.
		/// </summary>
		private EventHandler<DeviceCapabilitiesEventArgs> _deviceCapabilitiesChanged;


		[Category("Hardware")]
		public unsafe ushort MaximumImageHeight
        {
            get { return pThis->MaximumImageHeight(); }
        }

		[Category("Hardware")]
		public unsafe ushort MaximumImageWidth
        {
            get { return pThis->MaximumImageWidth(); }
        }

		[Category("General")]
		public virtual unsafe VCamImageValidity ImageValidity
		{
			get { return (VCamImageValidity)pThis->GetValidity(); }	 
		}
		
		[Category("Image Processing")]
		public unsafe bool Sharpen
		{
			get { return pThis->GetSharpen(); }
            // Native setters return false on failure, which is turned into a plain Exception; the
            // other throwing setters below follow the same pattern.
            set { if (!pThis->SetSharpen(value)) { throw new Exception("Error setting Sharpen"); } }	 
		}

		[Category("Image Processing")]
		public unsafe Camera.FlipModes Flip
		{
			get { return (Camera.FlipModes)pThis->GetFlip(); }
			// Relies on Camera.FlipModes and the native FlipModes sharing numeric values, since
			// the value is cast directly rather than mapped case by case.
			set { if (!pThis->SetFlip((WeldSDK.FlipModes)value)) { throw new Exception("Error setting Flip"); } }
		}
		[Category("HDR")]
		public unsafe ToneMapModes ToneMapMode
        {
            get { return (ToneMapModes)pThis->GetToneMapMode(); }
            set { if (!pThis->SetToneMapMode((WeldSDK.ToneMapModes)value)) { throw new Exception("Can't set ToneMapMode"); } }
        }

		[ReadOnly(false)]
		[Category("Image Processing")]
		public unsafe float ToneMapGamma
		{
            get { return pThis->GetToneMappingGamma(); }
            set { if (!pThis->SetToneMappingGamma(value)) { throw new Exception("Error setting ToneMapGamma"); } }
		}

		[Category("Image Processing")]
		public unsafe double LeftTailSizePercent
		{
			get { return pThis->GetLeftTailPercent(); }
			set { if (!pThis->SetLeftTailPercent(value)) { throw new Exception("Error setting LeftTailSizePercent"); } }
		}
		
		[Category("Image Processing")]
		public unsafe double RightTailSizePercent
		{
			get { return pThis->GetRightTailPercent(); }
            set { if (!pThis->SetRightTailPercent(value)) { throw new Exception("Error setting RightTailSizePercent"); } }
		}

		[Browsable(false)]
		[Category("HDR")]
		public unsafe CommonTypes.LevelValues HDRLevels
		{
			get
			{
				// The input black and white points come from native code, while the output range
				// and level count depend on pixel depth; for example Bpp14 gives output 0 to 16383
				// over 16384 levels, and any depth not listed gets 0 to 4095 over 4096 levels.
				switch (PixelDepth)
				{
					case PixelDepths.Bpp8:	return new CommonTypes.LevelValues(pThis->GetInputBlack(), pThis->GetInputWhite(),	0, 255, 256);
					case PixelDepths.Bpp14: return new CommonTypes.LevelValues(pThis->GetInputBlack(), pThis->GetInputWhite(),	0, 16383, 16384);
					case PixelDepths.Bpp16: return new CommonTypes.LevelValues(pThis->GetInputBlack(), pThis->GetInputWhite(),	0, 65535, 65536);
					default:				return new CommonTypes.LevelValues(pThis->GetInputBlack(), pThis->GetInputWhite(),	0, 4095, 4096);
				}
			}
            set
            {
                // Only the input black and white points are written; the output range and level
                // count of the assigned value are ignored.
                pThis->SetInputBlack(value.InputBlack);
                pThis->SetInputWhite(value.InputWhite);
            }
		}

		/// <summary>
		/// Builds a new LookUpTable wrapper on every read.
		/// </summary>
		public unsafe LookUpTable PseudoColorMap { get { return new LookUpTable(pVC->GetPseudoColorer()); } }

		public unsafe bool GeneratePseudoColor
		{
			get { return pVC->PseudoColorEnabled(); }
			set { pVC->EnablePseudoColor(value); }
		}

		[Category("Image Processing")]
		public virtual unsafe PseudoColorSources PseudoColorSource
		{
			get { return (PseudoColorSources)pThis->GetPseudoColorSource(); }
			set { pThis->SetPseudoColorSource((WeldSDK.PseudoColorSources)value); }
		}

		public virtual unsafe PseudoColorOpModes getPseudoColorOpMode(PseudoColorSources source)
		{
			return (PseudoColorOpModes) pVC->GetPseudoColorOpMode((WeldSDK.PseudoColorSources)source);
		}

		/// <summary>
		/// set OpMode for pseudocolor source
		/// </summary>
		/// <param name="source"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		public virtual unsafe bool setPseudoColorOpMode(PseudoColorSources source, PseudoColorOpModes value)
		{
			return pVC->SetPseudoColorOpMode((WeldSDK.PseudoColorSources) source, (WeldSDK.PseudoColorOpModes) value);
		}

		public virtual void GetPseudoColorLevels(out int left, out int right)
		{
			// Uses whichever source PseudoColorSource currently reports.
			GetPseudoColorLevels(PseudoColorSource, out left, out right);
		}

		public virtual unsafe bool SetPseudoColorLevels(PseudoColorSources source, int left, int right)
		{
			return pVC->SetPseudoColorLevels((WeldSDK.PseudoColorSources)source, left, right);
		}

		public virtual bool SetPseudoColorLevels(int left, int right)
		{
			// Applies the levels to the currently selected pseudo-color source.
			return SetPseudoColorLevels(PseudoColorSource, left, right);
		}

		[Category("HDR")]
		public virtual unsafe int ToneMapAveragingLength
		{
            get { return pThis->GetToneMapAveragingLength(); }
            set { if (!pThis->SetToneMapAveragingLength(value)) { throw new Exception("Error setting ToneMapAveragingLength"); } }
		}

		[Category("HDR")]
		public unsafe ushort MinimumInputRange
		{
            get { return pThis->GetMinimumInputRange(); }
            set { if (!pThis->SetMinimumInputRange(value)) { throw new Exception("Error setting MinimumInputRange"); } }
		}

        [Category("Image Processing")]
        public unsafe int AveragingLength
        {
            get { return pThis->GetAveragingLength(); }
            // Unlike most setters here, the native result is not checked, so a rejected value
            // raises no error.
            set { pThis->SetAveragingLength(value); }
        }

		[Category("Image Processing")]
		public unsafe double Vibrance
		{
			get { return pThis->GetVibrance(); }
			set { if (!pThis->SetVibrance(value)) { throw new Exception("Error setting Vibrance"); } }
		}

		[Category("Color")]
		public unsafe double RedBalance
		{
			get { return pThis->GetRedBalance(); }
			set { if (!pThis->SetRedBalance(value)) { throw new Exception("Error setting RedBalance"); } }
		}
		
		[Category("Color")]
		public unsafe double GreenBalance
		{
			get { return pThis->GetGreenBalance(); }
			set { if (!pThis->SetGreenBalance(value)) { throw new Exception("Error setting GreenBalance"); } }
		}
		
		[Category("Color")]
		public unsafe double BlueBalance
		{
			get { return pThis->GetBlueBalance(); }
			set { if (!pThis->SetBlueBalance(value)) { throw new Exception("Error setting BlueBalance"); } }
		}

		#endregion

		#region Playback functions

		public virtual unsafe double PlaybackSpeedFactor
		{
			get { return pThis->GetPlaybackFactor(); }
			set { if (!pThis->SetPlaybackFactor(value)) { throw new Exception("Error setting PlaybackSpeedFactor"); } }
		}	

		public virtual bool IsStreaming
		{
			get { return _isStreaming; }
		}

		/// <summary>
		/// Waits until streaming stops or the timeout passes.
		/// </summary>
		public virtual bool WaitForStopComplete(int millisecondsTimeout)
		{
			// Returns true at once when not streaming; otherwise SpinUntil polls _isStreaming and
			// returns false if the timeout passes while it is still true.
			if (!_isStreaming) return true;

			// True once streaming has stopped within the wait.
			return System.Threading.SpinWait.SpinUntil(() => !_isStreaming, millisecondsTimeout);
		}

		#endregion

		#region handling caps events

		public override event EventHandler<DeviceCapabilitiesEventArgs> DeviceCapabilitiesChanged
		{
			add		{_deviceCapabilitiesChanged += value;}
			remove	{_deviceCapabilitiesChanged -= value;}
		}

		[Browsable(false)]
		public virtual unsafe BrataLix.CommonTypes.IMachineVision MachineVision
		{
            get
            {
                // Created on first access around pThis cast to the streaming-source type, then
                // reused on every later read.
                if (_machineVision == null)
                {
                    // plop in an empty machinevisionset (valid size, nothing to see)
                    _machineVision = new MachineVisionSet((WeldSDK.StreamingSource*)pThis);
                }
                return _machineVision;
            }
		}

		#endregion

		#region IAudioFrameSource members

		[System.Obsolete("timestamp ignored, use ProcessRawImage(RawImage) instead")]
		public void ProcessRawImage(RawImage image, DateTime timestamp)
		{
			// Drops the timestamp and forwards only the image.
			ProcessRawImage(image);
		}

		public virtual unsafe bool SetEmissivityMap(RawImage map)
		{
            // Passes the native image taken from the RawImage and returns the native success flag
            // unchanged.
            return pThis->SetEmissivityMap(map.GetXImage());
		}

		#endregion Emiss

        #region Thermography

        [Category("Thermography")]
        public unsafe float Transmissivity
        {
            get { return pThis->GetTransmissivity(); }
            set { if (!pThis->SetTransmissivity(value)) { throw new Exception("Error setting Transmissivity"); } }
        }

        #endregion Thermography

        public virtual unsafe bool SetPseudoColorRangeFraction(PseudoColorSources source, float leftFraction, float rightFraction)
        {
            // Fractions are passed straight to native code with no range check.
            return pVC->SetPseudoColorRangeFraction((WeldSDK.PseudoColorSources)source, leftFraction, rightFraction);
        }

        protected override void HandleDeviceCapabilitiesChanged(WeldSDK.DeviceCapabilitiesEventArgs arg)
        {
            // Raises with a fresh empty argument object; the native argument is not passed on.
            if (_deviceCapabilitiesChanged != null)
                _deviceCapabilitiesChanged(this, new DeviceCapabilitiesEventArgs());
        }

        #region Destructors, Dispose

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // Managed dispose calls Delete and then base.Dispose(true), which calls Delete again;
            // the finalizer path calls Destroy and then base.Dispose(false), which calls Delete.
            // The try/finally makes the base cleanup run even when the subclass step throws.
            if (disposing == true)
            {
                try
                {
                    // call destructor method used WHILE IN your object 
                    // DELETE any local objects (do that in the destructor)
                    Delete();
                }
                finally
                {
                    // THEN CALL the base objects destructor
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    // call destructor method used for the OS to handle cleaning up any
                    // non garbage collect supported objects (do that in the destructor)
                    Destroy();
                }
                finally
                {
                    // THEN CALL the base objects destructor
                    base.Dispose(false);
                }
            }
        }

        #endregion

        #region added for v1.3.10

        /// <summary>
        /// Native virtual-camera pointer used by the pseudo-color members, kept separate from
        /// pThis, which serves the other settings.
        /// </summary>
        private unsafe WeldSDK.VirtualCamera* pVC;
        /// <summary>
        /// Read by IsStreaming and polled by WaitForStopComplete; it is only read in the code shown
        /// here.
        /// </summary>
        private bool _isStreaming = false;
        private bool _isPaused = false;

        private BrataLix.CommonTypes.IMachineVision _machineVision = null;

        private unsafe WeldSDK.VirtualCamera *pThis = null;
        #endregion
    }
	#endregion
	

}
