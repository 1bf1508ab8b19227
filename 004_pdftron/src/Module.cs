/*
 * Re-creates, over raw pointers and fixed byte offsets, the small inline parts of the native PDF
 * library's C++ types that managed code needs: std::string, std::vector, std::list and auto_ptr
 * layouts, destroy-and-free helpers, iterator adapters and pinned GC handles. Many helpers take a
 * pointer to native memory laid out as the C++ type and read or write fields at fixed offsets.
 * Helpers that touch the same type must therefore agree on those offsets, as TidyVector and
 * VectorByteLength do for vectors. The viewer section connects native callbacks to managed
 * delegates through GCHandles stored in native structs. It drives repaints through a timer and
 * posted WM_PAINT messages.
 */
using System;
using System.Runtime.InteropServices;

namespace pdftron
{
partial class Module
{
	/// <summary>
	/// Win32 message numbers that OnDrawTimer matches and that both OnDrawTimer and StopDrawing
	/// post.
	/// </summary>
	private const uint WM_PAINT = 15u;
	private const uint WM_TIMER = 275u;
	/// <summary>
	/// Timer id that OnDrawTimer accepts; WM_TIMER messages carrying any other id are ignored.
	/// </summary>
	private const uint DrawTimerId = 1115451u;

	// Converts an unmanaged UTF-16 PDFTRON.UString to a managed string
	public static unsafe string ConvToManagedStr(PDFTRON.UString* str)
	{
		// Passes the exact length, so the copy takes that many UTF-16 units and does not stop at
		// an embedded null; an empty UString yields an empty string.
		return Marshal.PtrToStringUni((IntPtr)UString_c_str(str), (int)UString_length(str));
	}

	// Converts managed string to unmanaged UTF-16 PDFTRON.UString
	public static unsafe void ConvToUString(string managed_str, PDFTRON.UString* out_str)
	{
		// A null input leaves out_str as it was.
		if (managed_str != null)
		{
			// Space for the full length is reserved first because the loop below writes straight
			// into the buffer that UString_c_str returns.
			UString_reserve(out_str, managed_str.Length, 32);
			char* wchar_str = (char*)UString_c_str(out_str);
			// Copies one UTF-16 unit per char, so a surrogate pair passes through as its two
			// units.
			for (int i = 0; i != managed_str.Length; ++i)
			{
				wchar_str[i] = managed_str[i];
			}
		}
	}

	#region std::string

	/// <summary>
	/// Resets the layout to an empty string in inline storage: capacity 15 at offset 24, size 0 at
	/// offset 20, and a zero as the first byte of the buffer at offset 4. Any heap buffer the
	/// string held is not freed here, so this suits only fresh memory or a string whose buffer has
	/// just been freed.
	/// </summary>
	private static unsafe void StdStringInit(std.String* str)
	{
		*(int*)((byte*)str + 24) = 15;
		*(int*)((byte*)str + 20) = 0;
		*((sbyte*)str + 4) = 0;
	}

	public static unsafe std.String* StdStringConstruct(std.String* str, std.String* _Right)
	{
		// Init runs first so the target holds a valid empty string before StdStringAssign writes
		// into it.
		StdStringInit(str);
		// Offset 0 and the largest uint count ask for all of _Right.
		StdStringAssign(str, _Right, 0u, uint.MaxValue);
		return str;
	}

	public static unsafe std.String* StdStringConstruct(std.String* str, sbyte* _Ptr)
	{
		StdStringInit(str);
		// strlen counts bytes up to the terminating zero, so "abc" gives a length of 3.
		uint length = strlen(_Ptr);
		StdStringAssign(str, _Ptr, length);
		return str;
	}

	public static unsafe uint StdStringSize(std.String* str)
	{
		// Size counts the bytes in use, without the terminator, and sits at offset 20 whichever
		// storage mode holds the text.
		return *(uint*)((byte*)str + 20);
	}

	public static unsafe std.String* StdStringAssign(std.String* str, sbyte* _Ptr)
	{
		uint length = strlen(_Ptr);
		return StdStringAssign(str, _Ptr, length);
	}

	public static unsafe void StdStringTidy(std.String* str)
	{
		// A capacity of 16 or more means the text is on the heap and offset 4 holds its pointer;
		// at 15 the text is inline and nothing is freed.
		if (*(uint*)((byte*)str + 24) >= 16u)
		{
			delete(*(void**)((byte*)str + 4));
		}
		// Leaves the string empty and inline, so a second Tidy finds capacity 15 and frees
		// nothing.
		StdStringInit(str);
	}

	public static unsafe sbyte* StdStringCStr(std.String* str)
	{
		// Same rule as StdStringTidy: a capacity of 16 or more returns the heap pointer stored at
		// offset 4, otherwise the address of the inline buffer itself.
		if (*(uint*)((byte*)str + 24) >= 16u)
		{
			return *(sbyte**)((byte*)str + 4);
		}
		return (sbyte*)((byte*)str + 4);
	}

	#endregion

	#region std::vector storage

	// Frees the buffer of a vector and resets its first, last and end pointers.
	private static unsafe void TidyVector(void* vector)
	{
		// The vectors handled here keep first at offset 4, last at offset 8 and end of storage at
		// offset 12.
		byte* v = (byte*)vector;
		void* first = *(void**)(v + 4);
		// An empty vector has a null first pointer, so nothing is freed in that case.
		if (first != null)
		{
			delete(first);
		}
		*(void**)(v + 4) = null;
		*(void**)(v + 8) = null;
		*(void**)(v + 12) = null;
	}

	/// <summary>
	/// Nulls the three pointers without freeing anything, which makes an empty vector from fresh
	/// memory; it suits only memory that owns no buffer yet.
	/// </summary>
	private static unsafe void ClearVector(void* vector)
	{
		byte* v = (byte*)vector;
		*(void**)(v + 4) = null;
		*(void**)(v + 8) = null;
		*(void**)(v + 12) = null;
	}

	/// <summary>
	/// Returns the bytes in use, last minus first, and 0 when no buffer is held; the typed Size
	/// helpers derive element counts from this.
	/// </summary>
	private static unsafe uint VectorByteLength(void* vector)
	{
		byte* v = (byte*)vector;
		byte* first = *(byte**)(v + 4);
		if (first == null)
		{
			return 0u;
		}
		return (uint)(int)(*(byte**)(v + 8) - first);
	}

	public static unsafe void StdVectorPtrDestructor(std.VectorPtr* vector)
	{
		// Destructor and Tidy both free the buffer and leave the vector empty, so either can run
		// again on an already tidied vector.
		TidyVector(vector);
	}

	public static unsafe void StdVectorPtrTidy(std.VectorPtr* vector)
	{
		TidyVector(vector);
	}

	#endregion

	#region pdftron::FDF::FDFFieldIterator

	public static unsafe void* FDFFieldIteratorScalarDelete(PDFTRON.FDF.FDFFieldIterator* itr, uint flags)
	{
		// Runs the destructor first; bit 0 of flags then decides whether the memory is also freed,
		// so flags 0 destroys in place and flags 1 destroys and frees. The pointer is returned
		// either way and must not be used after a free.
		FDFFieldIteratorDestructor(itr);
		if ((flags & 1u) != 0u)
		{
			delete(itr);
		}
		return itr;
	}

	public static unsafe void FDFFieldIteratorDestructor(PDFTRON.FDF.FDFFieldIterator* itr)
	{
		// The destructor frees a vector laid out 16 bytes into the iterator, so its first pointer
		// is at offset 20.
		TidyVector((byte*)itr + 16);
	}

	public static unsafe PDFTRON.FDF.FDFField* IteratorFDFFieldCurrent(PDFTRON.Common.IteratorFDFField* itr)
	{
		// The Common iterator pointer is reinterpreted as the FDF iterator, so both must share one
		// layout.
		return FDFFieldIteratorCurrent((PDFTRON.FDF.FDFFieldIterator*)itr);
	}

	public static unsafe PDFTRON.FDF.FDFFieldIterator* IteratorFDFFieldNext(PDFTRON.Common.IteratorFDFField* itr)
	{
		// Advances in place and returns the same pointer, so calls chain like a C++ prefix
		// increment.
		FDFFieldIteratorNext((PDFTRON.FDF.FDFFieldIterator*)itr);
		return (PDFTRON.FDF.FDFFieldIterator*)itr;
	}

	public static unsafe PDFTRON.FDF.FDFFieldIterator* IteratorFDFFieldAdvance(PDFTRON.Common.IteratorFDFField* itr, int n)
	{
		FDFFieldIteratorAdvance((PDFTRON.FDF.FDFFieldIterator*)itr, n);
		return (PDFTRON.FDF.FDFFieldIterator*)itr;
	}

	/// <summary>
	/// Returned as a one-byte value to match the native bool.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool IteratorFDFFieldNotEqual(PDFTRON.Common.IteratorFDFField* itr, PDFTRON.FDF.FDFFieldIterator* other)
	{
		return FDFFieldIteratorNotEqual((PDFTRON.FDF.FDFFieldIterator*)itr, other);
	}

	#endregion

	#region auto_ptr<pdftron::Filters::Filter>

	public static unsafe std.AutoPtrFilter* AutoPtrFilterConstruct(std.AutoPtrFilter* ptr, PDFTRON.Filters.Filter* _Ptr)
	{
		*(PDFTRON.Filters.Filter**)ptr = _Ptr;
		return ptr;
	}

	public static unsafe std.AutoPtrFilter* AutoPtrFilterConstruct(std.AutoPtrFilter* ptr, std.AutoPtrFilter* _Right)
	{
		*(PDFTRON.Filters.Filter**)ptr = AutoPtrFilterRelease(_Right);
		return ptr;
	}

	public static unsafe PDFTRON.Filters.Filter* AutoPtrFilterRelease(std.AutoPtrFilter* ptr)
	{
		// Returns the held pointer and nulls the field, so the caller now owns it; an empty
		// auto_ptr returns null.
		PDFTRON.Filters.Filter* filter = *(PDFTRON.Filters.Filter**)ptr;
		*(PDFTRON.Filters.Filter**)ptr = null;
		return filter;
	}

	public static unsafe std.AutoPtrFilterRef* AutoPtrFilterToRef(std.AutoPtrFilter* ptr, std.AutoPtrFilterRef* reference)
	{
		*(std.AutoPtrFilter**)reference = ptr;
		return reference;
	}

	#endregion

	#region auto_ptr<pdftron::SDF::Doc>

	public static unsafe std.AutoPtrSDFDoc* AutoPtrSDFDocConstruct(std.AutoPtrSDFDoc* ptr, PDFTRON.SDF.Doc* _Ptr)
	{
		*(PDFTRON.SDF.Doc**)ptr = _Ptr;
		return ptr;
	}

	public static unsafe std.AutoPtrSDFDoc* AutoPtrSDFDocConstruct(std.AutoPtrSDFDoc* ptr, std.AutoPtrSDFDoc* _Right)
	{
		*(PDFTRON.SDF.Doc**)ptr = AutoPtrSDFDocRelease(_Right);
		return ptr;
	}

	public static unsafe PDFTRON.SDF.Doc* AutoPtrSDFDocRelease(std.AutoPtrSDFDoc* ptr)
	{
		PDFTRON.SDF.Doc* doc = *(PDFTRON.SDF.Doc**)ptr;
		*(PDFTRON.SDF.Doc**)ptr = null;
		return doc;
	}

	#endregion

	#region auto_ptr<pdftron::FDF::FDFDoc>

	public static unsafe PDFTRON.FDF.FDFDoc* AutoPtrFDFDocRelease(std.AutoPtrFDFDoc* ptr)
	{
		PDFTRON.FDF.FDFDoc* doc = *(PDFTRON.FDF.FDFDoc**)ptr;
		*(PDFTRON.FDF.FDFDoc**)ptr = null;
		return doc;
	}

	public static unsafe void AutoPtrFDFDocDestructor(std.AutoPtrFDFDoc* ptr)
	{
		// Only a non-null document is destroyed and then freed; the field itself is not cleared.
		PDFTRON.FDF.FDFDoc* doc = *(PDFTRON.FDF.FDFDoc**)ptr;
		if (doc != null)
		{
			FDFDocDestructor(doc);
			delete(doc);
		}
	}

	#endregion

	#region auto_ptr<pdftron::SDF::SecurityHandler>

	public static unsafe std.AutoPtrSecurityHandler* AutoPtrSecurityHandlerConstruct(std.AutoPtrSecurityHandler* ptr, PDFTRON.SDF.SecurityHandler* _Ptr)
	{
		*(PDFTRON.SDF.SecurityHandler**)ptr = _Ptr;
		return ptr;
	}

	public static unsafe std.AutoPtrSecurityHandler* AutoPtrSecurityHandlerConstruct(std.AutoPtrSecurityHandler* ptr, std.AutoPtrSecurityHandler* _Right)
	{
		*(PDFTRON.SDF.SecurityHandler**)ptr = AutoPtrSecurityHandlerRelease(_Right);
		return ptr;
	}

	public static unsafe PDFTRON.SDF.SecurityHandler* AutoPtrSecurityHandlerRelease(std.AutoPtrSecurityHandler* ptr)
	{
		PDFTRON.SDF.SecurityHandler* handler = *(PDFTRON.SDF.SecurityHandler**)ptr;
		*(PDFTRON.SDF.SecurityHandler**)ptr = null;
		return handler;
	}

	#endregion

	#region auto_ptr<Gdiplus::Bitmap> and owned arrays

	public static unsafe std.AutoPtrBitmap* AutoPtrBitmapConstruct(std.AutoPtrBitmap* ptr, Gdiplus.Bitmap* _Ptr)
	{
		*(Gdiplus.Bitmap**)ptr = _Ptr;
		return ptr;
	}

	public static unsafe Gdiplus.Bitmap* AutoPtrBitmapGet(std.AutoPtrBitmap* ptr)
	{
		// Reads the pointer without releasing it, so the auto_ptr still owns the bitmap.
		return *(Gdiplus.Bitmap**)ptr;
	}

	public static unsafe std.AutoArrayUC* AutoArrayUCConstruct(std.AutoArrayUC* ptr, byte* _Ptr)
	{
		*(byte**)ptr = _Ptr;
		return ptr;
	}

	public static unsafe void AutoArrayUCDestructor(std.AutoArrayUC* ptr)
	{
		// Frees the array held in the first field; the field is left unchanged.
		delete(*(byte**)ptr);
	}

	public static unsafe byte* AutoArrayUCGet(std.AutoArrayUC* ptr)
	{
		return *(byte**)ptr;
	}

	public static unsafe std.AutoArrayUS* AutoArrayUSConstruct(std.AutoArrayUS* ptr, ushort* _Ptr)
	{
		*(ushort**)ptr = _Ptr;
		return ptr;
	}

	public static unsafe void AutoArrayUSDestructor(std.AutoArrayUS* ptr)
	{
		delete(*(ushort**)ptr);
	}

	public static unsafe ushort* AutoArrayUSGet(std.AutoArrayUS* ptr)
	{
		return *(ushort**)ptr;
	}

	public static unsafe std.AutoArrayDouble* AutoArrayDoubleConstruct(std.AutoArrayDouble* ptr, double* _Ptr)
	{
		*(double**)ptr = _Ptr;
		return ptr;
	}

	public static unsafe void AutoArrayDoubleDestructor(std.AutoArrayDouble* ptr)
	{
		delete(*(double**)ptr);
	}

	public static unsafe double* AutoArrayDoubleGet(std.AutoArrayDouble* ptr)
	{
		return *(double**)ptr;
	}

	public static unsafe std.AutoArrayDoubleRef* AutoArrayDoubleToRef(std.AutoArrayDouble* ptr, std.AutoArrayDoubleRef* reference)
	{
		*(std.AutoArrayDouble**)reference = ptr;
		return reference;
	}

	#endregion

	#region Pinned managed buffers

	public static unsafe PinnedChars* PinnedCharsConstruct(PinnedChars* pin, object o)
	{
		// Pins o so the collector cannot move it, then stores the handle as a 32-bit int in the
		// first field; the pin lasts until PinnedCharsFree.
		GCHandle handle = GCHandle.Alloc(o, GCHandleType.Pinned);
		*(int*)pin = ((IntPtr)handle).ToInt32();
		return pin;
	}

	public static unsafe void PinnedCharsFree(PinnedChars* pin)
	{
		// Rebuilds the GCHandle from the stored int, which must come from PinnedCharsConstruct and
		// not have been freed already.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)pin);
		// Releasing the pin lets the collector move or reclaim the object, and zeroing the field
		// marks the wrapper as freed.
		handle.Free();
		*(int*)pin = 0;
	}

	public static unsafe sbyte* PinnedCharsGet(PinnedChars* pin)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)pin);
		// The address stays valid only while the pin is held; for an array it is the address of
		// the first element.
		return (sbyte*)handle.AddrOfPinnedObject().ToPointer();
	}

	public static unsafe PinnedBytes* PinnedBytesConstruct(PinnedBytes* pin, object o)
	{
		// Same scheme as PinnedCharsConstruct, with the address later handed out as bytes.
		GCHandle handle = GCHandle.Alloc(o, GCHandleType.Pinned);
		*(int*)pin = ((IntPtr)handle).ToInt32();
		return pin;
	}

	public static unsafe void PinnedBytesFree(PinnedBytes* pin)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)pin);
		handle.Free();
		*(int*)pin = 0;
	}

	public static unsafe byte* PinnedBytesGet(PinnedBytes* pin)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)pin);
		return (byte*)handle.AddrOfPinnedObject().ToPointer();
	}

	public static unsafe void GCRootDelegateFree(GCRootDelegate* root)
	{
		// The first field holds a GCHandle stored as an int; freeing it drops the root that kept
		// the delegate alive, and the field is then zeroed.
		GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
		handle.Free();
		*(int*)root = 0;
	}

	public static unsafe void GCRootObjectFree(GCRootObject* root)
	{
		GCHandle handle = (GCHandle)new IntPtr(*(int*)root);
		handle.Free();
		*(int*)root = 0;
	}

	#endregion

	#region pdftron::PDF object destructors

	public static unsafe void* PageIteratorScalarDelete(PDFTRON.PDF.PageIterator* itr, uint flags)
	{
		// Same pattern as FDFFieldIteratorScalarDelete: destroy, then free only when bit 0 of
		// flags is set.
		PageIteratorDestructor(itr);
		if ((flags & 1u) != 0u)
		{
			delete(itr);
		}
		return itr;
	}

	public static unsafe void PageIteratorDestructor(PDFTRON.PDF.PageIterator* itr)
	{
		// The page iterator is treated as a vector from its very start, so its first pointer is at
		// offset 4.
		TidyVector(itr);
	}

	public static unsafe void* FieldScalarDelete(PDFTRON.PDF.Field* field, uint flags)
	{
		FieldDestructor(field);
		if ((flags & 1u) != 0u)
		{
			delete(field);
		}
		return field;
	}

	public static unsafe void* FieldIteratorScalarDelete(PDFTRON.PDF.FieldIterator* fiter, uint flags)
	{
		FieldIteratorDestructor(fiter);
		if ((flags & 1u) != 0u)
		{
			delete(fiter);
		}
		return fiter;
	}

	public static unsafe void* PDFDocScalarDelete(PDFTRON.PDF.PDFDoc* doc, uint flags)
	{
		PDFDocDestructor(doc);
		if ((flags & 1u) != 0u)
		{
			delete(doc);
		}
		return doc;
	}

	public static unsafe void* ColorPtScalarDelete(PDFTRON.PDF.ColorPt* colorpt, uint flags)
	{
		ColorPtDestructor(colorpt);
		if ((flags & 1u) != 0u)
		{
			delete(colorpt);
		}
		return colorpt;
	}

	public static unsafe void FunctionDestructor(PDFTRON.PDF.Function* f)
	{
		// Function, Shading and Font begin with a ResourceHandle, so destroying that base is the
		// whole destructor here.
		ResourceHandleDestructor((PDFTRON.SDF.ResourceHandle*)f);
	}

	public static unsafe void ShadingDestructor(PDFTRON.PDF.Shading* f)
	{
		ResourceHandleDestructor((PDFTRON.SDF.ResourceHandle*)f);
	}

	public static unsafe void FontDestructor(PDFTRON.PDF.Font* f)
	{
		ResourceHandleDestructor((PDFTRON.SDF.ResourceHandle*)f);
	}

	public static unsafe PDFTRON.PDF.ColorSpace* ColorSpaceAssign(PDFTRON.PDF.ColorSpace* cs, PDFTRON.PDF.ColorSpace* rcs)
	{
		// Assignment also works on the ResourceHandle base, and returning cs allows chained
		// assignment.
		ResourceHandleAssign((PDFTRON.SDF.ResourceHandle*)cs, (PDFTRON.SDF.ResourceHandle*)rcs);
		return cs;
	}

	public static unsafe PDFTRON.PDF.Font* FontAssign(PDFTRON.PDF.Font* f, PDFTRON.PDF.Font* rf)
	{
		ResourceHandleAssign((PDFTRON.SDF.ResourceHandle*)f, (PDFTRON.SDF.ResourceHandle*)rf);
		return f;
	}

	public static unsafe void* ElementReaderScalarDelete(PDFTRON.PDF.ElementReader* elementreader, uint flags)
	{
		ElementReaderDestructor(elementreader);
		if ((flags & 1u) != 0u)
		{
			delete(elementreader);
		}
		return elementreader;
	}

	public static unsafe void* ElementWriterScalarDelete(PDFTRON.PDF.ElementWriter* elementwriter, uint flags)
	{
		ElementWriterDestructor(elementwriter);
		if ((flags & 1u) != 0u)
		{
			delete(elementwriter);
		}
		return elementwriter;
	}

	public static unsafe void* ElementBuilderScalarDelete(PDFTRON.PDF.ElementBuilder* builder, uint flags)
	{
		ElementBuilderDestructor(builder);
		if ((flags & 1u) != 0u)
		{
			delete(builder);
		}
		return builder;
	}

	public static unsafe void* PatternColorScalarDelete(PDFTRON.PDF.PatternColor* pc, uint flags)
	{
		PatternColorDestructor(pc);
		if ((flags & 1u) != 0u)
		{
			delete(pc);
		}
		return pc;
	}

	public static unsafe void PatternColorDestructor(PDFTRON.PDF.PatternColor* pc)
	{
		// The pattern color keeps its ResourceHandle 8 bytes in, not at the start.
		ResourceHandleDestructor((PDFTRON.SDF.ResourceHandle*)((byte*)pc + 8));
	}

	public static unsafe void BorderStyleDestructor(PDFTRON.PDF.Annot.BorderStyle* style)
	{
		// Frees the vector that starts 16 bytes into the border style.
		TidyVector((byte*)style + 16);
	}

	public static unsafe void* PDFRasterizerScalarDelete(PDFTRON.PDF.PDFRasterizer* driver, uint flags)
	{
		PDFRasterizerDestructor(driver);
		if ((flags & 1u) != 0u)
		{
			delete(driver);
		}
		return driver;
	}

	public static unsafe void* PDFDrawScalarDelete(PDFTRON.PDF.PDFDraw* pdf_draw, uint flags)
	{
		PDFDrawDestructor(pdf_draw);
		if ((flags & 1u) != 0u)
		{
			delete(pdf_draw);
		}
		return pdf_draw;
	}

	#endregion

	#region pdftron:PDF::Font::LogFont

	// Fills a native LOGFONTA from a System.Drawing.Font using Font.ToLogFont.
	public static unsafe void LOGFONTFromFont(System.Drawing.Font font, tagLOGFONTA* logfont)
	{
		// Font.ToLogFont fills this managed struct, and its fields are then copied one by one into
		// the native struct.
		pdftron.PDF.LogFont log_font = new pdftron.PDF.LogFont();
		font.ToLogFont(log_font);
		logfont->lfHeight = log_font.lfHeight;
		logfont->lfWidth = log_font.lfWidth;
		logfont->lfEscapement = log_font.lfEscapement;
		logfont->lfOrientation = log_font.lfOrientation;
		logfont->lfWeight = log_font.lfWeight;
		// The byte-sized LOGFONTA fields take narrowing casts from the managed fields.
		logfont->lfItalic = (byte)log_font.lfItalic;
		logfont->lfUnderline = (byte)log_font.lfUnderline;
		logfont->lfStrikeOut = (byte)log_font.lfStrikeOut;
		logfont->lfCharSet = (byte)log_font.lfCharSet;
		logfont->lfOutPrecision = (byte)log_font.lfOutPrecision;
		logfont->lfClipPrecision = (byte)log_font.lfClipPrecision;
		logfont->lfQuality = (byte)log_font.lfQuality;
		logfont->lfPitchAndFamily = (byte)log_font.lfPitchAndFamily;
		// The face name is converted to an ANSI copy in unmanaged memory, because LOGFONTA holds
		// single-byte characters.
		sbyte* face_name_ptr = (sbyte*)Marshal.StringToHGlobalAnsi(log_font.lfFaceName);
		// Copies at most 32 bytes, the size of the lfFaceName array.
		strncpy(logfont->lfFaceName, face_name_ptr, 32u);
		// The temporary ANSI copy is freed once it has been copied.
		Marshal.FreeHGlobal((IntPtr)face_name_ptr);
	}

	#endregion

	#region pdftron::PDF::PDFViewCtrl drawing and callbacks

	public static unsafe pdftron.PDF.DrawTimer* DrawTimerConstruct(pdftron.PDF.DrawTimer* timer)
	{
		// Sets the window handle at offset 0, timer id at 4 and start tick at 8 to zero, a byte at
		// 12 that StopDrawing sets to 1 to zero, and a byte at 13 that decides whether StopDrawing
		// kills the timer to 1.
		byte* t = (byte*)timer;
		*(int*)t = 0;
		*(int*)(t + 4) = 0;
		*(int*)(t + 8) = 0;
		t[12] = 0;
		t[13] = 1;
		return timer;
	}

	public static unsafe void OnPDFViewCtrlError(sbyte* message, void* data)
	{
		// With null data there is no delegate to call, so nothing happens.
		if (data != null)
		{
			// Turns the native null-terminated 8-bit message into a managed string before the
			// call.
			string message_str = new string(message);
			// The callback data holds two GCHandles stored as ints: the user data at offset 4 and
			// the delegate at offset 0.
			GCHandle data_handle = (GCHandle)new IntPtr(*(int*)((byte*)data + 4));
			object user_data = data_handle.Target;
			GCHandle callback_handle = (GCHandle)new IntPtr(*(int*)data);
			((pdftron.PDF.PDFViewErrorDelegate)callback_handle.Target).Invoke(message_str, user_data);
		}
	}

	public static unsafe void OnPDFViewCtrlCurrentPage(int current_page, int num_pages, void* data)
	{
		// Same lookup as OnPDFViewCtrlError; the page number and page count pass straight through.
		if (data != null)
		{
			GCHandle data_handle = (GCHandle)new IntPtr(*(int*)((byte*)data + 4));
			object user_data = data_handle.Target;
			GCHandle callback_handle = (GCHandle)new IntPtr(*(int*)data);
			((pdftron.PDF.PDFViewCurrentPageDelegate)callback_handle.Target).Invoke(current_page, num_pages, user_data);
		}
	}

	public static unsafe void OnDrawTimer(HWND__* hWnd, uint nMsg, uint nIDEvent, uint dwTime)
	{
		// Ignores any message other than WM_TIMER carrying the draw timer's id, such as ticks from
		// another timer on the same window.
		if (nMsg == WM_TIMER && nIDEvent == DrawTimerId)
		{
			// Marks the whole client area dirty without erasing the background, then posts
			// WM_PAINT so a repaint is queued.
			InvalidateRect(hWnd, null, 0);
			PostMessageA(hWnd, WM_PAINT, 0u, 0);
		}
	}

	public static unsafe void StopDrawing(void* data, [MarshalAs(UnmanagedType.U1)] bool canceled)
	{
		// data is read with the same offsets that DrawTimerConstruct writes.
		byte* timer = (byte*)data;
		HWND__* hwnd = *(HWND__**)timer;
		// Without a window there is nothing to repaint, so the call returns and leaves both flags
		// unchanged.
		if (hwnd == null)
		{
			return;
		}
		// When the byte at 13 is set, the timer whose id is stored at offset 4 is killed before
		// the byte at 12 is set.
		if (timer[13] != 0)
		{
			KillTimer(hwnd, *(uint*)(timer + 4));
			timer[12] = 1;
			// A cancel less than 10 ms after the tick stored at offset 8 skips the repaint.
			// Unsigned subtraction keeps this right across the GetTickCount wrap: a stored
			// 4294967290 and a current 3 give 9, so the method returns early.
			if (canceled && GetTickCount() - *(uint*)(timer + 8) < 10u)
			{
				return;
			}
		}
		else
		{
			timer[12] = 1;
		}
		// Every path that reaches here ends with a full invalidate and a posted WM_PAINT, so the
		// last state is drawn.
		InvalidateRect(hwnd, null, 0);
		PostMessageA(hwnd, WM_PAINT, 0u, 0);
	}

	public static unsafe void* PDFViewCtrlErrorCallbackDataScalarDelete(pdftron.PDF.PDFViewCtrlErrorCallbackData* data, uint flags)
	{
		// Destroy, then free only when bit 0 of flags is set, as for the other ScalarDelete
		// helpers.
		PDFViewCtrlErrorCallbackDataDestructor(data);
		if ((flags & 1u) != 0u)
		{
			delete(data);
		}
		return data;
	}

	public static unsafe void* CurrPageCallbackDataScalarDelete(pdftron.PDF.CurrPageCallbackData* data, uint flags)
	{
		CurrPageCallbackDataDestructor(data);
		if ((flags & 1u) != 0u)
		{
			delete(data);
		}
		return data;
	}

	#endregion

	#region std::vector<unsigned char>

	public static unsafe std.VectorUC* StdVectorUCConstruct(std.VectorUC* vector)
	{
		// Nulls the pointers without freeing, which fits fresh memory that owns no buffer.
		ClearVector(vector);
		return vector;
	}

	public static unsafe void StdVectorUCDestructor(std.VectorUC* vector)
	{
		TidyVector(vector);
	}

	public static unsafe void StdVectorUCTidy(std.VectorUC* vector)
	{
		TidyVector(vector);
	}

	public static unsafe void StdVectorUCResize(std.VectorUC* vector, uint _Newsize)
	{
		// Delegates to the overload that takes a fill value, passing 0.
		StdVectorUCResize(vector, _Newsize, (byte)0);
	}

	public static unsafe uint StdVectorUCSize(std.VectorUC* vector)
	{
		// Elements are one byte, so the byte length is the element count.
		return VectorByteLength(vector);
	}

	public static unsafe byte* StdVectorUCUfill(std.VectorUC* vector, byte* _Ptr, uint _Count, byte* _Val)
	{
		// Fills _Count bytes at the uninitialized _Ptr with *_Val, passing the vector as its
		// allocator, and returns the address just past the filled range.
		StdUninitFillUC(_Ptr, _Count, _Val, (std.AllocatorUC*)vector, default(std._Scalar_ptr_iterator_tag));
		return _Ptr + _Count;
	}

	public static unsafe byte* StdVectorUCUmove(std.VectorUC* vector, byte* _First, byte* _Last, byte* _Ptr)
	{
		// Copies [_First, _Last) into uninitialized storage at _Ptr and returns the end of the
		// copy.
		return StdUninitCopyUC(_First, _Last, _Ptr, (std.AllocatorUC*)vector, default(std._Scalar_ptr_iterator_tag));
	}

	#endregion

	#region std::vector<unsigned short>

	public static unsafe void StdVectorUSDestructor(std.VectorUS* vector)
	{
		TidyVector(vector);
	}

	public static unsafe void StdVectorUSTidy(std.VectorUS* vector)
	{
		TidyVector(vector);
	}

	#endregion

	#region std::vector<double>

	public static unsafe std.VectorDouble* StdVectorDoubleConstruct(std.VectorDouble* vector)
	{
		ClearVector(vector);
		return vector;
	}

	public static unsafe void StdVectorDoubleDestructor(std.VectorDouble* vector)
	{
		TidyVector(vector);
	}

	public static unsafe void StdVectorDoubleTidy(std.VectorDouble* vector)
	{
		TidyVector(vector);
	}

	public static unsafe void StdVectorDoubleResize(std.VectorDouble* vector, uint _Newsize)
	{
		StdVectorDoubleResize(vector, _Newsize, 0d);
	}

	public static unsafe uint StdVectorDoubleSize(std.VectorDouble* vector)
	{
		// Shifting the byte length right by 3 divides by the 8-byte size of a double, so 40 bytes
		// give 5 elements.
		return (uint)((int)VectorByteLength(vector) >> 3);
	}

	public static unsafe double* StdVectorDoubleUfill(std.VectorDouble* vector, double* _Ptr, uint _Count, double* _Val)
	{
		StdUninitFillDouble(_Ptr, _Count, _Val, (std.AllocatorDouble*)vector, default(std._Scalar_ptr_iterator_tag));
		return _Ptr + _Count;
	}

	public static unsafe double* StdVectorDoubleUmove(std.VectorDouble* vector, double* _First, double* _Last, double* _Ptr)
	{
		return StdUninitCopyDouble(_First, _Last, _Ptr, (std.AllocatorDouble*)vector, default(std._Scalar_ptr_iterator_tag));
	}

	public static unsafe double* StdCopyDouble(double* _First, double* _Last, double* _Dest)
	{
		// Supplies the scalar pointer tag that picks the overload for plain pointers.
		return StdCopyDouble(_First, _Last, _Dest, default(std._Scalar_ptr_iterator_tag));
	}

	#endregion

	#region std::vector<char>

	public static unsafe void StdVectorCharDestructor(std.VectorChar* vector)
	{
		TidyVector(vector);
	}

	public static unsafe uint StdVectorCharSize(std.VectorChar* vector)
	{
		// char elements are one byte, so the byte length equals the element count.
		return VectorByteLength(vector);
	}

	public static unsafe sbyte* StdVectorCharUfill(std.VectorChar* vector, sbyte* _Ptr, uint _Count, sbyte* _Val)
	{
		StdUninitFillChar(_Ptr, _Count, _Val, (std.AllocatorChar*)vector, default(std._Scalar_ptr_iterator_tag));
		return _Ptr + _Count;
	}

	#endregion

	#region Common iterators

	public static unsafe PDFTRON.PDF.Field* IteratorFieldCurrent(PDFTRON.Common.IteratorField* itr)
	{
		// As with the FDF field iterators, each Common iterator pointer is reinterpreted as the
		// matching PDF iterator, so the two must share a layout.
		return FieldIteratorCurrent((PDFTRON.PDF.FieldIterator*)itr);
	}

	public static unsafe PDFTRON.PDF.FieldIterator* IteratorFieldNext(PDFTRON.Common.IteratorField* itr)
	{
		FieldIteratorNext((PDFTRON.PDF.FieldIterator*)itr);
		return (PDFTRON.PDF.FieldIterator*)itr;
	}

	public static unsafe PDFTRON.PDF.FieldIterator* IteratorFieldAdvance(PDFTRON.Common.IteratorField* itr, int n)
	{
		FieldIteratorAdvance((PDFTRON.PDF.FieldIterator*)itr, n);
		return (PDFTRON.PDF.FieldIterator*)itr;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool IteratorFieldNotEqual(PDFTRON.Common.IteratorField* itr, PDFTRON.PDF.FieldIterator* other)
	{
		return FieldIteratorNotEqual((PDFTRON.PDF.FieldIterator*)itr, other);
	}

	public static unsafe PDFTRON.PDF.Page* IteratorPageCurrent(PDFTRON.Common.IteratorPage* itr)
	{
		return PageIteratorCurrent((PDFTRON.PDF.PageIterator*)itr);
	}

	public static unsafe PDFTRON.PDF.PageIterator* IteratorPageNext(PDFTRON.Common.IteratorPage* itr)
	{
		PageIteratorNext((PDFTRON.PDF.PageIterator*)itr);
		return (PDFTRON.PDF.PageIterator*)itr;
	}

	public static unsafe PDFTRON.PDF.PageIterator* IteratorPagePrev(PDFTRON.Common.IteratorPage* itr)
	{
		// Steps back in place and returns the same pointer.
		PageIteratorPrev((PDFTRON.PDF.PageIterator*)itr);
		return (PDFTRON.PDF.PageIterator*)itr;
	}

	public static unsafe PDFTRON.PDF.PageIterator* IteratorPageAdvance(PDFTRON.Common.IteratorPage* itr, int n)
	{
		PageIteratorAdvance((PDFTRON.PDF.PageIterator*)itr, n);
		return (PDFTRON.PDF.PageIterator*)itr;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool IteratorPageNotEqual(PDFTRON.Common.IteratorPage* itr, PDFTRON.PDF.PageIterator* other)
	{
		return PageIteratorNotEqual((PDFTRON.PDF.PageIterator*)itr, other);
	}

	public static unsafe PDFTRON.PDF.CharData* IteratorCharDataCurrent(PDFTRON.Common.IteratorCharData* itr)
	{
		return CharIteratorCurrent((PDFTRON.PDF.CharIterator*)itr);
	}

	public static unsafe PDFTRON.PDF.CharIterator* IteratorCharDataNext(PDFTRON.Common.IteratorCharData* itr)
	{
		CharIteratorNext((PDFTRON.PDF.CharIterator*)itr);
		return (PDFTRON.PDF.CharIterator*)itr;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool IteratorCharDataNotEqual(PDFTRON.Common.IteratorCharData* itr, PDFTRON.PDF.CharIterator* other)
	{
		return CharIteratorNotEqual((PDFTRON.PDF.CharIterator*)itr, other);
	}

	public static unsafe int IteratorIntCurrent(PDFTRON.Common.IteratorInt* itr)
	{
		// The integer iterator is backed by the graphics-state changes iterator, so Current yields
		// its int values.
		return GSChangesIteratorCurrent((PDFTRON.PDF.GSChangesIterator*)itr);
	}

	public static unsafe PDFTRON.PDF.GSChangesIterator* IteratorIntNext(PDFTRON.Common.IteratorInt* itr)
	{
		GSChangesIteratorNext((PDFTRON.PDF.GSChangesIterator*)itr);
		return (PDFTRON.PDF.GSChangesIterator*)itr;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool IteratorIntNotEqual(PDFTRON.Common.IteratorInt* itr, PDFTRON.PDF.GSChangesIterator* other)
	{
		return GSChangesIteratorNotEqual((PDFTRON.PDF.GSChangesIterator*)itr, other);
	}

	#endregion

	#region std::list<pdftron::PDF::Page>

	/// <summary>
	/// Allocates the sentinel head node and stores it at offset 4, and sets the element count at
	/// offset 8 to 0; an empty list is just this head.
	/// </summary>
	public static unsafe std.ListPage* StdListPageConstruct(std.ListPage* list)
	{
		*(void**)((byte*)list + 4) = StdListPageBuyNode(list);
		*(int*)((byte*)list + 8) = 0;
		return list;
	}

	public static unsafe void StdListPageDestructor(std.ListPage* list)
	{
		// Clears the element nodes first, then frees the head node and nulls its pointer, so the
		// list cannot be used again until it is constructed anew.
		StdListPageClear(list);
		delete(*(void**)((byte*)list + 4));
		*(void**)((byte*)list + 4) = null;
	}

	public static unsafe void StdListPageTidy(std.ListPage* list)
	{
		StdListPageClear(list);
		delete(*(void**)((byte*)list + 4));
		*(void**)((byte*)list + 4) = null;
	}

	/// <summary>
	/// The end iterator points at the head node, so iteration stops when it comes back around to
	/// it.
	/// </summary>
	public static unsafe std.ListPage.iterator* StdListPageEnd(std.ListPage* list, std.ListPage.iterator* result)
	{
		*(void**)result = *(void**)((byte*)list + 4);
		return result;
	}

	public static unsafe PDFTRON.PDF.Page* StdListPageIterDereference(std.ListPage.iterator* itr)
	{
		// A node holds next at offset 0, prev at offset 4 and the Page value from offset 8, so
		// dereferencing returns the address of that value.
		return (PDFTRON.PDF.Page*)(*(byte**)itr + 8);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	public static unsafe bool StdListPageConstIterNotEqual(std.ListPage.const_iterator* itr, std.ListPage.const_iterator* _Right)
	{
		// Two iterators are equal exactly when they point at the same node.
		return *(void**)itr != *(void**)_Right;
	}

	public static unsafe std.ListPageVal._Node* StdListPageNodeConstruct(std.ListPageVal._Node* node, std.ListPageVal._Node* _Nextarg, std.ListPageVal._Node* _Prevarg, PDFTRON.PDF.Page* _Myvalarg)
	{
		*(std.ListPageVal._Node**)node = _Nextarg;
		*(std.ListPageVal._Node**)((byte*)node + 4) = _Prevarg;
		// The links are stored first, then the Page is copy-constructed into the node's value slot
		// at offset 8.
		PageCopyConstruct((PDFTRON.PDF.Page*)((byte*)node + 8), _Myvalarg);
		return node;
	}

	#endregion
}
}
