/*
 * Binds the unmanaged functions that the wrapper reaches through P/Invoke: engine exports for
 * strings, standard containers, PDF and FDF iterators, destructors and start-up, two C runtime
 * string routines, and Win32 calls for windows, timers and ticks. Each is a static extern method
 * with no body here, and all are unsafe and take raw pointers, which pass through as bare
 * addresses with nothing copied. The runtime loads a library at the first call into it. A missing
 * DLL or export therefore raises DllNotFoundException or EntryPointNotFoundException at that call,
 * not when Module is first used.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace pdftron
{
	/// <summary>
	/// Engine calls and fields that Module and PDFNetC.cs use, declared as Module declares its own:
	/// "PDFNetC" for the engine, "msvcrt" for the C runtime, "user32" and "kernel32" for Windows.
	/// </summary>
	internal partial class Module
	{
		/// <summary>
		/// Zero until code sets it; being static, there is one value shared by all users of Module,
		/// not one per object.
		/// </summary>
		internal static int s_terminated;
		internal static int gi;

		/// <summary>
		/// Cdecl means the caller clears the arguments off the stack, which must match how the
		/// engine exports were built; SuppressUnmanagedCodeSecurity skips the unmanaged-code
		/// permission stack walk on each call. CharSet.Ansi only affects marshalled string and char
		/// arguments, and there are none here: the char* result comes back untouched and is read as
		/// two-byte C# chars.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe char* UString_c_str(PDFTRON.UString* str);

		/// <summary>
		/// The length is a uint, so a caller's length - 1 on zero wraps to 4294967295 under C#'s
		/// default unchecked arithmetic instead of giving -1.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe uint UString_length(PDFTRON.UString* str);

		/// <summary>
		/// size and grow are plain ints with no check on this side, so a negative value goes to the
		/// engine as it is.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void UString_reserve(PDFTRON.UString* str, int size, int grow);

		/// <summary>
		/// The two overloads differ in their trailing arguments: this one takes a raw sbyte buffer
		/// and a count, the other another std.String with an offset and a count. C# picks by
		/// pointer type, so a byte* needs a cast to sbyte* to reach this one.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe std.String* StdStringAssign(std.String* str, sbyte* _Ptr, uint _Count);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe std.String* StdStringAssign(std.String* str, std.String* _Right, uint _Roff, uint _Count);

		/// <summary>
		/// _Newsize is unsigned, so a negative int from a caller must be cast and then becomes a
		/// very large size; _Val goes by value.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void StdVectorUCResize(std.VectorUC* vector, uint _Newsize, byte _Val);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void StdVectorDoubleResize(std.VectorDouble* vector, uint _Newsize, double _Val);

		/// <summary>
		/// The result is an untyped void*, so the caller must cast it before any use.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void* StdListPageBuyNode(std.ListPage* list);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void StdListPageClear(std.ListPage* list);

		/// <summary>
		/// Neither pointer carries a size, so the memory behind the first must already be large
		/// enough for a native Page.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PageCopyConstruct(PDFTRON.PDF.Page* page, PDFTRON.PDF.Page* other);

		/// <summary>
		/// The iterator imports share one pattern: Current returns a pointer to the present item,
		/// Next and Advance change the iterator in place and return nothing, and NotEqual compares
		/// two iterators.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe PDFTRON.FDF.FDFField* FDFFieldIteratorCurrent(PDFTRON.FDF.FDFFieldIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void FDFFieldIteratorNext(PDFTRON.FDF.FDFFieldIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void FDFFieldIteratorAdvance(PDFTRON.FDF.FDFFieldIterator* itr, int n);

		/// <summary>
		/// UnmanagedType.U1 reads the result as one byte, the size of a C++ bool; the default bool
		/// marshalling is a four-byte Win32 BOOL, which would also take in three bytes the callee
		/// never set.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool FDFFieldIteratorNotEqual(PDFTRON.FDF.FDFFieldIterator* itr, PDFTRON.FDF.FDFFieldIterator* other);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe PDFTRON.PDF.Field* FieldIteratorCurrent(PDFTRON.PDF.FieldIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void FieldIteratorNext(PDFTRON.PDF.FieldIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void FieldIteratorAdvance(PDFTRON.PDF.FieldIterator* itr, int n);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool FieldIteratorNotEqual(PDFTRON.PDF.FieldIterator* itr, PDFTRON.PDF.FieldIterator* other);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe PDFTRON.PDF.Page* PageIteratorCurrent(PDFTRON.PDF.PageIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PageIteratorNext(PDFTRON.PDF.PageIterator* itr);

		/// <summary>
		/// Only the page iterator has Prev, so among these calls only pages can be walked backward.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PageIteratorPrev(PDFTRON.PDF.PageIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PageIteratorAdvance(PDFTRON.PDF.PageIterator* itr, int n);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool PageIteratorNotEqual(PDFTRON.PDF.PageIterator* itr, PDFTRON.PDF.PageIterator* other);

		/// <summary>
		/// The character iterator has no Advance; moving n places takes n calls to
		/// CharIteratorNext.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe PDFTRON.PDF.CharData* CharIteratorCurrent(PDFTRON.PDF.CharIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void CharIteratorNext(PDFTRON.PDF.CharIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool CharIteratorNotEqual(PDFTRON.PDF.CharIterator* itr, PDFTRON.PDF.CharIterator* other);

		/// <summary>
		/// Unlike the other Current calls, this returns an int value, not a pointer.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe int GSChangesIteratorCurrent(PDFTRON.PDF.GSChangesIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void GSChangesIteratorNext(PDFTRON.PDF.GSChangesIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool GSChangesIteratorNotEqual(PDFTRON.PDF.GSChangesIterator* itr, PDFTRON.PDF.GSChangesIterator* other);

		/// <summary>
		/// Each destructor takes only the object's address and returns void, so success or failure
		/// cannot be seen from C#.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void FDFDocDestructor(PDFTRON.FDF.FDFDoc* doc);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void FieldDestructor(PDFTRON.PDF.Field* field);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void FieldIteratorDestructor(PDFTRON.PDF.FieldIterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PDFDocDestructor(PDFTRON.PDF.PDFDoc* doc);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void ColorPtDestructor(PDFTRON.PDF.ColorPt* colorpt);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void ResourceHandleDestructor(PDFTRON.SDF.ResourceHandle* handle);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void ResourceHandleAssign(PDFTRON.SDF.ResourceHandle* handle, PDFTRON.SDF.ResourceHandle* other);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void ElementReaderDestructor(PDFTRON.PDF.ElementReader* reader);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void ElementWriterDestructor(PDFTRON.PDF.ElementWriter* writer);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void ElementBuilderDestructor(PDFTRON.PDF.ElementBuilder* builder);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PDFRasterizerDestructor(PDFTRON.PDF.PDFRasterizer* rasterizer);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PDFDrawDestructor(PDFTRON.PDF.PDFDraw* draw);

		/// <summary>
		/// These two take types from the lower-case pdftron.PDF namespace, not from PDFTRON.PDF
		/// like the other engine types, so the two namespaces that differ only in case must not be
		/// mixed up.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PDFViewCtrlErrorCallbackDataDestructor(pdftron.PDF.PDFViewCtrlErrorCallbackData* data);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void CurrPageCallbackDataDestructor(pdftron.PDF.CurrPageCallbackData* data);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PDFViewDestructor(PDFTRON.PDF.PDFView* view);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void NTreeNodeDestructor(PDFTRON.SDF.NTreeNode* node);

		/// <summary>
		/// Both move the const_iterator in place and return nothing; no comparison call for it is
		/// declared among these imports.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void DictMapConstIterDec(std.DictMap.const_iterator* itr);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void DictMapConstIterInc(std.DictMap.const_iterator* itr);

		/// <summary>
		/// Takes and returns nothing, so a failed start-up cannot be seen through this call.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PDFNetInitialize();

		/// <summary>
		/// enable is passed as a single byte (U1), matching a C++ bool rather than a four-byte
		/// BOOL.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void PDFNetSetColorManagement([MarshalAs(UnmanagedType.U1)] bool enable);

		/// <summary>
		/// Bound in PDFNetC, not msvcrt, and returns an int.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe int __crt_dll_initialize();

		/// <summary>
		/// strlen counts bytes up to the first zero byte, so a buffer with no zero makes it read
		/// past its end.
		/// </summary>
		[DllImport("msvcrt", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe uint strlen(sbyte* str);

		/// <summary>
		/// strncpy copies at most count bytes and adds no terminator when src is that long or
		/// longer. With src "abc", count 5 writes a, b, c, 0, 0, but count 2 writes only a, b. It
		/// returns dest.
		/// </summary>
		[DllImport("msvcrt", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe sbyte* strncpy(sbyte* dest, sbyte* src, uint count);

		/// <summary>
		/// User32 functions use StdCall, the Windows API convention. A null lpRect marks the whole
		/// client area for repaint, and a nonzero bErase asks for the background to be erased as
		/// well; the result is nonzero on success.
		/// </summary>
		[DllImport("user32", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe int InvalidateRect(HWND__* hWnd, void* lpRect, int bErase);

		/// <summary>
		/// PostMessageA puts the message in the window's queue and returns at once without waiting
		/// for it to be handled; zero means it could not be posted.
		/// </summary>
		[DllImport("user32", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe int PostMessageA(HWND__* hWnd, uint Msg, uint wParam, int lParam);

		/// <summary>
		/// uIDEvent must be the id the timer was set with on the same window; the result is zero on
		/// failure.
		/// </summary>
		[DllImport("user32", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe int KillTimer(HWND__* hWnd, uint uIDEvent);

		/// <summary>
		/// GetTickCount gives milliseconds since Windows started and wraps to zero after about 49.7
		/// days. Unsigned subtraction still measures across one wrap: from 4294967000 to 200 it
		/// gives 496.
		/// </summary>
		[DllImport("kernel32", CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe uint GetTickCount();
	}
}
