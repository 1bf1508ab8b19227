// Stand-in for the PDF library's document classes, which cannot be had here: called members
// only, written from the program's callers (ProcessLine, ImageProcessTask2). The PDF work is
// handed to PDFsharp: pages are read and rebuilt through content-stream operators.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using pdftron.Common;

namespace pdftron.Common
{
	/// <summary>An affine matrix [a b c d h v] as PDF writes it.</summary>
	public class Matrix2D
	{
		public double m_a, m_b, m_c, m_d, m_h, m_v;

		public Matrix2D(double a, double b, double c, double d, double h, double v)
		{
			m_a = a; m_b = b; m_c = c; m_d = d; m_h = h; m_v = v;
		}

		internal static Matrix2D Identity() { return new Matrix2D(1, 0, 0, 1, 0, 0); }

		/// <summary>This matrix applied first, then m.</summary>
		internal Matrix2D Times(Matrix2D m)
		{
			return new Matrix2D(m_a * m.m_a + m_b * m.m_c, m_a * m.m_b + m_b * m.m_d,
				m_c * m.m_a + m_d * m.m_c, m_c * m.m_b + m_d * m.m_d,
				m_h * m.m_a + m_v * m.m_c + m.m_h, m_h * m.m_b + m_v * m.m_d + m.m_v);
		}

		internal Matrix2D Inverse()
		{
			double det = m_a * m_d - m_b * m_c;
			return new Matrix2D(m_d / det, -m_b / det, -m_c / det, m_a / det,
				(m_c * m_v - m_d * m_h) / det, (m_b * m_h - m_a * m_v) / det);
		}

		internal bool IsIdentity()
		{
			const double e = 1e-9;
			return Math.Abs(m_a - 1) < e && Math.Abs(m_b) < e && Math.Abs(m_c) < e && Math.Abs(m_d - 1) < e && Math.Abs(m_h) < e && Math.Abs(m_v) < e;
		}
	}
}

namespace pdftron.PDF
{
	public class Rect
	{
		public double x1, y1, x2, y2;

		public Rect(double x1, double y1, double x2, double y2)
		{
			this.x1 = x1; this.y1 = y1; this.x2 = x2; this.y2 = y2;
		}
	}

	public class PDFDoc
	{
		internal PdfDocument m_Doc;

		/// <summary>Opens the file for change; it is read whole, so the file itself stays free.</summary>
		public PDFDoc(string filename)
		{
			m_Doc = PdfReader.Open(filename, PdfDocumentOpenMode.Modify);
		}

		/// <summary>
		/// Always returns true here without looking at encryption, while PDFNet's
		/// InitSecurityHandler returns false when it cannot open an encrypted document.
		/// </summary>
		public bool InitSecurityHandler() { return true; }

		public int GetPagesCount() { return m_Doc.Pages.Count; }

		/// <summary>page_number counts from 1.</summary>
		public PageIterator PageFind(int page_number) { return new PageIterator(this, page_number - 1); }

		/// <summary>A new page of that size, not yet in the document.</summary>
		public Page PageCreate(Rect media_box)
		{
			PdfPage p = new PdfPage(m_Doc);
			p.MediaBox = new PdfRectangle(new PdfSharp.Drawing.XPoint(media_box.x1, media_box.y1), new PdfSharp.Drawing.XPoint(media_box.x2, media_box.y2));
			return new Page(this, p);
		}

		/// <summary>Inserts before the iterator's page, or at the end past the last page.</summary>
		public void PageInsert(PageIterator where, Page page)
		{
			if (where.m_Index >= m_Doc.Pages.Count)
				page.m_Page = m_Doc.Pages.Add(page.m_Page);
			else
				page.m_Page = m_Doc.Pages.Insert(where.m_Index, page.m_Page);
		}

		public void PageRemove(PageIterator page_itr) { m_Doc.Pages.RemoveAt(page_itr.m_Index); }

		/// <summary>PDFsharp writes only the objects that are still referenced.</summary>
		public void Save(string path, pdftron.SDF.Doc.SaveOptions flags) { m_Doc.Save(path); }

		public void Close() { m_Doc.Close(); }
	}

	public class PageIterator
	{
		readonly PDFDoc m_Doc;
		internal int m_Index;

		internal PageIterator(PDFDoc doc, int index) { m_Doc = doc; m_Index = index; }

		public Page Current() { return new Page(m_Doc, m_Doc.m_Doc.Pages[m_Index]); }
		public PageIterator Next() { m_Index++; return this; }
		public PageIterator Prev() { m_Index--; return this; }
	}

	public class Page
	{
		public enum Box { e_media, e_crop, e_bleed, e_trim, e_art }

		internal PDFDoc m_Doc;
		internal PdfPage m_Page;

		internal Page(PDFDoc doc, PdfPage page) { m_Doc = doc; m_Page = page; }

		/// <summary>
		/// Takes no box argument and uses PDFsharp's page size, which comes from the media box,
		/// while PDFNet's GetPageWidth and GetPageHeight measure the crop box by default.
		/// </summary>
		public double GetPageWidth() { return m_Page.Width.Point; }
		public double GetPageHeight() { return m_Page.Height.Point; }

		public Rect GetBox(Box type)
		{
			PdfRectangle r;
			switch (type)
			{
				case Box.e_crop: r = m_Page.CropBox; break;
				case Box.e_bleed: r = m_Page.BleedBox; break;
				case Box.e_trim: r = m_Page.TrimBox; break;
				case Box.e_art: r = m_Page.ArtBox; break;
				default: r = m_Page.MediaBox; break;
			}
			return new Rect(r.X1, r.Y1, r.X2, r.Y2);
		}
	}

	/// <summary>The graphics state of an element: placement and transparency.</summary>
	public class GState
	{
		internal Matrix2D m_CTM = Matrix2D.Identity();
		internal string m_BlendMode = "/Normal";
		internal double m_FillOpacity = 1;

		internal GState Copy()
		{
			GState g = (GState)MemberwiseClone();
			return g;
		}

		public string GetBlendMode() { return m_BlendMode; }
		public void SetBlendMode(string mode) { m_BlendMode = mode; }
		public double GetOpacityFill() { return m_FillOpacity; }
		public void SetFillOpacity(double opacity) { m_FillOpacity = opacity; }
		public Matrix2D GetTransform() { return m_CTM; }
		public void SetTransform(Matrix2D mtx) { m_CTM = mtx; }
	}

	/// <summary>
	/// One operator of a content stream, or an image or form made by ElementBuilder (m_Op null).
	/// </summary>
	public class Element
	{
		/// <summary>
		/// Only three kinds exist here, so every read operator (paths, text, q, Q, cm and the rest)
		/// reports e_null; PDFNet's Element.Type tells these apart with values such as e_path,
		/// e_text and e_group_begin.
		/// </summary>
		public enum Type { e_null, e_image, e_form }

		internal COperator m_Op;
		internal PdfDictionary m_Resources;
		internal PdfDictionary m_XObject;
		internal GState m_GState;
		byte[] m_Samples;

		internal Element(COperator op, PdfDictionary resources, PdfDictionary xobject, GState gs)
		{
			m_Op = op; m_Resources = resources; m_XObject = xobject; m_GState = gs;
		}

		public new Type GetType()
		{
			if (m_XObject == null) return Type.e_null;
			string subtype = m_XObject.Elements.GetName("/Subtype");
			if (subtype == "/Image") return Type.e_image;
			if (subtype == "/Form") return Type.e_form;
			return Type.e_null;
		}

		public int GetBitsPerComponent() { return m_XObject.Elements.GetInteger("/BitsPerComponent"); }
		public int GetImageWidth() { return m_XObject.Elements.GetInteger("/Width"); }
		public int GetImageHeight() { return m_XObject.Elements.GetInteger("/Height"); }

		/// <summary>Colour components of the image's colour space.</summary>
		public int GetComponentNum()
		{
			PdfItem cs = m_XObject.Elements.GetValue("/ColorSpace");
			PdfArray a = cs as PdfArray;
			string name = a != null ? a.Elements.GetName(0) : m_XObject.Elements.GetName("/ColorSpace");
			switch (name)
			{
				// A /DeviceN space falls to the default and gives 1 here whatever its number of
				// colorants, while PDFNet counts them.
				case "/DeviceRGB": case "/CalRGB": case "/Lab": return 3;
				case "/DeviceCMYK": return 4;
				case "/ICCBased": return ((PdfDictionary)a.Elements.GetObject(1)).Elements.GetInteger("/N");
				default: return 1;
			}
		}

		/// <summary>
		/// The decoded samples: PDFsharp's filters for Flate and the others, System.Drawing for
		/// DCT (JPEG), whose pixels come out as R,G,B. A JPEG that does not decode gives none.
		/// </summary>
		byte[] Samples()
		{
			if (m_Samples != null) return m_Samples;
			PdfItem filter = m_XObject.Elements.GetValue("/Filter");
			if (filter != null && filter.ToString().Contains("/DCTDecode"))
			{
				Bitmap jpeg;
				int w, h;
				try { jpeg = new Bitmap(new MemoryStream(m_XObject.Stream.Value)); w = jpeg.Width; h = jpeg.Height; }
				catch (ArgumentException) { return m_Samples = new byte[0]; }
				using (jpeg)
				{
					BitmapData bd = jpeg.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
					byte[] row = new byte[bd.Stride];
					m_Samples = new byte[w * h * 3];
					for (int y = 0; y < h; y++)
					{
						System.Runtime.InteropServices.Marshal.Copy(bd.Scan0 + y * bd.Stride, row, 0, bd.Stride);
						for (int x = 0; x < w; x++)
						{
							m_Samples[(y * w + x) * 3] = row[x * 3 + 2];
							m_Samples[(y * w + x) * 3 + 1] = row[x * 3 + 1];
							m_Samples[(y * w + x) * 3 + 2] = row[x * 3];
						}
					}
					jpeg.UnlockBits(bd);
				}
			}
			else
			{
				m_Samples = m_XObject.Stream.UnfilteredValue;
			}
			return m_Samples;
		}

		public int GetImageDataSize() { return Samples().Length; }
		public pdftron.Filters.Filter GetImageData() { return new pdftron.Filters.Filter(Samples()); }
		public pdftron.SDF.Obj GetXObject() { return new pdftron.SDF.Obj(m_XObject); }
		public Matrix2D GetCTM() { return m_GState.m_CTM; }
		public GState GetGState() { return m_GState; }
	}

	/// <summary>
	/// Walks the operators of a page, entering form XObjects on FormBegin. Inside a form the CTM is
	/// given in the form's own space, since the form's content is rebuilt on a page of its own.
	/// </summary>
	public class ElementReader
	{
		class Level
		{
			public CSequence Seq;
			public int Pos;
			public PdfDictionary Resources;
			public GState GS = new GState();
			public Stack<GState> Saved = new Stack<GState>();
		}

		readonly Stack<Level> m_Outer = new Stack<Level>();
		Level m_Cur;
		Element m_Last;

		public void Begin(Page page)
		{
			m_Outer.Clear();
			m_Cur = new Level { Seq = ContentReader.ReadContent(page.m_Page), Resources = page.m_Page.Resources };
		}

		public Element Next()
		{
			while (m_Cur.Pos < m_Cur.Seq.Count)
			{
				COperator op = m_Cur.Seq[m_Cur.Pos++] as COperator;
				if (op == null) continue;
				PdfDictionary xobject = null;
				switch (op.OpCode.Name)
				{
					case "q": m_Cur.Saved.Push(m_Cur.GS.Copy()); break;
					case "Q": if (m_Cur.Saved.Count > 0) m_Cur.GS = m_Cur.Saved.Pop(); break;
					case "cm": m_Cur.GS.m_CTM = ElementWriter.ToMatrix(op).Times(m_Cur.GS.m_CTM); break;
					// Only /BM and /ca are taken from an ExtGState; line width, stroke opacity,
					// soft mask and the rest leave the state unchanged, whereas PDFNet's GState
					// follows them all.
					case "gs":
						PdfDictionary ext = Resource(m_Cur.Resources, "/ExtGState", op);
						if (ext != null)
						{
							if (ext.Elements.ContainsKey("/BM")) m_Cur.GS.m_BlendMode = ext.Elements.GetValue("/BM").ToString();
							if (ext.Elements.ContainsKey("/ca")) m_Cur.GS.m_FillOpacity = ext.Elements.GetReal("/ca");
						}
						break;
					case "Do": xobject = Resource(m_Cur.Resources, "/XObject", op); break;
				}
				m_Last = new Element(op, m_Cur.Resources, xobject, m_Cur.GS.Copy());
				return m_Last;
			}
			return null;
		}

		/// <summary>Enters the form XObject that the last element drew.</summary>
		public void FormBegin()
		{
			PdfDictionary form = m_Last.m_XObject;
			m_Outer.Push(m_Cur);
			PdfDictionary res = form.Elements.GetDictionary("/Resources") ?? m_Cur.Resources;
			m_Cur = new Level { Seq = ContentReader.ReadContent(form.Stream.UnfilteredValue), Resources = res };
		}

		public void End()
		{
			m_Cur = m_Outer.Count > 0 ? m_Outer.Pop() : null;
		}

		internal static PdfDictionary Resource(PdfDictionary resources, string category, COperator op)
		{
			CName name = op.Operands.Count > 0 ? op.Operands[0] as CName : null;
			PdfDictionary cat = resources == null || name == null ? null : resources.Elements.GetDictionary(category);
			return cat == null ? null : cat.Elements.GetDictionary(name.Name);
		}
	}

	/// <summary>
	/// Writes elements onto a page: read operators are copied with the resources they name, built
	/// images and forms are drawn as XObjects of the page. End() sets the page's content.
	/// </summary>
	public class ElementWriter
	{
		Page m_Page;
		MemoryStream m_Out;
		Matrix2D m_CTM;
		Stack<Matrix2D> m_Saved;
		int m_Count;

		public void Begin(Page page)
		{
			m_Page = page;
			m_Out = new MemoryStream();
			m_CTM = Matrix2D.Identity();
			m_Saved = new Stack<Matrix2D>();
		}

		/// <summary>A read element as it stood; a built one is drawn in the current state.</summary>
		public void WriteElement(Element element)
		{
			if (element.m_Op == null)
			{
				Draw(element, Matrix2D.Identity());
				return;
			}
			COperator op = element.m_Op;
			switch (op.OpCode.Name)
			{
				case "q": m_Saved.Push(m_CTM); break;
				case "Q": if (m_Saved.Count > 0) m_CTM = m_Saved.Pop(); break;
				case "cm": m_CTM = ToMatrix(op).Times(m_CTM); break;
				case "Do": CopyResource(element, "/XObject", 0); break;
				case "Tf": CopyResource(element, "/Font", 0); break;
				case "gs": CopyResource(element, "/ExtGState", 0); break;
				case "sh": CopyResource(element, "/Shading", 0); break;
				case "cs": case "CS": CopyResource(element, "/ColorSpace", 0); break;
				case "scn": case "SCN": CopyResource(element, "/Pattern", op.Operands.Count - 1); break;
				case "BDC": case "DP": CopyResource(element, "/Properties", 1); break;
			}
			CSequence one = new CSequence();
			one.Add(op);
			byte[] bytes = one.ToContent();
			m_Out.Write(bytes, 0, bytes.Length);
			m_Out.WriteByte((byte)'\n');
		}

		/// <summary>A built element is placed where its own transform says.</summary>
		public void WritePlacedElement(Element element)
		{
			if (element.m_Op != null)
				WriteElement(element);
			else
				Draw(element, element.m_GState.m_CTM.Times(m_CTM.Inverse()));
		}

		public void End()
		{
			PdfContent content = m_Page.m_Page.Contents.AppendContent();
			content.CreateStream(m_Out.ToArray());
			m_Page = null;
		}

		void Draw(Element element, Matrix2D relative)
		{
			PdfResources res = m_Page.m_Page.Resources;
			PdfDictionary xobjects = res.Elements.GetDictionary("/XObject");
			if (xobjects == null)
			{
				xobjects = new PdfDictionary(m_Page.m_Doc.m_Doc);
				res.Elements["/XObject"] = xobjects;
			}
			string name;
			do { name = "/PcX" + (++m_Count); } while (xobjects.Elements.ContainsKey(name));
			xobjects.Elements[name] = element.m_XObject.Reference;
			string m = relative.IsIdentity() ? "" : string.Format(System.Globalization.CultureInfo.InvariantCulture,
				"{0:0.######} {1:0.######} {2:0.######} {3:0.######} {4:0.######} {5:0.######} cm ",
				relative.m_a, relative.m_b, relative.m_c, relative.m_d, relative.m_h, relative.m_v);
			byte[] bytes = Encoding.ASCII.GetBytes("q " + m + name + " Do Q\n");
			m_Out.Write(bytes, 0, bytes.Length);
		}

		void CopyResource(Element element, string category, int operand)
		{
			CName name = operand >= 0 && operand < element.m_Op.Operands.Count ? element.m_Op.Operands[operand] as CName : null;
			PdfDictionary from = element.m_Resources == null || name == null ? null : element.m_Resources.Elements.GetDictionary(category);
			if (from == null || !from.Elements.ContainsKey(name.Name)) return;
			PdfResources res = m_Page.m_Page.Resources;
			PdfDictionary to = res.Elements.GetDictionary(category);
			if (to == null)
			{
				to = new PdfDictionary(m_Page.m_Doc.m_Doc);
				res.Elements[category] = to;
			}
			to.Elements[name.Name] = from.Elements[name.Name];
		}

		internal static Matrix2D ToMatrix(COperator cm)
		{
			double[] v = new double[6];
			for (int i = 0; i < 6; i++)
			{
				CObject o = cm.Operands[i];
				v[i] = o is CInteger ? ((CInteger)o).Value : ((CReal)o).Value;
			}
			return new Matrix2D(v[0], v[1], v[2], v[3], v[4], v[5]);
		}
	}

	public class ElementBuilder
	{
		public Element CreateImage(Image img)
		{
			return new Element(null, null, img.m_Dict, new GState());
		}

		public Element CreateImage(Image img, Matrix2D mtx)
		{
			Element e = CreateImage(img);
			e.m_GState.m_CTM = mtx;
			return e;
		}

		/// <summary>A form XObject holding the page's content and resources.</summary>
		public Element CreateForm(Page page)
		{
			PdfDocument doc = page.m_Doc.m_Doc;
			PdfDictionary form = new PdfDictionary(doc);
			form.Elements["/Type"] = new PdfName("/XObject");
			form.Elements["/Subtype"] = new PdfName("/Form");
			form.Elements["/BBox"] = page.m_Page.MediaBox;
			form.Elements["/Resources"] = page.m_Page.Resources;
			form.CreateStream(page.m_Page.Contents.CreateSingleContent().Stream.UnfilteredValue);
			doc.Internals.AddObject(form);
			return new Element(null, null, form, new GState());
		}
	}

	public class ColorSpace
	{
		internal string m_Name;

		ColorSpace(string name) { m_Name = name; }

		public static ColorSpace CreateDeviceRGB() { return new ColorSpace("/DeviceRGB"); }
	}

	public class Image
	{
		internal PdfDictionary m_Dict;

		public Image(pdftron.SDF.Obj image_xobject) { m_Dict = image_xobject.m_Dict; }

		/// <summary>A Flate-compressed image XObject of the document from raw samples.</summary>
		public static Image Create(PDFDoc doc, byte[] image_data, int width, int height, int bpc, ColorSpace color_space)
		{
			PdfDictionary d = new PdfDictionary(doc.m_Doc);
			d.Elements["/Type"] = new PdfName("/XObject");
			d.Elements["/Subtype"] = new PdfName("/Image");
			d.Elements["/Width"] = new PdfInteger(width);
			d.Elements["/Height"] = new PdfInteger(height);
			d.Elements["/BitsPerComponent"] = new PdfInteger(bpc);
			d.Elements["/ColorSpace"] = new PdfName(color_space.m_Name);
			d.Elements["/Filter"] = new PdfName("/FlateDecode");
			d.CreateStream(new PdfSharp.Pdf.Filters.FlateDecode().Encode(image_data));
			doc.m_Doc.Internals.AddObject(d);
			return new Image(new pdftron.SDF.Obj(d));
		}

		public pdftron.SDF.Obj GetSoftMask()
		{
			PdfDictionary mask = m_Dict.Elements.GetDictionary("/SMask");
			return mask == null ? null : new pdftron.SDF.Obj(mask);
		}

		public void SetSoftMask(Image mask) { m_Dict.Elements["/SMask"] = mask.m_Dict.Reference; }

		public pdftron.SDF.Obj GetSDFObj() { return new pdftron.SDF.Obj(m_Dict); }
	}
}
