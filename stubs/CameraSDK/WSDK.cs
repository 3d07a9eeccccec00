// Stand-in for the camera SDK's flat entry points (class WeldSDK.WSDK) and its native event
// handler blocks. Each camera call reads or writes the device state of WeldSDK.Emulation; a write
// fails (returns false) while the camera is not connected, as the device would not answer.
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using BrataLix;
using LorlaviaCommon;
using WeldSDK.Emulation;
using WeldSDK.Lorlavia;

namespace WeldSDK
{
    /// <summary>
    /// Each property getter and setter keys the emulated device's stored values by the name of the
    /// calling method: Key drops a leading "Is" or else the first three characters, so
    /// GetAnalogGain and SetAnalogGain share the entry "AnalogGain", and EstimateMaxGlobalFrameRate
    /// passes the names "GetGSFrameRateLimitEnabled" and "GetGSFrameRateLimit" explicitly to read
    /// the same entries that those accessors use.
    /// </summary>
    public static unsafe class WSDK
    {
        static DeviceCamera D(void* p) => Img.Get<DeviceCamera>(p);
        static T G<T>(void* p, [CallerMemberName] string name = null) => D(p).Get<T>(Key(name));
        static bool S(void* p, object v, [CallerMemberName] string name = null) => D(p).Set(Key(name), v);
        static string Key(string name) => name.StartsWith("Is") ? name.Substring(2) : name.Substring(3);

        internal static WeldCamera* CreateWeldCamera()
        {
            var p = (WeldCamera*)Img.Alloc((ulong)sizeof(WeldCamera));
            p->h = Img.Handle(new DeviceCamera());
            return p;
        }

        internal static void DestroyWeldCamera(void* p)
        {
            D(p)?.Disconnect();
            Img.Drop(p);
        }

        internal static CameraConnectionEventsHandler* CreateConnectionEventsHandler(CameraConnection* p, CameraReadyDelegate ready, TraceMessageDelegate trace)
        {
            var handler = (CameraConnectionEventsHandler*)Img.Alloc((ulong)sizeof(CameraConnectionEventsHandler));
            var sink = new EventSink { Ready = ready, Trace = trace };
            handler->h = Img.Handle(sink);
            D(p).Sinks.Add(sink);
            return handler;
        }

        internal static void DestroyEventsHandler(CameraConnection* p, void* handler)
        {
            var sink = Img.Get<EventSink>(handler);
            D(p)?.Sinks.Remove(sink);
            Img.Drop(handler);
        }

        internal static void SetEventSink(StreamingSource* p, CameraEventHandler* handler)
            => Img.Get<FrameSource>(p).Sinks.Add(Img.Get<EventSink>(handler));

        internal static VirtualCamera* CreateVirtualCamera(string source, CameraEventHandler* handler)
        {
            Playback playback = Playback.Open(source);
            if (playback == null) return null;
            playback.Sinks.Add(Img.Get<EventSink>(handler));
            var p = (VirtualCamera*)Img.Alloc((ulong)sizeof(VirtualCamera));
            p->h = Img.Handle(playback);
            return p;
        }

        internal static void DestroyVirtualCamera(VirtualCamera* p)
        {
            Img.Get<Playback>(p)?.Stop();
            Img.Drop(p);
        }

        internal static bool Connect(CameraConnection* p, string address, CameraClass cameraClass) => D(p).Connect(address, cameraClass);
        internal static void Disconnect(WeldCamera* p) => D(p).Disconnect();
        internal static string GetMACAddress(CameraConnection* p) => D(p).Config?.Mac;
        internal static string GetSerialNumber(CameraConnection* p) => D(p).Config?.Serial;
        internal static bool WriteEepromByte(WeldCameraEx* p, ushort address, byte value)
        {
            DeviceCamera d = D(p);
            if (!d.Connected || address >= d.Eeprom.Length) return false;
            d.Eeprom[address] = value;
            return true;
        }

        internal static bool Start(WeldCamera* p) => D(p).Start();
        internal static bool Stop(WeldCamera* p) => D(p).Connected && D(p).Stop();
        internal static bool Pause(WeldCamera* p) => D(p).Pause();
        internal static StreamingMode GetStreamingState(WeldCamera* p) => D(p).State;
        internal static Rectangle GetAOI(WeldCamera* p) => new Rectangle(0, 0, D(p).Width, D(p).Height);
        internal static bool HasAudio(WeldCamera* p) => D(p).AudioSource != null;
        internal static PseudoColorSources GetPseudoColorSource(WeldCamera* p) => D(p).PseudoColor.Source;
        internal static void SetPseudoColorSource(WeldCamera* p, PseudoColorSources v) => D(p).PseudoColor.Source = v;
        internal static void GetPseudoColorLevels(WeldCamera* p, PseudoColorSources s, out int left, out int right) => D(p).PseudoColor.GetLevels(s, out left, out right);
        internal static bool SetPseudoColorLevels(WeldCamera* p, PseudoColorSources s, int left, int right) => D(p).PseudoColor.SetLevels(s, left, right);
        internal static bool GetPseudoColorRangeFraction(WeldCamera* p, PseudoColorSources s, ref float left, ref float right) => D(p).PseudoColor.GetFractions(s, ref left, ref right);
        internal static bool SetPseudoColorRangeFraction(WeldCamera* p, PseudoColorSources s, float left, float right) => D(p).PseudoColor.SetFractions(s, left, right);
        internal static PseudoColorOpModes GetPseudoColorOpMode(WeldCamera* p, PseudoColorSources s) => D(p).PseudoColor.OpMode[(int)s];
        internal static bool SetPseudoColorOpMode(WeldCamera* p, PseudoColorSources s, PseudoColorOpModes v) { D(p).PseudoColor.OpMode[(int)s] = v; return true; }

        internal static void DestroyCameraEventHandler(CameraEventHandler* handler) => Img.Drop(handler);
        internal static void ProcessRawImage(StreamingSource* p, XImage* image, DateTime timestamp)
        {
            FrameSource s = Img.Get<FrameSource>(p);
            ImageMetaData* meta = FrameSource.Meta(0, 0f, 1f, double.NaN, 0);
            meta->Timestamp = timestamp.ToUniversalTime().Ticks;
            s.Deliver(Img.Clone(image), meta);
        }

        /// <summary>
        /// Highest global-shutter rate for an AOI: the sensor reads out 100 megapixels of 8 bits per
        /// second, and a frame takes the longer of its exposure and its readout.
        /// </summary>
        internal static double EstimateMaxGlobalFrameRate(WeldCamera* p, Rectangle aoi, double exposureTimeUS, int bitsPerPixel, bool limited)
        {
            double readoutUS = aoi.Width * (double)aoi.Height * bitsPerPixel / 8.0 / 100.0;
            double rate = 1e6 / Math.Max(1.0, Math.Max(exposureTimeUS, readoutUS));
            return limited && G<bool>(p, "GetGSFrameRateLimitEnabled") ? Math.Min(rate, G<float>(p, "GetGSFrameRateLimit")) : rate;
        }

        public static int GetCommandedFocus(WeldCamera* p) => G<int>(p);
        public static bool SetCommandedFocus(WeldCamera* p, int v) => D(p).MoveFocus(v);
        public static int GetCurrentFocus(WeldCamera* p) => D(p).FocusPosition;
        public static float GetExposureTimeGlobal(WeldCamera* p) => G<float>(p);
        public static bool SetExposureTimeGlobal(WeldCamera* p, float v) => v > 0 && S(p, v);
        public static float GetExposureTimeThermography(WeldCamera* p) => G<float>(p);
        public static bool SetExposureTimeThermography(WeldCamera* p, float v) => v > 0 && S(p, v);
        public static AutoControlModes GetAutoExposureMode(WeldCamera* p) => G<AutoControlModes>(p);
        public static bool SetAutoExposureMode(WeldCamera* p, AutoControlModes v) => S(p, v);
        public static AutoControlModes GetAutoGainMode(WeldCamera* p) => G<AutoControlModes>(p);
        public static bool SetAutoGainMode(WeldCamera* p, AutoControlModes v) => S(p, v);
        public static double GetAnalogGain(WeldCamera* p) => G<double>(p);
        public static bool SetAnalogGain(WeldCamera* p, double v) => S(p, v);
        public static float GetGSFrameRateLimit(WeldCamera* p) => G<float>(p);
        public static bool SetGSFrameRateLimit(WeldCamera* p, float v) => v > 0 && S(p, v);
        public static bool GetGSFrameRateLimitEnabled(WeldCamera* p) => G<bool>(p);
        public static bool SetGSFrameRateLimitEnabled(WeldCamera* p, bool v) => S(p, v);
        public static GlobalShutterGainMode GetGSGainMode(WeldCamera* p) => G<GlobalShutterGainMode>(p);
        public static bool SetGSGainMode(WeldCamera* p, GlobalShutterGainMode v) => S(p, v);
        public static uint GetGSInterFrameDelay(WeldCamera* p) => (uint)Math.Max(0, 1e6 / D(p).LimitedGlobalRate - D(p).Get<float>("ExposureTimeGlobal"));
        public static bool GetGSIsLimited(WeldCamera* p) => D(p).LimitedGlobalRate < D(p).MaxGlobalRate;
        public static float GetGSMaxFrameRate(WeldCamera* p) => D(p).MaxGlobalRate;
        public static PixelDepths GetPixelDepth(WeldCamera* p) => G<PixelDepths>(p);
        public static bool SetPixelDepth(WeldCamera* p, PixelDepths v) => S(p, v);
        public static double GetRollingFrameRate(WeldCamera* p) => G<double>(p);
        public static bool SetRollingFrameRate(WeldCamera* p, double v) => v > 0 && S(p, v);
        public static ShutterModes GetShutterMode(WeldCamera* p) => G<ShutterModes>(p);
        public static bool SetShutterMode(WeldCamera* p, ShutterModes v) => S(p, v);
        public static void SoftTrigger(WeldCamera* p) => D(p).SoftTrigger();
        public static float GetTriggerDelay(WeldCamera* p) => G<float>(p);
        public static bool SetTriggerDelay(WeldCamera* p, float v) => S(p, v);
        public static TriggerModes GetTriggerMode(WeldCamera* p) => G<TriggerModes>(p);
        public static bool SetTriggerMode(WeldCamera* p, TriggerModes v) => S(p, v);
        public static TriggerPolarities GetTriggerPolarity(WeldCamera* p) => G<TriggerPolarities>(p);
        public static bool SetTriggerPolarity(WeldCamera* p, TriggerPolarities v) => S(p, v);
        public static StrobeModes GetStrobeMode(WeldCamera* p) => G<StrobeModes>(p);
        public static bool SetStrobeMode(WeldCamera* p, StrobeModes v) => S(p, v);
        public static float GetStrobePulseLength(WeldCamera* p) => G<float>(p);
        public static bool SetStrobePulseLength(WeldCamera* p, float v) => S(p, v);
        public static bool SetOutput(WeldCamera* p, byte index, bool v)
        {
            DeviceCamera d = D(p);
            if (!d.Connected || index >= d.Outputs.Length) return false;
            d.Outputs[index] = v;
            return true;
        }
        public static bool ResetFrameCounter(WeldCamera* p) { D(p).ResetFrameCounter(); return D(p).Connected; }
        public static bool GetLightOn(WeldCamera* p) => G<bool>(p);
        public static bool SetLightOn(WeldCamera* p, bool v) => S(p, v);
        public static int GetLightPower(WeldCamera* p) => G<int>(p);
        public static bool SetLightPower(WeldCamera* p, int v) => v >= 0 && v <= 100 && S(p, v);
        public static bool IsLaserConnected(WeldCamera* p) => G<bool>(p);
        public static bool GetLaserOn(WeldCamera* p) => G<bool>(p);
        public static bool SetLaserOn(WeldCamera* p, bool v) => (!v || IsLaserConnected(p)) && S(p, v);
        public static bool GetSTMActive(WeldCamera* p) => G<bool>(p);
        public static bool SetSTMActive(WeldCamera* p, bool v) => S(p, v);
        public static double GetSTMLeftTailSizePercent(WeldCamera* p) => G<double>(p);
        public static bool SetSTMLeftTailSizePercent(WeldCamera* p, double v) => S(p, v);
        public static double GetSTMRightTailSizePercent(WeldCamera* p) => G<double>(p);
        public static bool SetSTMRightTailSizePercent(WeldCamera* p, double v) => S(p, v);
        public static bool GetSTMMainExcludesROI(WeldCamera* p) => G<bool>(p);
        public static bool SetSTMMainExcludesROI(WeldCamera* p, bool v) => S(p, v);
        public static ToneMapModes GetSTMToneMapMode(WeldCamera* p) => G<ToneMapModes>(p);
        public static bool SetSTMToneMapMode(WeldCamera* p, ToneMapModes v) => S(p, v);
        public static bool GetFFCEnabled(WeldCamera* p) => G<bool>(p);
        public static bool SetFFCEnabled(WeldCamera* p, bool v) => S(p, v);

        /// <summary>The sensor corrects flat fields at 12 bits and more, in either shutter mode.</summary>
        public static bool IsFFCPossible(WeldCamera* p, PixelDepths depth, ShutterModes mode) => D(p).Connected && depth != PixelDepths.Bpp8 && depth != PixelDepths.Bpp64F;
        public static bool IsFFCLoaded(WeldCamera* p) => G<bool>(p);
        public static double GetTemperature(WeldCamera* p) => DeviceCamera.Temperature;
        public static CameraClass GetCameraClass(CameraConnection* p) => D(p).Config?.Class ?? CameraClass.Unknown;
        public static TraceControlFlags GetTraceFlags(CameraConnection* p) => G<TraceControlFlags>(p);
        public static bool SetTraceFlags(CameraConnection* p, TraceControlFlags v) => S(p, v);
        public static bool SupportsFirmwareUpdate(WeldCamera* p) => D(p).Connected;
        public static bool GetTemperatureCompensationEnabled(WeldCamera* p) => G<bool>(p);
        public static bool SetTemperatureCompensationEnabled(WeldCamera* p, bool v) => S(p, v);
        public static void BeginStop(WeldCamera* p) => D(p).BeginStop();
        public static bool WaitForStopComplete(WeldCamera* p, int milliseconds) => D(p).WaitForStop(milliseconds);
        public static void SetExternalAudioSource(WeldCamera* p, XAudioSDK.IAudioFrameEventSource* source) => D(p).AudioSource = source;
        public static short GetBlackOffset(WeldCamera* p) => G<short>(p);
        public static bool SetBlackOffset(WeldCamera* p, short v) => S(p, v);
        public static void EnablePixelReplacement(WeldCameraEx* p, bool v) => D(p).Set("PixelReplacement", v);
        public static int GetNumReplacedPixels(WeldCameraEx* p) => G<int>(p);
        public static bool SetNumReplacedPixels(WeldCameraEx* p, int v) => S(p, v);
        public static bool IsDemoCamera(WeldCameraEx* p) => G<bool>(p);
        public static bool SetDemoCamera(WeldCameraEx* p, bool v) => S(p, v);
        public static bool IsMonoSensor(WeldCameraEx* p) => G<bool>(p);
        public static bool SetMonoSensor(WeldCameraEx* p, bool v) => S(p, v);
        public static ushort GetPermissions(WeldCameraEx* p) => G<ushort>(p);
        public static bool SetPermissions(WeldCameraEx* p, ushort v) => S(p, v);

        /// <summary>Writes the EEPROM image to eeprom.bin in the camera's folder.</summary>
        public static bool UpdateEEPROM(WeldCameraEx* p)
        {
            DeviceCamera d = D(p);
            if (!d.Connected) return false;
            System.IO.File.WriteAllBytes(System.IO.Path.Combine(d.Config.Folder, "eeprom.bin"), d.Eeprom);
            return true;
        }

        public static void ResetTemperatureLog(WeldCameraEx* p) => D(p).Trace(2, "Temperature log reset");
        public static bool CheckComm(WeldCameraEx* p) => D(p).Connected;

        /// <summary>Calls each subscriber of the event in turn.</summary>
        public static void FireMulticast<T>(EventHandler<T> handler, object sender, T args)
        {
            if (handler == null) return;
            foreach (EventHandler<T> h in handler.GetInvocationList()) h(sender, args);
        }
    }
}

/// <summary>Native block forwarding a streaming source's callbacks (frames, state, capabilities, ready, trace, focus).</summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 104)]
public unsafe struct CameraEventHandler
{
    internal IntPtr h;

    internal CameraEventHandler* Construct(BufferReadyDelegate bufferReady, StreamingStateChangedDelegate stateChanged,
        DeviceCapabilitiesChangedDelegate capsChanged, CameraReadyDelegate ready, TraceMessageDelegate trace, FocusPositionChangedDelegate focus)
    {
        h = Img.Handle(new EventSink { BufferReady = bufferReady, StateChanged = stateChanged, CapsChanged = capsChanged, Ready = ready, Trace = trace, Focus = focus });
        fixed (CameraEventHandler* self = &this) return self;
    }
}

/// <summary>Native block forwarding a connection's ready and trace callbacks.</summary>
public struct CameraConnectionEventsHandler { internal IntPtr h; }

/// <summary>Native block forwarding a detector's log, detect and disconnect callbacks.</summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 0x38)]
public struct DetectorEventsHandler { internal IntPtr h; }
