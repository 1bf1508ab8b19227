/*
 * Drives the preset editor through the add, modify and delete flows on a registry-backed
 * TemplateCollection, using queued dialog handlers. It then disposes the collection and reloads it
 * from the same key to check what was persisted. A fresh GUID subkey keeps runs apart, and the
 * test removes that subkey at the end.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;
using TemplateSystem;
using Xunit;

namespace Athena2.Tests
{
	public class PresetTests
	{
		/// <summary>
		/// Casts the untyped m_Templates entry so the tests can read its fields.
		/// </summary>
		static TemplateCollection.TemplateData At(TemplateCollection tc, int i)
		{
			return (TemplateCollection.TemplateData)tc.m_Templates[i];
		}

		[Fact]
		public void AddModifyDeleteAndSaveInTheRegistry()
		{
			string reg = @"software\Athena2Tests\" + Guid.NewGuid().ToString("N");
			TemplateCollection tc = new TemplateCollection(reg, false, 5);
			// A new collection starts with exactly one entry; the added preset therefore lands at
			// index 1.
			Assert.Single(tc.m_Templates);

			using (Ui ui = new Ui())
			{
				// Add: "<New>" asks for a name first; an empty name is asked again.
				ui.On<formNewTemplate>(f => Ui.Click(f, "Add"))
				  .On<TemplateName>(n => Ui.Click(n, "OK"))
				  .On<TemplateName>(n => { Ui.Find<TextBox>(n, t => true).Text = "Mine"; Ui.Click(n, "OK"); })
				  .Answer("OK");
				Assert.True(tc.Add());
				// Done confirms that every queued handler was consumed, including the second name
				// prompt.
				Assert.True(ui.Done);
				Assert.Equal(2, tc.m_Templates.Count);
				Assert.Equal("Mine", At(tc, 1).Name);

				// Modify: select it (stored with the older curve code 2), change the red delta and
				// the exposure mode, Accept and confirm.
				TemplateCollection.TemplateData mine = At(tc, 1);
				// Written back into the list so the editor opens on a preset holding curve code 2.
				mine.iCurve = 2;
				tc.m_Templates[1] = mine;
				ui.On<formNewTemplate>(f =>
				{
					Ui.Get<ComboBox>(f, "comboBoxName").SelectedIndex = 2;
					Ui.Get<NumericUpDown>(f, "numericUpDownDeltaRed").Value = 7;
					Ui.Get<RadioButton>(f, "radioButtonManualExposure").Checked = true;
					Ui.Click(f, "Accept");
				}).Answer("OK").On<formNewTemplate>(f => Ui.Click(f, "Exit"));
				tc.Add();
				// After Accept the preset holds the new red delta, bASS is cleared by the
				// manual-exposure radio button, and the curve code has become 0.
				Assert.Equal(7, At(tc, 1).iDeltaRed);
				Assert.False(At(tc, 1).bASS);
				Assert.Equal(0, At(tc, 1).iCurve);

				// Delete the first preset after confirming.
				ui.On<formNewTemplate>(f =>
				{
					Ui.Get<ComboBox>(f, "comboBoxName").SelectedIndex = 1;
					Ui.Click(f, "Delete");
				}).Answer("OK");
				tc.Add();
				// Only "Mine" remains, as the reload below shows at index 0.
				Assert.True(ui.Done);
			}
			Assert.Single(tc.m_Templates);

			// Disposing comes before the reload because the reloaded collection is expected to
			// contain the edited preset from the same key.
			tc.Dispose();
			TemplateCollection back = new TemplateCollection(reg, false, 5);
			Assert.Single(back.m_Templates);
			Assert.Equal("Mine", At(back, 0).Name);
			Assert.Equal(7, At(back, 0).iDeltaRed);
			Registry.CurrentUser.DeleteSubKeyTree(reg);
		}
	}
}
