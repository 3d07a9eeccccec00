/*
 * Holds a private copy of one frame's native metadata and exposes its counter, time and exposure.
 * The copy lives in a 64-byte native block that the constructor allocates and ReleaseNative frees.
 * ReleaseNative is reached from both Dispose and the finalizer.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using WeldSDK;
using static BrataLix.NativeMethods;
namespace BrataLix
{
    public class ImageMetaData : IDisposable
    {
        private unsafe WeldSDK.ImageMetaData* _pMetaData;
        /// <summary>
        /// Copies the native metadata of a frame into a block of its own.
        /// </summary>
        internal unsafe ImageMetaData(WeldSDK.ImageMetaData* source)
        {
            // The block is allocated and later deleted with the same size, 0x40; the assignment
            // below copies the struct by value from source.
            _pMetaData = (WeldSDK.ImageMetaData*)@new((ulong)0x40);
            *_pMetaData = *source;
        }
        ~ImageMetaData()
        {
            Dispose(false);
        }
        /// <summary>
        /// The camera's count of frames, which ResetFrameCounter sets back to zero.
        /// </summary>
        public unsafe uint FrameCounter => _pMetaData->FrameCounter;
        /// <summary>
        /// The native value is taken as ticks in UTC and converted to the machine's local time
        /// zone.
        /// </summary>
        public unsafe DateTime Timestamp => new DateTime(_pMetaData->Timestamp, DateTimeKind.Utc).ToLocalTime();
        /// <summary>
        /// Exposure time of the frame, in microseconds.
        /// </summary>
        public unsafe float ExposureTime => _pMetaData->ExposureTime;
        private unsafe void ReleaseNative()
        {
            WeldSDK.ImageMetaData* ptr = _pMetaData;
            // Nulling the pointer after deleting makes any repeated call do nothing.
            if (ptr != null)
            {
                delete((void*)ptr, (ulong)0x40);
                _pMetaData = null;
            }
        }
        private void Destroy()
        {
            ReleaseNative();
        }
        private unsafe byte SchemaVersion
        {
            get {
                // Reads the first byte of the copied block.
                return *((byte*)_pMetaData);
            }
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                ReleaseNative();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
