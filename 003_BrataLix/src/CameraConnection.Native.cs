using WeldSDK;

namespace BrataLix
{
    public partial class CameraConnection
    {
        /// <summary>
        /// Connects to the camera of the given class at the address. CameraReady follows from a
        /// background thread, with ConnectionSuccess or ConnectionFailure.
        /// </summary>
        public unsafe bool Connect(string ipAddress, CameraClass cameraClass)
        {
            if (pEventsHandler == null)
                pEventsHandler = WSDK.CreateConnectionEventsHandler(pThis,
                    args => OnCameraReady(new CameraReadyEventArgs(args)),
                    args => OnTraceMessage(new TraceMessageEventArgs(args)));
            if (!WSDK.Connect(pThis, ipAddress, (WeldSDK.CameraClass)cameraClass))
                return false;
            MACAddress = WSDK.GetMACAddress(pThis);
            SerialNumber = WSDK.GetSerialNumber(pThis);
            return true;
        }

        /// <summary>Releases the connection's handler and the native camera; a second call does nothing.</summary>
        protected virtual unsafe void DisposeUnmanagedMemory()
        {
            if (pEventsHandler != null)
            {
                WSDK.DestroyEventsHandler(pThis, pEventsHandler);
                pEventsHandler = null;
            }
            if (pThis != null)
            {
                WSDK.DestroyWeldCamera(pThis);
                pThis = null;
            }
        }

        protected partial class EEPROM
        {
            static unsafe bool WriteEepromByteSynchronous(WeldSDK.Lorlavia.WeldCameraEx* writer, ushort address, byte value)
                => WSDK.WriteEepromByte(writer, address, value);
        }
    }
}
