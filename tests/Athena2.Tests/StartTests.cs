/*
 * Starts a MainWindow from forgotten settings with the licence refused. It checks that the status
 * is shown and the form closes, and that the registry then holds version 5, firstrun 0, and the
 * Templates and Channels subkeys.
 */
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Athena2.Tests
{
	public class StartTests
	{
		[Fact]
		public void RefusedLicenceShowsStatusClosesAndSavesSettings()
		{
			MainWindow.ForgetSettings();
			using (MainWindow w = new MainWindow())
			{
				w.Start();
				Assert.True(w.Ui.Done);
				Assert.True(w.Form.IsDisposed);
			}
			RegistryKey key = Registry.CurrentUser.OpenSubKey(MainWindow.RegPath);
			Assert.Equal(5, (int)key.GetValue("version"));
			Assert.Equal(0, (int)key.GetValue("firstrun"));
			Assert.NotNull(key.OpenSubKey("Templates"));
			Assert.NotNull(key.OpenSubKey("Channels"));
		}
	}
}
