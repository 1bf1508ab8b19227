// Stand-in for the PDF library's rendering members, which are not rebuilt here: a PDFView has no
// native view of its own and draws nothing; PDFDraw.Export writes a blank image of the page's
// size (1 pixel per point) in the format asked for.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace pdftron.PDF
{
	public partial class PDFView
	{
		internal void ImplInit() { }

		public System.Drawing.Drawing2D.Matrix GetDeviceTransform(int page_num)
		{
			return new System.Drawing.Drawing2D.Matrix();
		}

		protected new void Finalize()
		{
			Close(false);
		}
	}

	public partial class PDFDraw
	{
		public void Export(Page page, string filename, string format, pdftron.SDF.Obj encoder_params)
		{
			ImageFormat f;
			switch (format.ToUpperInvariant())
			{
				case "JPEG": case "JPG": f = ImageFormat.Jpeg; break;
				case "BMP": f = ImageFormat.Bmp; break;
				case "TIFF": case "TIF": f = ImageFormat.Tiff; break;
				case "GIF": f = ImageFormat.Gif; break;
				default: f = ImageFormat.Png; break;
			}
			using (Bitmap bm = new Bitmap(Math.Max(1, (int)page.GetPageWidth()), Math.Max(1, (int)page.GetPageHeight())))
			{
				using (Graphics g = Graphics.FromImage(bm))
					g.Clear(Color.White);
				bm.Save(filename, f);
			}
		}

		protected new unsafe void Finalize()
		{
			if (mp_imp != null && Module.s_terminated == 0)
				Module.PDFDrawScalarDelete(mp_imp, 1u);
			mp_imp = null;
		}
	}

	/// <summary>The fields that Font.ToLogFont fills.</summary>
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
	public class LogFont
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
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
		public string lfFaceName;
	}
}
