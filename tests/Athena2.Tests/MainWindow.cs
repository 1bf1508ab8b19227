using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Athena2.Tests
{
	/// <summary>
	/// The main window in an install folder of its own, created as Program.Main creates it. The
	/// refused licence shows its status dialog, which is closed; Open then goes on behind the
	/// licence check by clearing the abort flag, as only a test may.
	/// </summary>
	public class MainWindow : IDisposable
	{
		public const string RegPath = @"software\Lornetra Imaging Inc\Perfectly Clear LAB 3.5";
		public readonly string Install = Ui.TempDir();
		public readonly Ui Ui = new Ui();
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

		/// <summary>Shows the window behind the licence check; the run ends when act has closed it.</summary>
		public void Run(Action<FormMain> act)
		{
			Create();
			Ui.Set(Form, "m_bAbort", false);
			Form.Shown += (s, e) => Form.BeginInvoke(new Action(() => act(Form)));
			Application.Run(Form);
		}

		public void Dispose()
		{
			Ui.Dispose();
			Directory.SetCurrentDirectory(Path.GetTempPath());
		}

		public static void ForgetSettings()
		{
			if (Registry.CurrentUser.OpenSubKey(RegPath) != null)
				Registry.CurrentUser.DeleteSubKeyTree(RegPath);
		}
	}
}
