/*
 * Binds a firmware manager to its native counterpart: construction creates it with a status
 * callback, each status is copied into managed event args and raised, and ReleaseNative destroys
 * it.
 */
using static BrataLix.NativeMethods;

namespace BrataLix
{
    public partial class FirmwareManager
    {
        /// <summary>
        /// Held in a field so the delegate handed to native code is not garbage-collected while
        /// callbacks can still arrive.
        /// </summary>
        private readonly FirmwareStatusDelegate _statusDelegate;

        internal unsafe FirmwareManager(WeldSDK.CameraConnection* connection)
        {
            _statusDelegate = OnStatus;
            WeldSDK.FirmwareManagerEventHandler* handler;
            pImpl = CreateFirmwareManager(connection, &handler, _statusDelegate);
            pEventHandler = handler;
        }

        /// <summary>Copies the native status (valid only during the callback) and raises FirmwareManagerStatusUpdate with it.</summary>
        private unsafe void OnStatus(WeldSDK.FirmwareManagerEventArgs* args)
        {
            var copy = default(WeldSDK.FirmwareManagerEventArgs);
            WeldSDK.FirmwareManagerEventArgs.CopyFrom(&copy, args);
            var status = new FirmwareManagerStatusEventArgs(FirmwareManagerEventArgsType(&copy), FirmwareManagerEventArgsText(&copy), FirmwareManagerEventArgsValue(&copy));
            // Freed only after type, text and value have been read into the managed args.
            FirmwareManagerEventArgsFree(&copy);
            _statusUpdateEvent?.Invoke(this, status);
        }

        private unsafe void ReleaseNative()
        {
            if (pImpl != null)
                DestroyFirmwareManager(pImpl, pEventHandler);
            pImpl = null;
            pEventHandler = null;
        }
    }
}
