using System;
using System.Drawing;
using WeldSDK;
using ZalbeRia;

namespace BrataLix
{
    public abstract partial class StreamingCamera
    {
        ~StreamingCamera()
        {
            Dispose(false);
        }

        protected unsafe virtual void HandleBufferReady(WeldSDK.BufferReadyEventArgs* args)
        {
            EventHandler<CameraBufferReadyEventArgs> handler = _bufferReady;
            if (handler != null)
                WSDK.FireMulticast(handler, this, new CameraBufferReadyEventArgs(args));
        }

        protected virtual void HandleStreamingStateChanged(WeldSDK.CameraStreamingEventArgs args)
        {
            OnStreamStateChanged(new CameraStreamingEventArgs(args));
        }

        /// <summary>Releases the native event handler; a second call does nothing.</summary>
        private unsafe void Delete()
        {
            if (pCameraEventsHandler == null) return;
            WSDK.DestroyCameraEventHandler(pCameraEventsHandler);
            pCameraEventsHandler = null;
        }
    }

    public partial class VirtualCamera
    {
        /// <summary>Plays back a recording: a folder of image files (in name order) or one, possibly multi-frame, image file.</summary>
        public unsafe VirtualCamera(string source)
        {
            pThis = WSDK.CreateVirtualCamera(source, pCameraEventsHandler);
            if (pThis == null)
                throw new ArgumentException("No image files to play in " + source, nameof(source));
            pVC = pThis;
            _source = source;
            DeviceCapability = new DeviceCapabilities(default(WeldSDK.DeviceCapabilitiesEventArgs));
        }

        public override unsafe string LoadedThermographyCalFile => pThis->GetThermographyCalFile();

        [System.ComponentModel.Category("General")]
        public unsafe PixelDepths PixelDepth => (PixelDepths)pThis->GetPixelDepth();

        public unsafe StreamingMode CurrentStreamingState => pThis->GetStreamingState();

        public unsafe Rectangle AOI => new Rectangle(0, 0, pThis->MaximumImageWidth(), pThis->MaximumImageHeight());

        /// <summary>A recording of images carries no sound.</summary>
        public bool HasAudio => false;

        public unsafe bool Start() => pThis->Start();

        public unsafe bool Stop() => pThis->Stop();

        public unsafe bool Pause() => pThis->Pause();

        public unsafe void BeginStop() => pThis->BeginStop();

        public void Disconnect() => Stop();

        /// <summary>Moves to the frame with this index: shows it, or while streaming plays on from it.</summary>
        public unsafe bool Seek(double location) => pThis->Seek(location);

        /// <summary>Shows the next frame while not streaming.</summary>
        public unsafe bool StepForwards() => pThis->Step(1);

        /// <summary>Shows the previous frame while not streaming.</summary>
        public unsafe bool StepBackwards() => pThis->Step(-1);

        /// <summary>Starts again from the first frame at the end of the recording.</summary>
        public unsafe bool Repeat
        {
            get { return pThis->GetRepeat(); }
            set { pThis->SetRepeat(value); }
        }

        public unsafe virtual void GetPseudoColorLevels(PseudoColorSources source, out int left, out int right)
            => pVC->GetPseudoColorLevels((WeldSDK.PseudoColorSources)source, out left, out right);

        public unsafe virtual bool GetPseudoColorRangeFraction(PseudoColorSources source, ref float leftFraction, ref float rightFraction)
            => pVC->GetPseudoColorRangeFraction((WeldSDK.PseudoColorSources)source, ref leftFraction, ref rightFraction);

        /// <summary>Runs an image through the virtual camera as its next frame.</summary>
        public unsafe void ProcessRawImage(RawImage image)
            => WSDK.ProcessRawImage((WeldSDK.StreamingSource*)pThis, image.GetXImage(), DateTime.Now);

        /// <summary>A recording of images has no audio source.</summary>
        public unsafe XAudioSDK.IAudioFrameEventSource* GetNativeFrameSource() => null;

        public AudioFormat GetNativeAudioFormat() => AudioFormat.UncompressedPCM;

        protected override void OnStreamStateChanged(CameraStreamingEventArgs args)
        {
            _isStreaming = args.NewState != StreamingMode.Stopped;
            _isPaused = args.NewState == StreamingMode.Paused;
            base.OnStreamStateChanged(args);
        }

        /// <summary>Stops playback and releases the native virtual camera; a second call does nothing.</summary>
        private unsafe void Delete()
        {
            if (pThis == null) return;
            WSDK.DestroyVirtualCamera(pThis);
            pThis = null;
            pVC = null;
        }

        private void Destroy() => Delete();
    }
}
