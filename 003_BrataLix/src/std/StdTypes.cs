/*
 * Declares fixed-size value types that reserve room for native data held by value. Each struct
 * sets its total byte size through StructLayout and declares only a private long field, so Size
 * rather than the field decides how big it is. Managed code here never reads their contents.
 * NativeBlock64 also has a static Release that passes its pointer to Module1.idb as a
 * NativeDataBlock pointer.
 */
using System.Runtime.InteropServices;

/// <summary>
/// Size gives the total byte count. The runtime honours it only when it is at least the 8 bytes of
/// the long field, which every Size in this list is.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 150)]
internal struct OpaqueBlock150
{
    /// <summary>
    /// Never read; it only gives the struct a member, and the declared Size determines the struct's
    /// size.
    /// </summary>
    private long _data;
}

/// <summary>
/// In every struct here the number in the name equals its Size, so a change to one should be made
/// to the other.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 35)]
internal struct OpaqueBlock35
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct OpaqueBlock36
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 37)]
internal struct OpaqueBlock37
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 38)]
internal struct OpaqueBlock38
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 39)]
internal struct OpaqueBlock39
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 40)]
internal struct OpaqueBlock40
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 41)]
internal struct OpaqueBlock41
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 42)]
internal struct OpaqueBlock42
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 43)]
internal struct OpaqueBlock43
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 44)]
internal struct OpaqueBlock44
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 45)]
internal struct OpaqueBlock45
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 46)]
internal struct OpaqueBlock46
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 47)]
internal struct OpaqueBlock47
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 48)]
internal struct OpaqueBlock48
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 49)]
internal struct OpaqueBlock49
{
    private long _data;
}

/// <summary>
/// Declaration order has no effect on layout; each struct stands on its own.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 126)]
internal struct OpaqueBlock126
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 50)]
internal struct OpaqueBlock50
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 51)]
internal struct OpaqueBlock51
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 52)]
internal struct OpaqueBlock52
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 53)]
internal struct OpaqueBlock53
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 54)]
internal struct OpaqueBlock54
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 55)]
internal struct OpaqueBlock55
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 117)]
internal struct OpaqueBlock117
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 119)]
internal struct OpaqueBlock119
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 121)]
internal struct OpaqueBlock121
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 123)]
internal struct OpaqueBlock123
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 125)]
internal struct OpaqueBlock125
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 129)]
internal struct OpaqueBlock129
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 133)]
internal struct OpaqueBlock133
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 135)]
internal struct OpaqueBlock135
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 143)]
internal struct OpaqueBlock143
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 149)]
internal struct OpaqueBlock149
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 165)]
internal struct OpaqueBlock165
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 31)]
internal struct OpaqueBlock31
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 32)]
internal struct OpaqueBlock32
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 19)]
internal struct OpaqueBlock19
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 20)]
internal struct OpaqueBlock20
{
    private long _data;
}

[StructLayout(LayoutKind.Sequential, Size = 56)]
internal struct OpaqueBlock56
{
    private long _data;
}

namespace std
{
    /// <summary>
    /// Unlike the blocks above, which sit in the global namespace, this one is in std and is the
    /// only one with a method acting on its memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)]
    internal struct NativeBlock64
    {
        private long _data;

        /// <summary>
        /// The cast changes only the pointer type; no data is copied, and the memory at block is
        /// passed to Module1.idb as it is.
        /// </summary>
        public static unsafe void Release(NativeBlock64* block)
        {
            Module1.idb((NativeDataBlock*)block);
        }
    }
}
