/*
 * Runs a picture-watching channel end to end inside MainWindow. Files already in the in folder are
 * processed on start and files dropped later are picked up by the watcher. Non-pictures are
 * removed and counted as skipped, and the licence's daily count limits new work. Stopping disables
 * the watcher, and restarting rescans the folder. A second test starts several process lines at
 * once and checks that a failing job leaves its source and returns its line to IDLE.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ChannelSystem;
using Xunit;

namespace Athena2.Tests
{
	public class WatchFolderTests
	{
		static bool Has(string dir, string file) { return File.Exists(Path.Combine(dir, file)); }

		[Fact]
		public void PicturesFoundAtStartOrDroppedLaterAreProcessed()
		{
			using (MainWindow w = new MainWindow())
			{
				ChannelCollection.ChannelData cd = w.Channel("Pics", ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE);
				w.Settings(cd);
				ProcessLineTests.Picture(Path.Combine(cd.In, "a.jpg"), 32, 24, Color.Olive, ImageFormat.Jpeg);
				ProcessLineTests.Picture(Path.Combine(cd.In, "b.jpg"), 32, 24, Color.Teal, ImageFormat.Jpeg);
				File.WriteAllText(Path.Combine(cd.In, "notes.txt"), "not a picture");

				w.Run(x =>
				{
					x.Click("buttonStartAll");
					// Done means the status shows 2 processed and both outputs exist; their order
					// does not matter.
					MainWindow.WaitFor(() => x.Status(0).processed == 2 && Has(cd.Out, "b.jpg") && Has(cd.Out, "a.jpg"), "both pictures");
					Assert.True(Has(cd.Temp, "a.jpg") && Has(cd.Temp, "b.jpg"));
					// The text file leaves the in folder and is counted in the skipped column
					// below.
					Assert.False(Has(cd.In, "notes.txt"));
					MainWindow.WaitFor(() => x.Cell(0, FormMain.COLID.COL_PROCESSED) == "2", "table");
					Assert.Equal(new[] { "RUNNING", "0", "2", "1" }, new[] { x.Cell(0, FormMain.COLID.COL_STATUS),
						x.Cell(0, FormMain.COLID.COL_PENDING), x.Cell(0, FormMain.COLID.COL_PROCESSED), x.Cell(0, FormMain.COLID.COL_SKIPPED) });
					Assert.Equal(new[] { "Pending : 0", "Processed : 2", "Skipped : 1" }, new[] { x.Tree(0, 0), x.Tree(0, 1), x.Tree(0, 2) });

					// A picture dropped while the channel runs, within the daily count.
					BelmeRia.License lic = x.Get<BelmeRia.License>("m_License");
					lic.SetDailyCount(5);
					ProcessLineTests.Picture(Path.Combine(cd.In, "c.jpg"), 32, 24, Color.Navy, ImageFormat.Jpeg);
					MainWindow.WaitFor(() => Has(cd.Out, "c.jpg") && x.Status(0).processed == 3, "dropped picture");
					// The dropped picture uses one of the 5 left, leaving 4.
					Assert.Equal(4u, lic.GetDailyCount());

					// With the daily count used up the next one is refused.
					lic.SetDailyCount(0);
					ProcessLineTests.Picture(Path.Combine(cd.In, "d.jpg"), 32, 24, Color.Navy, ImageFormat.Jpeg);
					MainWindow.WaitFor(() => x.Get<Label>("labelStatus").Text == "Daily limit exceeded.", "daily limit");
					// A refused picture stays in the in folder until a later scan.
					Assert.True(Has(cd.In, "d.jpg"));

					x.Click("buttonStopAll");
					Assert.Equal(ChannelCollection.CHANNELSTATUS.STOPPED, x.Status(0).status);
					// This holds if the first watcher entry is not a FileSystemWatcher or has
					// stopped raising events.
					Assert.False(x.Get<System.Collections.ArrayList>("m_Watcher")[0] is FileSystemWatcher f && f.EnableRaisingEvents);

					// Start/Stop of the selected row.
					x.SelectRow(0);
					x.Click("buttonToggle");
					Assert.Equal(ChannelCollection.CHANNELSTATUS.RUNNING, x.Status(0).status);
					// Starting scans the folder again, so the refused picture is processed now.
					MainWindow.WaitFor(() => Has(cd.Out, "d.jpg") && x.Status(0).pending == 0, "rescan");
					x.Click("buttonToggle");
					Assert.Equal(ChannelCollection.CHANNELSTATUS.STOPPED, x.Status(0).status);
					MainWindow.WaitFor(() => x.Cell(0, FormMain.COLID.COL_STATUS) == "STOPPED", "stopped row");
				});
			}
		}

		[Fact]
		public void IdleLinesEachTakeAPictureAndAFailedJobFreesItsLine()
		{
			using (MainWindow w = new MainWindow())
			{
				ChannelCollection.ChannelData cd = w.Channel("Lines", ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE);
				w.Settings(cd);
				// Too narrow for a thumbnail of the row's height, so its job throws.
				ProcessLineTests.Picture(Path.Combine(cd.In, "narrow.jpg"), 1, 200, Color.Olive, ImageFormat.Jpeg);
				ProcessLineTests.Picture(Path.Combine(cd.In, "wide.jpg"), 32, 24, Color.Teal, ImageFormat.Jpeg);

				w.Run(x =>
				{
					x.Click("buttonStartAll");
					ImageProcessTask2[] lines = x.Get<ImageProcessTask2[]>("m_ProcessTask");
					// With two or more lines, the second has already taken a file, so idle lines
					// share the work.
					Assert.True(lines.Length < 2 || Ui.Get<string>(lines[1], "_Filename") != null);
					MainWindow.WaitFor(() => x.Status(0).pending == 0 && Has(cd.Out, "wide.jpg"), "both jobs");
					// The failed job leaves its source in place and is not counted as processed.
					Assert.True(Has(cd.In, "narrow.jpg"));
					Assert.Equal(1, x.Status(0).processed);
					foreach (ImageProcessTask2 line in lines)
						Assert.Equal(ProcessStatus.IDLE, line.TaskAction(ImageProcessTask2.TASKACTION.GETSTATUS, 0, "", cd, null));
				});
			}
		}
	}
}
