/*
 * Starts the PDF library with the PDFRes folder under the working directory and colour management
 * on, then creates and closes one view and shuts the library down.
 */
using pdftron;
using pdftron.PDF;
using Xunit;

namespace Athena2.Tests
{
	public class PdfLibraryTests
	{
		[Fact]
		public void StartsAndClosesAsTheMainWindowDoes()
		{
			Assert.True(PDFNet.Initialize());
			Assert.True(PDFNet.SetResourcesPath(System.IO.Directory.GetCurrentDirectory() + @"\PDFRes"));
			PDFNet.SetColorManagement(true);
			PDFView view = new PDFView();
			view.Close();
			Assert.True(PDFNet.Terminate());
		}
	}
}
