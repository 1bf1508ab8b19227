using System.Windows.Forms;
using BelmeRia;
using Xunit;

namespace Athena2.Tests
{
	public class LicenseTests
	{
		[Fact]
		public void StandInLicenceIsLockedWithNoDailyCount()
		{
			License lic = new License();
			Assert.Equal(APPLICATIONSTATUS.APPLICATION_LOCKED, lic.AppStatus);
			Assert.True(lic.UseDailyCount);
			Assert.Equal(0u, lic.GetDailyCount());
			Assert.Equal(32, lic.FeatureCode.Length);
			lic.Dispose();
		}

		[Fact]
		public void DailyCountNeverGoesBelowZero()
		{
			License lic = new License();
			Assert.Equal(0u, lic.SetDailyCount(10));
			Assert.Equal(7u, lic.DecrementCount(3));
			Assert.Equal(0u, lic.DecrementCount(12));
			Assert.Equal(0u, lic.GetDailyCount());
			lic.Dispose();
		}

		[Fact]
		public void EveryExtensionCodeIsRefused()
		{
			License lic = new License();
			using (Ui ui = new Ui())
			{
				// Status dialog -> Extend... -> a typed code, then an empty one; both are refused.
				ui.On<Status>(s =>
				  {
					  Assert.Contains("locked", Ui.AllText(s));
					  Ui.Click(s, "Extend...");
				  })
				  .On<ExtendLicense>(x => { x.textBoxActivationCode.Text = "0123-4567-89AB"; Ui.Click(x, "Continue"); })
				  .Answer("OK")
				  .On<Status>(s => Ui.Click(s, "Extend..."))
				  .On<ExtendLicense>(x => { x.textBoxActivationCode.Text = ""; Ui.Click(x, "Continue"); })
				  .Answer("OK");
				// A refusal still closes ExtendLicense with its button's initial Yes, so Status
				// closes with OK and the licence is read again each time: it stays locked.
				lic.LicenseStatus();
				Assert.Equal(APPLICATIONSTATUS.APPLICATION_LOCKED, lic.AppStatus);
				lic.LicenseStatus();
				Assert.True(ui.Done);
				Assert.Equal(2, ui.Messages.Count);
				Assert.All(ui.Messages, m => Assert.Contains("Extension Code is invalid", m));
			}
			Assert.Equal(APPLICATIONSTATUS.APPLICATION_LOCKED, lic.AppStatus);
			lic.Dispose();
		}
	}
}
