// Stand-in declarations of the PDF engine's native types, which cannot be had here. The wrapper
// code only passes pointers to them, so each is a plain struct; the engine stand-in
// (stubs/native/PDFNetC.c) never looks inside them.
using System.Runtime.InteropServices;

namespace PDFTRON
{
	/// <summary>
	/// Every struct here is empty, so sizeof gives 1 byte, unlike the engine's native types and the
	/// C++ std classes, which have real sizes. Only pointers to them mean anything, and nothing may
	/// be read, copied or allocated through them.
	/// </summary>
	public struct UString { }

	namespace Common
	{
		public struct IteratorCharData { }
		public struct IteratorFDFField { }
		public struct IteratorField { }
		public struct IteratorInt { }
		public struct IteratorNameTree { }
		public struct IteratorNumberTree { }
		public struct IteratorPage { }
	}

	namespace FDF
	{
		public struct FDFDoc { }
		public struct FDFField { }
		public struct FDFFieldIterator { }
	}

	namespace Filters
	{
		public struct Filter { }
	}

	namespace PDF
	{
		public struct Annot { public struct BorderStyle { } }
		public struct CharData { }
		public struct CharIterator { }
		public struct ColorPt { }
		public struct ColorSpace { }
		public struct ElementBuilder { }
		public struct ElementReader { }
		public struct ElementWriter { }
		public struct Field { }
		public struct FieldIterator { }
		public struct Font { }
		public struct Function { }
		public struct GSChangesIterator { }
		public struct PDFDoc { }
		public struct PDFDraw { }
		public struct PDFRasterizer { }
		public struct PDFView { }
		public struct Page { }
		public struct PageIterator { }
		public struct PatternColor { }
		public struct Shading { }
	}

	namespace SDF
	{
		public struct Bool { }
		public struct Container { }
		public struct Dict { }
		public struct Doc { }
		public struct NTreeNode { }
		public struct NameTreeIterator { }
		public struct Null { }
		public struct NumberTreeIterator { }
		public struct Obj { }
		public struct ResourceHandle { }
		public struct SecurityDescriptor { }
		public struct SecurityHandler { }
	}
}

namespace std
{
	public struct _Scalar_ptr_iterator_tag { }
	public struct AllocatorChar { }
	public struct AllocatorDouble { }
	public struct AllocatorUC { }
	public struct AutoArrayDouble { }
	public struct AutoArrayDoubleRef { }
	public struct AutoArrayUC { }
	public struct AutoArrayUS { }
	public struct AutoPtrBitmap { }
	public struct AutoPtrFDFDoc { }
	public struct AutoPtrFilter { }
	public struct AutoPtrFilterRef { }
	public struct AutoPtrObj { }
	public struct AutoPtrSDFDoc { }
	public struct AutoPtrSecurityHandler { }
	public struct bidirectional_iterator_tag { }
	public struct DictMap { public struct iterator { } public struct const_iterator { } }
	public struct DictMapPair { }
	public struct DictMapVal { public struct _Node { } }
	public struct ListPage { public struct iterator { } public struct const_iterator { } }
	public struct ListPageVal { public struct _Node { } }
	public struct logic_error { }
	public struct String { }
	public struct StringBuffer { }
	public struct Vector { }
	public struct VectorChar { }
	public struct VectorDouble { }
	public struct VectorPtr { }
	public struct VectorUC { }
	public struct VectorUS { }
}

namespace Gdiplus
{
	public struct Bitmap { }
}

public struct HINSTANCE__ { }
public struct HWND__ { }
public struct GCRootSecurityHandler { }
public struct GCRootStdSecurityHandler { }
public struct PinnedChars { }
public struct PinnedBytes { }
public struct GCRootObject { }
public struct GCRootDelegate { }

[StructLayout(LayoutKind.Sequential)]
public unsafe struct tagLOGFONTA
{
	public int lfHeight;
	public int lfWidth;
	public int lfEscapement;
	public int lfOrientation;
	public int lfWeight;
	public byte lfItalic;
	public byte lfUnderline;
	public byte lfStrikeOut;
	public byte lfCharSet;
	public byte lfOutPrecision;
	public byte lfClipPrecision;
	public byte lfQuality;
	public byte lfPitchAndFamily;
	public fixed sbyte lfFaceName[32];
}

namespace pdftron.PDF
{
	public struct DrawTimer { }
	public struct CurrPageCallbackData { }
	public struct PDFViewCtrlErrorCallbackData { }
}
