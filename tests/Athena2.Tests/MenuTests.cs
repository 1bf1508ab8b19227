/*
 * Exercises the main window's menus end to end: size limits on the archive kept in Temp folders,
 * the system log switch, adding presets and channels, the views, the About box and opening the
 * folders shortcut. Each test prepares channels and folders before Run, queues handlers on w.Ui
 * for the dialogs a menu opens, then reads the form's fields by name. The archive test ends with
 * Exit and opens a second window to show that the limit settings were saved.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ChannelSystem;
using TemplateSystem;
using Xunit;

namespace Athena2.Tests
{
	public class MenuTests
	{
		/// <summary>
		/// Writes a 700 KB file with a chosen last-write time, so two such files exceed a 1 MB
		/// limit while one alone stays under it, and the write time decides which is oldest.
		/// </summary>
		static string Archived(string dir, string name, int year)
		{
			string f = Path.Combine(dir, name);
			File.WriteAllBytes(f, new byte[700 * 1024]);
			File.SetLastWriteTime(f, new DateTime(year, 1, 1));
			return f;
		}

		[Fact]
		public void ArchiveLimitPerChannelThenForAllDeletesTheOldestAndIsSavedOnExit()
		{
			using (MainWindow w = new MainWindow())
			{
				ChannelCollection.ChannelData a = w.Channel("A", ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE);
				ChannelCollection.ChannelData b = w.Channel("B", ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE);
				w.Settings(a, b);
				// Channel A holds the oldest and the newest loose files, and B holds the two in
				// between.
				string a1 = Archived(a.Temp, "a1.jpg", 2020), b1 = Archived(b.Temp, "b1.jpg", 2021);
				string b2 = Archived(b.Temp, "b2.jpg", 2022), a2 = Archived(a.Temp, "a2.jpg", 2024);
				string job = Path.Combine(b.Temp, "job");
				Directory.CreateDirectory(job);
				Archived(job, "j.jpg", 2019);
				// B's job folder and the file inside it are older than every other entry, so the
				// folder is the first thing removed under a shared limit.
				Directory.SetLastWriteTime(job, new DateTime(2019, 1, 1));

				w.Run(x =>
				{
					// Channel A gets a limit of 1 MB of its own; a limit that is no number is refused.
					w.Ui.On<SizeMonitor>(d =>
					{
						Ui.Get<CheckBox>(d, "checkBoxEnable").Checked = true;
						Ui.Get<RadioButton>(d, "radioButtonPerChannel").PerformClick();
						Ui.Get<TextBox>(d, "textBoxLimit").Text = "one";
						// The text "one" is refused with a message, and the limit of 1 is then set
						// with a second press.
						Ui.Click(d, "Use new size");
						Ui.Get<TextBox>(d, "textBoxLimit").Text = "1";
						Ui.Click(d, "Use new size");
						Ui.Click(d, "Accept");
					}).Answer("OK");
					x.Menu("archiveToolStripMenuItem");
					Assert.True(x.Get<Timer>("timerMain").Enabled);
					// The timer handler is called directly instead of waiting for its interval. A
					// holds 1400 KB against its own 1 MB limit, so its oldest file a1 goes and 700
					// KB remain, while B is untouched.
					x.Do(f => Ui.Call(f, "timerMain_Tick", f, EventArgs.Empty));
					Assert.False(File.Exists(a1));
					Assert.True(File.Exists(a2) && File.Exists(b1) && File.Exists(b2));

					// 1 MB for all channels together; the oldest is an archived folder.
					w.Ui.On<SizeMonitor>(d =>
					{
						Ui.Get<RadioButton>(d, "radioButtonAllChannels").PerformClick();
						// An empty limit is refused as well, which gives the second of the two
						// messages counted below.
						Ui.Get<TextBox>(d, "textBoxLimit").Text = "";
						Ui.Click(d, "Accept");
						Ui.Get<TextBox>(d, "textBoxLimit").Text = "1";
						Ui.Click(d, "Accept");
					}).Answer("OK");
					x.Menu("archiveToolStripMenuItem");
					Assert.Equal(2, w.Ui.Messages.Count);
					x.Do(f => Ui.Call(f, "timerMain_Tick", f, EventArgs.Empty));
					// All channels together hold 2800 KB, which must come under 1 MB, so entries
					// go oldest first: the job folder with its file, then b1, then b2, leaving
					// only a2's 700 KB.
					Assert.False(Directory.Exists(job));
					Assert.False(File.Exists(b1) || File.Exists(b2));
					Assert.True(File.Exists(a2));
					// Exit saves the size settings that the second window below reads back.
					x.Click("buttonExit");
				});
			}
			// A new window on the same install must load the enabled monitor, the running timer,
			// limit 1, all-channel mode and channel A's own limit of 1.
			using (MainWindow w = new MainWindow())
			{
				w.Run(x =>
				{
					Assert.True(x.Get<bool>("m_bSizeMonitorEnabled"));
					Assert.True(x.Get<Timer>("timerMain").Enabled);
					Assert.Equal(1, x.Get<int>("m_MaxArchiveSize"));
					Assert.Equal(FormMain.SIZEMONITORMODE.ALLCHANNEL, x.Get<FormMain.SIZEMONITORMODE>("m_eSizeMonitorMode"));
					Assert.Equal(1, ((ChannelCollection.ChannelData)x.Get<ChannelCollection>("m_ChannelCol").m_Channels[0]).MaxArchiveSize);
				});
			}
		}

		static string ReadLog(string install)
		{
			string file = Path.Combine(install, "Logs", "log.txt");
			// FileShare.ReadWrite lets the log be read while the program may still hold it open
			// for writing.
			using (StreamReader r = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				return r.ReadToEnd();
		}

		[Fact]
		public void LogTurnedOnWritesMessagesAndOffStopsThem()
		{
			using (MainWindow w = new MainWindow())
			{
				w.Settings(w.Channel("L", ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE));
				w.Run(x =>
				{
					w.Ui.On<SystemLog>(d => { Ui.Get<CheckBox>(d, "checkBoxEnable").Checked = true; Ui.Click(d, "OK"); });
					x.Menu("logToolStripMenuItem");
					x.Click("buttonStartAll");
					// Logging is turned off before Stop All, so the start message reaches the log
					// but the stop message must not.
					w.Ui.On<SystemLog>(d => { Ui.Get<CheckBox>(d, "checkBoxEnable").Checked = false; Ui.Click(d, "OK"); });
					x.Menu("logToolStripMenuItem");
					x.Click("buttonStopAll");
				});
				string log = ReadLog(w.Install);
				Assert.Contains("System Logging turned ON", log);
				Assert.Contains("Starting channel 1", log);
				Assert.DoesNotContain("Stopping channel 1", log);
			}
		}

		[Fact]
		public void PresetAndChannelAddedFromTheMenusAreUsable()
		{
			using (MainWindow w = new MainWindow())
			{
				w.Settings();
				string input = w.Folder("new in"), output = w.Folder("new out"), orig = w.Folder("new orig"), input2 = w.Folder("new in2");
				w.Run(x =>
				{
					// With no channel there is none to give a limit of its own.
					bool save = true;
					w.Ui.On<SizeMonitor>(d =>
					{
						Ui.Get<CheckBox>(d, "checkBoxEnable").Checked = true;
						Ui.Get<RadioButton>(d, "radioButtonPerChannel").PerformClick();
						Ui.Get<TextBox>(d, "textBoxLimit").Text = "5";
						save = Ui.Get<Button>(d, "buttonSave").Enabled;
						Ui.Click(d, "Exit");
					});
					x.Menu("archiveToolStripMenuItem");
					Assert.False(save);

					int presets = x.Get<TemplateCollection>("m_TemplateCol").m_Templates.Count;
					w.Ui.On<formNewTemplate>(f => Ui.Click(f, "Add"))
					    .On<TemplateName>(n => { Ui.Find<TextBox>(n, t => true).Text = "Menu preset"; Ui.Click(n, "OK"); })
					    .Answer("OK");
					x.Menu("presetsToolStripMenuItem");
					Assert.Equal(presets + 1, x.Get<TemplateCollection>("m_TemplateCol").m_Templates.Count);

					w.Ui.On<formNewChannel>(f =>
					{
						Ui.Get<ComboBox>(f, "comboBoxName").Text = "Menu channel";
						// The new preset is appended last, so its index equals the count taken
						// before it was added.
						Ui.Get<ComboBox>(f, "comboBoxPreset").SelectedIndex = presets;
						Ui.Get<TextBox>(f, "textBoxIn").Text = input;
						Ui.Get<TextBox>(f, "textBoxOut").Text = output;
						Ui.Get<TextBox>(f, "textBoxTemp").Text = orig;
						Ui.Click(f, "Add");
					});
					x.Menu("channelToolStripMenuItem");
					Assert.Equal("Menu channel", x.Cell(0, FormMain.COLID.COL_NAME));
					// The tree node text shows the channel's pending count, which is zero for a
					// new channel.
					Assert.Equal("Pending : 0", x.Tree(0, 0));
					Assert.Single(x.Get<System.Collections.ArrayList>("m_Watcher"));

					w.Ui.On<formNewChannel>(f =>
					{
						Ui.Get<ComboBox>(f, "comboBoxName").SelectedIndex = 1;
						Ui.Get<TextBox>(f, "textBoxIn").Text = input2;
						// Accepting a changed input moves the channel's watcher to the new folder,
						// as the Path check below shows.
						Ui.Click(f, "Accept");
					});
					x.Menu("channelToolStripMenuItem");
					Assert.Equal(input2, ((FileSystemWatcher)x.Get<System.Collections.ArrayList>("m_Watcher")[0]).Path);
					x.Click("buttonStartAll");
					Assert.Equal(ChannelCollection.CHANNELSTATUS.RUNNING, x.Status(0).status);
					Assert.Equal("RUNNING", x.Cell(0, FormMain.COLID.COL_STATUS));
				});
			}
		}

		[Fact]
		public void DisplayViewsAboutAndFolders()
		{
			using (MainWindow w = new MainWindow())
			{
				ChannelCollection.ChannelData cd = w.Channel("View", ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE);
				cd.bTCC = true;
				cd.iTCC = 5;
				w.Settings(cd);
				// A stand-in explorer that notes the folder it is given.
				string bin = w.Folder("explorer"), note = Path.Combine(bin, "note.txt");
				// A shell script named Explorer.exe, placed first on PATH, writes the argument it
				// receives into note, so the folder the button opens can be read back.
				File.WriteAllText(Path.Combine(bin, "Explorer.exe"), "#!/bin/sh\nprintf '%s' \"$1\" > '" + note + "'\n");
				System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(bin, "Explorer.exe") + "\"").WaitForExit();
				string path = Environment.GetEnvironmentVariable("PATH");
				// The old PATH is restored in finally so that later tests run with their usual
				// search path.
				Environment.SetEnvironmentVariable("PATH", bin + ":" + path);
				try
				{
					w.Run(x =>
					{
						x.Menu("treeViewToolStripMenuItem");
						Assert.True(x.Get<ToolStripMenuItem>("treeViewToolStripMenuItem").Checked);
						Assert.True(x.Form.treeViewChannels.Visible);
						Assert.Equal("View", x.Form.treeViewChannels.Nodes[0].Nodes[0].Text);

						x.Menu("parameterViewToolStripMenuItem");
						Assert.True(x.Get<ToolStripMenuItem>("parameterViewToolStripMenuItem").Checked);
						Assert.False(x.Form.treeViewChannels.Visible);
						string[] row = new string[2];
						// The summary table keeps its labels in a private m_Panels grid; row 0
						// holds the channel name, and its TCC column shows "ON/5" built from bTCC
						// and iTCC.
						x.Do(f => { Label[,] p = Ui.Get<Label[,]>(f.m_SummaryTable, "m_Panels"); row[0] = p[0, 0].Text; row[1] = p[0, (int)FormMain.SUMID.SUM_TCC].Text; });
						Assert.Equal(new[] { "View", "ON/5" }, row);

						x.Menu("tableViewToolStripMenuItem");
						Assert.True(x.Get<ToolStripMenuItem>("tableViewToolStripMenuItem").Checked);
						Assert.False(x.Get<ToolStripMenuItem>("parameterViewToolStripMenuItem").Checked);

						string about = null;
						w.Ui.On<About>(d => { about = Ui.AllText(d); Ui.Click(d, "OK"); });
						x.Menu("aboutToolStripMenuItem");
						// The About text must include the versions reported by License.GetVersion
						// and AthenaControlFile.GetVersion.
						Assert.Contains("Licensing " + BelmeRia.License.GetVersion(), about);
						Assert.Contains("Control files " + MellaTix.AthenaControlFile.GetVersion(), about);

						x.Click("buttonFolders");
						// The launched script runs on its own, so the test polls until note
						// appears.
						MainWindow.WaitFor(() => File.Exists(note), "explorer");
					});
				}
				finally
				{
					Environment.SetEnvironmentVariable("PATH", path);
				}
				// The expected argument is the install folder joined with a backslash, whatever
				// the platform's separator.
				Assert.Equal(w.Install + "\\Perfectly Clear Folders", File.ReadAllText(note));
			}
		}
	}
}
