/*
 * Exposes one process-wide camera detector over a native detection engine and turns the engine's
 * callbacks into .NET events. The constructor creates the engine, wraps three managed callbacks in
 * a handler allocated from native memory, and registers that handler as the engine's event sink.
 * Through that sink, log, detection and disconnection notices reach the managed side. Cameras
 * currently known are kept in a dictionary under a lock, and each new CameraDetected subscriber is
 * sent all of them straight away. StopMonitoring and Dispose act on the same engine pointer that
 * the constructor filled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using WeldSDK;
using static BrataLix.NativeMethods;
namespace BrataLix
{
    public partial class CameraDetector : IDisposable
    {
        /// <summary>
        /// Backing field of Instance; it is created on the first read and returned for every later
        /// read.
        /// </summary>
        private static CameraDetector _instance;
        public class CameraEventArgs : EventArgs
        {
            private string _cameraIPAddress;
            private string _cameraMACAddress;
            private string _networkIPAddress;
            private CameraClass _cameraType;
            private bool _canConnect;
            private bool _dhcpEnabled;
            public string CameraIPAddress
            {
                get {
                    return _cameraIPAddress;
                }
                set {
                    _cameraIPAddress = value;
                }
            }
            public string CameraMACAddress
            {
                get {
                    return _cameraMACAddress;
                }
                set {
                    _cameraMACAddress = value;
                }
            }
            public string NetworkIPAddress
            {
                get {
                    return _networkIPAddress;
                }
                set {
                    _networkIPAddress = value;
                }
            }
            public CameraClass CameraType
            {
                get {
                    return _cameraType;
                }
                set {
                    _cameraType = value;
                }
            }
            /// <summary>
            /// The MarshalAs U1 attributes on both accessors make the flag cross interop as a
            /// single byte.
            /// </summary>
            public bool CanConnect
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get {
                    return _canConnect;
                }
                [param: MarshalAs(UnmanagedType.U1)]
                set {
                    _canConnect = value;
                }
            }
            public bool DHCPEnabled
            {
                [return: MarshalAs(UnmanagedType.U1)]
                get {
                    return _dhcpEnabled;
                }
                [param: MarshalAs(UnmanagedType.U1)]
                set {
                    _dhcpEnabled = value;
                }
            }
        }
        public class CameraDetectorLogMessage : EventArgs
        {
            public string Message;
            public int Level;
        }
        /// <summary>
        /// Native engine made in the constructor and passed to every native call of this class.
        /// </summary>
        private unsafe WeldSDK.CameraDetector* _pEngine;
        /// <summary>
        /// Handler built in a 0x38-byte block from the native allocator; it carries the three
        /// delegates below into native code.
        /// </summary>
        private unsafe DetectorEventsHandler* _pEventHandler;
        /// <summary>
        /// The delegates are held in fields so they stay reachable, and are not collected, for as
        /// long as this object is, while native code keeps calling them.
        /// </summary>
        private LogMessageDelegate _logMsgDlg;
        private CameraMessageDelegate _detectDlg;
        private CameraMessageDelegate _disconnectDlg;
        private EventHandler<CameraDetectorLogMessage> _logMessage;
        private EventHandler<CameraEventArgs> _cameraDetected;
        private EventHandler<CameraEventArgs> _cameraDisconnected;
        public event EventHandler<CameraDetectorLogMessage> LogMessage
        {
            add {
                _logMessage = (EventHandler<CameraDetectorLogMessage>)Delegate.Combine(_logMessage, value);
            }
            remove {
                _logMessage = (EventHandler<CameraDetectorLogMessage>)Delegate.Remove(_logMessage, value);
            }
        }
        public event EventHandler<CameraEventArgs> CameraDisconnected
        {
            add {
                _cameraDisconnected = (EventHandler<CameraEventArgs>)Delegate.Combine(_cameraDisconnected, value);
            }
            remove {
                _cameraDisconnected = (EventHandler<CameraEventArgs>)Delegate.Remove(_cameraDisconnected, value);
            }
        }
        /// <summary>
        /// Cameras currently known, keyed by string; a new CameraDetected handler reads and replays
        /// them under _currentCamerasLock.
        /// </summary>
        private readonly Dictionary<string, CameraEventArgs> _currentCameras;
        private object _currentCamerasLock;
        public event EventHandler<CameraEventArgs> CameraDetected
        {
            add {
                // The lock stops the dictionary from changing while the new handler is added and
                // the known cameras are replayed to it.
                Monitor.Enter(_currentCamerasLock);
                try
                {
                    _cameraDetected = (EventHandler<CameraEventArgs>)Delegate.Combine(_cameraDetected, value);
                    foreach (KeyValuePair<string, CameraEventArgs> kvp in _currentCameras)
                    {
                        CameraEventArgs currentCamera = (CameraEventArgs)kvp.Value;
                        // Each known camera goes only to the new handler, not to earlier
                        // subscribers. BeginInvoke runs it on a thread-pool thread, so it may run
                        // after add returns and alongside other calls.
                        value.BeginInvoke(this, currentCamera, null, null);

                    }
                }
                finally
                {
                    Monitor.Exit(_currentCamerasLock);
                }
            }
            remove {
                _cameraDetected = (EventHandler<CameraEventArgs>)Delegate.Remove(_cameraDetected, value);
            }
        }
        private unsafe CameraDetector()
        {
            _currentCameras = new Dictionary<string, CameraEventArgs>();
            _currentCamerasLock = new object();
            _pEngine = CreateCameraDetector();
            _logMsgDlg = new LogMessageDelegate(OnLogMessage);
            _detectDlg = new CameraMessageDelegate(OnCameraDetected);
            _disconnectDlg = new CameraMessageDelegate(OnCameraDisconnected);
            bool success = false;
            // Allocates raw native memory for the handler; the handler is constructed in place on
            // the next line.
            DetectorEventsHandler* handlerMemory = (DetectorEventsHandler*)@new(0x38UL);
            try
            {
                DetectorEventsHandler* ptr = ((handlerMemory != null) ? ConstructDetectorEventsHandler(handlerMemory, _logMsgDlg, _detectDlg, _disconnectDlg) : null);
                // success is set only after the constructor call returns, so if that call throws,
                // the finally block frees the block. Once success is set, the memory belongs to
                // _pEventHandler.
                success = true;
                _pEventHandler = ptr;
                // Registering the handler as the sink is what routes native events to
                // OnLogMessage, OnCameraDetected and OnCameraDisconnected.
                SetCameraDetectorEventSink(_pEngine, (WeldSDK.CameraDetectorEventSink*)ptr);
            }
            finally
            {
                if (!success)
                    delete((void*)handlerMemory, 0x38UL);
            }
        }
        public static CameraDetector Instance
        {
            get {
                if (_instance == null)
                {
                    _instance = new CameraDetector();
                }
                return _instance;
            }
        }
        public unsafe void StopMonitoring()
        {
            StopCameraDetectorMonitoring(_pEngine);
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // ReleaseNative runs whether disposing is true or false.
            ReleaseNative();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
