// Stand-in for the native half of Module1: the C runtime, C++ standard library and JSON routines
// that the mixed-mode assembly linked in, and the image-transform and vision-result routines that
// the BrataLix classes call. The C-runtime ones do their work with .NET; the standard-library and
// JSON ones are reached only from Module1 helpers that nothing calls, work on blocks whose layout
// the stand-in does not model, and throw NotSupportedException.
using System;
using LorlaviaCommon;
using MachineVisionLib;
using WeldSDK.Emulation;

internal partial class Module1
{
    internal static unsafe void* @new(ulong size) => Img.Alloc(size);
    internal static unsafe void delete(void* p, ulong size) => Img.Free(p);
    internal static unsafe void* ftd(ulong count, ulong size, bool zero) => Img.Alloc(count * size);
    internal static unsafe void fte(void* p, ulong count, ulong size) => Img.Free(p);
    internal static int _dsign(double x) => BitConverter.DoubleToInt64Bits(x) < 0 ? 1 : 0;
    internal static int isdigit(int c) => c >= '0' && c <= '9' ? 1 : 0;

    internal static unsafe void* memmove(void* destination, byte* source, ulong count)
    {
        Buffer.MemoryCopy(source, destination, count, count);
        return destination;
    }

    internal static unsafe void idb(NativeDataBlock* block) => Img.Free(block);
    internal static unsafe void jca(XImageLib.CRawImage* p) => Img.FreeData(&p->Image);
    internal static unsafe void jcg(BrataLixLib.FFCManager* p) => p->Destroy();
    internal static unsafe void jcc(BrataLixLib.NUCBuilder* p) => p->Destroy();
    internal static unsafe void jct(BrataLixLib.NUCEngine* p) => p->Destroy();

    internal static unsafe XImageSDKLib.CImageTransform* juz(XImageSDKLib.CImageTransform* p) => p->Construct();
    internal static unsafe void jva(XImageSDKLib.CImageTransform* p) => p->Destroy();
    internal static unsafe void jvb(XImageSDKLib.CImageTransform* p, XImage* source, XImage* destination) => Img.Convert(source, destination);
    internal static unsafe void jvc(XImageSDKLib.CImageTransform* p, XImage* source, XImage* destination, int lower, int higher, bool red, bool green, bool blue)
        => p->PseudoColor(source, destination, lower, higher, red, green, blue);
    internal static unsafe void jvd(XImageSDKLib.CImageTransform* p, XImage* image) => p->ExtractPalette(image);

    internal static unsafe int jua(CLineProfileResults* r) => r->Length;
    internal static unsafe int jub(CLineProfileResults* r, int i) => r->Values[i];
    internal static unsafe XBlob* jte(CWeldPoolResults* r) => r->Blob;
    internal static unsafe bool jsq(CFeatureMatchingResults* r) => r->Taught;

    static Exception Unsupported() => new NotSupportedException("C++ library routine outside the camera SDK stand-in");

    /// <summary>
    /// Unlike the C++ runtime, where destroying an exception_ptr releases its hold on the stored
    /// exception and copying one shares it, this routine and the next one throw
    /// NotSupportedException, so any path that reaches them fails at once.
    /// </summary>
    internal static unsafe void __ExceptionPtrDestroy(std.exception_ptr* p) => throw Unsupported();
    internal static unsafe void __ExceptionPtrCopy(std.exception_ptr* a, std.exception_ptr* b) => throw Unsupported();
    internal static unsafe void jay(std.ios_base* p, int state, int reraise = 0) => throw Unsupported();
    internal static unsafe void fze(nlohmann.gh* p) => throw Unsupported();
    internal static unsafe void gas(nlohmann.iq* p) => throw Unsupported();
    internal static unsafe void fys(nlohmann.gh* p, nlohmann.bw* s) => throw Unsupported();
    internal static unsafe nlohmann.fk* fyt(nlohmann.fj* p, nlohmann.fk* j) => throw Unsupported();
    internal static unsafe nlohmann.fk* fyu(nlohmann.fj* p, nlohmann.fk* j) => throw Unsupported();
    internal static unsafe void fzi(nlohmann.gk* p) => throw Unsupported();
    internal static unsafe nlohmann.bw* fxw(nlohmann.bw* a, ulong off, ulong n, nlohmann.bw* b, ulong roff, ulong count) => throw Unsupported();
    internal static unsafe nlohmann.bw* fxx(nlohmann.bw* a, nlohmann.bw* b, ulong off, ulong count) => throw Unsupported();
    internal static unsafe nlohmann.bw* gac(nlohmann.bw* a, nlohmann.bw* b, ulong off, ulong count) => throw Unsupported();
    internal static unsafe long gmz(nlohmann.ir* v) => throw Unsupported();
    internal static unsafe long gnc(nlohmann.iu* v) => throw Unsupported();
    internal static unsafe long gnf(nlohmann.iv* v) => throw Unsupported();
    internal static unsafe long gni(nlohmann.bw* v) => throw Unsupported();
    internal static unsafe void gfo(nlohmann.lk* p) => throw Unsupported();
    internal static unsafe void gbi(nlohmann.dy* a, nlohmann.du* b) => throw Unsupported();
    internal static unsafe void gbs(nlohmann.iu* a, nlohmann.dw* b) => throw Unsupported();
    internal static unsafe void ggb(nlohmann.iu* p) => throw Unsupported();
    internal static unsafe void ghh(nlohmann.gk* a, nlohmann.dx* b) => throw Unsupported();
}
