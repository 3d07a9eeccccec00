/*
 * Exposes the native camera's settings as properties grouped by Category for a property grid, and
 * each one reads or writes through a WSDK call on the native pThis pointer. Most setters pass the
 * value to a WSDK setter and throw an Exception naming the property when that call returns false,
 * so a refused write surfaces at once. Enum values are cast between this library's enums and the
 * WeldSDK ones by number, so the two sides must keep matching underlying values. Pixel depth
 * writes go through DoSetPixelDepth, so OnPixelDepthChanged runs only after the camera accepts
 * them.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using WeldSDK;

using XAudioSDK;
using ZalbeRia;

using WSDKVersion = System.Version;


namespace BrataLix
{
public unsafe partial class Camera
{
	
/// <summary>
/// pThis is cast to the CameraConnection pointer type for this call, and the native class value is
/// cast to CameraClass by number.
/// </summary>
[Category("General")]
public CameraClass	CameraType				{ get { return (CameraClass)WSDK.GetCameraClass ((WeldSDK.CameraConnection*)pThis); } }


/// <summary>
/// The getter reads GetCommandedFocus, a separate native value from CurrentFocus below, which has a
/// getter only.
/// </summary>
[Category("Peripherals")]
public int CommandedFocus
{
	get	{ return WSDK.GetCommandedFocus (pThis); }
	set	{ if (!WSDK.SetCommandedFocus (pThis, value))	throw new Exception ("Error setting CommandedFocus"); }
}


[Category("Peripherals")]
public int CurrentFocus			    { get { return WSDK.GetCurrentFocus (pThis); } }


[Category("General")]
public float ExposureTimeGlobal
{
	get	{ return WSDK.GetExposureTimeGlobal (pThis); }
	set	{ if (!WSDK.SetExposureTimeGlobal (pThis, value))	throw new Exception ("Error setting ExposureTimeGlobal"); }
}


[Category("General")]
public float ExposureTimeThermography
{
	get	{ return WSDK.GetExposureTimeThermography (pThis); }
	set	{ if (!WSDK.SetExposureTimeThermography (pThis, value))	throw new Exception ("Error setting ExposureTimeThermography"); }
}


/// <summary>
/// The casts keep the numeric value: a native mode of 1 becomes the AutoControlModes member whose
/// value is 1, and the setter does the reverse.
/// </summary>
[Category("General")]
public AutoControlModes AutoExposureMode
{
	get	{ return (AutoControlModes)WSDK.GetAutoExposureMode (pThis); }
	set	{ if (!WSDK.SetAutoExposureMode (pThis, (WeldSDK.AutoControlModes)value))	throw new Exception ("Error setting AutoExposureMode"); }
}


/// <summary>
/// The limit value and its enabled flag are written by separate native calls; GSInterFrameDelay,
/// GSIsLimited and GSMaxFrameRate below have getters only.
/// </summary>
[Category("Global Shutter")]
public float GSFrameRateLimit
{
	get	{ return WSDK.GetGSFrameRateLimit (pThis); }
	set	{ if (!WSDK.SetGSFrameRateLimit (pThis, value))	throw new Exception ("Error setting GSFrameRateLimit"); }
}


[Category("Global Shutter")]
public bool	GSFrameRateLimitEnabled
{
	get	{ return WSDK.GetGSFrameRateLimitEnabled (pThis); }
	set	{ if (!WSDK.SetGSFrameRateLimitEnabled (pThis, value))	throw new Exception ("Error setting GSFrameRateLimitEnabled"); }
}


[Category("Global Shutter")]
public GlobalShutterGainMode GSGainMode
{
	get	{ return (GlobalShutterGainMode)WSDK.GetGSGainMode (pThis); }
	set	{ if (!WSDK.SetGSGainMode (pThis, (WeldSDK.GlobalShutterGainMode)value))	throw new Exception ("Error setting GSGainMode"); }
}


[Category("Global Shutter")]
public uint GSInterFrameDelay { get { return WSDK.GetGSInterFrameDelay (pThis); } }


[Category("Global Shutter")]
public bool	GSIsLimited			{ get { return WSDK.GetGSIsLimited (pThis); } }


[Category("Global Shutter")]
public float GSMaxFrameRate		{ get { return WSDK.GetGSMaxFrameRate (pThis); } }


/// <summary>
/// On/off and power level are separate native settings, each with its own failure check.
/// </summary>
[Category("Peripherals")]
public bool LightOn
{
	get	{ return WSDK.GetLightOn (pThis); }
	set	{ if (!WSDK.SetLightOn (pThis, value))	throw new Exception ("Error setting LightOn"); }
}

[Category("Peripherals")]
public int LightPower
{
	get	{ return WSDK.GetLightPower (pThis); }
	set	{ if (!WSDK.SetLightPower (pThis, value))	throw new Exception ("Error setting LightPower"); }
}


/// <summary>
/// Laser presence has a getter only; LaserOn below throws when the native set call returns false.
/// </summary>
[Category("Peripherals")]
public bool IsLaserConnected	{ get { return WSDK.IsLaserConnected (pThis); } }


[Category("Peripherals")]
public bool LaserOn
{
	get	{ return WSDK.GetLaserOn (pThis); }
	set	{ if (!WSDK.SetLaserOn (pThis, value))	throw new Exception ("Error setting LaserOn"); }
}


[Category("Analog")]
public AutoControlModes AutoGainMode
{
	get			{ return (AutoControlModes)WSDK.GetAutoGainMode (pThis); }
	set			{ if (!WSDK.SetAutoGainMode (pThis, (WeldSDK.AutoControlModes)value))	throw new Exception ("Error setting AutoGainMode"); }
}

[Category("Analog")]
public double AnalogGain
{
	get	{ return WSDK.GetAnalogGain (pThis); }
	set	{ if (!WSDK.SetAnalogGain (pThis, value))	throw new Exception ("Error setting AnalogGain"); }
}


/// <summary>
/// Takes object, so the cast unboxes it; a value not boxed as PixelDepths throws
/// InvalidCastException. When SetPixelDepth returns false, no event is raised and no exception is
/// thrown.
/// </summary>
void DoSetPixelDepth (Object value)
{
	PixelDepths depth = (PixelDepths) value;

	if (WSDK.SetPixelDepth(pThis, (WeldSDK.PixelDepths) depth))
		OnPixelDepthChanged (depth);			
}


/// <summary>
/// The setter routes through DoSetPixelDepth so that subclasses overriding OnPixelDepthChanged hear
/// only of depths the camera accepted.
/// </summary>
[Category ("General")]
public PixelDepths PixelDepth		{ get { return (PixelDepths) WSDK.GetPixelDepth(pThis); } set { DoSetPixelDepth (value); } }


/// <summary>
/// Both obsolete overloads forward the current PseudoColorSource property as the source argument.
/// </summary>
[Obsolete("Use GetPseudoColorLevels(BrataLix::PseudoColorSources source, [Out] int% left, [Out] int% right) instead")]
public virtual void GetPseudoColorLevels(out int left, out int right)
	=> GetPseudoColorLevels(PseudoColorSource, out left, out right);

[Obsolete("Use SetPseudoColorLevels(BrataLix::PseudoColorSources source, int left, int right) instead")]
public virtual bool SetPseudoColorLevels(int left, int right)
	=> SetPseudoColorLevels(PseudoColorSource, left, right);


[Category ("General")]
public double RollingFrameRate
{
	get	{ return WSDK.GetRollingFrameRate (pThis); }
	set	{ if (!WSDK.SetRollingFrameRate (pThis, value))	throw new Exception ("Error setting RollingFrameRate"); }
}


/// <summary>
/// The result of SetShutterMode is not checked here, so this setter does not raise the Error
/// setting exception.
/// </summary>
[Category ("General")]
public ShutterModes ShutterMode
{
	get	{ return (ShutterModes)WSDK.GetShutterMode (pThis); }
	set	{ WSDK.SetShutterMode (pThis, (WeldSDK.ShutterModes)value); }
}


/// <summary>
/// Acts as a button: reading always gives false, writing true fires one software trigger, and
/// writing false does nothing. SoftTriggerNow below fires the same call directly.
/// </summary>
[Category("Trigger")]
public bool	SoftTrigger
{
	[return:MarshalAs (UnmanagedType.I1)]
	get	{ return false; }
	set	{ if (value)	WSDK.SoftTrigger (pThis); }
}


[Category ("STM ROI")]
[DisplayName ("STM Active")]
public bool STMActive
{
	get	{ return WSDK.GetSTMActive (pThis); }
	set	{ if (!WSDK.SetSTMActive (pThis, value))	throw new Exception ("Error setting STMActive"); }
}


[Category ("STM ROI")]
public double STMLeftTailSizePercent
{
	get	{ return WSDK.GetSTMLeftTailSizePercent (pThis); }
	set	{ if (!WSDK.SetSTMLeftTailSizePercent (pThis, value))	throw new Exception ("Error setting STMLeftTailSizePercent"); }
}


[Category ("STM ROI")]
public bool STMMainExcludesROI
{
	get	{ return WSDK.GetSTMMainExcludesROI (pThis); }
	set	{ if (!WSDK.SetSTMMainExcludesROI (pThis, value))	throw new Exception ("Error setting STMMainExcludesROI"); }
}


[Category ("STM ROI")]
public double STMRightTailSizePercent
{
	get	{ return WSDK.GetSTMRightTailSizePercent (pThis); }
	set	{ if (!WSDK.SetSTMRightTailSizePercent (pThis, value))	throw new Exception ("Error setting STMRightTailSizePercent"); }
}


/// <summary>
/// The value is cast between the native and local ToneMapModes by number, like the other enum
/// properties.
/// </summary>
[Category ("STM ROI")]
[DisplayName ("STM Tone Map Mode")]
[Description ("In 8-bit operation always Automatic; not implemented (yet) for 12-bit mode.")]
public ToneMapModes STMToneMapMode
{
	get	{ return (ToneMapModes)WSDK.GetSTMToneMapMode (pThis); }
	set	{ if (!WSDK.SetSTMToneMapMode (pThis, (WeldSDK.ToneMapModes)value))	throw new Exception ("Error setting STMToneMapMode"); }
}


[Description ("Controls the operation of the Strobe output")]
[Category ("Strobe Control")]
public StrobeModes StrobeMode
{
	get	{ return (StrobeModes)WSDK.GetStrobeMode (pThis); }
	set	{ if (!WSDK.SetStrobeMode (pThis, (WeldSDK.StrobeModes)value))	throw new Exception ("Error setting StrobeMode"); }
}


[Category ("Strobe Control")]
[Description ("Length of the strobe pulse, in microseconds, when StrobeMode is set to UseStrobePulseLength")]
public float StrobePulseLength
{
	get	{ return WSDK.GetStrobePulseLength (pThis); }
	set	{ if (!WSDK.SetStrobePulseLength (pThis, value))	throw new Exception ("Error setting StrobePulseLength"); }
}


/// <summary>The temperature of the camera is read only and can be held as a double.</summary>
[System.ComponentModel.Browsable(false)]
public double	Temperature		{ get { return WSDK.GetTemperature (pThis); } }

/// <summary>
/// Like CameraType, this goes through the CameraConnection pointer cast of pThis.
/// </summary>
[System.ComponentModel.Browsable(false)]
public TraceControlFlags	TraceFlags
{
	get	{ return (TraceControlFlags)WSDK.GetTraceFlags ((WeldSDK.CameraConnection*)pThis); }
	set {if (!WSDK.SetTraceFlags ((WeldSDK.CameraConnection*)pThis, (WeldSDK.TraceControlFlags)value))	throw new Exception ("Error setting TraceFlags");}
}


[Category("Trigger")]
public float TriggerDelay
{
	get	{ return WSDK.GetTriggerDelay (pThis); }
	set	{ if (!WSDK.SetTriggerDelay (pThis, value))	throw new Exception ("Error setting TriggerDelay"); }
}


[Category("Trigger")]
public TriggerModes TriggerMode
{
	get	{ return (TriggerModes)WSDK.GetTriggerMode (pThis); }
	set	{ if (!WSDK.SetTriggerMode (pThis, (WeldSDK.TriggerModes)value))	throw new Exception ("Error setting TriggerMode"); }
}


[Category("Trigger")]
public TriggerPolarities TriggerPolarity
{
	get	{ return (TriggerPolarities)WSDK.GetTriggerPolarity (pThis); }
	set	{ if (!WSDK.SetTriggerPolarity (pThis, (WeldSDK.TriggerPolarities)value))	throw new Exception ("Error setting TriggerPolarity"); }
}


/// <summary>
/// Stopping is split into a start call and a wait call that takes a timeout in milliseconds; the
/// bool from the native wait is returned unchanged.
/// </summary>
public virtual void BeginStop()					{ WSDK.BeginStop (pThis); }
[return:MarshalAs (UnmanagedType.I1)]
public virtual bool WaitForStopComplete(int millisecondsTimeout)	{ return WSDK.WaitForStopComplete (pThis, millisecondsTimeout); }


[Category("Thermography")]
public bool TemperatureCompensationEnabled
{
	get	{ return WSDK.GetTemperatureCompensationEnabled (pThis); }
	set	{ if (!WSDK.SetTemperatureCompensationEnabled (pThis, value))	throw new Exception ("Error setting TemperatureCompensationEnabled"); }
}


/// <summary>Returns true if the camera's firmware can be updated</summary>
[Category ("Hardware")]
public bool SupportsFirmwareUpdate	{ [return: MarshalAs(UnmanagedType.I1)] get { return WSDK.SupportsFirmwareUpdate (pThis); } }

#region Estimation functions

// Don't expose the optional parameter
public double EstimateMaxGlobalFrameRate (ValueType aoi, double exposureTimeUS, Int32 bitsPerPixel)
	=> EstimateMaxGlobalFrameRate(aoi, exposureTimeUS, bitsPerPixel, true);

#endregion

/// <summary>Creates a bitmap image of a histogram</summary>
/// <param name="data">The histogram data</param>
/// <param name="imageWidth">Output bitmap width</param>
/// <param name="imageHeight">Output bitmap height</param>
/// <returns>Bitmap instance</returns>
[Obsolete("Use static method CreateHistogramImage instead")]
public Bitmap MakeHistogramImage (Int32 [] data, Int32 imageWidth, Int32 imageHeight)
	// Calling the static – same code:
	=> CreateHistogramImage (data, data.Length, imageWidth, imageHeight);

#region IImageStreamingSource Members

/// <summary>
/// The local time is captured on entry and passed to the two-argument overload as the image
/// timestamp.
/// </summary>
public void ProcessRawImage (IImageInfo imageInfo)
{
	DateTime localDateTime = DateTime.Now;

	ProcessRawImage (imageInfo, localDateTime);
}

#endregion


/// <summary>
/// Returns the native result instead of throwing, so callers must check the bool; the I1
/// marshalling makes the bool one byte.
/// </summary>
[return: MarshalAs (UnmanagedType.I1)]
public bool	SetOutput (byte index, [MarshalAs (UnmanagedType.I1)] bool value)
	=> WSDK.SetOutput (pThis, index, value);


public void SoftTriggerNow()
	=> WSDK.SoftTrigger (pThis);


/// <summary>
/// Resets the camera's frame counter to 0.
/// </summary>
[return:MarshalAs (UnmanagedType.I1)]
public bool ResetFrameCounter()
	=> WSDK.ResetFrameCounter (pThis);


// FFCEnabled is only changed when FFCPossible is true.
[Category("Image Processing")]
public bool FFCEnabled
{
	// MarshalAs I1 marshals the bool as a single byte in both getter and setter.
	[return: MarshalAs(UnmanagedType.I1)]
	get	{ return WSDK.GetFFCEnabled (pThis); }
	// When FFCPossible is false, the write is dropped with no exception; only a refused native set
	// call throws.
	[param: MarshalAs(UnmanagedType.I1)]
	set	{ if (FFCPossible)  {bool success = WSDK.SetFFCEnabled (pThis, value);  if (!success) throw new Exception ("Error setting FFCEnabled"); } }
}


/// <summary>
/// Tests any depth and shutter combination without changing the camera; FFCPossible below asks the
/// same for the current settings.
/// </summary>
[Category("Image Processing")]
[return:MarshalAs (UnmanagedType.I1)]
public bool IsFFCPossible (PixelDepths pixelDepth, ShutterModes mode)
	=> WSDK.IsFFCPossible (pThis, (WeldSDK.PixelDepths) pixelDepth, (WeldSDK.ShutterModes) mode);


// Note that this property doesn't take into account whether or not an FFC mask is currently loaded.  Call IsFFCLoaded for that info.
[Category("Image Processing")]
public bool FFCPossible
{
	// Pixel depth is read straight from WSDK, while the shutter mode comes through the ShutterMode
	// property; both are cast to the native enums.
	[return: MarshalAs(UnmanagedType.I1)]
	get	{ return WSDK.IsFFCPossible (pThis, (WeldSDK.PixelDepths) WSDK.GetPixelDepth (pThis), (WeldSDK.ShutterModes) ShutterMode); }
}


/// <summary>Returns true if an FFC mask has been loaded.</summary>
[return:MarshalAs(UnmanagedType.I1)]
public bool IsFFCLoaded()
	=> WSDK.IsFFCLoaded (pThis);


/// <summary>
/// A null source detaches external audio by passing a null pointer. A source is accepted only if it
/// reports UncompressedPCM, and any other format throws before the native setter is reached.
/// </summary>
public void SetExternalAudioSource (IAudioFrameSource source)
{
	unsafe
	{
		if (source != null)
		{
			switch (source.GetNativeAudioFormat())
			{
			case AudioFormat.UncompressedPCM:
				// The native frame source pointer is cast to IAudioFrameEventSource* for the
				// native setter.
				WSDK.SetExternalAudioSource (pThis, (IAudioFrameEventSource*)source.GetNativeFrameSource());
				break;
			default:
				throw new FormatException ("Unsupported audio format for audio from external source");
			}
		}
		else
		{
			WSDK.SetExternalAudioSource (pThis, null);
		}
	}
}


/// <summary>
/// Both branches use finally so that base.Dispose runs even if releasing throws. The disposing path
/// goes through ReleaseResources, while the finalizer path calls ReleaseNativeResources directly.
/// </summary>
[HandleProcessCorruptedStateExceptions]
protected override void Dispose (bool disposing)
{
	if (disposing)
	{
		try{
			ReleaseResources();
		}
		finally{
			base.Dispose(disposing);
		}
	}
	else
	{
		try{
			ReleaseNativeResources();
		}
		finally{
			base.Dispose(disposing);
		}
	}
}
/// <summary>
/// Runs only on the disposing path; here it releases just the native resources.
/// </summary>
private void ReleaseResources()
{
	ReleaseNativeResources();
}
}
}
