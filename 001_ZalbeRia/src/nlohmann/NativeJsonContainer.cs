/*
 * A 16-byte opaque value type for native interop whose assignment is handed to native code. The
 * nested json_value type only reserves 8 bytes at offset 0.
 */
namespace nlohmann
{
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 16)]
    [System.Runtime.CompilerServices.NativeCppClass()]
    internal struct NativeJsonContainer
    {
        private long storage;

        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe void AssignFrom(NativeJsonContainer* target, NativeJsonContainer* source)
        {
            NativeMethods.AssignJsonContainer(target, source);
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Explicit, Size = 8)]
        [System.Runtime.CompilerServices.NativeCppClass()]
        internal struct json_value
        {
            [System.Runtime.InteropServices.FieldOffset(0)]
            private long value;
        }

    }

}
