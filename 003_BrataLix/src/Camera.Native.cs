using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using WeldSDK;

namespace BrataLix
{
    public unsafe partial class Camera
    {
        CommonTypes.IMachineVision machineVision;

        public Camera() : this(WSDK.CreateWeldCamera(), null)
        {
        }

        /// <summary>Wraps a native camera (and its extended interface, for EEPROM writes) and routes its callbacks to the events.</summary>
        protected Camera(WeldSDK.WeldCamera* camera, WeldSDK.Lorlavia.WeldCameraEx* extended)
            : base((WeldSDK.CameraConnection*)camera, extended)
        {
            pThis = camera;
            // The delegates are kept in fields so the garbage collector cannot reclaim them while
            // the native handler holds them.
            bufferReadyDelegate = OnBufferReady;
            streamingStateChangedDelegate = args => OnStreamingStateChanged(new CameraStreamingEventArgs(args));
            deviceCapsChangedDelegate = args =>
            {
                // devCaps is updated before the event is raised, so handlers that read
                // DeviceCapability see the new value.
                devCaps = new DeviceCapabilities(args);
                OnDeviceCapabilitiesChanged(args);
            };
            focusPositionChangedDelegate = OnFocusPositionChanged;
            // Construct initialises this raw native block in place and returns the handler pointer
            // that DestroyEventsHandler later frees.
            var handler = (CameraEventHandler*)NativeMethods.@new(104ul);
            pCameraEventsHandler = handler->Construct(bufferReadyDelegate, streamingStateChangedDelegate, deviceCapsChangedDelegate, null, null, focusPositionChangedDelegate);
            // The sink is set last, once the handler exists, so no callback can arrive before the
            // delegates are in place.
            WSDK.SetEventSink((WeldSDK.StreamingSource*)pThis, pCameraEventsHandler);
        }

        void OnBufferReady(WeldSDK.BufferReadyEventArgs* args)
        {
            // With no subscribers the event is skipped, so no event args are built for frames
            // nobody handles.
            if (_bufferReady != null)
                WSDK.FireMulticast(_bufferReady, this, new CameraBufferReadyEventArgs(args));
        }

        protected override void DisposeUnmanagedMemory()
        {
            // The null check makes a second dispose skip the handler teardown.
            if (pCameraEventsHandler != null)
            {
                WSDK.DestroyEventsHandler((WeldSDK.CameraConnection*)pThis, pCameraEventsHandler);
                pCameraEventsHandler = null;
            }
            // The handler is destroyed before the base frees the connection, and pThis is cleared
            // only after both.
            base.DisposeUnmanagedMemory();
            pThis = null;
        }

        /// <summary>
        /// Built on first access and reused after that.
        /// </summary>
        [Browsable(false)]
        public CommonTypes.IMachineVision MachineVision
            => machineVision ?? (machineVision = new MachineVisionSet((WeldSDK.StreamingSource*)pThis));

        [Browsable(false)]
        public DeviceCapabilities DeviceCapability => devCaps;

        /// <summary>
        /// Read from the native camera on each access.
        /// </summary>
        [Category("General")]
        public Rectangle AOI => WSDK.GetAOI(pThis);

        [Browsable(false)]
        public StreamingMode CurrentStreamingState => WSDK.GetStreamingState(pThis);

        public void Disconnect() => WSDK.Disconnect(pThis);

        public bool Start() => WSDK.Start(pThis);

        public bool Stop() => WSDK.Stop(pThis);

        public bool Pause() => WSDK.Pause(pThis);

        [Browsable(false)]
        public bool HasAudio => WSDK.HasAudio(pThis);

        [Category("Image Processing")]
        public virtual PseudoColorSources PseudoColorSource
        {
            get { return (PseudoColorSources)WSDK.GetPseudoColorSource(pThis); }
            set { WSDK.SetPseudoColorSource(pThis, (WeldSDK.PseudoColorSources)value); }
        }

        public virtual void GetPseudoColorLevels(PseudoColorSources source, out int left, out int right)
            => WSDK.GetPseudoColorLevels(pThis, (WeldSDK.PseudoColorSources)source, out left, out right);

        public virtual bool SetPseudoColorLevels(PseudoColorSources source, int left, int right)
            => WSDK.SetPseudoColorLevels(pThis, (WeldSDK.PseudoColorSources)source, left, right);

        public virtual bool GetPseudoColorRangeFraction(PseudoColorSources source, ref float leftFraction, ref float rightFraction)
            => WSDK.GetPseudoColorRangeFraction(pThis, (WeldSDK.PseudoColorSources)source, ref leftFraction, ref rightFraction);

        public virtual bool SetPseudoColorRangeFraction(PseudoColorSources source, float leftFraction, float rightFraction)
            => WSDK.SetPseudoColorRangeFraction(pThis, (WeldSDK.PseudoColorSources)source, leftFraction, rightFraction);

        public virtual PseudoColorOpModes getPseudoColorOpMode(PseudoColorSources source)
            => (PseudoColorOpModes)WSDK.GetPseudoColorOpMode(pThis, (WeldSDK.PseudoColorSources)source);

        public virtual bool setPseudoColorOpMode(PseudoColorSources source, PseudoColorOpModes value)
            => WSDK.SetPseudoColorOpMode(pThis, (WeldSDK.PseudoColorSources)source, (WeldSDK.PseudoColorOpModes)value);

        /// <summary>Highest global-shutter frame rate for the AOI (a Rectangle), exposure and pixel size; limited by the frame-rate limit when asked.</summary>
        public double EstimateMaxGlobalFrameRate(ValueType aoi, double exposureTimeUS, int bitsPerPixel, bool limited)
            => WSDK.EstimateMaxGlobalFrameRate(pThis, (Rectangle)aoi, exposureTimeUS, bitsPerPixel, limited);

        /// <summary>Processes an image as if the camera had delivered it, with the given time stamp.</summary>
        public void ProcessRawImage(IImageInfo imageInfo, DateTime timestamp)
            => WSDK.ProcessRawImage((WeldSDK.StreamingSource*)pThis, ((MImageInfo)imageInfo).GetXImage(), timestamp);

        /// <summary>A bar chart of the first length bins of a histogram, scaled to the highest bin, black on white.</summary>
        public static Bitmap CreateHistogramImage(int[] data, int length, int imageWidth, int imageHeight)
        {
            // The caller owns the returned bitmap and must dispose it.
            var image = new Bitmap(imageWidth, imageHeight, PixelFormat.Format24bppRgb);
            // max starts at 1, so an all-zero histogram draws no bars instead of dividing by zero.
            int max = 1;
            // data must hold at least length entries. With length 0 the image stays plain white.
            for (int i = 0; i < length; i++) max = Math.Max(max, data[i]);
            using (Graphics g = Graphics.FromImage(image))
            {
                g.Clear(Color.White);
                for (int i = 0; i < length; i++)
                {
                    // Bin edges come from integer division, and each bar is at least one pixel
                    // wide. At width 100 with 256 bins, bins 0 and 1 both span x 0 to 1, because
                    // 100/256 and 200/256 are both 0.
                    int x0 = i * imageWidth / length, x1 = Math.Max(x0 + 1, (i + 1) * imageWidth / length);
                    // The height is scaled to the largest bin: with max 400 and imageHeight 64, a
                    // bin of 100 gets 16 pixels.
                    int h = (int)Math.Round((double)data[i] * imageHeight / max);
                    // Bars grow up from the bottom edge because bitmap y runs downward.
                    g.FillRectangle(Brushes.Black, x0, imageHeight - h, x1 - x0, h);
                }
            }
            return image;
        }
    }
}
