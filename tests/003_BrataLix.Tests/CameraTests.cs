/*
 * Drives the camera API against a simulated camera defined through environment settings. Rig's
 * static setup writes three 64x48 frames to a temporary folder and names that folder in the camera
 * list. Rig.Until polls a condition for up to five seconds, because results arrive through events.
 * The tests cover detection, connecting, streaming states, settings, focus, pseudo-colour ranges,
 * capabilities, firmware flashing, external audio and virtual-camera playback. Lists filled from
 * handlers are locked both where they are filled and where they are polled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BrataLix;
using Xunit;

public class CameraTests
{
    [Fact]
    public void DetectorReportsCamerasThatComeAndGoAndReplaysKnownOnesToLateSubscribers()
    {
        // Init has no body, but calling it forces Rig's static constructor to run, which writes
        // the frames and sets the environment before any camera is used.
        Rig.Init();
        var seen = new List<CameraDetector.CameraEventArgs>();
        var gone = new List<string>();
        CameraDetector.Instance.CameraDetected += (s, e) => { lock (seen) seen.Add(e); };
        // Detection happens in the background, so the test polls until the rig's own address
        // appears.
        Assert.True(Rig.Until(() => { lock (seen) return seen.Any(c => c.CameraIPAddress == Rig.Address); }));

        var late = new List<CameraDetector.CameraEventArgs>();
        // A handler added after detection is expected to get the known camera replayed once.
        CameraDetector.Instance.CameraDetected += (s, e) => { lock (late) late.Add(e); };
        Assert.True(Rig.Until(() => { lock (late) return late.Count == 1; }));
        Assert.Equal(CameraClass.XVC1x00, late[0].CameraType);

        CameraDetector.Instance.CameraDisconnected += (s, e) => { lock (gone) gone.Add(e.CameraMACAddress); };
        string cameras = Environment.GetEnvironmentVariable("BRATALIX_CAMERAS");
        // An entry of the form type,serial,address,folder adds a second camera. Restoring the old
        // value removes it, which must raise exactly one disconnection.
        Environment.SetEnvironmentVariable("BRATALIX_CAMERAS", cameras + ";XVT1800,SN7,127.0.0.2," + Rig.Folder);
        Assert.True(Rig.Until(() => { lock (seen) return seen.Any(c => c.CameraType == CameraClass.XVT1800); }));
        Environment.SetEnvironmentVariable("BRATALIX_CAMERAS", cameras);
        Assert.True(Rig.Until(() => { lock (gone) return gone.Count == 1; }));
    }

    [Fact]
    public void ConnectReportsReadyAndTheCameraIdentity()
    {
        Rig.Init();
        var reasons = new List<CameraReadyReasons>();
        var traces = new List<string>();
        using (var camera = new Camera())
        {
            camera.CameraReady += (s, e) => { lock (reasons) reasons.Add(e.Reason); };
            camera.TraceMessage += (s, e) => traces.Add(e.Message);
            // An address not in the list fails and still raises a ready event with
            // ConnectionFailure. Together with the successful connect, that gives the two reasons
            // awaited below.
            Assert.False(camera.Connect("127.0.0.9"));
            Assert.True(camera.Connect(Rig.Address));
            Assert.Equal("SN42", camera.SerialNumber);
            Assert.Equal(CameraClass.XVC1x00, camera.CameraType);
            Assert.StartsWith("02-00-", camera.MACAddress);
            // Disconnect adds a third reason, DisconnectionSuccess, which is checked after the
            // using block.
            Assert.True(Rig.Until(() => { lock (reasons) return reasons.Count == 2; }));
            camera.Disconnect();
        }
        Assert.Contains(CameraReadyReasons.ConnectionFailure, reasons);
        Assert.Contains(CameraReadyReasons.ConnectionSuccess, reasons);
        Assert.Contains(CameraReadyReasons.DisconnectionSuccess, reasons);
        // Exactly two trace messages are expected over the failed connect, the successful connect
        // and the disconnect.
        Assert.Equal(2, traces.Count);
    }

    [Fact]
    public void StreamsFramesWithMetadataAndReportsItsStates()
    {
        using (Camera camera = Rig.Connected())
        {
            var states = new List<StreamingMode>();
            var frames = new List<CameraBufferReadyEventArgs>();
            camera.StreamingStateChanged += (s, e) => { lock (states) states.Add(e.NewState); };
            camera.BufferReady += (s, e) => { lock (frames) frames.Add(e); };
            // The three-frame folder must give at least three buffers. Pause and then stop move
            // through the six states joined below, in order.
            Assert.True(camera.Start());
            Assert.True(Rig.Until(() => { lock (frames) return frames.Count >= 3; }));
            Assert.True(camera.Pause());
            Assert.Equal(StreamingMode.Paused, camera.CurrentStreamingState);
            camera.BeginStop();
            Assert.True(camera.WaitForStopComplete(5000));
            Assert.Equal("Starting Streaming Pausing Paused Stopping Stopped", string.Join(" ", states));
            // Frames have the 64x48 size Rig draws, arrive as raw images, and the first one
            // carries frame counter 1.
            var first = (MImageInfo)frames[0].Image;
            Assert.Equal(new Size(64, 48), new Size(first.Width, first.Height));
            Assert.Equal(MImageType.RawImage, first.ImageType);
            Assert.Equal(1u, frames[0].MetaData.FrameCounter);
            // The metadata carries the exposure the camera holds, so it matches the property.
            Assert.Equal(camera.ExposureTimeGlobal, frames[0].MetaData.ExposureTime);
        }
    }

    [Fact]
    public void SettingsAreHeldByTheCameraAndAFailedWriteThrows()
    {
        // Writing a setting before Connect throws a plain Exception.
        using (var unconnected = new Camera())
            Assert.Throws<Exception>(() => unconnected.ExposureTimeGlobal = 500);
        using (Camera camera = Rig.Connected())
        {
            camera.ExposureTimeGlobal = 500;
            camera.AnalogGain = 2.5;
            camera.PixelDepth = Camera.PixelDepths.Bpp12;
            camera.TriggerMode = Camera.TriggerModes.FixedExposure;
            Assert.Equal(500f, camera.ExposureTimeGlobal);
            Assert.Equal(2.5, camera.AnalogGain);
            // A light power of 101 and switching the laser on both throw. The capabilities test
            // shows Laser as unavailable on this camera type.
            Assert.Throws<Exception>(() => camera.LightPower = 101);
            Assert.Throws<Exception>(() => camera.LaserOn = true);
            // An output index of 9 is refused with a false return, not an exception.
            Assert.False(camera.SetOutput(9, true));

            var frames = new List<CameraBufferReadyEventArgs>();
            camera.BufferReady += (s, e) => { lock (frames) frames.Add(e); };
            // In FixedExposure trigger mode no frame arrives during the 150 ms wait. Setting
            // SoftTrigger then gives exactly one frame.
            camera.Start();
            System.Threading.Thread.Sleep(150);
            Assert.Empty(frames);
            camera.SoftTrigger = true;
            Assert.True(Rig.Until(() => { lock (frames) return frames.Count == 1; }));
            camera.Stop();
            // The Bpp12 depth set earlier shows on the frame as Mono12.
            Assert.Equal(MPixelType.Mono12, ((MImageInfo)frames[0].Image).PixelType);

            var focus = new List<FocusPositionEventArgs>();
            camera.FocusPositionChanged += (s, e) => { lock (focus) focus.Add(e); };
            // A focus command is reported first as Moving and then as Stopped once the position
            // reads 250.
            camera.CommandedFocus = 250;
            Assert.True(Rig.Until(() => { lock (focus) return focus.Any(f => f.State == FocusControllerState.Stopped); }));
            Assert.Equal(250, camera.CurrentFocus);
            Assert.Equal(FocusControllerState.Moving, focus[0].State);
        }
    }

    [Fact]
    public void PseudoColorLevelsAndFractionsKeepOnlyOrderedRanges()
    {
        using (Camera camera = Rig.Connected())
        {
            // Levels must be ordered left below right. The reversed pair is refused and 10..200
            // stays in place.
            Assert.True(camera.SetPseudoColorLevels(PseudoColorSources.Image, 10, 200));
            Assert.False(camera.SetPseudoColorLevels(PseudoColorSources.Image, 200, 10));
            camera.GetPseudoColorLevels(PseudoColorSources.Image, out int left, out int right);
            Assert.Equal((10, 200), (left, right));
            // A fraction above 1 is refused. The op mode is kept per source, so switching
            // Temperature leaves Image at Manual.
            Assert.False(camera.SetPseudoColorRangeFraction(PseudoColorSources.Temperature, 0.5f, 1.5f));
            Assert.True(camera.setPseudoColorOpMode(PseudoColorSources.Temperature, PseudoColorOpModes.RangeFraction));
            Assert.Equal(PseudoColorOpModes.RangeFraction, camera.getPseudoColorOpMode(PseudoColorSources.Temperature));
            Assert.Equal(PseudoColorOpModes.Manual, camera.getPseudoColorOpMode(PseudoColorSources.Image));
        }
    }

    [Fact]
    public void CapabilitiesArriveWithTheConnection()
    {
        Rig.Init();
        using (var camera = new Camera())
        {
            bool changed = false;
            // Capabilities are announced by an event after connecting, so the test waits for it
            // before reading the dictionary.
            camera.DeviceCapabilitiesChanged += (s, e) => changed = true;
            camera.Connect(Rig.Address);
            Assert.True(Rig.Until(() => changed));
            Assert.True(camera.DeviceCapability["Focus"].IsAvailable);
            Assert.False(camera.DeviceCapability["Laser"].IsAvailable);
            // Entries are typed, so ExposureTime is cast to Capability<float> to read its maximum
            // of 1e6.
            Assert.Equal(1e6f, ((Capability<float>)camera.DeviceCapability["ExposureTime"]).MaxValue);
        }
    }

    [Fact]
    public void FirmwareIsFlashedIntoTheCameraFolderWithItsStatusSteps()
    {
        // The image is 10000 bytes of i cast to byte. The firmware manager finds it through an
        // environment setting, and programming copies it to firmware.bin in the camera folder.
        string image = Path.Combine(Rig.Folder, "update.img");
        File.WriteAllBytes(image, Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray());
        Environment.SetEnvironmentVariable("BRATALIX_FIRMWARE_IMAGE", image);
        using (Camera camera = Rig.Connected())
        using (FirmwareManager firmware = camera.GetFirmwareManager())
        {
            var status = new List<FirmwareManagerStatusEventArgs>();
            firmware.FirmwareManagerStatusUpdate += (s, e) => status.Add(e);
            Assert.True(firmware.FirmwareIsUpdateable);
            Assert.True(firmware.EraseFlash());
            Assert.True(firmware.BlankCheck());
            Assert.True(firmware.ProgramFlash());
            // After programming the flash is no longer blank, so BlankCheck returns false.
            Assert.False(firmware.BlankCheck());
            Assert.True(firmware.ReadFlashSignature());
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(Path.Combine(Rig.Folder, "firmware.bin")));
            // Progress comes as a maximum of 3 followed by the values 1, 2 and 3. The last message
            // starts with the image's first bytes, 00-01-02.
            Assert.Equal(3, status.Single(e => e.MessageType == FirmwareManagerMessageType.SetProgressMaximum).Object);
            Assert.Equal(new object[] { 1, 2, 3 }, status.Where(e => e.MessageType == FirmwareManagerMessageType.SetProgressValue).Select(e => e.Object));
            Assert.StartsWith("Flash signature 00-01-02", status.Last().Message);
        }
    }

    [Fact]
    public void ExternalAudioMustBeUncompressedPcm()
    {
        using (Camera camera = Rig.Connected())
        using (var microphone = new ZalbeRia.VirtualMicrophone())
        {
            // Attaching the microphone gives the camera audio and null removes it. A source
            // reporting another format is refused with FormatException.
            camera.SetExternalAudioSource(microphone);
            Assert.True(camera.HasAudio);
            camera.SetExternalAudioSource(null);
            Assert.False(camera.HasAudio);
            Assert.Throws<FormatException>(() => camera.SetExternalAudioSource(new OtherAudio()));
        }
    }

    /// <summary>
    /// Has no native source and reports format value 1, to give SetExternalAudioSource a format
    /// other than the microphone's.
    /// </summary>
    sealed class OtherAudio : ZalbeRia.IAudioFrameSource
    {
        public unsafe XAudioSDK.IAudioFrameEventSource* GetNativeFrameSource() => null;
        public ZalbeRia.AudioFormat GetNativeAudioFormat() => (ZalbeRia.AudioFormat)1;
    }

    [Fact]
    public void VirtualCameraPlaysSeeksStepsAndRepeats()
    {
        using (VirtualCamera player = Rig.Player())
        {
            var frames = new List<uint>();
            player.BufferReady += (s, e) => { lock (frames) frames.Add(e.MetaData.FrameCounter); };
            // Seek and each step deliver one buffer: frame 2, back to 1, forward to 2. Stepping
            // past the last frame returns false with no buffer.
            Assert.True(player.Seek(2));
            Assert.True(player.StepBackwards());
            Assert.True(player.StepForwards());
            Assert.False(player.StepForwards());
            Assert.Equal(new uint[] { 2, 1, 2 }, frames);

            frames.Clear();
            player.Seek(0);
            // At four times speed the three frames play once, from 0, and streaming stops on its
            // own.
            player.PlaybackSpeedFactor = 4;
            Assert.True(player.Start());
            Assert.True(Rig.Until(() => !player.IsStreaming));
            Assert.Equal(new uint[] { 0, 1, 2 }, frames);

            // With Repeat on, the counter restarts at 0 after 2, so frames 3..8 make two full
            // cycles. BeginStop must then finish within two seconds.
            player.Repeat = true;
            player.Start();
            Assert.True(Rig.Until(() => { lock (frames) return frames.Count >= 9; }));
            player.BeginStop();
            var waited = System.Diagnostics.Stopwatch.StartNew();
            Assert.True(player.WaitForStopComplete(5000));
            Assert.True(waited.ElapsedMilliseconds < 2000);
            Assert.Equal(new uint[] { 0, 1, 2, 0, 1, 2 }, frames.Skip(3).Take(6));
        }
        // A folder that doesn't exist is refused with ArgumentException.
        Assert.Throws<ArgumentException>(() => new VirtualCamera(Path.Combine(Rig.Folder, "missing")));
    }
}
