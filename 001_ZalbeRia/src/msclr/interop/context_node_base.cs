/*
 * Common base of NativeHandle and HGlobalString, with a static flag initialised to true.
 */
namespace msclr.interop
{
    class context_node_base
    {
        public static bool _Needs_Context = true;

        public context_node_base() { }
    }

}
