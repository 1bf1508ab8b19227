/*
 * Drives the main window through each way a channel watches its input: a trigger file that
 * releases pictures from a folder it names relatively, an XML control file that lists pictures
 * with their own settings, and a PDF dropped straight into the input. Each test builds a channel
 * with Channel and saves it with Settings before Run opens the window. It then writes the input
 * files, presses Start All, and polls with WaitFor until the first channel's processed count and
 * its output files show the work is done.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using ChannelSystem;
using Xunit;

namespace Athena2.Tests
{
	public class ChannelModeTests
	{
		/// <summary>
		/// True when file exists under dir; file may include a subfolder, as in "job/go.trg".
		/// </summary>
		static bool Has(string dir, string file) { return File.Exists(Path.Combine(dir, file)); }

		[Fact]
		public void TriggerFileReleasesThePicturesOfItsRelativeFolder()
		{
			using (MainWindow w = new MainWindow())
			{
				ChannelCollection.ChannelData cd = w.Channel("Trig", ChannelCollection.MONITORMODE.MONITOR_TRIGGERFILE);
				cd.tib.TriggerFileName = "go.trg";
				// The path is relative to the folder holding the trigger file, so a trigger
				// written in "Trig in/job" points at "Trig in/pics".
				cd.tib.RelativePathOfPictures = "..\\pics";
				w.Settings(cd);
				string pics = w.Folder("Trig in/pics"), job = w.Folder("Trig in/job");
				ProcessLineTests.Picture(Path.Combine(pics, "a.jpg"), 16, 16, Color.Olive, ImageFormat.Jpeg);
				ProcessLineTests.Picture(Path.Combine(pics, "b.png"), 16, 16, Color.Teal, ImageFormat.Png);

				w.Run(x =>
				{
					x.Click("buttonStartAll");
					// Gives the running channel time to act, so the next assertion shows that
					// pictures are held back until a trigger file appears.
					System.Threading.Thread.Sleep(1500);
					Assert.False(Has(Path.Combine(cd.Out, "pics"), "a.jpg"));
					File.WriteAllText(Path.Combine(job, "go.trg"), "go");
					// One trigger releases both pictures, so the processed count reaches 2, and
					// the trigger file itself lands under the output's job subfolder.
					MainWindow.WaitFor(() => x.Status(0).processed == 2 && Has(cd.Out, "job/go.trg"), "trigger");
					Assert.True(Has(Path.Combine(cd.Out, "pics"), "a.jpg") && Has(Path.Combine(cd.Out, "pics"), "b.png"));
					// The pictures keep their subfolder both in the output folder and where the
					// originals are kept in Temp.
					Assert.True(Has(Path.Combine(cd.Temp, "pics"), "a.jpg"));
					// The handled trigger file is taken out of the watched job folder.
					Assert.False(Has(job, "go.trg"));
				});
			}
		}

		[Fact]
		public void ControlFileQueuesItsPicturesWithTheirOwnSettings()
		{
			using (MainWindow w = new MainWindow())
			{
				ChannelCollection.ChannelData cd = w.Channel("Ctl", ChannelCollection.MONITORMODE.MONITOR_CONTROLFILE);
				w.Settings(cd);
				string src = w.Folder("sources");
				string x1 = ProcessLineTests.Picture(Path.Combine(src, "x.jpg"), 32, 24, Color.Olive, ImageFormat.Jpeg);
				string y1 = ProcessLineTests.Picture(Path.Combine(src, "y.jpg"), 32, 24, Color.Teal, ImageFormat.Jpeg);
				// x.jpg asks for the channel's settings plus a left turn, while y.jpg opts out of
				// the settings.
				File.WriteAllText(Path.Combine(cd.In, "batch.xml"),
					"<BatchProcess><Version>1</Version><PictureList>" +
					"<Picture><Source>" + x1 + "</Source><ApplySettings>True</ApplySettings><Manipulations><Rotate>RotateLeft</Rotate></Manipulations></Picture>" +
					"<Picture><Source>" + y1 + "</Source><ApplySettings>False</ApplySettings></Picture>" +
					"</PictureList></BatchProcess>");

				w.Run(x =>
				{
					x.Click("buttonStartAll");
					// Only x counts as processed; y still reaches the output, and only x leaves
					// its original in Temp.
					MainWindow.WaitFor(() => x.Status(0).processed == 1 && Has(cd.Out, "x.jpg"), "control file");
					Assert.True(Has(cd.Out, "batch.xml"));
					Assert.False(Has(cd.In, "batch.xml"));
					Assert.True(Has(cd.Out, "y.jpg"));
					Assert.True(Has(cd.Temp, "x.jpg"));
					// A left turn swaps the 32 by 24 picture to 24 by 32.
					using (Bitmap b = new Bitmap(Path.Combine(cd.Out, "x.jpg")))
						Assert.Equal(new Size(24, 32), b.Size);
				});
			}
		}

		[Fact]
		public void PdfInAChannelIsProcessed()
		{
			using (MainWindow w = new MainWindow())
			{
				ChannelCollection.ChannelData cd = w.Channel("Docs", ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE);
				// Raising red by 10 turns the PDF's pixel 100,100,100 into 110,100,100, while the
				// text that ReadPdf returns stays unchanged.
				cd.iDeltaRed = 10;
				w.Settings(cd);
				ProcessLineTests.MakePdf(Path.Combine(cd.In, "doc.pdf"), new byte[] { 100, 100, 100 });

				w.Run(x =>
				{
					x.Click("buttonStartAll");
					MainWindow.WaitFor(() => x.Status(0).processed == 1 && Has(cd.Out, "doc.pdf"), "pdf");
				});
				byte[] px;
				Assert.Equal("1:Hello PDF", ProcessLineTests.ReadPdf(Path.Combine(cd.Out, "doc.pdf"), out px));
				Assert.Equal(new byte[] { 110, 100, 100 }, new[] { px[0], px[1], px[2] });
			}
		}
	}
}
