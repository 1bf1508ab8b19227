/*
 * Tests channel management through the new-channel dialog by driving ChannelCollection.Add with
 * scripted dialog handlers. The checks cover three things: the channel list and the status list
 * stay the same length, settings are saved to the registry, and bad folder choices are refused.
 * Each instance of the class gets its own temp root and registry key, and Dispose removes the key,
 * so saved channels never carry over between tests. The last test goes through the main window
 * instead, exporting channels to a file and importing them back through the file dialog.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using ChannelSystem;
using Microsoft.Win32;
using TemplateSystem;
using Xunit;

namespace Athena2.Tests
{
	public class ChannelTests : IDisposable
	{
		readonly string m_Root = Ui.TempDir();
		/// <summary>
		/// A fresh random key per instance, so a ChannelCollection opened here starts with no saved
		/// channels.
		/// </summary>
		readonly string m_Reg = @"software\Athena2Tests\" + Guid.NewGuid().ToString("N");
		readonly ArrayList m_Templates;

		public ChannelTests()
		{
			// The templates are read once and shared by every ChannelCollection the test opens, so
			// a new channel takes its preset values from this list.
			m_Templates = new TemplateCollection(m_Reg, false, 5).m_Templates;
		}

		public void Dispose()
		{
			// DeleteSubKeyTree throws ArgumentException when the key was never created, as in a
			// test that saved nothing.
			try { Registry.CurrentUser.DeleteSubKeyTree(m_Reg); } catch (ArgumentException) { }
		}

		ChannelCollection Open()
		{
			// Opening again with the same root and key reloads what an earlier collection saved,
			// which is how the tests check persistence.
			return new ChannelCollection(m_Root, m_Reg, m_Templates, false, 5);
		}

		string Dir(string name)
		{
			// Creates the folder so that the dialog's check that the input exists passes.
			string d = Path.Combine(m_Root, name);
			Directory.CreateDirectory(d);
			return d;
		}

		/// <summary>Fills the dialog for a new channel and presses Add.</summary>
		static Action<formNewChannel> AddChannel(string name, string input, string output, string temp)
		{
			return f =>
			{
				Ui.Get<ComboBox>(f, "comboBoxName").Text = name;
				Ui.Get<TextBox>(f, "textBoxIn").Text = input;
				Ui.Get<TextBox>(f, "textBoxOut").Text = output;
				Ui.Get<TextBox>(f, "textBoxTemp").Text = temp;
				Ui.Click(f, "Add");
			};
		}

		static ChannelCollection.ChannelData At(ChannelCollection cc, int i)
		{
			// m_Channels is an untyped ArrayList, so its entries need this cast.
			return (ChannelCollection.ChannelData)cc.m_Channels[i];
		}

		[Fact]
		public void AddChangeDeleteKeepBothListsInStepAndSave()
		{
			ChannelCollection cc = Open();
			Assert.Empty(cc.m_Channels);
			using (Ui ui = new Ui())
			{
				ui.On(AddChannel("Lab", Dir("in"), Dir("out"), Dir("orig")));
				// Add returns a code for the button that closed the dialog: 0 for Add here, then 1
				// for Accept, 2 for Delete and 3 for Exit in the steps below.
				Assert.Equal(0, cc.Add());
				Assert.Single(cc.m_Channels);
				Assert.Single(cc.m_ChannelStatusList);
				Assert.Equal(ChannelCollection.CHANNELSTATUS.STOPPED, ((ChannelCollection.ChannelStatusBlock)cc.m_ChannelStatusList[0]).status);
				// The preset's values go into the channel.
				Assert.Equal(((TemplateCollection.TemplateData)m_Templates[0]).iContrast, At(cc, 0).iContrast);
				// Adding a channel also creates shortcuts for its three folders, named after the
				// channel, in a folder under the root.
				foreach (string link in new[] { "Lab input", "Lab output", "Lab original" })
					Assert.True(ShellLinks.Link.Exists(Path.Combine(m_Root, "Perfectly Clear Folders"), link), link);

				ui.On<formNewChannel>(f =>
				{
					// Index 1 picks the existing channel, so this edits it instead of adding
					// another.
					Ui.Get<ComboBox>(f, "comboBoxName").SelectedIndex = 1;
					Ui.Get<RadioButton>(f, "radioButtonJPEG").Checked = true;
					Ui.Get<NumericUpDown>(f, "numericUpDownQuality").Value = 80;
					Ui.Click(f, "Accept");
				});
				Assert.Equal(1, cc.Add());
				Assert.Equal(ChannelCollection.OUTPUTFORMAT.OUTPUT_JPEG, At(cc, 0).eFormat);
				Assert.Equal(80, At(cc, 0).iJPEGQuality);

				// After this collection is disposed, a second one opened on the same key must read
				// back the name, the full input path and the JPEG quality.
				cc.Dispose();
				ChannelCollection back = Open();
				Assert.Single(back.m_Channels);
				Assert.Equal("Lab", At(back, 0).Name);
				Assert.Equal(Path.Combine(m_Root, "in"), At(back, 0).In);
				Assert.Equal(80, At(back, 0).iJPEGQuality);
				Assert.Single(back.m_ChannelStatusList);

				ui.On<formNewChannel>(f =>
				{
					Ui.Get<ComboBox>(f, "comboBoxName").SelectedIndex = 1;
					Ui.Click(f, "Delete");
				}).Answer("OK");
				Assert.Equal(2, back.Add());
				// m_LastIndex falls back to 0 once the only channel is gone.
				Assert.Equal(0, back.m_LastIndex);
				Assert.Empty(back.m_Channels);
				Assert.Empty(back.m_ChannelStatusList);
				Assert.True(ui.Done);
			}
		}

		[Fact]
		public void MissingInputAndInputEqualToOutputAreRefused()
		{
			ChannelCollection cc = Open();
			using (Ui ui = new Ui())
			{
				// Each refused attempt shows a message, which is answered OK, and the dialog is
				// filled in again; the third handler leaves with Exit, so Add returns 3 and
				// nothing is added.
				ui.On(AddChannel("Bad", Path.Combine(m_Root, "missing"), Dir("out"), Dir("orig"))).Answer("OK")
				  .On(AddChannel("Bad", Dir("same"), Dir("same"), Dir("orig"))).Answer("OK")
				  .On<formNewChannel>(f => Ui.Click(f, "Exit"));
				Assert.Equal(3, cc.Add());
				Assert.True(ui.Done);
				// Messages are kept in order: the missing input first, then the input that equals
				// the output.
				Assert.Contains("does not exist", ui.Messages[0]);
				Assert.Contains("Common folder", ui.Messages[1]);
			}
			Assert.Empty(cc.m_Channels);
			Assert.Empty(cc.m_ChannelStatusList);
		}

		/// <summary>The main window watches and starts the imported channels as it does an added one.</summary>
		[Fact]
		public void ExportedChannelsComeBackOnImportAndStart()
		{
			using (MainWindow w = new MainWindow())
			{
				w.Settings(w.Channel("One", ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE));
				string file = Path.Combine(w.Install, "channels.chn");
				w.Run(x =>
				{
					// The second argument to On holds the file dialog's handler back until Listed
					// reports that the dialog has shown its folder.
					w.Ui.On<formNewChannel>(f => Ui.Click(f, "Export..."))
					    .On<Form>(FileDialog(file, "Save"), Listed)
					    .On<formNewChannel>(f => Ui.Click(f, "Exit"));
					x.Menu("channelToolStripMenuItem");
					// Importing the file just written appends a copy, so the collection then holds
					// two channels with equal fields.
					w.Ui.On<formNewChannel>(f => Ui.Click(f, "Import..."))
					    .On<Form>(FileDialog(file, "Open"), Listed);
					x.Menu("channelToolStripMenuItem");
					Assert.True(w.Ui.Done);
					ChannelCollection cc = x.Get<ChannelCollection>("m_ChannelCol");
					Assert.Equal(2, cc.m_ChannelStatusList.Count);
					ChannelCollection.ChannelData a = At(cc, 0), b = At(cc, 1);
					Assert.Equal(new object[] { a.Name, a.In, a.Out, a.Temp, a.iContrast, a.iMaxSize, a.eMonitorMode },
						new object[] { b.Name, b.In, b.Out, b.Temp, b.iContrast, b.iMaxSize, b.eMonitorMode });
					// The imported channel gets its trigger status object and its own folder
					// watcher, as an added one does.
					Assert.NotNull(b.tib.MutTriggerFileStatus);
					Assert.Equal(2, x.Get<ArrayList>("m_Watcher").Count);
					x.Click("buttonStartAll");
					// Start All runs the imported channel too, and the table shows its new status.
					Assert.Equal(ChannelCollection.CHANNELSTATUS.RUNNING, x.Status(1).status);
					Assert.Equal("RUNNING", x.Cell(1, FormMain.COLID.COL_STATUS));
				});
			}
		}

		/// <summary>
		/// Mono's file dialog lists its folder on a thread of its own, which fails when the dialog
		/// is closed first; it has listed the folder it opens in (never empty here) when it shows items.
		/// </summary>
		static bool Listed(Form f)
		{
			// A null result means no list view has items yet, so the dialog is not ready to be
			// used.
			return Ui.Find<ListView>(f, l => l.Items.Count > 0) != null;
		}

		/// <summary>Types the file name into Mono's file dialog and presses its button.</summary>
		static Action<Form> FileDialog(string file, string button)
		{
			return f =>
			{
				// The combo box with DropDown style accepts typed text, and it serves as the file
				// name box.
				Ui.Find<ComboBox>(f, c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
				Ui.Click(f, button);
			};
		}
	}
}
