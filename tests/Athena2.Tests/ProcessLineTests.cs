/*
 * Runs single pictures and PDFs through ProcessLine.ProcessObject and checks the files it writes.
 * It covers colour deltas, rotation, cropping, resizing, output format, and where the source ends
 * up: moved to temp, deleted, or left in place when saving fails. Helpers build the inputs:
 * flat-colour bitmaps, a JPEG with a spliced-in EXIF block, and a one-page PDF written with
 * PdfSharp, which is read back with PdfSharp. Each test gets its own instance, so the constructor
 * gives it fresh in, out and temp folders.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using PerfectlyClearProcess;
using Xunit;

namespace Athena2.Tests
{
	public class ProcessLineTests
	{
		readonly string m_In, m_Out, m_Temp;

		/// <summary>
		/// Creates all three folders before any test runs; ProcessObject writes to out and moves
		/// sources to temp.
		/// </summary>
		public ProcessLineTests()
		{
			string root = Ui.TempDir();
			m_In = Path.Combine(root, "in");
			m_Out = Path.Combine(root, "out");
			m_Temp = Path.Combine(root, "temp");
			Directory.CreateDirectory(m_In);
			Directory.CreateDirectory(m_Out);
			Directory.CreateDirectory(m_Temp);
		}

		/// <summary>
		/// Fills the whole picture with one colour, so any pixel shows the correction applied.
		/// </summary>
		internal static string Picture(string file, int w, int h, Color c, ImageFormat format)
		{
			using (Bitmap bm = new Bitmap(w, h, PixelFormat.Format24bppRgb))
			{
				using (Graphics g = Graphics.FromImage(bm)) g.Clear(c);
				bm.Save(file, format);
			}
			return file;
		}

		/// <summary>Runs one file through ProcessObject as ImageProcessTask2 does.</summary>
		void Process(string file, bool bDelete, ProcessParam p, ManipulationParam m, bool saved = true)
		{
			// A ".pdf" ending, matched case-sensitively, opens a PDFDoc; every other file is
			// decoded as an image.
			ProcessLine line = new ProcessLine();
			ATIOBJECT obj = new ATIOBJECT();
			if (file.EndsWith(".pdf"))
			{
				obj.eType = ATIOBJECTTYPE.PDF;
				obj.pdf = new pdftron.PDF.PDFDoc(file);
			}
			else
			{
				obj.eType = ATIOBJECTTYPE.IMAGE;
				obj.image = line.ReadImage(file);
			}
			// The return value is whether the result was saved; tests that expect a failed save
			// pass false.
			Assert.Equal(saved, line.ProcessObject(obj, file, m_In, m_Out, m_Temp, bDelete, false, false, p, m));
		}

		/// <summary>
		/// bAutoFormat true keeps the input's format, which is why c.png stays PNG; with it false,
		/// a BMP is written as b.jpg.
		/// </summary>
		static ProcessParam Deltas(int r, int g, int b)
		{
			ProcessParam p = new ProcessParam();
			p.iDeltaRed = r; p.iDeltaGreen = g; p.iDeltaBlue = b;
			p.iQuality = 95;
			p.bAutoFormat = true;
			return p;
		}

		[Fact]
		public void PictureIsCorrectedRotatedCroppedResizedAndOriginalMoved()
		{
			string file = Picture(Path.Combine(m_In, "a.jpg"), 40, 30, Color.FromArgb(100, 100, 100), ImageFormat.Jpeg);
			ProcessParam p = Deltas(30, 0, -30);
			p.bNeedResize = true;
			p.bProcessOrigSize = true;
			p.iMaxSize = 100;
			ManipulationParam m = new ManipulationParam();
			m.iRotate = 90;
			m.iCropw = 20; m.iCroph = 24;

			Process(file, false, p, m);

			// With bDelete false the source leaves the in folder and is kept in temp.
			Assert.False(File.Exists(file));
			Assert.True(File.Exists(Path.Combine(m_Temp, "a.jpg")));
			using (Bitmap result = new Bitmap(Path.Combine(m_Out, "a.jpg")))
			{
				// 40x30 turned to 30x40, cropped to 20x24, shrunk to about 100 pixels.
				Assert.Equal(9, result.Width);
				Assert.Equal(10, result.Height);
				Color c = result.GetPixel(4, 5);
				// The expected values are 130, 100 and 70: the grey of 100 plus each delta, give
				// or take 6 for lossy JPEG.
				Assert.InRange(c.R, 124, 136);
				Assert.InRange(c.G, 94, 106);
				Assert.InRange(c.B, 64, 76);
			}
		}

		[Fact]
		public void DeleteAfterUseAndFixedJpegFormat()
		{
			string jpg = Picture(Path.Combine(m_In, "d.jpg"), 8, 8, Color.Gray, ImageFormat.Jpeg);
			Process(jpg, true, Deltas(0, 0, 0), new ManipulationParam());
			Assert.False(File.Exists(jpg));
			// With bDelete true the source is removed and no copy is kept in temp.
			Assert.False(File.Exists(Path.Combine(m_Temp, "d.jpg")));
			Assert.True(File.Exists(Path.Combine(m_Out, "d.jpg")));

			string bmp = Picture(Path.Combine(m_In, "b.bmp"), 8, 8, Color.Gray, ImageFormat.Bmp);
			ProcessParam p = Deltas(0, 0, 0);
			p.bAutoFormat = false;
			Process(bmp, false, p, new ManipulationParam());
			// Sorted reduces the paths to file names and orders them, so the check does not depend
			// on GetFiles order.
			Assert.Equal(new[] { "b.jpg", "d.jpg" }, Sorted(Directory.GetFiles(m_Out)));
			Assert.True(File.Exists(Path.Combine(m_Temp, "b.bmp")));
		}

		[Fact]
		public void CropOfA32BitPictureStartsAtItsColumn()
		{
			string file = Path.Combine(m_In, "c.png");
			using (Bitmap bm = new Bitmap(8, 4, PixelFormat.Format32bppArgb))
			{
				using (Graphics g = Graphics.FromImage(bm))
				{
					g.Clear(Color.Red);
					// The left half is red and the right half blue, so a crop starting at column 4
					// must be blue throughout.
					g.FillRectangle(Brushes.Blue, 4, 0, 4, 4);
				}
				bm.Save(file, ImageFormat.Png);
			}
			ManipulationParam m = new ManipulationParam();
			m.iCropx = 4; m.iCropw = 4; m.iCroph = 4;
			Process(file, false, Deltas(0, 0, 0), m);
			using (Bitmap result = new Bitmap(Path.Combine(m_Out, "c.png")))
			{
				Assert.Equal(4, result.Width);
				// Checking opposite corners shows that no red column slipped into the crop.
				Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(0, 0).ToArgb());
				Assert.Equal(Color.Blue.ToArgb(), result.GetPixel(3, 3).ToArgb());
			}
		}

		[Fact]
		public void JpegEndingInJpegIsSavedAndAnUnsavedSourceStays()
		{
			string jpeg = Picture(Path.Combine(m_In, "e.jpeg"), 8, 8, Color.Gray, ImageFormat.Jpeg);
			Process(jpeg, true, Deltas(0, 0, 0), new ManipulationParam());
			Assert.True(File.Exists(Path.Combine(m_Out, "e.jpeg")));
			Assert.False(File.Exists(jpeg));

			// The output folder is gone, so the PNG cannot be saved: it is not deleted.
			string png = Picture(Path.Combine(m_In, "f.png"), 8, 8, Color.Gray, ImageFormat.Png);
			// Removing the out folder makes the save fail; the source must then survive even
			// though bDelete is true.
			Directory.Delete(m_Out, true);
			Process(png, true, Deltas(0, 0, 0), new ManipulationParam(), false);
			Assert.True(File.Exists(png));
		}

		/// <summary>A JPEG file whose EXIF flash value (tag 37385) is flash.</summary>
		static string WithFlash(string file, int flash)
		{
			MemoryStream plain = new MemoryStream();
			// Saves a plain 4x4 JPEG as the base image.
			using (Bitmap bm = new Bitmap(4, 4)) bm.Save(plain, ImageFormat.Jpeg);
			byte[] jpg = plain.ToArray();
			// Little-endian TIFF: IFD0 points to an EXIF IFD that holds one SHORT, the flash.
			byte[] exif = { 0xFF, 0xE1, 0, 52, (byte)'E', (byte)'x', (byte)'i', (byte)'f', 0, 0,
				0x49, 0x49, 0x2A, 0, 8, 0, 0, 0, 1, 0, 0x69, 0x87, 4, 0, 1, 0, 0, 0, 26, 0, 0, 0, 0, 0, 0, 0,
				1, 0, 0x09, 0x92, 3, 0, 1, 0, 0, 0, (byte)flash, 0, 0, 0, 0, 0, 0, 0 };
			MemoryStream ms = new MemoryStream();
			// The APP1 segment goes right after the two-byte JPEG start marker, so it comes before
			// every other segment.
			ms.Write(jpg, 0, 2);
			ms.Write(exif, 0, exif.Length);
			ms.Write(jpg, 2, jpg.Length - 2);
			File.WriteAllBytes(file, ms.ToArray());
			return file;
		}

		[Theory]
		[InlineData(13, true)]   // fired, compulsory, return light not detected
		[InlineData(16, false)]  // not fired, compulsory off
		public void FlashIsTakenFromExif(int flash, bool fired)
		{
			CoreProcess core = new CoreProcess(new ProcessLine().ReadImage(WithFlash(Path.Combine(m_In, "flash.jpg"), flash)));
			// m_bFlashFired is only read after GetMetaData has run.
			core.GetMetaData();
			Assert.Equal(fired, core.m_bFlashFired);
		}

		static string[] Sorted(string[] files)
		{
			// Rewrites the array in place and returns that same array.
			for (int i = 0; i < files.Length; i++) files[i] = Path.GetFileName(files[i]);
			System.Array.Sort(files);
			return files;
		}

		/// <summary>
		/// One page: a line of text and a 4x2 DeviceRGB image whose first row is rgb, or whose
		/// stream is jpeg when that is given.
		/// </summary>
		internal static string MakePdf(string file, byte[] rgb, byte[] jpeg = null)
		{
			PdfDocument doc = new PdfDocument();
			PdfPage page = doc.AddPage();
			PdfDictionary font = new PdfDictionary(doc);
			font.Elements["/Type"] = new PdfName("/Font");
			font.Elements["/Subtype"] = new PdfName("/Type1");
			font.Elements["/BaseFont"] = new PdfName("/Helvetica");
			doc.Internals.AddObject(font);
			PdfDictionary image = new PdfDictionary(doc);
			image.Elements["/Type"] = new PdfName("/XObject");
			image.Elements["/Subtype"] = new PdfName("/Image");
			image.Elements["/Width"] = new PdfInteger(4);
			image.Elements["/Height"] = new PdfInteger(2);
			image.Elements["/BitsPerComponent"] = new PdfInteger(8);
			image.Elements["/ColorSpace"] = new PdfName("/DeviceRGB");
			byte[] samples = new byte[24];
			// 4x2 pixels at 3 bytes each makes 24 samples; i % 3 repeats the colour over every
			// pixel. rgb needs 3 entries even when jpeg is given.
			for (int i = 0; i < 24; i++) samples[i] = rgb[i % 3];
			// A given jpeg is stored as-is under DCTDecode and replaces the raw samples.
			if (jpeg != null) image.Elements["/Filter"] = new PdfName("/DCTDecode");
			image.CreateStream(jpeg ?? samples);
			doc.Internals.AddObject(image);
			PdfDictionary fonts = new PdfDictionary(doc);
			fonts.Elements["/F1"] = font.Reference;
			PdfDictionary xobjects = new PdfDictionary(doc);
			xobjects.Elements["/Im1"] = image.Reference;
			page.Resources.Elements["/Font"] = fonts;
			page.Resources.Elements["/XObject"] = xobjects;
			// Draws the text at (72, 720), then scales the image to 100 by 50 at (72, 600) inside
			// q/Q so the transform does not leak.
			page.Contents.AppendContent().CreateStream(System.Text.Encoding.ASCII.GetBytes(
				"BT /F1 12 Tf 72 720 Td (Hello PDF) Tj ET q 100 0 0 50 72 600 cm /Im1 Do Q"));
			doc.Save(file);
			return file;
		}

		/// <summary>The page count, the shown text and the first image's first sample of a PDF.</summary>
		internal static string ReadPdf(string file, out byte[] firstPixel)
		{
			// Import mode is enough for reading contents and resources.
			PdfDocument doc = PdfReader.Open(file, PdfDocumentOpenMode.Import);
			string text = doc.PageCount + ":";
			firstPixel = null;
			foreach (CObject o in ContentReader.ReadContent(doc.Pages[0]))
			{
				COperator op = o as COperator;
				// Appends the string operand of every Tj on page 1, giving "1:Hello PDF" for
				// MakePdf files.
				if (op != null && op.OpCode.Name == "Tj") text += ((CString)op.Operands[0]).Value;
			}
			PdfDictionary xobjects = doc.Pages[0].Resources.Elements.GetDictionary("/XObject");
			foreach (string key in xobjects.Elements.Keys)
			{
				PdfDictionary x = xobjects.Elements.GetDictionary(key);
				if (x.Elements.GetName("/Subtype") == "/Image")
					firstPixel = x.Stream.UnfilteredValue;
			}
			return text;
		}

		[Fact]
		public void PdfKeepsPagesAndTextWithTheImageCorrected()
		{
			string file = MakePdf(Path.Combine(m_In, "doc.pdf"), new byte[] { 200, 100, 50 });
			Process(file, false, Deltas(20, 10, -40), new ManipulationParam());

			byte[] px;
			Assert.Equal("1:Hello PDF", ReadPdf(Path.Combine(m_Out, "doc.pdf"), out px));
			// Expected values: 200+20=220, 100+10=110 and 50−40=10.
			Assert.Equal(new byte[] { 220, 110, 10 }, new[] { px[0], px[1], px[2] });
			Assert.True(File.Exists(Path.Combine(m_Temp, "doc.pdf")));
		}

		[Fact]
		public void PdfWithAJpegThatDoesNotDecodeIsSavedUnchanged()
		{
			byte[] broken = { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3, 4 };
			string file = MakePdf(Path.Combine(m_In, "bad.pdf"), new byte[3], broken);
			Process(file, false, Deltas(10, 10, 10), new ManipulationParam());

			byte[] px;
			Assert.Equal("1:Hello PDF", ReadPdf(Path.Combine(m_Out, "bad.pdf"), out px));
			// The undecodable stream comes back byte for byte, and the text and page are kept.
			Assert.Equal(broken, px);
		}

		[Theory]
		[InlineData(1, 200, 100, 50, false)]   // option 1: only JPEGs marked as not yet enhanced
		[InlineData(2, 120, 110, 110, false)]  // saturation 0.08 is below option 2's 0.1
		[InlineData(2, 120, 100, 100, true)]   // saturation 0.17 passes option 2 ...
		[InlineData(3, 120, 100, 100, false)]  // ... but not option 3's 0.2
		[InlineData(3, 200, 100, 50, true)]
		public void PdfOptionChoosesTheImages(int option, int r, int g, int b, bool processed)
		{
			// The stated saturations equal (max−min)/max of each colour: (120−110)/120 ≈ 0.08,
			// (120−100)/120 ≈ 0.17, and (200−50)/200 = 0.75.
			string file = MakePdf(Path.Combine(m_In, "o.pdf"), new byte[] { (byte)r, (byte)g, (byte)b });
			ProcessParam p = Deltas(5, 5, 5);
			p.iPDFOption = option;
			Process(file, true, p, new ManipulationParam());

			byte[] px;
			ReadPdf(Path.Combine(m_Out, "o.pdf"), out px);
			// Every channel gains 5 only when the image was chosen; the largest input, 200, stays
			// within a byte.
			int d = processed ? 5 : 0;
			Assert.Equal(new[] { (byte)(r + d), (byte)(g + d), (byte)(b + d) }, new[] { px[0], px[1], px[2] });
		}
	}
}
