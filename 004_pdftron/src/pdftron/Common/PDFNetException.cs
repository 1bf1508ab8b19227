/*
 * Turns a native null-terminated sbyte message into a managed exception.
 */
using System;
using System.Windows.Forms;

namespace pdftron.Common 
{
	public class PDFNetException : Exception
	{
		public unsafe PDFNetException(sbyte* s)
			: base(new string(s))
		{
		}
	}
}
