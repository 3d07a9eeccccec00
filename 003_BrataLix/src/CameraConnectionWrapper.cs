using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Runtime.InteropServices;

using WeldSDK;
using WeldSDK.Lorlavia;
using XAudioSDK;
using ZalbeRia;


using WSDKVersion = System.Version;

namespace BrataLix
{
public unsafe partial class Camera: CameraConnection, IImageStreamingSource
{
#region Camera Connection Public Members


DeviceCapabilities	devCaps;
BufferReadyDelegate	bufferReadyDelegate;
StreamingStateChangedDelegate streamingStateChangedDelegate;
DeviceCapabilitiesChangedDelegate deviceCapsChangedDelegate;
CameraReadyDelegate	cameraReadyDelegate;
TraceMessageDelegate traceMessageDelegate;

FocusPositionChangedDelegate focusPositionChangedDelegate;

EventHandler<CameraBufferReadyEventArgs>	_bufferReady;
EventHandler<CameraStreamingEventArgs>		_streamingStateChanged;
EventHandler<DeviceCapabilitiesEventArgs>	_deviceCapabilitiesChanged;
EventHandler<FocusPositionEventArgs>		_focusPositionChanged;

/// <summary>
/// Native camera handle used by every WSDK call. Members don't check it for null.
/// </summary>
WeldSDK.WeldCamera*	pThis;
CameraEventHandler*	pCameraEventsHandler;

#region Camera Property Inner Classes



/// <summary>
/// The TriggerStates class holds a set of trigger states that can be read by index.
/// </summary>

public class TriggerStates
{
	/// <summary>
	/// mVals is never assigned here, so the indexer throws until it is set; an index out of range
	/// throws IndexOutOfRangeException.
	/// </summary>
	bool[]	mVals;

	public bool this [int index]			{ get { return mVals [index]; } }
}

#endregion


#region Enumerated Types

/// <summary>
/// PixelDepths is an enumeration that type that describes a constant for how many bits each component
///	par of a pixel occupies in a given image.
/// </summary>
public enum PixelDepths
{
	/// <summary>
	/// The explicit numbers are cast one-to-one to WeldSDK.PixelDepths, so they must stay the same
	/// as there.
	/// </summary>
	Bpp8	= 0,
	Bpp12	= 1, 
	Bpp14	= 2,
	Bpp16	= 3, 
	Bpp64F  = 4,
}


public enum ShutterModes
{
	Rolling = 0,
	Global
}


/// <summary>Describes when the camera acquires an image</summary> 
[Description("Describes when the camera acquires an image")] 
public enum TriggerModes
{
	FreeRunning = 0,
	FixedExposure,
	PulseWidthExposure
}


/// <summary>Describes the transition which generates a trigger event</summary> 
[Description ("Describes the transition which generates a trigger event")] 
public enum TriggerPolarities
{
	Positive = 0,
	Negative
}


public enum ToneMapModes
{
	Manual		= 0,
	Automatic	= 1
}


public enum StrobeModes
{
	MatchExposure = 0,
	UseStrobePulseLength = 1,
}


#endregion	// Enumerated Types

#endregion	// Camera Connection Public Members



#region CameraConnection Public Members

#region ICSCameraObject Virtual and Protected Members

public virtual event EventHandler<CameraBufferReadyEventArgs>		BufferReady
{
	add		{ _bufferReady += value; }
	remove	{ _bufferReady -= value; }
}
public virtual event EventHandler<CameraStreamingEventArgs>			StreamingStateChanged
{
	add		{ _streamingStateChanged += value; }
	remove	{ _streamingStateChanged -= value; }
}
/// <summary>
/// Misspelled old name kept as an alias: it adds to and removes from the same handler list as
/// DeviceCapabilitiesChanged.
/// </summary>
[Obsolete("Use DeviceCapabilitiesChanged instead")]
public	  event EventHandler<DeviceCapabilitiesEventArgs>			DeviceCapabilitesChanged
{
	add		{ _deviceCapabilitiesChanged += value; }
	remove	{ _deviceCapabilitiesChanged -= value; }
}
public virtual event EventHandler<DeviceCapabilitiesEventArgs>		DeviceCapabilitiesChanged
{
	add		{ _deviceCapabilitiesChanged += value; }
	remove	{ _deviceCapabilitiesChanged -= value; }
}
public	  event EventHandler<FocusPositionEventArgs>	FocusPositionChanged
{
	add		{ _focusPositionChanged += value; }
	remove	{ _focusPositionChanged -= value; }
}



/// <summary>
/// Raises the StreamingStateChanged event.
/// </summary>
protected virtual void OnStreamingStateChanged (CameraStreamingEventArgs args)
{
	WSDK.FireMulticast (_streamingStateChanged, this, args);
}

/// <summary>
/// The native args are not used; subscribers get a fresh, empty DeviceCapabilitiesEventArgs.
/// </summary>
void OnDeviceCapabilitiesChanged (WeldSDK.DeviceCapabilitiesEventArgs args)
{
	DeviceCapabilitiesEventArgs devArgs = new DeviceCapabilitiesEventArgs();

	OnDeviceCapabilitiesChanged (devArgs);
}



/// <summary>
/// This method is called when the camera's device capabilities are updated.
/// </summary>
protected virtual void OnDeviceCapabilitiesChanged (DeviceCapabilitiesEventArgs args)
{
    // Copying to a local first means a handler removed on another thread can't leave a null to be
    // called.
    EventHandler<DeviceCapabilitiesEventArgs> handler = _deviceCapabilitiesChanged;

    if (handler != null)  handler (this, args);
}



/// <summary>
/// This method called when the camera's pixel depth has changed.
/// </summary>
protected virtual void OnPixelDepthChanged (PixelDepths newValue)
{
}

#endregion

#region Property Handlers

internal short BlackOffset
{
	get	{ return WSDK.GetBlackOffset (pThis); }
	set	{ WSDK.SetBlackOffset (pThis, value); }
}

#endregion

#endregion

private void OnFocusPositionChanged (WeldSDK.FocusPositionEventArgs args)
{
	// Args are built only when someone is subscribed, but the field is read twice, so a thread
	// that unsubscribes in between can cause a NullReferenceException.
	if (_focusPositionChanged != null)
	{
		FocusPositionEventArgs fpArgs = new FocusPositionEventArgs (args);
		
		_focusPositionChanged (this, fpArgs);
	}
}

/// <summary>Dynamically modify the attributes of individual properties (ex. make them read-only or not)</summary>
void SetReadonlyProperty (string strPropertyName, bool bIsReadonly)
{
	// Changes the field inside the ReadOnlyAttribute instance through reflection. That instance
	// may be shared, so the change can reach other properties too. An unknown property name throws
	// NullReferenceException.
	ReadOnlyAttribute attr = (ReadOnlyAttribute)TypeDescriptor.GetProperties (GetType())[strPropertyName].Attributes [typeof (ReadOnlyAttribute)];

	attr.GetType().GetField ("IsReadOnly", System.Reflection.BindingFlags.IgnoreCase | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue (attr, bIsReadonly);
}

}


[EditorBrowsable(EditorBrowsableState.Never)]
internal class OverTemperatureDateTime
{
	ValueType	_when;
	bool		_valid;
	byte		_temperature;

	public ValueType When		{ get { return _when; } set { _when = value; } }

	public bool Valid			{ get { return _valid; } set { _valid = value; } }

	public byte Temperature		{ get { return _temperature; } set { _temperature = value; } }
}


/// <summary>
/// CameraService extends Camera with service-level members: pixel replacement, licence flags,
/// EEPROM data, calibration and the temperature log.
/// </summary>

internal unsafe class CameraService: Camera
{
#region Lorlavia-specific Camera members

bool		_replace;
string		_serialNumber;


Point[]	deadPixels;

WeldCameraEx*	pEx;

internal CameraService() : this(WSDK.CreateWeldCamera()) {}

// The extended camera is the same native object as the camera.
CameraService(WeldSDK.WeldCamera* camera) : base(camera, (WeldCameraEx*) camera)	{ pEx = (WeldCameraEx*) camera; }

/// <summary>
/// Turns dead pixel replacement in software on and off.  Replace defaults to off.</summary>
[Category ("Lorlavia")]
public bool EnablePixelReplacement
{
	[return:MarshalAs (UnmanagedType.I1)]
	get	{ return _replace; }
	// The cached value is set before the native call, so the getter never asks the camera.
	[param:MarshalAs (UnmanagedType.I1)]
	set	{ _replace = value; WSDK.EnablePixelReplacement (pEx, value); }
}


/// <summary>
/// The number of replaced pixels.
/// </summary>
[Category ("Lorlavia")]
public int NumReplacedPixels		{ get { return WSDK.GetNumReplacedPixels (pEx); } set { WSDK.SetNumReplacedPixels (pEx, value); } }



/// <summary>
/// Determines whether a camera is a demo camera.
/// </summary>
[Category ("Licenses")]
[DisplayName ("Demo Only")]
public bool DemoCamera	{ get { return WSDK.IsDemoCamera (pEx); } set{ WSDK.SetDemoCamera (pEx, value); } }

/// <summary>
/// Returns true if the image sensor within the camera is monochrome.  Returns false otherwise.</summary>
[DisplayName ("Monochrome Sensor")]
[Category ("EEPROM Data")]
public bool MonoSensor		
	{ get { return WSDK.IsMonoSensor (pEx);  } set{ WSDK.SetMonoSensor (pEx, value); } }

[Browsable(false)]	public ushort	Permissions	{ get { return WSDK.GetPermissions (pEx); } set{ WSDK.SetPermissions (pEx, value); } }
#endregion

#region Public members


#region Properties


#region Standard camera properties



// The black level is presented as an unsigned number: 1800 minus the camera's black offset.
[DisplayName ("Black Level")]
[Category ("Calibration")]
public ushort BlackLevel			{ get { return (ushort) (1800 - WSDK.GetBlackOffset ((WeldSDK.WeldCamera*) pEx)); } set { WSDK.SetBlackOffset ((WeldSDK.WeldCamera*) pEx, (short) (1800 - value)); } }


/// <summary>Update the camera's nonvolatile memory.</summary>
[return:MarshalAs (UnmanagedType.I1)]
public bool UpdateEEPROM()
	=> WSDK.UpdateEEPROM (pEx);

#endregion


/// <summary>
/// Write-only action: setting true clears the temperature log, and reading always returns false.
/// </summary>
[Description("Set to True to reset, will change back to False when complete")]
[Category("Temperature Log")]
public bool Reset
{
		[return:MarshalAs (UnmanagedType.I1)]
	get	{ return false; }
		[param:MarshalAs (UnmanagedType.I1)]
	set	{ if (value)  WSDK.ResetTemperatureLog (pEx); }
}

/// <summary>Determines whether communications with the camera are up and running.</summary>
[return:MarshalAs (UnmanagedType.I1)]
public bool CheckCommunications()
{
	// A null handle gives false instead of calling into native code.
	WeldCameraEx* pEx = this.pEx;

	return  pEx == null ? false : WSDK.CheckComm (pEx);
}

#endregion
#endregion

}
}
