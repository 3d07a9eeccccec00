/*
 * A 16-byte opaque holder for a native exception pointer. Both copying and destruction go through
 * native helpers, and the managed code here never reads or writes its bytes itself.
 */
namespace std
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    [System.Runtime.CompilerServices.NativeCppClass()]
    internal struct exception_ptr
    {
        private long storage;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe void AssignFrom(exception_ptr* target, exception_ptr* source)
        {
            NativeMethods.__ExceptionPtrCopy(target, source);
        }

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe void Destroy(exception_ptr* target)
        {
            NativeMethods.__ExceptionPtrDestroy(target);
        }
    }

}
