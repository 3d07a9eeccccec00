// Stand-in for the camera devices and the SDK's streaming engine. A camera is a virtual device on
// this machine, named by the setting BRATALIX_CAMERAS: entries "Class,Serial,Address,Folder"
// separated by ';' (the address is this machine's, e.g. 127.0.0.1). The device streams the image
// files of its folder as frames (grey, at its pixel depth), holds the settings written to it and
// reports them back. A recording for the virtual camera is a folder or a (multi-frame) image file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using BrataLix;
using LorlaviaCommon;
using MachineVisionLib;
using WeldSDK.MV;

namespace WeldSDK.Emulation
{
    /// <summary>One camera named by the BRATALIX_CAMERAS setting.</summary>
    internal sealed class CameraConfig
    {
        internal const string Setting = "BRATALIX_CAMERAS";
        internal CameraClass Class;
        internal string Serial, Address, Folder, Mac;

        internal static List<CameraConfig> All()
        {
            var list = new List<CameraConfig>();
            foreach (string entry in (Environment.GetEnvironmentVariable(Setting) ?? "").Split(';'))
            {
                string[] f = entry.Split(new[] { ',' }, 4);
                if (f.Length < 4 || !Enum.TryParse(f[0].Trim(), out CameraClass cls)) continue;
                uint hash = 2166136261;
                foreach (char c in f[1].Trim()) hash = (hash ^ c) * 16777619;
                string mac = "02-00-" + string.Join("-", BitConverter.GetBytes(hash).Select(b => b.ToString("X2")));
                list.Add(new CameraConfig { Class = cls, Serial = f[1].Trim(), Address = f[2].Trim(), Folder = f[3].Trim(), Mac = mac });
            }
            return list;
        }
    }

    /// <summary>Frames of a camera folder or recording: 8-bit grey pixels decoded from image files.</summary>
    internal sealed class FrameStore
    {
        internal int Width, Height;
        internal readonly List<byte[]> Frames = new List<byte[]>();

        internal static FrameStore Load(string path)
        {
            var store = new FrameStore();
            IEnumerable<string> files = Directory.Exists(path)
                ? Directory.GetFiles(path).Where(f => Formatters.ImageFileFormats.Extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal)
                : File.Exists(path) ? new[] { path } : new string[0];
            foreach (string file in files)
                using (var picture = (Bitmap)System.Drawing.Image.FromFile(file))
                {
                    var dimension = new FrameDimension(picture.FrameDimensionsList[0]);
                    for (int i = 0; i < picture.GetFrameCount(dimension); i++)
                    {
                        picture.SelectActiveFrame(dimension, i);
                        if (store.Frames.Count == 0) { store.Width = picture.Width; store.Height = picture.Height; }
                        if (picture.Width == store.Width && picture.Height == store.Height) store.Frames.Add(Img.GreyPixels(picture));
                    }
                }
            return store.Frames.Count > 0 ? store : null;
        }

        /// <summary>Frame i as a new native image of the given type (values scaled from 8 bits).</summary>
        internal unsafe XImage* Image(int i, XPixelType type)
        {
            XImage* img = Img.Create(Width, Height, type);
            double scale = Img.MaxValue(img) / 255.0;
            byte[] f = Frames[i];
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++) Img.Set(img, x, y, 0, f[y * Width + x] * scale);
            return img;
        }
    }

    /// <summary>Callbacks of a native event handler block.</summary>
    internal sealed class EventSink
    {
        internal BufferReadyDelegate BufferReady;
        internal StreamingStateChangedDelegate StateChanged;
        internal DeviceCapabilitiesChangedDelegate CapsChanged;
        internal CameraReadyDelegate Ready;
        internal TraceMessageDelegate Trace;
        internal FocusPositionChangedDelegate Focus;
        internal LogMessageDelegate Log;
        internal CameraMessageDelegate Detected, Disconnected;
        internal FirmwareStatusDelegate Firmware;
    }

    /// <summary>Pseudo-colour settings of a streaming source, per source (image, temperature).</summary>
    internal sealed class PseudoColorState
    {
        internal bool Enabled;
        internal PseudoColorSources Source;
        internal readonly PseudoColorOpModes[] OpMode = new PseudoColorOpModes[2];
        readonly int[] left = new int[2], right = { 255, 255 };
        readonly float[] fLeft = new float[2], fRight = { 1f, 1f };

        internal bool SetLevels(PseudoColorSources s, int l, int r)
        {
            if (l >= r) return false;
            left[(int)s] = l; right[(int)s] = r;
            return true;
        }

        internal void GetLevels(PseudoColorSources s, out int l, out int r) { l = left[(int)s]; r = right[(int)s]; }

        internal bool SetFractions(PseudoColorSources s, float l, float r)
        {
            if (!(l >= 0 && l < r && r <= 1)) return false;
            fLeft[(int)s] = l; fRight[(int)s] = r;
            return true;
        }

        internal bool GetFractions(PseudoColorSources s, ref float l, ref float r) { l = fLeft[(int)s]; r = fRight[(int)s]; return true; }

        /// <summary>The input window mapped to the tone-mapped image: the levels, or the fractions of the frame's range.</summary>
        internal void Window(double min, double max, out double lo, out double hi)
        {
            if (OpMode[0] == PseudoColorOpModes.Manual) { lo = left[0]; hi = right[0]; }
            else { lo = min + fLeft[0] * (max - min); hi = min + fRight[0] * (max - min); }
            if (hi <= lo) hi = lo + 1;
        }
    }

    /// <summary>The streaming engine shared by the camera device and the playback source.</summary>
    internal abstract unsafe class FrameSource
    {
        internal readonly List<EventSink> Sinks = new List<EventSink>();
        internal readonly PseudoColorState PseudoColor = new PseudoColorState();
        internal readonly MVEngine Vision = new MVEngine();
        internal NativeLookupMap* PseudoColorer;
        internal int Width, Height;
        internal volatile StreamingMode State;
        readonly Dictionary<string, object> settings;
        readonly object sync = new object();
        volatile Thread pump;
        volatile bool stopping;

        protected FrameSource(Dictionary<string, object> defaults)
        {
            settings = defaults;
            PseudoColorer = (NativeLookupMap*)Img.Alloc((ulong)sizeof(NativeLookupMap));
            PseudoColorer->h = Img.Handle(PseudoColor);
        }

        internal T Get<T>(string name) { lock (settings) return (T)settings[name]; }

        internal virtual bool Set(string name, object value) { lock (settings) settings[name] = value; return true; }

        /// <summary>Produces and delivers the next frame; false at the end of the stream.</summary>
        protected abstract bool NextFrame();

        protected abstract int IntervalMs { get; }

        protected virtual bool FrameDue() => true;

        internal void SetState(StreamingMode mode)
        {
            State = mode;
            var args = new CameraStreamingEventArgs { State = (int)mode };
            foreach (EventSink s in Sinks.ToArray()) s.StateChanged?.Invoke(args);
        }

        internal void Ready(CameraReadyReasons reason)
        {
            var args = new CameraReadyEventArgs { Reason = (int)reason };
            foreach (EventSink s in Sinks.ToArray()) s.Ready?.Invoke(args);
        }

        internal void Trace(int level, string text)
        {
            fixed (char* t = text)
            {
                var args = new LogMessageArgs { Level = level, Text = t };
                foreach (EventSink s in Sinks.ToArray()) s.Trace?.Invoke(&args);
            }
        }

        internal virtual bool Start()
        {
            lock (sync)
            {
                if (State == StreamingMode.Paused) { SetState(StreamingMode.Streaming); return true; }
                if (pump != null) return State == StreamingMode.Streaming;
                SetState(StreamingMode.Starting);
                stopping = false;
                pump = new Thread(Pump) { IsBackground = true, Name = "frame pump" };
                SetState(StreamingMode.Streaming);
                pump.Start();
                return true;
            }
        }

        internal bool Pause()
        {
            if (State != StreamingMode.Streaming) return false;
            SetState(StreamingMode.Pausing);
            SetState(StreamingMode.Paused);
            return true;
        }

        internal void BeginStop()
        {
            lock (sync)
            {
                if (pump == null || stopping) return;
                stopping = true;
                SetState(StreamingMode.Stopping);
            }
        }

        internal bool WaitForStop(int milliseconds)
        {
            Thread t = pump;
            return t == null || (t != Thread.CurrentThread && t.Join(milliseconds));
        }

        internal bool Stop()
        {
            BeginStop();
            return WaitForStop(10000);
        }

        void Pump()
        {
            while (!stopping)
            {
                if (State == StreamingMode.Paused || !FrameDue()) { Thread.Sleep(2); continue; }
                if (!NextFrame()) break;
                Thread.Sleep(IntervalMs);
            }
            lock (sync)
            {
                if (!stopping) SetState(StreamingMode.Stopping);
                SetState(StreamingMode.Stopped);
                pump = null;
            }
        }

        /// <summary>Runs the vision tools over a frame and hands it to the sinks; the frame is freed afterwards.</summary>
        internal void Deliver(XImage* image, ImageMetaData* meta)
        {
            CMVResults*[] results = Vision.Process(image, this);
            fixed (CMVResults** r = results)
            {
                var args = new BufferReadyEventArgs { Image = image, MetaData = meta, Results = r, NumResults = results.Length };
                foreach (EventSink s in Sinks.ToArray()) s.BufferReady?.Invoke(&args);
            }
            Img.Destroy(image);
            Img.Free(meta);
        }

        internal static ImageMetaData* Meta(uint counter, float exposure, float gain, double temperature, int focus)
        {
            var m = (ImageMetaData*)Img.Alloc((ulong)sizeof(ImageMetaData));
            *m = new ImageMetaData { SchemaVersion = 1, FrameCounter = counter, Timestamp = DateTime.UtcNow.Ticks, ExposureTime = exposure, AnalogGain = gain, Temperature = temperature, Focus = focus };
            return m;
        }
    }

    /// <summary>A camera device: connection, settings, frames from its folder, focus motor, EEPROM, outputs.</summary>
    internal sealed unsafe class DeviceCamera : FrameSource
    {
        internal const int MaxFocus = 4000;
        static readonly HashSet<string> connected = new HashSet<string>();
        internal CameraConfig Config;
        internal volatile bool Connected;
        internal readonly byte[] Eeprom = new byte[8192];
        internal readonly bool[] Outputs = new bool[4];
        internal XAudioSDK.IAudioFrameEventSource* AudioSource;
        internal volatile int FocusPosition;
        FrameStore frames;
        int next, triggers;
        uint counter;

        internal DeviceCamera() : base(new Dictionary<string, object>
        {
            ["ExposureTimeGlobal"] = 1000f, ["ExposureTimeThermography"] = 1000f, ["AutoExposureMode"] = AutoControlModes.Off,
            ["AutoGainMode"] = AutoControlModes.Off, ["AnalogGain"] = 1.0, ["GSFrameRateLimit"] = 30f, ["GSFrameRateLimitEnabled"] = false,
            ["GSGainMode"] = GlobalShutterGainMode.LowGain, ["PixelDepth"] = PixelDepths.Bpp8, ["RollingFrameRate"] = 30.0,
            ["ShutterMode"] = ShutterModes.Rolling, ["TriggerDelay"] = 0f, ["TriggerMode"] = TriggerModes.FreeRunning,
            ["TriggerPolarity"] = TriggerPolarities.Positive, ["StrobeMode"] = StrobeModes.MatchExposure, ["StrobePulseLength"] = 100f,
            ["LightOn"] = false, ["LightPower"] = 50, ["LaserConnected"] = false, ["LaserOn"] = false, ["STMActive"] = false,
            ["STMLeftTailSizePercent"] = 1.0, ["STMRightTailSizePercent"] = 1.0, ["STMMainExcludesROI"] = false,
            ["STMToneMapMode"] = ToneMapModes.Automatic, ["FFCEnabled"] = false, ["FFCLoaded"] = false,
            ["TemperatureCompensationEnabled"] = false, ["TraceFlags"] = TraceControlFlags.Regular, ["CommandedFocus"] = 0,
            ["BlackOffset"] = (short)0, ["PixelReplacement"] = false, ["NumReplacedPixels"] = 0, ["DemoCamera"] = false,
            ["MonoSensor"] = true, ["Permissions"] = (ushort)0,
        })
        { }

        internal override bool Set(string name, object value) => Connected && base.Set(name, value);

        internal bool Connect(string address, CameraClass cls)
        {
            CameraConfig cfg = CameraConfig.All().FirstOrDefault(c => c.Address == address && c.Class == cls);
            FrameStore store = cfg == null ? null : FrameStore.Load(cfg.Folder);
            if (store == null)
            {
                Trace(0, cfg == null ? $"No {cls} camera answers at {address}" : $"Camera {cfg.Serial} has no image files in {cfg.Folder}");
                ThreadPool.QueueUserWorkItem(_ => Ready(CameraReadyReasons.ConnectionFailure));
                return false;
            }
            lock (connected) connected.Add(cfg.Mac);
            Config = cfg;
            frames = store;
            Width = store.Width;
            Height = store.Height;
            Connected = true;
            Trace(2, $"Connected to {cls} {cfg.Serial} at {address}");
            ThreadPool.QueueUserWorkItem(_ =>
            {
                uint features = 0x3FF & ~(1u << (int)DeviceFeatures.Laser) & ~(1u << (int)DeviceFeatures.Thermography);
                if (cls == CameraClass.XVT1800) features |= 1u << (int)DeviceFeatures.Thermography;
                var caps = new DeviceCapabilitiesEventArgs { Supported = features, MinExposure = 1f, MaxExposure = 1e6f };
                foreach (EventSink s in Sinks.ToArray()) s.CapsChanged?.Invoke(caps);
                Ready(CameraReadyReasons.ConnectionSuccess);
            });
            return true;
        }

        internal static bool InUse(string mac) { lock (connected) return connected.Contains(mac); }

        internal void Disconnect()
        {
            if (!Connected) return;
            Stop();
            Connected = false;
            lock (connected) connected.Remove(Config.Mac);
            Ready(CameraReadyReasons.DisconnectionSuccess);
        }

        internal override bool Start() => Connected && base.Start();

        internal void SoftTrigger() => Interlocked.Increment(ref triggers);

        internal void ResetFrameCounter() => counter = 0;

        protected override bool FrameDue()
            => Get<TriggerModes>("TriggerMode") == TriggerModes.FreeRunning || Interlocked.Decrement(ref triggers) >= 0 || Interlocked.Increment(ref triggers) < 0;

        /// <summary>Frames per second: the rolling rate, or for the global shutter the exposure-bound rate under its limit.</summary>
        internal double FrameRate => Get<ShutterModes>("ShutterMode") == ShutterModes.Global ? LimitedGlobalRate : Get<double>("RollingFrameRate");

        internal float MaxGlobalRate => Math.Min(1000f, 1e6f / Math.Max(1f, Get<float>("ExposureTimeGlobal")));

        internal float LimitedGlobalRate => Get<bool>("GSFrameRateLimitEnabled") ? Math.Min(MaxGlobalRate, Get<float>("GSFrameRateLimit")) : MaxGlobalRate;

        protected override int IntervalMs => (int)(1000 / Math.Max(1.0, FrameRate));

        protected override bool NextFrame()
        {
            XPixelType type;
            switch (Get<PixelDepths>("PixelDepth"))
            {
                case PixelDepths.Bpp12: type = XPixelType.XPT_MONO12; break;
                case PixelDepths.Bpp14: type = XPixelType.XPT_MONO14; break;
                case PixelDepths.Bpp16: type = XPixelType.XPT_MONO16; break;
                case PixelDepths.Bpp64F: type = XPixelType.XPT_MONOD; break;
                default: type = XPixelType.XPT_MONO8; break;
            }
            XImage* img = frames.Image(next++ % frames.Frames.Count, type);
            Deliver(img, Meta(++counter, Get<float>("ExposureTimeGlobal"), (float)Get<double>("AnalogGain"), Temperature, FocusPosition));
            return true;
        }

        /// <summary>The camera body temperature: this machine's first thermal zone, in °C (NaN when it has none).</summary>
        internal static double Temperature
        {
            get
            {
                try { return int.Parse(File.ReadAllText("/sys/class/thermal/thermal_zone0/temp").Trim()) / 1000.0; }
                catch (Exception) { return double.NaN; }
            }
        }

        /// <summary>Drives the focus group to a position, reporting each step and the stop.</summary>
        internal bool MoveFocus(int target)
        {
            if (!Connected || target < 0 || target > MaxFocus) return false;
            base.Set("CommandedFocus", target);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                while (FocusPosition != target && Get<int>("CommandedFocus") == target)
                {
                    int step = Math.Sign(target - FocusPosition) * Math.Min(100, Math.Abs(target - FocusPosition));
                    FocusPosition += step;
                    Focus(FocusControllerState.Moving);
                    Thread.Sleep(1);
                }
                if (Get<int>("CommandedFocus") == target) Focus(FocusControllerState.Stopped);
            });
            return true;
        }

        void Focus(FocusControllerState state)
        {
            var args = new FocusPositionEventArgs { Position = FocusPosition, State = (int)state };
            foreach (EventSink s in Sinks.ToArray()) s.Focus?.Invoke(args);
        }
    }

    /// <summary>The playback source of a virtual camera: a recording played at 30 frames per second times the speed factor.</summary>
    internal sealed unsafe class Playback : FrameSource
    {
        internal const double FramesPerSecond = 30;
        internal readonly string CalFile;
        internal volatile int Current = -1;
        readonly FrameStore store;
        XImage* emissivity;

        Playback(FrameStore frames, string path) : base(new Dictionary<string, object>
        {
            ["Sharpen"] = false, ["Flip"] = FlipModes.None, ["ToneMapMode"] = ToneMapModes.Automatic, ["ToneMappingGamma"] = 1f,
            ["LeftTailPercent"] = 1.0, ["RightTailPercent"] = 1.0, ["InputBlack"] = 0, ["InputWhite"] = 255,
            ["ToneMapAveragingLength"] = 1, ["MinimumInputRange"] = (ushort)16, ["AveragingLength"] = 1, ["Vibrance"] = 0.0,
            ["RedBalance"] = 1.0, ["GreenBalance"] = 1.0, ["BlueBalance"] = 1.0, ["Transmissivity"] = 1f,
            ["PlaybackFactor"] = 1.0, ["Repeat"] = false,
        })
        {
            store = frames;
            Width = frames.Width;
            Height = frames.Height;
            string folder = Directory.Exists(path) ? path : Path.GetDirectoryName(Path.GetFullPath(path));
            CalFile = Directory.GetFiles(folder, "*.cal").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault() ?? "";
        }

        internal static Playback Open(string path)
        {
            FrameStore frames = path == null ? null : FrameStore.Load(path);
            return frames == null ? null : new Playback(frames, path);
        }

        internal int FrameCount => store.Frames.Count;

        protected override int IntervalMs => (int)(1000 / (FramesPerSecond * Get<double>("PlaybackFactor")));

        protected override bool NextFrame()
        {
            int i = Current + 1;
            if (i >= FrameCount)
            {
                if (!Get<bool>("Repeat")) return false;
                i = 0;
            }
            return Show(i);
        }

        /// <summary>Delivers frame i; its number is the frame counter of the metadata.</summary>
        internal bool Show(int i)
        {
            if (i < 0 || i >= FrameCount) return false;
            Current = i;
            Deliver(store.Image(i, XPixelType.XPT_MONO8), Meta((uint)i, 0f, 1f, double.NaN, 0));
            return true;
        }

        /// <summary>Moves to a frame (the location is its index): shows it, or while streaming plays on from it.</summary>
        internal bool Seek(double location)
        {
            if (location < 0 || location >= FrameCount) return false;
            if (State != StreamingMode.Streaming) return Show((int)location);
            Current = (int)location - 1;
            return true;
        }

        internal bool Step(int delta) => State != StreamingMode.Streaming && Show(Current + delta);

        internal bool SetEmissivityMap(XImage* map)
        {
            if (map == null || map->Width != Width || map->Height != Height) return false;
            if (emissivity != null) Img.Destroy(emissivity);
            emissivity = Img.Clone(map);
            return true;
        }
    }
}
