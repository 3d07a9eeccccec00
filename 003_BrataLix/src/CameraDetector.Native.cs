using System;
using System.Threading;
using static BrataLix.NativeMethods;

namespace BrataLix
{
    public partial class CameraDetector
    {
        private unsafe void OnLogMessage(WeldSDK.LogMessageArgs* args)
        {
            _logMessage?.Invoke(this, new CameraDetectorLogMessage { Message = LogMessageText(args), Level = LogMessageLevel(args) });
        }

        private unsafe CameraEventArgs ToEventArgs(WeldSDK.CameraEventArgs* args)
        {
            // Read once because it feeds both NetworkIPAddress and the DHCP check.
            string network = CameraEventNetworkAddress(args);
            return new CameraEventArgs
            {
                CameraIPAddress = CameraEventAddress(args),
                CameraMACAddress = CameraEventMAC(args),
                NetworkIPAddress = network,
                CameraType = CameraEventClass(args),
                CanConnect = CameraEventCanConnect(args),
                DHCPEnabled = NetworkHelpers.DetectDHCPEnabled(network),
            };
        }

        /// <summary>Records the camera (keyed by MAC address) and tells the subscribers of that moment.</summary>
        private unsafe void OnCameraDetected(WeldSDK.CameraEventArgs* args)
        {
            CameraEventArgs camera = ToEventArgs(args);
            EventHandler<CameraEventArgs> handler;
            // The handler is copied under the lock and invoked outside it, so subscribers never
            // run while holding _currentCamerasLock.
            lock (_currentCamerasLock)
            {
                // Indexer assignment, so detecting the same MAC again replaces the entry.
                _currentCameras[camera.CameraMACAddress] = camera;
                handler = _cameraDetected;
            }
            handler?.Invoke(this, camera);
        }

        private unsafe void OnCameraDisconnected(WeldSDK.CameraEventArgs* args)
        {
            CameraEventArgs camera = ToEventArgs(args);
            lock (_currentCamerasLock)
                _currentCameras.Remove(camera.CameraMACAddress);
            // Raised whether or not the camera was recorded.
            _cameraDisconnected?.Invoke(this, camera);
        }

        /// <summary>Stops the native detector and frees it; Instance then makes a new detector.</summary>
        private unsafe void ReleaseNative()
        {
            if (_pEngine != null)
                DestroyCameraDetector(_pEngine, _pEventHandler);
            _pEngine = null;
            _pEventHandler = null;
            // _instance is cleared only if it still points at this detector, so a newer instance
            // is never dropped.
            Interlocked.CompareExchange(ref _instance, null, this);
        }
    }
}
