// Stand-in for the camera SDK's C-style entry points that the BrataLix classes import with
// "using static BrataLix.NativeMethods": native memory, the detector, the firmware manager, raw
// images, vision results. The detector watches the BRATALIX_CAMERAS setting; the firmware manager
// flashes the file named by BRATALIX_FIRMWARE_IMAGE into the camera's folder as firmware.bin.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using LorlaviaCommon;
using MachineVisionLib;
using WeldSDK.MV;
using WeldSDK;
using WeldSDK.Emulation;

namespace WeldSDK.Emulation
{
    /// <summary>The detector's watch over the cameras named by the setting, polled every 100 ms.</summary>
    internal sealed unsafe class Detector
    {
        internal EventSink Sink;
        readonly Dictionary<string, CameraConfig> known = new Dictionary<string, CameraConfig>();
        Timer timer;

        internal void Watch(EventSink sink)
        {
            Sink = sink;
            timer = timer ?? new Timer(_ => Poll(), null, 0, 100);
        }

        internal void Stop() { timer?.Dispose(); timer = null; }

        void Poll()
        {
            lock (known)
            {
                List<CameraConfig> now = CameraConfig.All();
                foreach (CameraConfig c in now.Where(c => !known.ContainsKey(c.Mac)).ToList())
                {
                    known[c.Mac] = c;
                    Log(2, $"Camera {c.Serial} found at {c.Address}");
                    Report(c, Sink?.Detected);
                }
                foreach (string mac in known.Keys.Where(m => now.All(c => c.Mac != m)).ToList())
                {
                    CameraConfig c = known[mac];
                    known.Remove(mac);
                    Log(2, $"Camera {c.Serial} at {c.Address} is gone");
                    Report(c, Sink?.Disconnected);
                }
            }
        }

        void Log(int level, string text)
        {
            fixed (char* t = text)
            {
                var args = new LogMessageArgs { Level = level, Text = t };
                Sink?.Log?.Invoke(&args);
            }
        }

        static void Report(CameraConfig c, BrataLix.CameraMessageDelegate callback)
        {
            var args = new CameraEventArgs { CameraType = c.Class, CanConnect = (byte)(DeviceCamera.InUse(c.Mac) ? 0 : 1) };
            Copy(c.Address, args.CameraIPAddress, 40);
            Copy(c.Mac, args.CameraMACAddress, 24);
            Copy(c.Address, args.NetworkIPAddress, 40);
            callback?.Invoke(&args);
        }

        static void Copy(string s, char* dst, int size)
        {
            int n = Math.Min(s.Length, size - 1);
            for (int i = 0; i < n; i++) dst[i] = s[i];
            dst[n] = '\0';
        }
    }

    /// <summary>A camera's flash memory: the file firmware.bin in its folder.</summary>
    internal sealed unsafe class Firmware
    {
        internal const string Setting = "BRATALIX_FIRMWARE_IMAGE";
        internal DeviceCamera Camera;
        internal EventSink Sink = new EventSink();

        string Flash => Path.Combine(Camera.Config.Folder, "firmware.bin");

        internal bool Updateable => Camera.Connected;

        internal bool ReadSignature()
        {
            if (!Camera.Connected || !File.Exists(Flash))
            {
                Status(BrataLix.FirmwareManagerMessageType.LogText, "No firmware in flash");
                return false;
            }
            byte[] head = new byte[8];
            using (FileStream f = File.OpenRead(Flash)) f.Read(head, 0, head.Length);
            return Status(BrataLix.FirmwareManagerMessageType.LogText, "Flash signature " + BitConverter.ToString(head));
        }

        internal bool Erase()
        {
            if (!Camera.Connected) return false;
            Status(BrataLix.FirmwareManagerMessageType.LogText, "Erasing flash");
            File.Delete(Flash);
            return Status(BrataLix.FirmwareManagerMessageType.Message, "Flash erased");
        }

        internal bool BlankCheck() => Camera.Connected && !File.Exists(Flash) && Status(BrataLix.FirmwareManagerMessageType.LogText, "Flash is blank");

        internal bool Program()
        {
            string image = Environment.GetEnvironmentVariable(Setting);
            if (!Camera.Connected || image == null || !File.Exists(image) || File.Exists(Flash)) return false;
            byte[] data = File.ReadAllBytes(image);
            const int block = 4096;
            int blocks = (data.Length + block - 1) / block;
            Status(BrataLix.FirmwareManagerMessageType.SetProgressMaximum, null, blocks);
            using (FileStream f = File.Create(Flash))
                for (int i = 0; i < blocks; i++)
                {
                    f.Write(data, i * block, Math.Min(block, data.Length - i * block));
                    Status(BrataLix.FirmwareManagerMessageType.SetProgressValue, null, i + 1);
                }
            return Status(BrataLix.FirmwareManagerMessageType.Message, $"Programmed {data.Length} bytes");
        }

        bool Status(BrataLix.FirmwareManagerMessageType type, string text, int value = 0)
        {
            byte* args = stackalloc byte[48];
            for (int i = 0; i < 48; i++) args[i] = 0;
            *(int*)args = (int)type;
            *(int*)(args + 4) = value;
            *(IntPtr*)(args + 8) = text == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(text);
            Sink.Firmware?.Invoke((FirmwareManagerEventArgs*)args);
            Marshal.FreeHGlobal(*(IntPtr*)(args + 8));
            return true;
        }
    }
}

namespace BrataLix
{
    internal static unsafe class NativeMethods
    {
        internal static void* @new(ulong size) => Img.Alloc(size);
        internal static void delete(void* p, ulong size) => Img.Free(p);

        internal static WeldSDK.CameraDetector* CreateCameraDetector()
        {
            var p = (WeldSDK.CameraDetector*)Img.Alloc((ulong)sizeof(WeldSDK.CameraDetector));
            p->h = Img.Handle(new Detector());
            return p;
        }

        internal static DetectorEventsHandler* ConstructDetectorEventsHandler(DetectorEventsHandler* p, LogMessageDelegate log, CameraMessageDelegate detected, CameraMessageDelegate disconnected)
        {
            p->h = Img.Handle(new EventSink { Log = log, Detected = detected, Disconnected = disconnected });
            return p;
        }

        internal static void SetCameraDetectorEventSink(WeldSDK.CameraDetector* p, CameraDetectorEventSink* sink) => Img.Get<Detector>(p).Watch(Img.Get<EventSink>(sink));
        internal static void StopCameraDetectorMonitoring(WeldSDK.CameraDetector* p) => Img.Get<Detector>(p).Stop();

        internal static void DestroyCameraDetector(WeldSDK.CameraDetector* p, DetectorEventsHandler* handler)
        {
            Img.Get<Detector>(p)?.Stop();
            Img.Drop(p);
            Img.Drop(handler);
        }

        internal static string CameraEventAddress(WeldSDK.CameraEventArgs* a) => new string(a->CameraIPAddress);
        internal static string CameraEventMAC(WeldSDK.CameraEventArgs* a) => new string(a->CameraMACAddress);
        internal static string CameraEventNetworkAddress(WeldSDK.CameraEventArgs* a) => new string(a->NetworkIPAddress);
        internal static CameraClass CameraEventClass(WeldSDK.CameraEventArgs* a) => (CameraClass)a->CameraType;
        internal static bool CameraEventCanConnect(WeldSDK.CameraEventArgs* a) => a->CanConnect != 0;
        internal static string LogMessageText(WeldSDK.LogMessageArgs* a) => new string(a->Text);
        internal static int LogMessageLevel(WeldSDK.LogMessageArgs* a) => a->Level;

        internal static WeldSDK.Lorlavia.FirmwareManager* CreateFirmwareManager(WeldSDK.CameraConnection* connection, FirmwareManagerEventHandler** handler, FirmwareStatusDelegate status)
        {
            var firmware = new Firmware { Camera = Img.Get<DeviceCamera>(connection) };
            firmware.Sink.Firmware = status;
            var p = (WeldSDK.Lorlavia.FirmwareManager*)Img.Alloc((ulong)sizeof(WeldSDK.Lorlavia.FirmwareManager));
            p->h = Img.Handle(firmware);
            *handler = (FirmwareManagerEventHandler*)Img.Alloc((ulong)sizeof(FirmwareManagerEventHandler));
            (*handler)->h = Img.Handle(firmware.Sink);
            return p;
        }

        internal static void DestroyFirmwareManager(WeldSDK.Lorlavia.FirmwareManager* p, FirmwareManagerEventHandler* handler)
        {
            Img.Drop(p);
            Img.Drop(handler);
        }

        internal static bool FirmwareManagerIsUpdateable(WeldSDK.Lorlavia.FirmwareManager* p) => Img.Get<Firmware>(p).Updateable;
        internal static bool FirmwareManagerReadFlashSignature(WeldSDK.Lorlavia.FirmwareManager* p) => Img.Get<Firmware>(p).ReadSignature();
        internal static bool FirmwareManagerEraseFlash(WeldSDK.Lorlavia.FirmwareManager* p) => Img.Get<Firmware>(p).Erase();
        internal static bool FirmwareManagerBlankCheck(WeldSDK.Lorlavia.FirmwareManager* p) => Img.Get<Firmware>(p).BlankCheck();
        internal static bool FirmwareManagerProgramFlash(WeldSDK.Lorlavia.FirmwareManager* p) => Img.Get<Firmware>(p).Program();

        /// <summary>Copies a status message; the copy owns its own text until FirmwareManagerEventArgsFree.</summary>
        internal static void FirmwareManagerEventArgsCopy(FirmwareManagerEventArgs* destination, FirmwareManagerEventArgs* source)
        {
            Buffer.MemoryCopy(source, destination, 48, 48);
            IntPtr text = *(IntPtr*)((byte*)source + 8);
            *(IntPtr*)((byte*)destination + 8) = text == IntPtr.Zero ? IntPtr.Zero : Marshal.StringToHGlobalUni(Marshal.PtrToStringUni(text));
        }

        internal static BrataLix.FirmwareManagerMessageType FirmwareManagerEventArgsType(FirmwareManagerEventArgs* a) => (BrataLix.FirmwareManagerMessageType)(*(int*)a);
        internal static int FirmwareManagerEventArgsValue(FirmwareManagerEventArgs* a) => *(int*)((byte*)a + 4);
        internal static string FirmwareManagerEventArgsText(FirmwareManagerEventArgs* a) => Marshal.PtrToStringUni(*(IntPtr*)((byte*)a + 8)) ?? "";
        internal static void FirmwareManagerEventArgsFree(FirmwareManagerEventArgs* a) => Marshal.FreeHGlobal(*(IntPtr*)((byte*)a + 8));

        internal static XImageLib.CRawImage* ConstructRawImage(XImageLib.CRawImage* p, XImage* source)
        {
            Img.CopyInto(&p->Image, source);
            return p;
        }

        internal static XImage* CreateXImage(int width, int height, int depth, int channels) => Img.Create(width, height, Img.TypeOf(depth, channels));

        /// <summary>An image header over existing pixels (rows padded to 4 bytes); with copy set the pixels are copied.</summary>
        internal static XImage* CreateXImage(sbyte* data, int width, int height, int depth, int channels, bool copy)
        {
            var img = (XImage*)Img.Alloc((ulong)sizeof(XImage));
            int stride = (width * channels * depth / 8 + 3) & ~3;
            Img.Init(img, (byte*)data, width, height, depth, channels, stride, Img.TypeOf(depth, channels));
            if (!copy) return img;
            XImage* owned = Img.Clone(img);
            Img.Free(img);
            return owned;
        }

        /// <summary>Frees an image made by CreateXImage or ConstructRawImage (its header and, if owned, its pixels).</summary>
        internal static void DestroyXImage(XImage* img) => Img.Destroy(img);

        internal static void ConvertXImage(XImage* source, XImage* destination) => Img.Convert(source, destination);

        internal static MVProcessStatus CMVResultsGetProcessStatus(CMVResults* r) => r->ProcessStatus;
        internal static void CMVResultsSetProcessStatus(CMVResults* r, MVProcessStatus s) => r->ProcessStatus = s;
        internal static int CMVResultsGetHandle(CMVResults* r) => r->Handle;
        internal static MVType CMVResultsGetMvType(CMVResults* r) => r->MVType;
        internal static MVResultStatus CMVResultsGetResultsStatus(CMVResults* r) => r->ResultStatus;
        internal static void CMVResultsSetResultsStatus(CMVResults* r, MVResultStatus s) => r->ResultStatus = s;

        internal static int GetMVToolCount(StreamingSource* p) => Img.Get<FrameSource>(p).Vision.Tools.Count;
        internal static MVType GetMVToolType(StreamingSource* p, int tool) => Img.Get<FrameSource>(p).Vision.Type(tool);
        internal static CMVParameters* GetMVToolParameters(StreamingSource* p, int tool) => Img.Get<FrameSource>(p).Vision.Parameters(tool);
    }
}
