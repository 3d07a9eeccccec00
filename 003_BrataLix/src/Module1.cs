/*
 * Small pointer-level helpers that back the rest of Module1. They copy and compare raw bytes, wide
 * chars and stream metacharacters, step and compare pointer-holding iterator structs by fixed
 * strides, and store scalars or helper results into the first bytes of value slots. Many of them
 * read or write only the first 8 bytes of the struct passed as a, which hold an address or a
 * scalar, so callers must pass storage laid out that way. The strides are fixed in the code: 16
 * bytes for fk, 32 for bw, 1 for dx and 2 for char. The same widths reappear as the size handed to
 * fte when those arrays are released. Many helpers have empty bodies or only return or reinterpret
 * a pointer.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using std;
using nlohmann;
using LorlaviaCommon;
using XImageLib;
using BrataLixLib;

internal partial class Module1
{
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool signbit(double _X) => _dsign(_X) != 0;

	/// <summary>
	/// Converts the character count to bytes by doubling it, since each char is 2 bytes: _N = 5
	/// moves 10 bytes. Unlike MoveWideChars, it calls memmove even when _N is 0.
	/// </summary>
	internal unsafe static char* wmemmove(char* _S1, char* _S2, ulong _N)
	{
		return (char*)memmove(_S1, (byte*)_S2, _N * 2);
	}

	internal static ulong GetMaxSize() => ulong.MaxValue;

	internal unsafe static void DestroyExceptionPtr(exception_ptr* A_0)
	{
		__ExceptionPtrDestroy(A_0);
	}

	[SpecialName]
	internal unsafe static exception_ptr* AssignExceptionPtr(exception_ptr* a, exception_ptr* _Rhs)
	{
		// Copies _Rhs into a through __ExceptionPtrCopy, then returns a so assignments can be
		// chained.
		__ExceptionPtrCopy(a, _Rhs);
		return a;
	}

	/// <summary>
	/// Returns _Where unchanged and ignores _Size; nothing is allocated, so the storage at _Where
	/// stays the caller's.
	/// </summary>
	internal unsafe static void* PlacementNew(ulong _Size, void* _Where) => _Where;

	/// <summary>
	/// Has an empty body; the Delete* helpers below call it with a pointer and a size, and both are
	/// ignored.
	/// </summary>
	internal unsafe static void delete(void* A_0, void* A_1)
	{
	}

	internal unsafe static char* MoveWideChars(char* _First1, char* _First2, ulong _Count)
	{
		// A zero count returns the destination at once, so neither pointer is read when _Count is
		// 0.
		if (_Count == 0)
		{
			return _First1;
		}
		// Each char is 2 bytes, so 3 chars move 6 bytes; the result is whatever memmove returns,
		// cast back to char*.
		byte* result = (byte*)memmove(_First1, (byte*)_First2, _Count * 2);
		return (char*)result;
	}

	internal unsafe static void CopyWideChar(char* _Left, char* _Right)
	{
		*_Left = *_Right;
	}

	internal unsafe static sbyte* MoveBytes(sbyte* _First1, sbyte* _First2, ulong _Count)
	{
		// Byte-wide twin of MoveWideChars: count 0 returns _First1 untouched, otherwise _Count
		// bytes are moved with no scaling.
		if (_Count == 0)
		{
			return _First1;
		}
		byte* result = (byte*)memmove(_First1, (byte*)_First2, _Count);
		return (sbyte*)result;
	}

	internal unsafe static void CopyByte(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualBytes(sbyte* _Left, sbyte* _Right) => *_Left == *_Right;

	/// <summary>
	/// Keeps only the low 8 bits of the metacharacter, so 0x141 becomes 0x41.
	/// </summary>
	internal unsafe static sbyte MetaToChar(int* _Meta) => (sbyte)(*_Meta);

	/// <summary>
	/// Goes through byte, so a char of 0xFF becomes 255 rather than -1, which keeps every real
	/// character distinct from the -1 returned by GetEofValue.
	/// </summary>
	internal unsafe static int CharToInt(sbyte* _Ch) => (byte)(*_Ch);

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualMeta(int* _Left, int* _Right) => *_Left == *_Right;

	internal unsafe static int NormalizeMeta(int* _Meta)
	{
		int result = *_Meta;
		// Maps the end-of-file value -1 from GetEofValue to 0 and passes every other value
		// through, so 65 stays 65 and a caller never gets -1 back.
		if (result == -1)
		{
			result = 0;
		}
		return result;
	}

	internal static int GetEofValue() => -1;

	/// <summary>
	/// Empty bodies: this helper and the next two leave the container and iterator structs
	/// untouched.
	/// </summary>
	internal unsafe static void ResetContainerBase(_Container_base0* a)
	{
	}

	internal unsafe static void SwapContainerBase(_Container_base0* a, _Container_base0* A_0)
	{
	}

	internal unsafe static void ResetIteratorBase(_Iterator_base0* a, void* A_0)
	{
	}

	/// <summary>
	/// Zeroes the first 8 bytes of a and ignores A_0, so nothing from the source is copied; returns
	/// a.
	/// </summary>
	[SpecialName]
	internal unsafe static _Container_base12* AssignContainerBase(_Container_base12* a, _Container_base12* A_0)
	{
		*(long*)a = 0;
		return a;
	}

	internal unsafe static void InitIteratorFromParent(_Iterator_base12* a, _Container_base12* _Parent)
	{
		// Copies the first 8 bytes of _Parent into the iterator only when _Parent is non-null;
		// with null, the iterator keeps whatever it held.
		if (_Parent != null)
		{
			*(long*)a = *(long*)_Parent;
		}
	}

	[SpecialName]
	internal unsafe static ex* AssignEx(ex* a, ex* A_0) => a;

	/// <summary>
	/// Stores through an int view; the bit pattern is kept, so 0xFFFFFFFF is written as-is.
	/// </summary>
	internal unsafe static void StoreCounter(uint* _Counter, uint _Value)
	{
		*(int*)_Counter = (int)_Value;
	}

	internal unsafe static ios_base* SetBadStateFlags(ios_base* _Iosbase)
	{
		// Passes the stream and two flag constants to jay, then returns the same stream pointer
		// for chaining.
		Module1.jay(_Iosbase, 2048, 3584);
		return _Iosbase;
	}

	internal unsafe static ios_base* SetFailStateFlag(ios_base* _Iosbase)
	{
		// Same pattern as SetBadStateFlags, with a single constant.
		Module1.jay(_Iosbase, 4);
		return _Iosbase;
	}

	/// <summary>
	/// Returns null whatever type is asked for.
	/// </summary>
	internal unsafe static void* GetNullRefCount(_Ref_count_base* A_0, type_info* A_1) => null;

	internal unsafe static void ReleaseVoidPointer(void* A_0, void* A_1)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool IsMonoPixelType(XPixelType xpt)
	{
		// Only Mono8 and Mono16 return true; every other XPixelType value falls through to false.
		switch (xpt)
		{
		case XPixelType.XPixelType_Mono8:
		case XPixelType.XPixelType_Mono16:
			return true;
		}
		return false;
	}

	internal unsafe static fg* GetFgSelf(fg* a)
	{
		return a;
	}

	[SpecialName]
	internal unsafe static fg* AssignFg(fg* a, fg* A_1)
	{
		return a;
	}

	/// <summary>
	/// Finds the digit count of n by testing descending powers of ten, and writes the matching
	/// power into *pow10. Example: n = 12345 fails every test down to 10000, giving 5 with *pow10 =
	/// 10000; n = 0 gives 1 with *pow10 = 1. The tests must stay in descending order, or a large n
	/// would stop at a smaller power.
	/// </summary>
	internal unsafe static int CountDecimalDigits(uint n, uint* pow10)
	{
		// Largest case first: a uint holds at most 4294967295, so 10 digits is the ceiling.
		if (n >= 1000000000)
		{
			*(int*)pow10 = 1000000000;
			return 10;
		}
		if (n >= 100000000)
		{
			*(int*)pow10 = 100000000;
			return 9;
		}
		if (n >= 10000000)
		{
			*(int*)pow10 = 10000000;
			return 8;
		}
		if (n >= 1000000)
		{
			*(int*)pow10 = 1000000;
			return 7;
		}
		if (n >= 100000)
		{
			*(int*)pow10 = 100000;
			return 6;
		}
		if (n >= 10000)
		{
			*(int*)pow10 = 10000;
			return 5;
		}
		if (n >= 1000)
		{
			*(int*)pow10 = 1000;
			return 4;
		}
		if (n >= 100)
		{
			*(int*)pow10 = 100;
			return 3;
		}
		if (n >= 10)
		{
			*(int*)pow10 = 10;
			return 2;
		}
		*(int*)pow10 = 1;
		return 1;
	}

	internal unsafe static void DestroyJsonPointer(fj* a)
	{
		fze((gh*)a);
	}

	internal unsafe static void* DeleteRawImage(CRawImage* a, uint A_0)
	{
		// Calls jca on a. When the low bit of A_0 is set, it also calls delete with the size 88;
		// the other bits are ignored, and a is returned in both cases.
		Module1.jca(a);
		if ((A_0 & 1U) != 0)
		{
			Module1.delete(a, 88);
		}
		return a;
	}

	/// <summary>
	/// Copies one byte through an sbyte view; the bit pattern is preserved, so 0xFF stays 0xFF.
	/// </summary>
	internal unsafe static Mono8Pixel* AssignMono8Pixel(Mono8Pixel* a, byte* A_0)
	{
		*(sbyte*)a = *(sbyte*)A_0;
		return a;
	}

	internal unsafe static Mono16Pixel* AssignMono16Pixel(Mono16Pixel* a, ushort* A_0)
	{
		*(ushort*)a = *A_0;
		return a;
	}

	/// <summary>
	/// Copies the full 8-byte double into the first bytes of a and returns a for chaining.
	/// </summary>
	internal unsafe static MonoDFPixel* AssignMonoDFPixel(MonoDFPixel* a, double* A_0)
	{
		*(double*)a = *A_0;
		return a;
	}

	internal unsafe static MonoSFPixel* AssignMonoSFPixel(MonoSFPixel* a, float* A_0)
	{
		*(float*)a = *A_0;
		return a;
	}

	internal unsafe static void* DeleteFfcManager(FFCManager* a, uint A_0)
	{
		// Same shape as DeleteRawImage, with jcg and the size 8.
		Module1.jcg(a);
		if ((A_0 & 1U) != 0)
		{
			Module1.delete(a, 8);
		}
		return a;
	}

	internal unsafe static void* DeleteNucBuilder(NUCBuilder* a, uint A_0)
	{
		// Same shape as DeleteRawImage, with jcc and the size 32.
		Module1.jcc(a);
		if ((A_0 & 1U) != 0)
		{
			Module1.delete(a, 32);
		}
		return a;
	}

	internal unsafe static void* DeleteNucEngine(NUCEngine* a, uint A_0)
	{
		// Same shape as DeleteRawImage, with jct and the size 16.
		Module1.jct(a);
		if ((A_0 & 1U) != 0)
		{
			Module1.delete(a, 16);
		}
		return a;
	}

	internal unsafe static void DestroyFi(fi* a)
	{
		gas((iq*)a);
	}

	internal unsafe static fj* InitJsonPointer(fj* a, bw* s)
	{
		fys((gh*)a, s);
		return a;
	}

	internal unsafe static void DestroyGh(gh* a)
	{
		fze(a);
	}

	/// <summary>
	/// Argument order is swapped: fyt receives ptr first and a second, and its result is returned
	/// as is.
	/// </summary>
	internal unsafe static fk* ConvertJsonFromPointer(fk* a, fj* ptr) => Module1.fyt(ptr, a);

	internal unsafe static fk* ConvertJsonToPointer(fk* a, fj* ptr) => Module1.fyu(ptr, a);

	internal unsafe static void DestroyGk(gk* a)
	{
		fzi(a);
	}

	/// <summary>
	/// Writes a double into the first 8 bytes of a regardless of its declared type; the next three
	/// helpers do the same at float, ushort and byte widths.
	/// </summary>
	internal unsafe static LongHandle* AssignGpDouble(LongHandle* a, double* val)
	{
		*(double*)a = *val;
		return a;
	}

	internal unsafe static IntHandle* AssignGqFloat(IntHandle* a, float* val)
	{
		*(float*)a = *val;
		return a;
	}

	internal unsafe static PixelWord* AssignGrUshort(PixelWord* a, ushort* val)
	{
		*(ushort*)a = *val;
		return a;
	}

	internal unsafe static gs* AssignGsByte(gs* a, byte* val)
	{
		*(byte*)a = *val;
		return a;
	}

	/// <summary>
	/// Forwards to fxw with the caller's offset and count, followed by the constants 0 and
	/// ulong.MaxValue.
	/// </summary>
	internal unsafe static bw* AssignRange(bw* a, ulong _Off, ulong _N0, bw* _Right) => Module1.fxw(a, _Off, _N0, _Right, 0UL, ulong.MaxValue);

	internal unsafe static bw* AssignString(bw* a, bw* _Right) => Module1.fxx(a, _Right, 0UL, ulong.MaxValue);

	/// <summary>
	/// These Destroy helpers have empty bodies and leave their objects untouched.
	/// </summary>
	internal unsafe static void DestroyHw(hw* a)
	{
	}

	internal unsafe static void DestroyHx(hx* a)
	{
	}

	internal unsafe static void DestroyIa(ia* a)
	{
	}

	internal unsafe static void DestroyIb(ib* a)
	{
	}

	internal unsafe static void DestroyIg(ig* a)
	{
	}

	internal unsafe static void DestroyIh(ih* a)
	{
	}

	internal unsafe static void DestroyIq(iq* a)
	{
		// Unlike the empty Destroy helpers around it, this one forwards to gas.
		Module1.gas((iq*)a);
	}

	/// <summary>
	/// Stores the 64-bit result of gmz(value) into the first 8 bytes of the slot; the next three
	/// overloads do the same with gnc, gnf and gni.
	/// </summary>
	internal unsafe static fk.json_value* SetJsonValue(fk.json_value* a, ir* value)
	{
		*(long*)a = Module1.gmz(value);
		return a;
	}

	internal unsafe static fk.json_value* SetJsonValue(fk.json_value* a, iu* value)
	{
		*(long*)a = Module1.gnc(value);
		return a;
	}

	internal unsafe static fk.json_value* SetJsonValue(fk.json_value* a, iv* value)
	{
		*(long*)a = Module1.gnf(value);
		return a;
	}

	internal unsafe static fk.json_value* SetJsonValue(fk.json_value* a, bw* value)
	{
		*(long*)a = Module1.gni(value);
		return a;
	}

	/// <summary>
	/// The scalar overloads write the value straight into the slot; this one stores the 8-byte
	/// double.
	/// </summary>
	internal unsafe static fk.json_value* SetJsonValue(fk.json_value* a, double v)
	{
		*(double*)a = v;
		return a;
	}

	/// <summary>
	/// Reinterprets the unsigned value as long and keeps all 64 bits, so ulong.MaxValue is stored
	/// as -1.
	/// </summary>
	internal unsafe static fk.json_value* SetJsonValue(fk.json_value* a, ulong v)
	{
		*(long*)a = (long)v;
		return a;
	}

	internal unsafe static fk.json_value* SetJsonValue(fk.json_value* a, long v)
	{
		*(long*)a = v;
		return a;
	}

	/// <summary>
	/// Writes only the first byte; the remaining 7 bytes of the slot keep their previous contents.
	/// </summary>
	internal unsafe static fk.json_value* SetJsonValue(fk.json_value* a, [MarshalAs(UnmanagedType.U1)] bool v)
	{
		*(bool*)a = v;
		return a;
	}

	internal unsafe static int IsDigitByte(nlohmann.ab.__l9.co* a, byte x)
	{
		// Widens the byte to int, so values 128 to 255 reach isdigit as non-negative numbers; a is
		// not used.
		return isdigit((int)x);
	}

	internal unsafe static byte** GetIwBytePointer(iw* a)
	{
		return (byte**)a;
	}

	internal unsafe static byte** GetIwBytePointerAlt(iw* a)
	{
		return (byte**)a;
	}

	internal unsafe static iy* CastIxToIy(ix* a)
	{
		return (iy*)a;
	}

	internal unsafe static void DestroyJsonValue(fk* a)
	{
	}

	internal unsafe static void DestroyJsonValueChecked(fk* a, [MarshalAs(UnmanagedType.U1)] bool check_parents)
	{
	}

	internal unsafe static void DestroyIgBxty(ig._Bxty* a)
	{
	}

	internal unsafe static void DestroyIhBxty(ih._Bxty* a)
	{
	}

	/// <summary>
	/// Returns b and ignores both a and the _Nil tag.
	/// </summary>
	internal unsafe static jc* ReturnSecondJc(jc* a, jc* b, _Nil A_2) => b;

	internal unsafe static ih* CastHxToIh(hx* a) => (ih*)a;

	internal unsafe static jc* CastHxToJc(hx* a) => (jc*)a;

	internal unsafe static jc* CastHxToJcAlt(hx* a) => (jc*)a;

	internal unsafe static bw* AssignStringCopy(bw* a, bw* _Right) => Module1.fxx(a, _Right, 0UL, ulong.MaxValue);

	internal unsafe static void DeallocateJiNodes(ji* _Al, ir* _Ptr, ulong _Count)
	{
		// Hands the pointer, the count and 40 to fte; DeallocateJiNodesAlt passes the same 40 for
		// ir, so keep the two in step.
		Module1.fte(_Ptr, _Count, 40UL);
	}

	internal unsafe static ji* GetJiSelf(ji* a) => a;

	internal unsafe static void DeallocateJkNodes(jk* _Al, iu* _Ptr, ulong _Count)
	{
		// Same pattern with 24 for iu, matching DeallocateJkNodesAlt.
		Module1.fte(_Ptr, _Count, 24UL);
	}

	internal unsafe static jk* GetJkSelf(jk* a) => a;

	internal unsafe static void DeallocateJmNodes(jm* _Al, iv* _Ptr, ulong _Count)
	{
		// Same pattern with 16 for iv, matching DeallocateJmNodesAlt.
		Module1.fte(_Ptr, _Count, 16UL);
	}

	internal unsafe static jm* GetJmSelf(jm* a) => a;

	internal unsafe static void* GetIqAddress(iq* a) => a;

	/// <summary>
	/// Compares the stored addresses, not the elements they point at.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqualDw(dw* a, dw* _Right) => *(long*)a != *(long*)_Right;

	internal unsafe static dw* IncrementDw(dw* a)
	{
		*(long*)a = *(long*)a + 16L;
		return a;
	}

	internal unsafe static fk* DereferenceDw(dw* a) => (fk*)*(long*)a;

	internal unsafe static jx* DestroyJx(jx* a)
	{
		// Passes a to gfo as an lk* and returns a.
		Module1.gfo((lk*)a);
		return a;
	}

	/// <summary>
	/// Reads the address held in a and returns the address 32 bytes past it; nothing is read from
	/// that location.
	/// </summary>
	internal unsafe static jy* GetJxEnd(jx* a) => (jy*)(*(long*)a + 32L);

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqualDu(du* a, du* _Right) => *(long*)a != *(long*)_Right;

	internal unsafe static du* DestroyDu(du* a)
	{
		Module1.gfo((lk*)a);
		return a;
	}

	internal unsafe static jy* GetDuEnd(du* a) => (jy*)(*(long*)a + 32L);

	internal unsafe static du* CopyDyToDu(dy* a, du* b)
	{
		// Forwards to gbi and returns b, the destination.
		Module1.gbi(a, b);
		return b;
	}

	internal unsafe static jx* CopyDyToJx(dy* a, jx* b)
	{
		*(long*)b = *(long*)a;
		return b;
	}

	internal unsafe static dw* CopyIuToDw(iu* a, dw* b)
	{
		Module1.gbs(a, b);
		return b;
	}

	internal unsafe static dw* CopyIuToDwAlt(iu* a, dw* b)
	{
		// Returns b like CopyIuToDw, but uses the plain 8-byte copy in CopyIuToDwPointer instead
		// of gbs.
		Module1.CopyIuToDwPointer(a, b);
		return b;
	}

	internal unsafe static cl* CopyIuToCl(iu* a, cl* b)
	{
		*(long*)b = *(long*)a;
		return b;
	}

	internal unsafe static void DestroyIu(iu* a)
	{
		Module1.ggb(a);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqualDx(dx* a, dx* _Right) => *(long*)a != *(long*)_Right;

	internal unsafe static dx* IncrementDx(dx* a)
	{
		*(long*)a = *(long*)a + 1L;
		return a;
	}

	internal unsafe static byte* DereferenceDx(dx* a) => (byte*)*(long*)a;

	internal unsafe static void DeallocateJzBytes(jz* a, byte* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 1UL);
	}

	internal unsafe static kb* CastIwToKb(iw* a) => (kb*)a;

	internal unsafe static kb* CastIwToKbAlt(iw* a) => (kb*)a;

	internal unsafe static jz* CastIwToJz(iw* a) => (jz*)a;

	internal unsafe static void DestroyIw(iw* a)
	{
	}

	internal unsafe static nlohmann.detail.kd* DereferenceHs(hs* a) => (nlohmann.detail.kd*)*(long*)a;

	internal unsafe static iy* CastKeToIy(ke* a) => (iy*)a;

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool NotEqualKf(kf* a, kf* _Right) => *(long*)a != *(long*)_Right;

	internal unsafe static kf* IncrementKf(kf* a)
	{
		*(long*)a = *(long*)a + 32L;
		return a;
	}

	internal unsafe static bw* DereferenceKf(kf* a) => (bw*)*(long*)a;

	internal unsafe static void DeallocateKhNodes(kh* _Al, bw* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 32UL);
	}

	internal unsafe static void DeallocateIyNodes(iy* a, bw* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 32UL);
	}

	internal unsafe static bw** GetIxBwPointer(ix* a) => (bw**)a;

	internal unsafe static void AssignIx(ix* a, ix* _Right)
	{
	}

	internal unsafe static void DestroyIx(ix* a)
	{
	}

	internal unsafe static kf* CopyGhToKf(gh* a, kf* b)
	{
		*(long*)b = *(long*)a;
		return b;
	}

	internal unsafe static kh* GetKhSelf(kh* a) => a;

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsJsonObjectType(fk* a) => *(sbyte*)a == 2;

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsJsonArrayType(fk* a) => *(sbyte*)a == 1;

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsJsonNullType(fk* a) => *(sbyte*)a == 0;

	/// <summary>
	/// Widens the same leading tag byte to value_t with no range check, so any byte value is passed
	/// through.
	/// </summary>
	internal unsafe static nlohmann.detail.value_t GetJsonValueType(fk* a) => (nlohmann.detail.value_t)(*(byte*)a);

	internal unsafe static void AssignGkRange(gk* a, byte* _First, byte* _Last)
	{
	}

	internal unsafe static dx* CopyGkToDx(gk* a, dx* b)
	{
		Module1.ghh(a, b);
		return b;
	}

	internal unsafe static dx* CopyGkToDxAlt(gk* a, dx* b)
	{
		Module1.CopyGkToDxPointer(a, b);
		return b;
	}

	internal unsafe static void DeallocateKnChars(kn* a, char* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 2UL);
	}

	internal unsafe static kn* ReturnSecondKn(kn* a, kn* b, _Nil A_2) => b;

	internal unsafe static ig._Bxty* CastHwToIgBxty(hw* a) => (ig._Bxty*)a;

	internal unsafe static ig* CastHwToIg(hw* a) => (ig*)a;

	internal unsafe static ig* CastHwToIgAlt(hw* a) => (ig*)a;

	internal unsafe static kn* CastHwToKn(hw* a) => (kn*)a;

	internal unsafe static kn* CastHwToKnAlt(hw* a) => (kn*)a;

	internal unsafe static ih* CastIbToIh(ib* a) => (ih*)a;

	internal unsafe static jc* CastIbToJc(ib* a) => (jc*)a;

	internal unsafe static jc* CastIbToJcAlt(ib* a) => (jc*)a;

	internal unsafe static sbyte* DereferenceCq(cq* a) => (sbyte*)*(long*)a;

	internal unsafe static kq* AssignKq(kq* a, kq* _Al) => a;

	internal unsafe static void DeallocateJcBytes(jc* a, sbyte* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 1UL);
	}

	internal unsafe static ih._Bxty* CastHxToIhBxty(hx* a) => (ih._Bxty*)a;

	internal unsafe static ih* CastHxToIhAlt(hx* a) => (ih*)a;

	internal unsafe static kq* CopyBwToKq(bw* a, kq* b) => b;

	/// <summary>
	/// Constant one below ulong.MaxValue, independent of a.
	/// </summary>
	internal unsafe static ulong GetBwMaxSize(bw* a) => 18446744073709551614UL;

	internal unsafe static bw* AssignStringIfDifferent(bw* a, bw* _Right)
	{
		// Skips gac when a and _Right are the same object, so self-assignment leaves the string as
		// it is; returns a either way.
		if (a != _Right)
		{
			Module1.gac(a, _Right, 0UL, ulong.MaxValue);
		}
		return a;
	}

	internal unsafe static jy* GetJySelf(jy* _Val) => _Val;

	internal unsafe static void DeallocateJiNodesAlt(ji* a, ir* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 40UL);
	}

	internal unsafe static void DeallocateJkNodesAlt(jk* a, iu* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 24UL);
	}

	internal unsafe static void DeallocateJmNodesAlt(jm* a, iv* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 16UL);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualDw(dw* a, dw* _Right) => *(long*)a == *(long*)_Right;

	/// <summary>
	/// Moves back by _Off elements of 16 bytes: _Off = 3 subtracts 48 from the stored address, and
	/// a negative _Off moves forward.
	/// </summary>
	internal unsafe static dw* OffsetDwBackward(dw* a, long _Off)
	{
		*(long*)a = *(long*)a + _Off * -16L;
		return a;
	}

	internal unsafe static fk* DereferenceCl(cl* a) => (fk*)*(long*)a;

	internal unsafe static cl* InitClFromJson(cl* a, fk* _Parg, _Container_base0* _Pvector)
	{
		*(long*)a = (long)_Parg;
		return a;
	}

	internal unsafe static fk** GetLgJsonPointer(lg* a) => (fk**)a;

	internal unsafe static fk** GetLgJsonPointerAlt(lg* a) => (fk**)a;

	internal unsafe static lh* CastLgToLh(lg* a) => (lh*)a;

	internal unsafe static li* CastLgToLi(lg* a) => (li*)a;

	internal unsafe static void DestroyLg(lg* a)
	{
	}

	internal unsafe static jx* InitJxFromNode(jx* a, ll* _Pnode, lm* _Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualDu(du* a, du* _Right) => *(long*)a == *(long*)_Right;

	internal unsafe static jy* GetDuEndAlt(du* a) => (jy*)(*(long*)a + 32L);

	internal unsafe static ll** GetLnNodePointer(ln* a) => (ll**)a;

	internal unsafe static lm* CastLnToLm(ln* a) => (lm*)a;

	/// <summary>
	/// Reads the address held in a and returns it plus 8 as a pointer to an ll* slot; the Slot2 and
	/// Slot0 variants use 16 and 0.
	/// </summary>
	internal unsafe static ll** GetDyNodeSlot1(dy* a) => (ll**)(*(long*)a + 8L);

	internal unsafe static ll** GetDyNodeSlot2(dy* a) => (ll**)(*(long*)a + 16L);

	internal unsafe static ll** GetDyNodeSlot0(dy* a) => (ll**)*(long*)a;

	internal unsafe static void NoOpIu(iu* a, fk* A_1, fk* A_2)
	{
	}

	/// <summary>
	/// Reads the base address held in a and adds _Pos * 16, so _Pos = 2 lands 32 bytes in. _Pos is
	/// not compared with any size here, so the caller must keep it in range.
	/// </summary>
	internal unsafe static fk* GetIuElementAt(iu* a, ulong _Pos) => (fk*)((long)(_Pos * 16UL) + *(long*)a);

	/// <summary>
	/// Equals ulong.MaxValue / 16 rounded down, which matches the 16-byte stride used for fk
	/// elements.
	/// </summary>
	internal unsafe static ulong GetIuMaxSize(iu* a) => 1152921504606846975UL;

	internal unsafe static dw* CopyIuToDwPointer(iu* a, dw* b)
	{
		*(long*)b = *(long*)a;
		return b;
	}

	internal unsafe static kb* CastLoToKb(lo* a) => (kb*)a;

	internal unsafe static kb* CastLoToKbAlt(lo* a) => (kb*)a;

	internal unsafe static jz* CastLoToJz(lo* a) => (jz*)a;

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualDx(dx* a, dx* _Right) => *(long*)a == *(long*)_Right;

	/// <summary>
	/// Byte stride: subtracts _Off from the stored address, so _Off = 4 moves back 4 bytes.
	/// </summary>
	internal unsafe static dx* OffsetDxBackward(dx* a, long _Off)
	{
		*(long*)a = *(long*)a - _Off;
		return a;
	}

	internal unsafe static byte* DereferenceLp(lp* a) => (byte*)*(long*)a;

	internal unsafe static sbyte* CastLqToSbyte(lq* a) => (sbyte*)a;

	/// <summary>
	/// Returns a fixed 512 whatever a points to.
	/// </summary>
	internal unsafe static ulong GetLqBufferSize(lq* a) => 512UL;

	internal unsafe static nlohmann.detail.kd* DereferenceKc(kc* a) => (nlohmann.detail.kd*)*(long*)a;

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool EqualKf(kf* a, kf* _Right) => *(long*)a == *(long*)_Right;

	/// <summary>
	/// Stores the address of _Parg in a; the container argument is ignored, as in InitClFromJson
	/// and InitDwFromJson.
	/// </summary>
	internal unsafe static kf* InitKfFromString(kf* a, bw* _Parg, _Container_base0* _Pvector)
	{
		*(long*)a = (long)_Parg;
		return a;
	}

	internal unsafe static bw** GetIxBwPointerAlt(ix* a) => (bw**)a;

	internal unsafe static lr* CastIxToLr(ix* a) => (lr*)a;

	internal unsafe static lr* CastIxToLrAlt(ix* a) => (lr*)a;

	internal unsafe static void NoOpGh(gh* a, bw* A_1, bw* A_2)
	{
	}

	internal unsafe static void DeallocateKhBwNodes(kh* a, bw* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 32UL);
	}

	/// <summary>
	/// Returns j; a and old_capacity are ignored.
	/// </summary>
	internal unsafe static fk* ReturnJsonSecond(fk* a, fk* j, ulong old_capacity) => j;

	internal unsafe static dx* CopyGkToDxPointer(gk* a, dx* b)
	{
		*(long*)b = *(long*)a;
		return b;
	}

	internal unsafe static void DeallocateLuBytes(lu* a, byte* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 1UL);
	}

	internal unsafe static ig* CastIaToIg(ia* a) => (ig*)a;

	internal unsafe static ig* CastIaToIgAlt(ia* a) => (ig*)a;

	internal unsafe static kn* CastIaToKn(ia* a) => (kn*)a;

	internal unsafe static kn* CastIaToKnAlt(ia* a) => (kn*)a;

	internal unsafe static kr* ReturnFirstKr(kr* a, kr* _Al) => a;

	internal unsafe static ih* CastIbToIhAlt(ib* a) => (ih*)a;

	internal unsafe static cq* InitCqFromString(cq* a, sbyte* _Parg, _Container_base0* _Pstring)
	{
		*(long*)a = (long)_Parg;
		return a;
	}

	internal unsafe static ulong GetJcMaxSize(jc* a, _Nil A_2) => ulong.MaxValue;

	/// <summary>
	/// Requests _Count items of width 1 from ftd, with true as the third argument.
	/// </summary>
	internal unsafe static sbyte* AllocateJcBytes(jc* a, ulong _Count) => (sbyte*)ftd(_Count, 1UL, true);

	internal unsafe static sbyte* ReturnSbyteValue(jc* a, sbyte* _Val) => _Val;

	internal unsafe static void DestroyHxWithAllocator(hx* a, jc* _Al)
	{
	}

	/// <summary>
	/// Equals long.MaxValue - 1, independent of a.
	/// </summary>
	internal unsafe static ulong GetFxMaxSize(fx* a) => 9223372036854775806UL;

	internal unsafe static bw* AssignStringFull(bw* a, bw* _Right) => Module1.gac(a, _Right, 0UL, ulong.MaxValue);

	internal unsafe static void DeallocateKrChars(kr* a, char* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 2UL);
	}

	[SpecialName]
	internal unsafe static kr* AssignKr(kr* a, kr* A_1) => a;

	internal unsafe static void DeallocateKqBytes(kq* a, sbyte* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 1UL);
	}

	[SpecialName]
	internal unsafe static kq* AssignKqAlt(kq* a, kq* A_1) => a;

	internal unsafe static sbyte* ReturnSbytePointer(sbyte* _Val) => _Val;

	internal unsafe static void* GetIqVoidAddress(iq* a) => a;

	internal unsafe static lh* CastMbToLh(mb* a) => (lh*)a;

	internal unsafe static li* CastMbToLi(mb* a) => (li*)a;

	internal unsafe static void NoOpDw(dw* a, dw* A_1)
	{
	}

	/// <summary>
	/// Forward counterpart of OffsetDwBackward: _Off = 2 adds 32 bytes to the stored address.
	/// </summary>
	internal unsafe static dw* OffsetDwForward(dw* a, long _Off)
	{
		*(long*)a = *(long*)a + _Off * 16L;
		return a;
	}

	internal unsafe static dw* InitDwFromJson(dw* a, fk* _Parg, _Container_base0* _Pvector)
	{
		*(long*)a = (long)_Parg;
		return a;
	}

	/// <summary>
	/// Same arithmetic as OffsetDwBackward, applied to a cl.
	/// </summary>
	internal unsafe static cl* OffsetClBackward(cl* a, long _Off)
	{
		*(long*)a = *(long*)a + _Off * -16L;
		return a;
	}

	/// <summary>
	/// Same limit as GetIuMaxSize, ulong.MaxValue / 16 rounded down, which matches the 16-byte
	/// width used by AllocateLiNodes.
	/// </summary>
	internal unsafe static ulong GetLiMaxSize(li* a, _Nil A_2) => 1152921504606846975UL;

	internal unsafe static void DeallocateLiNodes(li* a, fk* _Ptr, ulong _Count)
	{
		Module1.fte(_Ptr, _Count, 16UL);
	}

	/// <summary>
	/// Requests _Count items of 16 bytes from ftd; DeallocateLiNodes releases them with the same
	/// width.
	/// </summary>
	internal unsafe static fk* AllocateLiNodes(li* a, ulong _Count) => (fk*)ftd(_Count, 16UL, true);

	internal unsafe static lh* CastLgToLhAlt(lg* a) => (lh*)a;

	internal unsafe static li* CastLgToLiAlt(lg* a) => (li*)a;

	internal unsafe static ll* DereferenceLk(lk* a) => (ll*)*(long*)a;

	internal unsafe static md* CastMcToMd(mc* a) => (md*)a;

	internal unsafe static lm* CastMdToLm(md* a) => (lm*)a;

	internal unsafe static jy* GetJxEndAlt(jx* a) => (jy*)(*(long*)a + 32L);

	internal unsafe static du* InitDuFromNode(du* a, ll* _Pnode, lm* _Plist)
	{
		*(long*)a = (long)_Pnode;
		return a;
	}

	internal unsafe static void DeallocateMeNodes(me* a, ll* _Ptr, ulong _Count)
	{
		// Passes 80 as the width for ll nodes when releasing them through fte.
		Module1.fte(_Ptr, _Count, 80UL);
	}

	internal unsafe static ll** GetLnNodePointerAlt(ln* a) => (ll**)a;

	internal unsafe static lm* CastLnToLmAlt(ln* a) => (lm*)a;

	internal unsafe static me* CastLnToMe(ln* a) => (me*)a;
}
