/*
 * Wraps a native firmware manager in a managed class. The updateable flag and each flash step
 * (reading the signature, erasing, blank-checking, programming) call one native function on pImpl
 * and hand back its success as a bool. A status event keeps a list of subscribers, and Dispose
 * releases the native side. A 48-byte native event-argument struct with a native copy routine is
 * declared alongside.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using static BrataLix.NativeMethods;
namespace BrataLix
{
    public partial class FirmwareManager : IDisposable
    {
        private unsafe WeldSDK.Lorlavia.FirmwareManager* pImpl;
        private unsafe WeldSDK.FirmwareManagerEventHandler* pEventHandler;
        private EventHandler<FirmwareManagerStatusEventArgs> _statusUpdateEvent;
        public virtual unsafe bool FirmwareIsUpdateable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return FirmwareManagerIsUpdateable(pImpl);
            }
        }
        /// <summary>
        /// Each flash method returns the native result marshalled as a one-byte bool; no state is
        /// checked on the managed side before the call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ReadFlashSignature()
        {
            return FirmwareManagerReadFlashSignature(pImpl);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool EraseFlash()
        {
            return FirmwareManagerEraseFlash(pImpl);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool BlankCheck()
        {
            return FirmwareManagerBlankCheck(pImpl);
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual unsafe bool ProgramFlash()
        {
            return FirmwareManagerProgramFlash(pImpl);
        }
        public virtual void Disconnect()
        {
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            ReleaseNative();
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public event EventHandler<FirmwareManagerStatusEventArgs> FirmwareManagerStatusUpdate
        {
            add {
                _statusUpdateEvent = (EventHandler<FirmwareManagerStatusEventArgs>)Delegate.Combine(_statusUpdateEvent, value);
            }
            remove {
                _statusUpdateEvent = (EventHandler<FirmwareManagerStatusEventArgs>)Delegate.Remove(_statusUpdateEvent, value);
            }
        }
    }
}
namespace WeldSDK
{
    /// <summary>
    /// Size = 48 reserves 48 bytes to match the native layout, though only the first 8 can be
    /// reached through _storage. CopyFrom hands the copy to a native routine instead of copying
    /// _storage.
    /// </summary>
    [NativeCppClass, UnsafeValueType, StructLayout(LayoutKind.Sequential, Size = 48)]
    public struct FirmwareManagerEventArgs
    {
        private long _storage;
        [SpecialName]
        public static unsafe void CopyFrom(FirmwareManagerEventArgs* destination, FirmwareManagerEventArgs* source)
        {
            FirmwareManagerEventArgsCopy(destination, source);
        }
    }
}
