// Stand-in for the opaque native types of the camera SDK (C++ standard library, JSON library and
// pixel helpers) that the mixed-mode assembly used only through pointers. They carry no data the
// product reads: each is an empty native block here.
#pragma warning disable CS0169

namespace std
{
    public struct exception_ptr { }
    public struct _Container_base0 { }
    public struct _Container_base12 { }
    public struct _Iterator_base0 { }
    public struct _Iterator_base12 { }
    public struct ios_base { }
    public struct _Ref_count_base { }
    public struct type_info { }
    public struct _Nil { }
}

namespace nlohmann
{
    public struct bw { }
    public struct cl { }
    public struct cq { }
    public struct du { }
    public struct dw { }
    public struct dx { }
    public struct dy { }
    public struct ex { }
    public struct fg { }
    public struct fi { }
    public struct fj { }
    public struct fx { }
    public struct gh { }
    public struct gk { }
    public struct gs { }
    public struct hs { }
    public struct hw { }
    public struct hx { }
    public struct ia { }
    public struct ib { }
    public struct iq { }
    public struct ir { }
    public struct iu { }
    public struct iv { }
    public struct iw { }
    public struct ix { }
    public struct iy { }
    public struct jc { }
    public struct ji { }
    public struct jk { }
    public struct jm { }
    public struct jx { }
    public struct jy { }
    public struct jz { }
    public struct kb { }
    public struct kc { }
    public struct ke { }
    public struct kf { }
    public struct kh { }
    public struct kn { }
    public struct kq { }
    public struct kr { }
    public struct lg { }
    public struct lh { }
    public struct li { }
    public struct lk { }
    public struct ll { }
    public struct lm { }
    public struct ln { }
    public struct lo { }
    public struct lp { }
    public struct lq { }
    public struct lr { }
    public struct lu { }
    public struct mb { }
    public struct mc { }
    public struct md { }
    public struct me { }
    public struct fk { public struct json_value { } }
    public struct ig { public struct _Bxty { } }
    public struct ih { public struct _Bxty { } }

    namespace detail
    {
        public struct kd { }

        public enum value_t : byte { @null, @object, array, @string, boolean, number_integer, number_unsigned, number_float, binary, discarded }
    }

    namespace ab.__l9
    {
        public struct co { }
    }
}

namespace LorlaviaCommon
{
    public struct Mono8Pixel { }
    public struct Mono16Pixel { }
    public struct MonoDFPixel { }
    public struct MonoSFPixel { }
    public struct LongHandle { }
    public struct IntHandle { }
    public struct PixelWord { }
}

/// <summary>Native block that <c>Module1.idb</c> releases (std.NativeBlock64 points at one).</summary>
public struct NativeDataBlock { }

/// <summary>Pseudo-colour look-up map of a streaming source; LookUpTable wraps a pointer to it.</summary>
public struct NativeLookupMap { internal System.IntPtr h; }

namespace WeldSDK.Formatters
{
    /// <summary>Image file formats the stand-in reads as frames: any format GDI+ decodes.</summary>
    internal static class ImageFileFormats
    {
        internal static readonly string[] Extensions = { ".png", ".bmp", ".jpg", ".jpeg", ".tif", ".tiff", ".gif" };
    }
}
