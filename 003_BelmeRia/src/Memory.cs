using System;
using System.Runtime.InteropServices;

namespace LornetraMemory
{
	/// <summary>
	/// Unmanaged memory for buffers handed to native code. Every block from Alloc is released with
	/// Free.
	/// </summary>
	public class Memory
	{
		public enum ElemType
		{
			TYPEBYTE,
			Int
		}

		public static unsafe void* Alloc(ElemType type, int count)
		{
			int size = (type == ElemType.Int) ? 4 : 1;
			return Marshal.AllocHGlobal(size * count).ToPointer();
		}

		public static unsafe void Free(void* p)
		{
			Marshal.FreeHGlobal(new IntPtr(p));
		}

		public static unsafe void MemCopy(void* destination, void* source, int bytes)
		{
			Buffer.MemoryCopy(source, destination, bytes, bytes);
		}
	}
}
