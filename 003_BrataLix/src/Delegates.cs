/*
 * Declares internal callback signatures for SDK events; the ones marked unsafe receive a pointer
 * to their event arguments, while the others receive the argument value directly.
 */
namespace BrataLix
{
    internal unsafe delegate void BufferReadyDelegate(WeldSDK.BufferReadyEventArgs* args);

    internal unsafe delegate void CameraMessageDelegate(WeldSDK.CameraEventArgs* args);

    internal delegate void DeviceCapabilitiesChangedDelegate(WeldSDK.DeviceCapabilitiesEventArgs args);

    internal unsafe delegate void FirmwareStatusDelegate(WeldSDK.FirmwareManagerEventArgs* args);

    internal delegate void FocusPositionChangedDelegate(WeldSDK.FocusPositionEventArgs args);

    internal unsafe delegate void LogMessageDelegate(WeldSDK.LogMessageArgs* args);

    internal delegate void StreamingStateChangedDelegate(WeldSDK.CameraStreamingEventArgs args);
}
