using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using ChannelSystem;
using Microsoft.Win32;
using TemplateSystem;

namespace Athena2.Tests
{
	/// <summary>
	/// The main window in an install folder of its own, created as Program.Main creates it. The
	/// refused licence shows its status dialog, which is closed; Run then goes on behind the
	/// licence check by clearing the abort flag, as only a test may.
	/// </summary>
	public class MainWindow : IDisposable
	{
		public const string RegPath = @"software\Lornetra Imaging Inc\Perfectly Clear LAB 3.5";
		public readonly string Install = Ui.TempDir();
		public Ui Ui;
		public FormMain Form;

		public MainWindow()
		{
			Directory.CreateDirectory(Path.Combine(Install, "Logs"));
			Directory.SetCurrentDirectory(Install);
		}

		public FormMain Create()
		{
			Ui.On<BelmeRia.Status>(s => Ui.Click(s, "Close"));
			Form = new FormMain();
			return Form;
		}

		/// <summary>
		/// Shows the window behind the licence check and runs script on a thread of its own, so
		/// the window keeps working; the window is closed when the script ends.
		/// </summary>
		public void Run(Action<MainWindow> script)
		{
			Exception failure = null;
			OnThread(() =>
			{
				Create();
				Ui.Set(Form, "m_bAbort", false);
				Form.Shown += (s, e) => new Thread(() =>
				{
					try { script(this); }
					catch (Exception ex) { failure = ex; }
					if (!Form.IsDisposed) Do(f => f.Close());
				}).Start();
				Application.Run(Form);
			});
			if (failure != null)
				throw new Exception("script failed", failure);
		}

		/// <summary>Starts the program as Program.Main does.</summary>
		public void Start()
		{
			OnThread(() => Application.Run(Create()));
		}

		/// <summary>Each window runs on a thread and message loop of its own.</summary>
		void OnThread(Action body)
		{
			Exception failure = null;
			Thread t = new Thread(() =>
			{
				Ui = new Ui();
				try { body(); }
				catch (Exception ex) { failure = ex; }
				Ui.Dispose();
			});
			t.SetApartmentState(ApartmentState.STA);
			t.Start();
			t.Join();
			if (failure != null)
				throw new Exception("window failed", failure);
		}

		/// <summary>Runs act on the window's thread and waits for it.</summary>
		public void Do(Action<FormMain> act)
		{
			Form.Invoke(new Action(() => act(Form)));
		}

		public T Get<T>(string field)
		{
			T value = default(T);
			Do(f => value = Ui.Get<T>(f, field));
			return value;
		}

		public void Click(string button)
		{
			Do(f => Ui.Get<Button>(f, button).PerformClick());
		}

		/// <summary>Clicks a menu item; a dialog that it opens is driven by Ui steps queued before.</summary>
		public void Menu(string item)
		{
			Do(f => Ui.Get<ToolStripMenuItem>(f, item).PerformClick());
		}

		public static void WaitFor(Func<bool> condition, string what)
		{
			DateTime end = DateTime.Now.AddSeconds(30);
			while (!condition())
			{
				if (DateTime.Now > end) throw new TimeoutException(what);
				Thread.Sleep(100);
			}
		}

		public ChannelCollection.ChannelStatusBlock Status(int channel)
		{
			return (ChannelCollection.ChannelStatusBlock)Get<ChannelCollection>("m_ChannelCol").m_ChannelStatusList[channel];
		}

		public string Cell(int row, FormMain.COLID col)
		{
			string s = null;
			Do(f => s = Ui.Get<Label[,]>(f.m_Table, "m_Panels")[row, (int)col].Text);
			return s;
		}

		/// <summary>Presses the mouse on the row's name cell, as a user selects a channel.</summary>
		public void SelectRow(int row)
		{
			Do(f => Ui.Call(f.m_Table, "Panel_MouseDown", Ui.Get<Label[,]>(f.m_Table, "m_Panels")[row, 0],
				new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0)));
		}

		public string Tree(int channel, int line)
		{
			string s = null;
			Do(f => s = f.treeViewChannels.Nodes[0].Nodes[channel].Nodes[1].Nodes[line].Text);
			return s;
		}

		public void Dispose()
		{
			Directory.SetCurrentDirectory(Path.GetTempPath());
		}

		public static void ForgetSettings()
		{
			if (Registry.CurrentUser.OpenSubKey(RegPath) != null)
				Registry.CurrentUser.DeleteSubKeyTree(RegPath);
		}

		/// <summary>Saved settings of a earlier run (version 5) with these channels.</summary>
		public void Settings(params ChannelCollection.ChannelData[] channels)
		{
			ForgetSettings();
			RegistryKey key = Registry.CurrentUser.CreateSubKey(RegPath);
			key.SetValue("nline", 1);
			key.SetValue("fcount", 3);
			key.SetValue("acount", 999999);
			key.SetValue("firstrun", 0);
			key.SetValue("version", 5);
			ArrayList templates = new TemplateCollection(RegPath, false, 5).m_Templates;
			ChannelCollection cc = new ChannelCollection(Install, RegPath, templates, false, 5);
			cc.m_Channels.AddRange(channels);
			cc.Dispose();
		}

		public ChannelCollection.ChannelData Channel(string name, ChannelCollection.MONITORMODE mode)
		{
			ChannelCollection.ChannelData cd = new ChannelCollection.ChannelData();
			cd.Name = name;
			cd.eMonitorMode = mode;
			cd.tib.TriggerFileName = "";
			cd.tib.RelativePathOfPictures = "";
			cd.tib.iDelay = 1;
			cd.iJPEGQuality = 90;
			cd.bProcessOrigSize = true;
			cd.iMaxSize = 3000000;
			cd.MaxArchiveSize = 500;
			cd.In = Folder(name + " in");
			cd.Out = Folder(name + " out");
			cd.Temp = Folder(name + " orig");
			return cd;
		}

		public string Folder(string name)
		{
			string d = Path.Combine(Install, name);
			Directory.CreateDirectory(d);
			return d;
		}
	}
}
