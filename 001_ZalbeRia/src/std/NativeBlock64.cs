/*
 * A 64-byte opaque native value type; its declared long covers only the start of the block, and
 * Destroy passes the block's address to native code as the base block type.
 */
namespace std
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 64)]
    [System.Runtime.CompilerServices.UnsafeValueType()]
    [System.Runtime.CompilerServices.NativeCppClass()]
    internal struct NativeBlock64
    {
        private long storage;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe void Destroy(NativeBlock64* block)
        {
            NativeMethods.DestroyNativeBlock((NativeBlockBase*)block);
        }
    }

}
