/*
 * Builds a two-by-two table on a shown form, with text in column 0 and callback pictures in column
 * 1. It checks that pictures show after an update and that row and column updates keep them hidden
 * once the table is hidden.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using T = Table.Table;

namespace Athena2.Tests
{
	public class TableTests
	{
		[Fact]
		public void TableWithoutRowHeadersUpdatesAndKeepsItsPicturesHiddenWhileHidden()
		{
			using (Form form = new Form())
			{
				T table = new T(form, 0, 0, T.COLCALCMODE.CC_FIXED, 300, T.ROWCALCMODE.RC_FIXED, 2, 2, 2, false, true, 20, 20, 30);
				table.m_ColDataType[1] = T.DATATYPE.DT_IMAGE;
				table.SetCallbackCellData((int r, int c, ref string s, ref Font f, ref Color color) => s = "row " + r);
				table.SetCallbackCellImage((int r, int c, int w, int h, ref Image im) => im = new Bitmap(10, 10));
				table.Realize(form);
				form.Show();

				table.UpdateTable();
				// Reads the private picture-box grid, indexed by row and then column.
				PictureBox[,] canvas = Ui.Get<PictureBox[,]>(table, "m_Canvas");
				Assert.True(canvas[1, 1].Visible);

				table.Visible(false);
				table.UpdateRowData(0);
				table.UpdateColumnData(1);
				// Updating row 0 and column 1 while hidden must not make any picture box in that
				// column visible again.
				Assert.False(canvas[0, 1].Visible || canvas[1, 1].Visible);
			}
		}
	}
}
