/*
 * Module holds static helpers that let managed code work with native PDFNetC objects through raw
 * pointers and fixed byte offsets. The copy and fill helpers reproduce standard-library algorithms
 * over bytes, doubles and chars, using msvcrt memmove or simple counted loops. The
 * destructor-style helpers release native buffers through PDFNetC's delete and then reset their
 * fields, so the object reads as empty afterwards. The SecHdlr and StdSecHdlr callbacks reach a
 * managed security handler through a GCHandle. GCRootSecurityHandlerConstruct allocates that
 * handle and GCRootSecurityHandlerFree releases it, so the handle must exist before any callback
 * runs. The offsets and the int-sized pointer reads assume a 32-bit layout.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace pdftron
{
	internal partial class Module
	{ 
		/// <summary>
		/// Native release entry point; the one-argument buffer frees below go through it.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void delete(void* p);

		/// <summary>
		/// memmove copies correctly even when source and destination overlap, which is why every
		/// copy helper here uses it; count is always a byte count.
		/// </summary>
		[DllImport("msvcrt", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void* memmove(void* dest, void* src, uint count);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe PDFTRON.SDF.Doc* PDFDocGetSDFDoc(PDFTRON.PDF.PDFDoc* doc);

		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		public static extern unsafe void NTreeNodeNext(PDFTRON.SDF.NTreeNode* node);

		/// <summary>
		/// U1 marshals the native result as a single byte: zero reads as false and any other value
		/// as true.
		/// </summary>
		[DllImport("PDFNetC", CallingConvention=CallingConvention.Cdecl, CharSet=CharSet.Ansi), SuppressUnmanagedCodeSecurity]
		[return: MarshalAs(UnmanagedType.U1)]
		public static extern unsafe bool NTreeNodeEqual(PDFTRON.SDF.NTreeNode* node, PDFTRON.SDF.NTreeNode* other);

		/// <summary>
		/// The vector pointer is cast to an allocator pointer only to satisfy the signature, since
		/// StdUninitCopyChar never reads it. Returns the position just past the last char written.
		/// </summary>
		public static unsafe sbyte* StdVectorCharUmove(std.VectorChar* vector, sbyte* _First, sbyte* _Last, sbyte* _Ptr)
		{
			std._Scalar_ptr_iterator_tag _Tag = new std._Scalar_ptr_iterator_tag();

			return StdUninitCopyChar(_First, _Last, _Ptr, (std.AllocatorChar*)vector, _Tag);
		}

		/// <summary>
		/// Copies the bytes of [_First, _Last) to _Dest and returns the end of the written range,
		/// so a 10-byte source returns _Dest + 10. The tag only selects this overload and is not
		/// read.
		/// </summary>
		public static unsafe byte* StdCopyUC(byte* _First, byte* _Last, byte* _Dest, std._Scalar_ptr_iterator_tag tag)
		{
			memmove(_Dest, _First, (uint)(_Last - _First));
			return _Dest + (_Last - _First);
		}

		public static unsafe byte* StdCopyBackwardUC(byte* _First, byte* _Last, byte* _Dest, std._Scalar_ptr_iterator_tag tag)
		{
			// The copy is placed so that it ends at _Dest: with 10 bytes it writes from _Dest -
			// 10, and the value returned is memmove's result, which is that start address.
			return (byte*)memmove(_Dest - (_Last - _First), _First, (uint)(_Last - _First));
		}

		public static unsafe double* StdCopyDouble(double* _First, double* _Last, double* _Dest, std._Scalar_ptr_iterator_tag tag)
		{
			// Converts the element count to bytes at 8 per double, so 3 doubles give 24 bytes; the
			// uint cast keeps only the low 32 bits.
			long diff = (_Last - _First) * 8L;
			uint num = (uint)diff;
			memmove(_Dest, _First, num);
			// The pointer advances by bytes before it is cast back, so the result points just past
			// the last copied double, here _Dest + 3.
			return (double*)((byte*)_Dest + num);
		}

		public static unsafe double* StdCopyBackwardDouble(double* _First, double* _Last, double* _Dest, std._Scalar_ptr_iterator_tag tag)
		{
			long diff = (_Last - _First) * 8L;
			uint num = (uint)diff;
			// diff / 8 turns the byte count back into an element count, so the copy ends at _Dest.
			// For 4 doubles it starts at _Dest - 4, which is also the address returned.
			return (double*)memmove(_Dest - diff / 8L, _First, num);
		}

		/// <summary>
		/// Same as StdCopyUC for sbyte: returns _Dest plus the number of chars copied.
		/// </summary>
		public static unsafe sbyte* StdCopyChar(sbyte* _First, sbyte* _Last, sbyte* _Dest, std._Scalar_ptr_iterator_tag tag)
		{
			memmove(_Dest, _First, (uint)(_Last - _First));
			return _Dest + (_Last - _First);
		}

		/// <summary>
		/// Mirrors StdCopyBackwardUC for sbyte and returns the start of the destination range.
		/// </summary>
		public static unsafe sbyte* StdCopyBackwardChar(sbyte* _First, sbyte* _Last, sbyte* _Dest, std._Scalar_ptr_iterator_tag tag)
		{
			return (sbyte*)memmove(_Dest - (_Last - _First), _First, (uint)(_Last - _First));
		}

		/// <summary>
		/// Writes *_Val into _Count consecutive bytes starting at _First, and a _Count of 0 writes
		/// nothing. The allocator and tag are not read.
		/// </summary>
		public static unsafe void StdUninitFillUC(byte* _First, uint _Count, byte* _Val, std.AllocatorUC* al, std._Scalar_ptr_iterator_tag tag)
		{
			byte* ptr = _First;
			// This guard is needed because the do-while would otherwise run once with _Count 0,
			// then wrap num from 0 to uint.MaxValue and keep writing.
			if (_Count > 0)
			{
				uint num = _Count;
				do
				{
					*ptr = *_Val;
					ptr = ptr + 1;
					num--;
				}
				while (num != 0);
			}
		}

		/// <summary>
		/// Same fill for doubles: with _Count 3, ptr[0], ptr[1] and ptr[2] each receive *_Val,
		/// which is re-read on every pass.
		/// </summary>
		public static unsafe void StdUninitFillDouble(double* _First, uint _Count, double* _Val, std.AllocatorDouble* al, std._Scalar_ptr_iterator_tag tag)
		{
			double* ptr = _First;
			if (0 < _Count)
			{
				uint num = _Count;
				do
				{
					*ptr = *_Val;
					ptr = ptr + 1;
					num--;
				}
				while (num != 0);
			}
		}

		/// <summary>
		/// Char version of the same fill; the count guard here plays the same role.
		/// </summary>
		public static unsafe void StdUninitFillChar(sbyte* _First, uint _Count, sbyte* _Val, std.AllocatorChar* al, std._Scalar_ptr_iterator_tag tag)
		{
			sbyte* ptr = _First;
			if (_Count > 0)
			{
				uint num = _Count;
				do
				{
					*ptr = *_Val;
					ptr = ptr + 1;
					num--;
				}
				while (num != 0);
			}
		}

		/// <summary>
		/// The element size is one byte, so the pointer difference is already the byte count;
		/// returns the end of the copied range.
		/// </summary>
		public static unsafe byte* StdUninitCopyUC(byte* _First, byte* _Last, byte* _Dest, std.AllocatorUC* al, std._Scalar_ptr_iterator_tag tag)
		{
			uint num = (uint)(_Last - _First);
			memmove(_Dest, _First, num);
			return _Dest + num;
		}

		/// <summary>
		/// Moves count times 8 bytes, as StdCopyDouble does, and returns the end pointer; the
		/// allocator is ignored.
		/// </summary>
		public static unsafe double* StdUninitCopyDouble(double* _First, double* _Last, double* _Dest, std.AllocatorDouble* al, std._Scalar_ptr_iterator_tag tag)
		{
			long diff = (_Last - _First) * 8L;
			uint num = (uint)diff;
			memmove(_Dest, _First, num);
			return (double*)((byte*)_Dest + num);
		}

		/// <summary>
		/// Called by StdVectorCharUmove; copies the chars with memmove and returns _Dest plus the
		/// count.
		/// </summary>
		public static unsafe sbyte* StdUninitCopyChar(sbyte* _First, sbyte* _Last, sbyte* _Dest, std.AllocatorChar* al, std._Scalar_ptr_iterator_tag tag)
		{
			uint num = (uint)(_Last - _First);
			memmove(_Dest, _First, num);
			return _Dest + num;
		}

		/// <summary>
		/// Reads the message text of a logic_error object at 32-bit offsets; the string it holds
		/// starts 12 bytes into the object.
		/// </summary>
		public static unsafe sbyte* LogicErrorWhat(std.logic_error* __this)
		{
			byte* text = (byte*)__this + 12;
			// A capacity word of 16 or more means the characters live in a separate heap block,
			// whose address is stored at +4. Below that, for example at capacity 15, the
			// characters sit inline starting at +4.
			if (16u <= (uint)(*(int*)(text + 24)))
			{
				return (sbyte*)(*(int*)(text + 4));
			}
			return (sbyte*)(text + 4);
		}

		/// <summary>
		/// Does nothing with either pointer, so this overload releases no memory.
		/// </summary>
		public static unsafe void delete(void* p, void* place)
		{
		}

		/// <summary>
		/// Thin wrapper that forwards straight to the PDFNetC export.
		/// </summary>
		public static unsafe PDFTRON.SDF.Doc* GetSDFDoc(PDFTRON.PDF.PDFDoc* doc)
		{
			return PDFDocGetSDFDoc(doc);
		}

		/// <summary>
		/// Returns 1 for every reason code and ignores all of its arguments.
		/// </summary>
		public static unsafe int DllMain(HINSTANCE__* hModule, uint dwReason, void* lpvReserved)
		{
			return 1;
		}

		/// <summary>
		/// Each callback below reads the GCHandle stored at byte 44 of the bridge, which is the
		/// handle set by GCRootSecurityHandlerConstruct. A null target means the managed handler is
		/// gone, so the callback does nothing or returns a neutral value: false, 0 or null.
		/// </summary>
		public static unsafe void SecHdlrInitialize(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, PDFTRON.SDF.Doc* doc, PDFTRON.SDF.Dict* encrypt_dict, void* custom_data)
		{
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				// Both wrappers get the handler object itself as their second constructor
				// argument.
				pdftron.SDF.Doc doc_csharp = new pdftron.SDF.Doc(doc, GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target);
				pdftron.SDF.Obj encrypt_dict_obj = new pdftron.SDF.Obj((PDFTRON.SDF.Obj*)encrypt_dict, GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target);
				((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).Initialize(doc_csharp, encrypt_dict_obj, custom_data);
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool SecHdlrGetPermission(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, int p)
		{
			bool result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				// The raw int is cast straight to Permission. C# does not range-check enum casts,
				// so unknown codes reach the handler unchanged.
				result = ((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).GetPermission((pdftron.SDF.SecurityHandler.Permission)p);
			}
			else
			{
				result = false;
			}
			return result;
		}

		public static unsafe void SecHdlrAuthorizeFailed(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr)
		{
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).AuthorizeFailed();
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool SecHdlrAuthorize(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, int p)
		{
			bool result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				result = ((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).Authorize((pdftron.SDF.SecurityHandler.Permission)p);
			}
			else
			{
				result = false;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool SecHdlrGetAuthorizationData(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, int req_opr)
		{
			bool result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				result = ((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).GetAuthorizationData((pdftron.SDF.SecurityHandler.Permission)req_opr);
			}
			else
			{
				result = false;
			}
			return result;
		}

		public static unsafe void SecHdlrEncryptStream(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, std.StringBuffer* in_out_str_buf, uint obj_num, ushort gen_num)
		{
		}

		public static unsafe void SecHdlrDecryptStream(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, std.StringBuffer* in_out_str_buf, uint obj_num, ushort gen_num)
		{
		}

		public static unsafe PDFTRON.SDF.Dict* SecHdlrFillEncryptDict(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, PDFTRON.SDF.Doc* doc)
		{
			PDFTRON.SDF.Dict* result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				pdftron.SDF.Doc doc_csharp = new pdftron.SDF.Doc(doc, GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target);
				// Only the native pointer mp_imp of the returned Obj goes back to the caller, cast
				// to a Dict pointer.
				result = (PDFTRON.SDF.Dict*)((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).FillEncryptDict(doc_csharp).mp_imp;
			}
			else
			{
				result = null;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool SecHdlrEditSecurityData(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, PDFTRON.SDF.Doc* doc)
		{
			bool result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				pdftron.SDF.Doc doc_csharp = new pdftron.SDF.Doc(doc, GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target);
				result = ((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).EditSecurityData(doc_csharp);
			}
			else
			{
				result = false;
			}
			return result;
		}

		public static unsafe int SecHdlrGetKeyLength(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr)
		{
			int result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				result = ((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).GetKeyLength();
			}
			else
			{
				result = 0;
			}
			return result;
		}

		public static unsafe int SecHdlrGetEncryptionAlgorithmID(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr)
		{
			int result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				result = ((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).GetEncryptionAlgorithmID();
			}
			else
			{
				result = 0;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool SecHdlrIsModified(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr)
		{
			bool result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				result = ((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).IsModified();
			}
			else
			{
				result = false;
			}
			return result;
		}

		public static unsafe void SecHdlrSetModified(pdftron.SDF.SecurityHandler.SecHdlrBridge* hdlr, [MarshalAs(UnmanagedType.U1)] bool is_modified)
		{
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target != null)
			{
				((pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 44))).Target).SetModified(is_modified);
			}
		}

		/// <summary>
		/// The StdSecHdlr callbacks read their GCHandle at byte 208 of the bridge instead of 44. In
		/// every other respect they follow the same null-target rule as the SecHdlr callbacks.
		/// </summary>
		public static unsafe void StdSecHdlrAuthorizeFailed(pdftron.SDF.StdSecurityHandler.StdSecHdlrBridge* hdlr)
		{
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 208))).Target != null)
			{
				((pdftron.SDF.StdSecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 208))).Target).AuthorizeFailed();
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool StdSecHdlrGetAuthorizationData(pdftron.SDF.StdSecurityHandler.StdSecHdlrBridge* hdlr, int req_opr)
		{
			bool result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 208))).Target != null)
			{
				result = ((pdftron.SDF.StdSecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 208))).Target).GetAuthorizationData((pdftron.SDF.SecurityHandler.Permission)req_opr);
			}
			else
			{
				result = false;
			}
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool StdSecHdlrEditSecurityData(pdftron.SDF.StdSecurityHandler.StdSecHdlrBridge* hdlr, PDFTRON.SDF.Doc* doc)
		{
			bool result;
			if (GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 208))).Target != null)
			{
				pdftron.SDF.Doc doc_csharp = new pdftron.SDF.Doc(doc, GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 208))).Target);
				result = ((pdftron.SDF.StdSecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)((byte*)hdlr + 208))).Target).EditSecurityData(doc_csharp);
			}
			else
			{
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Converts the native name to a managed string and asks the security manager singleton for
		/// a handler with the given key length and encoding code. It returns that handler's native
		/// pointer mp_imp.
		/// </summary>
		public static unsafe PDFTRON.SDF.SecurityHandler* CreateSecurityHandler(sbyte* name, int key_len, int enc_code)
		{
			return pdftron.SDF.SecurityManagerSingleton.Instance().GetSecurityHandler(new string(name), key_len, enc_code).mp_imp;
		}

		/// <summary>
		/// Once this runs, the string reads as empty inline storage: capacity 15, the size word at
		/// +20 set to zero and the first char set to zero. A second call therefore frees nothing.
		/// </summary>
		public static unsafe void SecurityDescriptorDestructor(PDFTRON.SDF.SecurityDescriptor* __this)
		{
			// A capacity of 16 or more means the text is in a heap block at +4, which must be
			// freed. Smaller capacities use inline storage and need no free.
			int* capacity = (int*)((byte*)__this + 24);
			if (16u <= (uint)(*capacity))
			{
				delete((void*)(*(int*)((byte*)__this + 4)));
			}
			*capacity = 15;
			*(int*)((byte*)__this + 20) = 0;
			*(sbyte*)((byte*)__this + 4) = 0;
		}

		/// <summary>
		/// Runs the destructor first, then frees the memory only when bit 0 of __flags is set:
		/// flags 1 destroys and frees, flags 0 only destroys. Returns __this in both cases.
		/// </summary>
		public static unsafe void* NameTreeIteratorScalarDelete(PDFTRON.SDF.NameTreeIterator* __this, uint __flags)
		{
			NameTreeIteratorDestructor(__this);
			if ((__flags & 1U) != 0U)
			{
				delete(__this);
			}
			return __this;
		}

		/// <summary>
		/// Both iterator kinds are destroyed as plain NTreeNode objects, so their storage has to
		/// begin with the node.
		/// </summary>
		public static unsafe void NameTreeIteratorDestructor(PDFTRON.SDF.NameTreeIterator* __this)
		{
			NTreeNodeDestructor((PDFTRON.SDF.NTreeNode*)__this);
		}

		/// <summary>
		/// Follows the same flag rule as NameTreeIteratorScalarDelete.
		/// </summary>
		public static unsafe void* NumberTreeIteratorScalarDelete(PDFTRON.SDF.NumberTreeIterator* __this, uint __flags)
		{
			NumberTreeIteratorDestructor(__this);
			if ((__flags & 1U) != 0U)
			{
				delete(__this);
			}
			return __this;
		}

		public static unsafe void NumberTreeIteratorDestructor(PDFTRON.SDF.NumberTreeIterator* __this)
		{
			NTreeNodeDestructor((PDFTRON.SDF.NTreeNode*)__this);
		}

		/// <summary>
		/// Frees the block whose address is at +4 when that address is nonzero. It then zeroes the
		/// words at +4, +8 and +12, so the vector reads as empty and a repeated call frees nothing.
		/// </summary>
		public static unsafe void StdVectorTidy(std.Vector* __this)
		{
			uint num = (uint)(*(int*)((byte*)__this + 4));
			if (num != 0u)
			{
				delete((void*)num);
			}
			*(int*)((byte*)__this + 4) = 0;
			*(int*)((byte*)__this + 8) = 0;
			*(int*)((byte*)__this + 12) = 0;
		}

		/// <summary>
		/// An iterator is a single 32-bit node pointer; this sets it to zero.
		/// </summary>
		public static unsafe std.DictMap.iterator* DictMapIterConstruct(std.DictMap.iterator* __this)
		{
			*(int*)__this = 0;
			return __this;
		}

		/// <summary>
		/// The returned pair starts 12 bytes into the node the iterator points at.
		/// </summary>
		public static unsafe std.DictMapPair* DictMapIterDereference(std.DictMap.iterator* __this)
		{
			return (std.DictMapPair*)(*(int*)__this + 12);
		}

		/// <summary>
		/// Moving backward reuses the const-iterator decrement, which works because both iterator
		/// kinds hold the same single node pointer.
		/// </summary>
		public static unsafe std.DictMap.iterator* DictMapIterPrev(std.DictMap.iterator* __this)
		{
			DictMapConstIterDec((std.DictMap.const_iterator*)__this);
			return __this;
		}

		/// <summary>
		/// The iterator's own storage is treated as the node, and no copy is made.
		/// </summary>
		public unsafe static PDFTRON.SDF.NTreeNode* IteratorNameTreeNode(PDFTRON.Common.IteratorNameTree* __this)
		{
			return (PDFTRON.SDF.NTreeNode*)__this;
		}

		/// <summary>
		/// Advances in place through PDFNetC and returns the same pointer, now typed as a
		/// NameTreeIterator.
		/// </summary>
		public static unsafe PDFTRON.SDF.NameTreeIterator* IteratorNameTreeNext(PDFTRON.Common.IteratorNameTree* __this)
		{
			NTreeNodeNext((PDFTRON.SDF.NTreeNode*)__this);
			return (PDFTRON.SDF.NameTreeIterator*)__this;
		}

		/// <summary>
		/// Equality is decided by PDFNetC's NTreeNodeEqual on the two nodes, not by comparing the
		/// iterator addresses.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool IteratorNameTreeEqual(PDFTRON.Common.IteratorNameTree* _Left, PDFTRON.SDF.NameTreeIterator* _Right)
		{
			return NTreeNodeEqual((PDFTRON.SDF.NTreeNode*)_Left, (PDFTRON.SDF.NTreeNode*)_Right);
		}

		/// <summary>
		/// The number-tree helpers mirror the name-tree helpers above.
		/// </summary>
		public unsafe static PDFTRON.SDF.NTreeNode* IteratorNumberTreeNode(PDFTRON.Common.IteratorNumberTree* __this)
		{
			return (PDFTRON.SDF.NTreeNode*)__this;
		}

		public static unsafe PDFTRON.SDF.NumberTreeIterator* IteratorNumberTreeNext(PDFTRON.Common.IteratorNumberTree* __this)
		{
			NTreeNodeNext((PDFTRON.SDF.NTreeNode*)__this);
			return (PDFTRON.SDF.NumberTreeIterator*)__this;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool IteratorNumberTreeEqual(PDFTRON.Common.IteratorNumberTree* _Left, PDFTRON.SDF.NumberTreeIterator* _Right)
		{
			return NTreeNodeEqual((PDFTRON.SDF.NTreeNode*)_Left, (PDFTRON.SDF.NTreeNode*)_Right);
		}

		/// <summary>
		/// Allocates a normal, non-pinned GCHandle, which keeps the handler alive until
		/// GCRootSecurityHandlerFree frees it, and stores it as a 32-bit value. This layout assumes
		/// a 32-bit process.
		/// </summary>
		public static unsafe GCRootSecurityHandler* GCRootSecurityHandlerConstruct(GCRootSecurityHandler* __this, pdftron.SDF.SecurityHandler t)
		{
			GCHandle handle = GCHandle.Alloc(t);
			*(int*)__this = ((IntPtr)handle).ToInt32();
			return __this;
		}

		/// <summary>
		/// Frees the GCHandle and zeroes the slot, which lets the handler be collected. Call it
		/// once per construct, because FromIntPtr rejects the zero left in the slot.
		/// </summary>
		public static unsafe void GCRootSecurityHandlerFree(GCRootSecurityHandler* __this)
		{
			GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)__this));
			handle.Free();
			*(int*)__this = 0;
		}

		/// <summary>
		/// Keeps this root's own handle and only retargets it at r's object, so no handle is
		/// allocated. Afterwards both handles keep the same handler alive, and each one still needs
		/// its own free.
		/// </summary>
		public static unsafe GCRootSecurityHandler* GCRootSecurityHandlerAssign(GCRootSecurityHandler* __this, GCRootSecurityHandler* r)
		{
			pdftron.SDF.SecurityHandler target = (pdftron.SDF.SecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)r)).Target;
			GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)__this));
			handle.Target = target;
			return __this;
		}

		/// <summary>
		/// Uses the same GCHandle scheme as the SecurityHandler root, here for StdSecurityHandler
		/// objects.
		/// </summary>
		public static unsafe GCRootStdSecurityHandler* GCRootStdSecurityHandlerConstruct(GCRootStdSecurityHandler* __this, pdftron.SDF.StdSecurityHandler t)
		{
			GCHandle handle = GCHandle.Alloc(t);
			*(int*)__this = ((IntPtr)handle).ToInt32();
			return __this;
		}

		public static unsafe void GCRootStdSecurityHandlerFree(GCRootStdSecurityHandler* __this)
		{
			GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)__this));
			handle.Free();
			*(int*)__this = 0;
		}

		/// <summary>
		/// Retargets the handle in the same way as GCRootSecurityHandlerAssign.
		/// </summary>
		public static unsafe GCRootStdSecurityHandler* GCRootStdSecurityHandlerAssign(GCRootStdSecurityHandler* __this, GCRootStdSecurityHandler* r)
		{
			pdftron.SDF.StdSecurityHandler target = (pdftron.SDF.StdSecurityHandler)GCHandle.FromIntPtr(new IntPtr(*(int*)r)).Target;
			GCHandle handle = GCHandle.FromIntPtr(new IntPtr(*(int*)__this));
			handle.Target = target;
			return __this;
		}

		/// <summary>
		/// Stores the object pointer as a 32-bit value in the first word.
		/// </summary>
		public static unsafe std.AutoPtrObj* AutoPtrObjConstruct(std.AutoPtrObj* __this, PDFTRON.SDF.Obj* _Ptr)
		{
			*(int*)__this = (int)_Ptr;
			return __this;
		}

		/// <summary>
		/// Performs the same release and reset as StdVectorTidy.
		/// </summary>
		public static unsafe void StdVectorDestructor(std.Vector* __this)
		{
			uint num = (uint)(*(int*)((byte*)__this + 4));
			if (num != 0u)
			{
				delete((void*)num);
			}
			*(int*)((byte*)__this + 4) = 0;
			*(int*)((byte*)__this + 8) = 0;
			*(int*)((byte*)__this + 12) = 0;
		}

		/// <summary>
		/// Supplies the bidirectional tag so that the stepwise overload below is chosen.
		/// </summary>
		public static unsafe void DictMapIterAdvance(std.DictMap.iterator* _Where, int _Off)
		{
			std.bidirectional_iterator_tag tag = new std.bidirectional_iterator_tag();
			DictMapIterAdvanceBidirectional(_Where, _Off, tag);
		}

		/// <summary>
		/// Moves one node at a time: _Off 2 makes two increments, -3 makes three decrements, and 0
		/// leaves the iterator unchanged.
		/// </summary>
		public static unsafe void DictMapIterAdvanceBidirectional(std.DictMap.iterator* _Where, int _Off, std.bidirectional_iterator_tag tag)
		{
			if (_Off > 0)
			{
				uint num = (uint)_Off;
				do
				{
					DictMapConstIterInc((std.DictMap.const_iterator*)_Where);
					num -= 1;
				}
				while (num != 0);
			}
			else if (_Off < 0)
			{
				// Negation is unchecked, so int.MinValue negates to itself, and the uint cast then
				// yields 2147483648, which is still the right step count.
				uint num = (uint)(-_Off);
				do
				{
					DictMapConstIterDec((std.DictMap.const_iterator*)_Where);
					num -= 1;
				}
				while (num != 0);
			}
		}

		/// <summary>
		/// Fixed type code 0 for every Null; Bool returns 1 and Dict returns 5.
		/// </summary>
		public static unsafe int NullGetType(PDFTRON.SDF.Null* __this)
		{
			return 0;
		}

		/// <summary>
		/// This and the similar fixed-answer functions below return a constant without reading
		/// __this.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tl(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tm(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool NullIsNull(PDFTRON.SDF.Null* __this)
		{
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tp(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tq(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tr(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool ts(PDFTRON.SDF.Obj* __this)
		{
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tt(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		/// <summary>
		/// Returns the constant 1 without reading __this.
		/// </summary>
		public static unsafe uint tu(PDFTRON.SDF.Obj* __this)
		{
			return 1u;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tv(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tw(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool tx(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool ua(PDFTRON.SDF.Obj* __this)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool ContainerIsContainer(PDFTRON.SDF.Container* __this)
		{
			return true;
		}

		/// <summary>
		/// Frees a tree by recursing into the link at +8 and walking the link at +0 in a loop, so
		/// the recursion depth grows only along the +8 side. A node whose byte at +21 is nonzero
		/// ends the walk and is never freed, so a tree that starts at such a node is left
		/// untouched.
		/// </summary>
		public static unsafe void DictMapErase(std.DictMap* __this, std.DictMapVal._Node* _Rootnode)
		{
			std.DictMapVal._Node* ptr = _Rootnode;
			if (*(sbyte*)((byte*)_Rootnode + 21) == 0)
			{
				do
				{
					// Both links are read before the node is deleted, because its memory cannot be
					// read afterwards.
					DictMapErase(__this, (std.DictMapVal._Node*)(*(int*)((byte*)ptr + 8)));
					ptr = (std.DictMapVal._Node*)(*(int*)ptr);
					delete((void*)_Rootnode);
					_Rootnode = ptr;
				}
				while (*(sbyte*)((byte*)ptr + 21) == 0);
			}
		}

		public static unsafe int DictGetType(PDFTRON.SDF.Dict* __this)
		{
			return 5;
		}

		/// <summary>
		/// The element count is the word at +16 of the Dict.
		/// </summary>
		public static unsafe uint DictSize(PDFTRON.SDF.Dict* __this)
		{
			return (uint)(*(int*)((byte*)__this + 16));
		}

		/// <summary>
		/// The end iterator is the node pointer stored at +12 of the Dict, which is written into
		/// the caller-supplied r.
		/// </summary>
		public static unsafe std.DictMap.iterator* DictEnd(PDFTRON.SDF.Dict* __this, std.DictMap.iterator* r)
		{
			*(int*)r = *(int*)((byte*)__this + 12);
			return r;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool DictIsDict(PDFTRON.SDF.Dict* __this)
		{
			return true;
		}

		public static unsafe int BoolGetType(PDFTRON.SDF.Bool* __this)
		{
			return 1;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool BoolIsBool(PDFTRON.SDF.Bool* __this)
		{
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool BoolGetValue(PDFTRON.SDF.Bool* __this)
		{
			// Any nonzero byte at +8 reads as true, so a stored 2 gives true just as 1 does.
			return *((byte*)__this + 8) != 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public static unsafe bool DictMapConstIterEqual(std.DictMap.const_iterator* _Left, std.DictMap.const_iterator* _Right)
		{
			// Two iterators are equal only when they hold the same node pointer.
			return *(int*)(_Left) == *(int*)_Right;
		}

		/// <summary>
		/// Steps forward in place through the const-iterator increment and returns the same
		/// iterator.
		/// </summary>
		public static unsafe std.DictMap.iterator* DictMapIterNext(std.DictMap.iterator* __this)
		{
			DictMapConstIterInc((std.DictMap.const_iterator*)__this);
			return __this;
		}

	}
}
