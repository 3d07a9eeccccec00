/*
 * A native value marker type whose Assign helper does nothing with either pointer.
 */
namespace std
{
    [System.Runtime.CompilerServices.NativeCppClass()]
    internal struct NativeValue
    {
        [System.Runtime.CompilerServices.SpecialName()]
        public static unsafe void Assign(NativeValue* target, NativeValue* source)
        {
        }
    }

}
