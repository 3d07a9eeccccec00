using System;
using System.ComponentModel;
using WeldSDK;
using WeldSDK.Formatters;
using System.Threading;
using System.Runtime.ExceptionServices;

namespace BrataLix
{
    /// <summary>
    /// Provides ability to connect to the XVC.
    /// </summary>
    public partial class CameraConnection : IDisposable
    {

        #region private variables
        EventHandler<TraceMessageEventArgs> _traceMessage;
        EventHandler<CameraReadyEventArgs> _cameraReady;
        internal InternalSDKTriState _isDemoMode = InternalSDKTriState.Unknown;
        unsafe WeldSDK.CameraConnection *pThis;
        unsafe CameraConnectionEventsHandler * pEventsHandler;
        String macAddress;
        String serialNumber;
        protected EEPROM eeprom;

        /// <summary>
        /// Keeps the native connection pointer and gives both the reader and writer pointers to the
        /// EEPROM helper; pExtended may be null, and then EEPROM writes do nothing.
        /// </summary>
        protected unsafe CameraConnection(WeldSDK.CameraConnection *impl, WeldSDK.Lorlavia.WeldCameraEx *pExtended)
        {
            pThis = impl;
            pEventsHandler = null;
            eeprom = new EEPROM(pThis, pExtended);
        }

        protected void ReleaseNativeResources()
        {
            DisposeUnmanagedMemory();
        }
        #endregion

        #region class functions implementing IDisposable interface.

        /// <summary>
        /// Dispose is marked to catch corrupted-state exceptions so that a fault in native cleanup
        /// can be handled by the runtime's exception path instead of ending the process outright.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Native memory is released whether disposing is true or false, because the managed
            // and unmanaged cleanup paths are the same here.
            DisposeUnmanagedMemory();
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after an explicit Dispose keeps native memory from being
            // released a second time by a finalizer.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region Events

        /// <summary>
        /// This event fires (from a background thread) when the camera has finished booting and is ready for commands.
        /// </summary>
        public event EventHandler<CameraReadyEventArgs> CameraReady
        {
            // Delegate.Combine and Delegate.Remove build new delegates, and the field is replaced
            // without a lock, so adding and removing handlers from several threads at once can
            // lose one of the changes.
            add { _cameraReady = (EventHandler<CameraReadyEventArgs>)Delegate.Combine(_cameraReady, value); }
            remove { _cameraReady = (EventHandler<CameraReadyEventArgs>)Delegate.Remove(_cameraReady, value); }
        }

        /// <summary>
        /// This event provides regular "trace message" texts for the camera connection.
        /// </summary>
        public event EventHandler<TraceMessageEventArgs> TraceMessage
        {
            add { _traceMessage = (EventHandler<TraceMessageEventArgs>)Delegate.Combine(_traceMessage, value); }
            remove { _traceMessage = (EventHandler<TraceMessageEventArgs>)Delegate.Remove(_traceMessage, value); }
        }
        #endregion
        #region Event Raisers

        protected virtual void OnCameraReady(CameraReadyEventArgs args)
        {
            // The delegate is copied to a local first so that a handler removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            var handler = _cameraReady;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnTraceMessage(TraceMessageEventArgs args)
        {
            var handler = _traceMessage;
            if (handler != null) handler(this, args);
        }

        #endregion

        /// <summary>
        /// Connect to the GigE Vision? Video Service Protocol? XVC over the specified IP, default port.
        /// </summary>
        /// <param name="ipAddress">The IP address of the XVC you want to connect to.</param>
        /// <returns>True if connnection was successful</returns>
        public bool Connect(String ipAddress)
        {
            // The single-argument overload always assumes the XVC1x00 camera class.
            return Connect(ipAddress, CameraClass.XVC1x00);
        }

        /// <summary>
        /// Get the MAC address of the XVC
        /// </summary>
        [Category("Hardware")]
        public string MACAddress
        {
            get { return macAddress; }
            internal set { macAddress = value; }
        }
        /// <summary>
        /// Get the serial number of the XVC
        /// </summary>
        [Browsable(false)]
        public string SerialNumber
        {
            get { return serialNumber; }
            protected set
            {
                serialNumber = value;
            }
        }

        /// <summary>
        /// Each call builds a new FirmwareManager around the same native connection pointer.
        /// </summary>
        unsafe internal FirmwareManager GetFirmwareManager()
        {
            return new FirmwareManager(pThis);
        }
                                          
        /// <summary>
        /// Lets demo mode stay Unknown until it has been queried, which a plain bool could not
        /// show.
        /// </summary>
        internal enum InternalSDKTriState
        {
            Unknown,
            False,
            True
        };

        /// <summary>
        /// This class provides support for configuring the non-volatile storage of factory-specific settings.
        /// This includes MAC, serial number, assigned IP address, static calibration, write filter revision number, and more.
        /// Using this class is not recommended. It is required for factory use during instrument manufacture only.
        /// </summary>
        protected partial class EEPROM
        {
            unsafe WeldSDK.CameraConnection *pReader;
            unsafe WeldSDK.Lorlavia.WeldCameraEx *pWriter;

            internal unsafe EEPROM (WeldSDK.CameraConnection *readEngine, WeldSDK.Lorlavia.WeldCameraEx *writeEngine)
            {
                pWriter = writeEngine;
                pReader = readEngine;
            }
            /// <summary>
            /// The indexer only has a setter, so bytes can be written by address but not read back
            /// through it.
            /// </summary>
            public unsafe byte this[ushort address]
            {
                set
                {
                    // With no writer pointer the setter returns without writing and without
                    // throwing, so a write through a read-only EEPROM is silently dropped.
                    if (pWriter != null)
                    {
                        // Each write is tried up to three times, with a 100 ms pause after each
                        // failure, so a failing byte blocks the caller for about 300 ms before the
                        // TimeoutException.
                        for (int i = 0; i < 3; i++)
                        {
                            if (WriteEepromByteSynchronous(pWriter, address, value))
                            {
                                return;
                            }
                            else
                            {
                                Thread.Sleep(100);
                            }
                        }
                        throw new TimeoutException("Unable to write EEPROM");
                    }
                }
            }
        };
    }
}
