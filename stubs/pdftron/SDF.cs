// Stand-in for the PDF library's SDF (low-level object) classes, which cannot be had here:
// called members only. Obj wraps a PDFsharp dictionary for the PDF work; the native pointer
// constructors keep what the wrapper fragment hands them.
using System;
using PdfSharp.Pdf;

namespace pdftron.SDF
{
	public class Doc
	{
		public enum SaveOptions { e_incremental = 1, e_remove_unused = 2, e_hex_strings = 4, e_omit_xref = 8, e_linearized = 16, e_compatibility = 32 }

		internal unsafe PDFTRON.SDF.Doc* mp_imp;
		internal object m_ref;

		public unsafe Doc(PDFTRON.SDF.Doc* imp, object reference)
		{
			mp_imp = imp;
			m_ref = reference;
		}
	}

	public class Obj
	{
		internal unsafe PDFTRON.SDF.Obj* mp_imp;
		internal object m_ref;
		internal PdfDictionary m_Dict;

		public unsafe Obj(PDFTRON.SDF.Obj* imp, object reference)
		{
			mp_imp = imp;
			m_ref = reference;
		}

		internal Obj(PdfDictionary dict)
		{
			m_Dict = dict;
		}

		/// <summary>The stream's bytes as stored in the file, still encoded.</summary>
		public pdftron.Filters.Filter GetRawStream(bool decrypt)
		{
			return new pdftron.Filters.Filter(m_Dict.Stream.Value);
		}

		public int GetRawStreamLength()
		{
			return m_Dict.Stream.Value.Length;
		}
	}

	/// <summary>
	/// A security handler for unencrypted documents: every permission is granted and there is no
	/// authorization data.
	/// </summary>
	public class SecurityHandler
	{
		public enum Permission { e_owner = 1, e_doc_open, e_doc_modify, e_print, e_print_high, e_extract_content, e_mod_annot, e_fill_forms, e_access_support, e_assemble_doc }

		public struct SecHdlrBridge { }

		internal unsafe PDFTRON.SDF.SecurityHandler* mp_imp;
		protected int m_KeyLength;
		protected int m_EncCode;
		protected bool m_bModified;

		public SecurityHandler(int key_len, int enc_code)
		{
			m_KeyLength = key_len;
			m_EncCode = enc_code;
		}

		public virtual unsafe void Initialize(Doc doc, Obj encrypt_dict, void* custom_data) { }
		public virtual bool GetPermission(Permission p) { return true; }
		public virtual bool Authorize(Permission p) { return true; }
		public virtual void AuthorizeFailed() { }
		public virtual bool GetAuthorizationData(Permission p) { return false; }
		public virtual unsafe Obj FillEncryptDict(Doc doc) { return new Obj(null, this); }
		public virtual bool EditSecurityData(Doc doc) { return false; }
		public virtual int GetKeyLength() { return m_KeyLength; }
		public virtual int GetEncryptionAlgorithmID() { return m_EncCode; }
		public virtual bool IsModified() { return m_bModified; }
		public virtual void SetModified(bool is_modified) { m_bModified = is_modified; }
	}

	public class StdSecurityHandler : SecurityHandler
	{
		public struct StdSecHdlrBridge { }

		public StdSecurityHandler(int key_len, int enc_code) : base(key_len, enc_code) { }
	}

	public class SecurityManagerSingleton
	{
		static readonly SecurityManagerSingleton s_Instance = new SecurityManagerSingleton();

		public static SecurityManagerSingleton Instance()
		{
			return s_Instance;
		}

		public SecurityHandler GetSecurityHandler(string name, int key_len, int enc_code)
		{
			if (name == "Standard")
				return new StdSecurityHandler(key_len, enc_code);
			return new SecurityHandler(key_len, enc_code);
		}
	}
}

namespace pdftron.Filters
{
	/// <summary>Bytes of a stream, read in order by a FilterReader.</summary>
	public class Filter
	{
		internal byte[] m_Data;

		internal Filter(byte[] data)
		{
			m_Data = data;
		}
	}

	public class FilterReader
	{
		readonly Filter m_Filter;
		int m_Pos;

		public FilterReader(Filter filter)
		{
			m_Filter = filter;
		}

		/// <summary>Fills buf from the current position and returns the number of bytes read.</summary>
		public int Read(byte[] buf)
		{
			int n = Math.Min(buf.Length, m_Filter.m_Data.Length - m_Pos);
			Array.Copy(m_Filter.m_Data, m_Pos, buf, 0, n);
			m_Pos += n;
			return n;
		}
	}
}
