/*
 * Draws a grid of Windows Forms labels, with a picture box over each image cell, as a scrolling
 * window onto a larger set of data rows whose values the table never stores. The constructor works
 * out how many rows are visible and how far the window can scroll. The caller then sets fonts,
 * column types, widths, captions and callbacks, calls Realize to create and place the controls,
 * and calls UpdateTable to fill them through the callbacks. The Update* methods refresh one cell,
 * row or column, and the scroll bar moves the window and repaints it. Clicking a cell moves a
 * yellow highlight and reports the click. Row numbers passed in and out are data rows; the control
 * arrays are indexed by visible row, which is the data row minus the current scroll offset.
 */
namespace Table
{
    using System;
    using System.Diagnostics;
    using System.Resources;
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// One instance owns every control it creates on the form, and Dispose releases them again. The
    /// class is not itself a Control.
    /// </summary>
    public class Table
    {
        /// <summary>
        /// Selects what a click on a cell paints yellow. After scrolling, UpdateTable repaints only
        /// HL_CELL and HL_ROW, because columns do not shift when the window scrolls.
        /// </summary>
        public enum HIGHLIGHTTYPE { HL_NONE, HL_CELL, HL_ROW, HL_COLUMN };
        /// <summary>
        /// Realize maps this to a border style and a size adjustment for every label: CT_GRID gives
        /// FixedSingle and one extra pixel, CT_3D gives Fixed3D and one pixel less, and CT_NOLINE
        /// gives no border and no adjustment.
        /// </summary>
        public enum CELLTYPE { CT_GRID, CT_3D, CT_NOLINE};
        /// <summary>
        /// Per column. DT_TEXT cells show text from CallbackCellData in their label. DT_IMAGE cells
        /// also get a PictureBox in Realize, which is filled from CallbackCellImage or
        /// UpdateCellImage.
        /// </summary>
        public enum DATATYPE { DT_TEXT, DT_IMAGE};
        /// <summary>
        /// CC_AUTO makes Realize rescale the CW_AUTO columns so that the table fills the client
        /// width passed to the constructor. CC_FIXED keeps the widths as set.
        /// </summary>
        public enum COLCALCMODE { CC_FIXED, CC_AUTO};
        /// <summary>
        /// Decides how the constructor reads its iv argument: RC_FIXED takes it as a row count and
        /// RC_AUTO as a pixel height to fill.
        /// </summary>
        public enum ROWCALCMODE { RC_FIXED, RC_AUTO};
        /// <summary>
        /// Read only when the table is in CC_AUTO mode. There, a CW_AUTO width acts as a weight and
        /// a CW_FIXED width is subtracted from the space to share.
        /// </summary>
        public enum COLWIDTHTYPE { CW_FIXED, CW_AUTO};

        /// <summary>
        /// Raised from Panel_MouseDown. The row is the data row, with the scroll offset already
        /// added, and bSelected is the selection state after the click.
        /// </summary>
        public delegate void CallbackCellHit(int r, int c, bool bSelected);
        public delegate void CallbackRowHit(int r, bool bSelected);
        public delegate void CallbackColumnHit(int c, bool bSelected);
        /// <summary>
        /// Asked for each text cell that is refreshed, with r as the data row. s, font and color
        /// come in holding values and go back out. A null s or font leaves the label's current text
        /// or font, but color is always applied.
        /// </summary>
        public delegate void CallbackCellData(int r, int c, ref string s, ref Font font, ref Color color);
        /// <summary>
        /// w and h are the column width and the row height, offered as a size hint. The returned
        /// image is centred in the cell, and a null image hides the cell's picture box.
        /// </summary>
        public delegate void CallbackCellImage(int r, int c, int w, int h, ref System.Drawing.Image image);
        /// <summary>
        /// Asked for each visible row's header with the data row number. The same rule as for cells
        /// applies: a null s or font leaves the header as it was.
        /// </summary>
        public delegate void CallbackRowHeader(int r, ref string s, ref Font font);

        /// <summary>
        /// Top-left pixel of the whole table on the form; the corner panel sits there when both
        /// headers are shown. Realize and MoveTable lay everything out from this point.
        /// </summary>
        public Point m_Origin;
        /// <summary>
        /// X holds the highlighted data row and Y the column, with -1 meaning nothing has been
        /// clicked yet. The visible panel row is X minus m_ScrollCurrOffset.
        /// </summary>
        public Point m_Highlight;

        /// <summary>
        /// Number of visible panel rows, which is never more than the number of data rows, and
        /// number of columns.
        /// </summary>
        public int m_Rows;
        public int m_Cols;
        /// <summary>
        /// Pixel extent of the realized table, set only at the end of Realize.
        /// </summary>
        private int m_TotalHeight;
        private int m_TotalWidth;

        /// <summary>
        /// Width available to the table; it is used only by the CC_AUTO column calculation.
        /// </summary>
        private int m_ClientWidth;
        /// <summary>
        /// While false, every refresh path skips placing images. Text cells are still updated.
        /// </summary>
        private bool m_bVisible;

        // Data
        public int m_NumData;
        /// <summary>
        /// Number of data rows that do not fit in the window, which is the data row count minus
        /// m_Rows. It also becomes the scroll bar's maximum. Zero means all rows fit and no scroll
        /// bar or scroll top panel is created.
        /// </summary>
        public int m_ScrollOffset;
        /// <summary>
        /// Data row shown in visible row 0. A data row r sits in panel row r minus this value.
        /// </summary>
        public int m_ScrollCurrOffset;
        /// <summary>
        /// Scroll offset before the latest scroll event. UpdateTable uses it to find and clear the
        /// highlight's old on-screen position.
        /// </summary>
        public int m_PrevScrollCurrOffset;

        /// <summary>
        /// Pixel height of each row. It is also the height hint given to the image callback and the
        /// target height in UpdateCellImage.
        /// </summary>
        public int m_RowHeight;

        /// <summary>
        /// These sizes take effect only for the headers that are shown. A hidden header contributes
        /// no offset.
        /// </summary>
        public int m_ColHeaderHeight;
        public int m_RowHeaderWidth;

        /// <summary>
        /// Per-column settings, sized by the constructor and defaulting to 80 pixels, text and
        /// fixed width. They must be settled before Realize, which builds controls from them.
        /// </summary>
        public int[] m_ColWidth;
        public DATATYPE[] m_ColDataType;
        public COLWIDTHTYPE[] m_ColWidthType;

        /// <summary>
        /// Form used for Invoke and BeginInvoke when a call arrives off the UI thread. The controls
        /// themselves are added to the form passed to Realize.
        /// </summary>
        private Form m_ParentForm;
        /// <summary>
        /// Indexed by [visible row, column]. m_Canvas has an entry only for columns that were
        /// DT_IMAGE when Realize ran and stays null for text columns.
        /// </summary>
        private Label[,] m_Panels;
        private PictureBox[,] m_Canvas;
        private Label[] m_ColHeaderPanels;
        private Label[] m_RowHeaderPanels;
        /// <summary>
        /// The corner panel exists only when both headers are shown. The scroll top panel exists
        /// only when there is a scroll bar and column headers are shown.
        /// </summary>
        private Label m_CornerPanel;
        private Label m_ScrollTopPanel;
        private VScrollBar m_Scroll;

        /// <summary>
        /// Read only when Realize creates the labels. Changing a font afterwards does not affect
        /// existing headers; cell fonts can still change through the data callback.
        /// </summary>
        public Font m_ColHeaderFont;
        public Font m_CellFont;
        public Font m_RowHeaderFont;

        /// <summary>
        /// All start null. The three hit callbacks are checked before use, but the data, image and
        /// row-header callbacks are called without a check. They must therefore be registered
        /// before any refresh reaches a column or header of their kind.
        /// </summary>
        private CallbackCellHit m_CallbackCellHit;
        private CallbackRowHit m_CallbackRowHit;
        private CallbackColumnHit m_CallbackColumnHit;
        private CallbackCellData m_CallbackCellData;
        private CallbackCellImage m_CallbackCellImage;
        private CallbackRowHeader m_CallbackRowHeader;

        /// <summary>
        /// The constructor sets eHighlightType to HL_ROW and eCellType to CT_3D. eCellType is read
        /// only by Realize, so it has to be changed before then.
        /// </summary>
        public HIGHLIGHTTYPE eHighlightType;
        public CELLTYPE eCellType;
        public COLCALCMODE eColCalcMode;

        /// <summary>
        /// Fixed at construction, these decide which header controls Realize builds. Dispose,
        /// Visible and MoveTable touch those controls only under the same flags.
        /// </summary>
        public bool m_bShowColumnHeaders;
        public bool m_bShowRowHeaders;

        /// <summary>
        /// Captions, one per column. They are copied into the header labels only by Realize.
        /// </summary>
        public string[] m_ColumnHeaders;

        /// <summary>
        /// m_bToggle makes a second click on the same target clear the selection and a third set it
        /// again. m_bSelected is the resulting state, passed to the hit callbacks and checked by
        /// UpdateTable before repainting.
        /// </summary>
        private bool m_bToggle;
        private bool m_bSelected;

		/// <summary>
		/// Delegate types that let SetText and SetImage call themselves again on the thread that
		/// created the controls.
		/// </summary>
		private delegate void SetTextCallback(int r, int c, string text);

		private delegate void SetImageCallback(int r, int c, System.Drawing.Image im);

		/// <summary>
		/// Sets a label's text directly, with no thread check. r is a visible row index.
		/// </summary>
		private void SetTextInvoke(int r, int c, string text)
		{
			m_Panels[r, c].Text = text;
		}

		/// <summary>
		/// r is a visible row index here. Invoke waits until the UI thread has run the call, which
		/// re-enters this method and takes the direct branch.
		/// </summary>
		private void SetText(int r, int c, string text)
		{
			// InvokeRequired required compares the thread ID of the 
			// calling thread to the thread ID of the creating thread. 
			// If these threads are different, it returns true. 
			if (m_Panels[r,c].InvokeRequired)
			{	
				SetTextCallback d = new SetTextCallback(SetText);
				m_ParentForm.Invoke(d, new object[] { r, c, text });
			}
			else
			{
				m_Panels[r,c].Text = text;
			}
		}

		/// <summary>
		/// Unlike SetText, r is a data row, and the scroll offset is subtracted inside. Because the
		/// cross-thread call is posted, the offset and m_bVisible are read when the posted call
		/// runs, not when it was requested.
		/// </summary>
		private void SetImage(int r, int c, System.Drawing.Image im)
		{
			// InvokeRequired required compares the thread ID of the 
			// calling thread to the thread ID of the creating thread. 
			// If these threads are different, it returns true. 
			if (m_Canvas[r - m_ScrollCurrOffset,c].InvokeRequired)
			{	
				SetImageCallback d = new SetImageCallback(SetImage);
				// Posted without waiting: the main window reports a finished job while holding
				// its own lock, which its UI thread may be waiting for.
				m_ParentForm.BeginInvoke(d, new object[] { r, c, im });
			}
			else
			{
                // While the table is hidden, the box is left exactly as it was.
                if (m_bVisible)
                {
                    // A null image hides the box and keeps whatever image it held before.
                    if (im == null)
                    {
                        Trace.WriteLine("CallbackCellImage returns null");
                        m_Canvas[r - m_ScrollCurrOffset, c].Visible = false;
                        return;
                    }
                    else
                    {
                        Trace.WriteLine(im.ToString());
                    }

                    // The image is centred horizontally on the label's current position. For
                    // example, an 80-pixel column and a 60-pixel image give X = label X + 10 + 1;
                    // an image wider than the column gives a negative half and starts left of the
                    // label.
                    Point p = m_Panels[r - m_ScrollCurrOffset, c].Location;

                    m_Canvas[r - m_ScrollCurrOffset, c].Image = im;
                    m_Canvas[r - m_ScrollCurrOffset, c].Location = new Point(p.X + (m_ColWidth[c] - im.Width) / 2 + 1, p.Y + 1);
                    // The box is two pixels smaller than the image in each direction and set one
                    // pixel in, so the image's right and bottom edges are clipped.
                    m_Canvas[r - m_ScrollCurrOffset, c].Size = new System.Drawing.Size(im.Width - 2, im.Height - 2);

                    m_Canvas[r - m_ScrollCurrOffset, c].Visible = true;
                }
			}
		}

        /// <summary>
        /// x and y give the origin. iw is the client width used by CC_AUTO, and iv is a row count
        /// or pixel height depending on rcMode. ic is the column count and inum the number of data
        /// rows; hrow, hcolheader and wrowheader are pixel sizes. Only arrays are allocated here;
        /// Realize creates the controls.
        /// </summary>
        public Table(
            Form parent, 
            int x, int y,
            COLCALCMODE ccMode, int iw,
            ROWCALCMODE rcMode, int iv,
            int ic, int inum, bool bShowRowHeaders, bool bShowColHeaders,
            int hrow, int hcolheader, int wrowheader)
        {
            int i;

            m_ParentForm = parent;
            m_bShowColumnHeaders = bShowColHeaders;
            m_bShowRowHeaders = bShowRowHeaders;

            // Initialize size and column values
            m_RowHeight = hrow;
            m_ColHeaderHeight = hcolheader;
            m_RowHeaderWidth = wrowheader;

            eHighlightType = HIGHLIGHTTYPE.HL_ROW;
            eCellType = CELLTYPE.CT_3D;
            eColCalcMode = ccMode;
            m_ClientWidth = iw;

            m_ScrollOffset = 0;
            m_ScrollCurrOffset = 0;

            // Determine number of rows
            int ir = iv;
            // Example: a height of 300 with a 20-pixel column header and 20-pixel rows gives (300
            // − 20) / 20 = 14 rows. Integer division drops a partly fitting row.
            if (rcMode == ROWCALCMODE.RC_AUTO)
            {
                ir = (iv - (m_bShowColumnHeaders ? m_ColHeaderHeight : 0)) / m_RowHeight;
            }
            // When all data fits, the window shrinks to the data row count and there is nothing to
            // scroll.
            if (ir >= inum)
            {
                ir = inum;
            }
            else
            {
                // Example: 14 visible rows for 50 data rows gives an offset range of 36. The top
                // row can then be data row 0 through 36, and the bottom row reaches data row 49.
                m_ScrollOffset = inum - ir;
            }

            // Store dims
            m_Rows = ir;
            m_Cols = ic;
            m_NumData = inum;

            // Allocate dims
            m_ColWidth = new int[ic];
            m_ColDataType = new DATATYPE[ic];
            m_ColWidthType = new COLWIDTHTYPE[ic];

            // Where it should live
            m_Origin = new Point(x,y);
            m_Highlight = new Point(-1,-1);
            m_ColumnHeaders = new string[ic];

            // Initialize to default values
            for (i = 0; i < m_Cols; i++)
            {
                m_ColWidth[i] = 80;
                m_ColDataType[i] = DATATYPE.DT_TEXT;
                m_ColWidthType[i] = COLWIDTHTYPE.CW_FIXED;
            }

            // Create containers for text and images
            m_Panels = new Label[ir, ic];
            m_Canvas = new PictureBox[ir, ic];
            m_ColHeaderPanels = new Label[ic];
            m_RowHeaderPanels = new Label[ir];

            // Add callback functions when table value is updated
            m_CallbackCellHit = null;
            m_CallbackRowHit = null;
            m_CallbackColumnHit = null;
            m_CallbackCellData = null;
            m_CallbackCellImage = null;
            m_CallbackRowHeader = null;

            // No cell is currently selected
            m_bSelected = false;
            // The table counts as visible from the start, so image cells are placed by the first
            // UpdateTable.
            m_bVisible = true;
        }

        /// <summary>
        /// Realize must have run with the same header flags and column types. Every control
        /// disposed here is one that Realize created under the same conditions, and a null entry
        /// would throw.
        /// </summary>
        public void Dispose()
        {
            int i;
            int j;

            // Get rid of headers
            if (m_bShowColumnHeaders)
            {
                for (j = 0; j < m_Cols; j++)
                {
                    m_ColHeaderPanels[j].Dispose();
                }
            }
            if (m_bShowRowHeaders)
            {
                for (i = 0; i < m_Rows; i++)
                {
                    m_RowHeaderPanels[i].Dispose();
                }
            }

            // Get rid of text boxes and images
            for (i = 0; i < m_Rows; i++)
            {
                for (j = 0; j < m_Cols; j++)
                {
                    m_Panels[i,j].Dispose();
                    if (m_ColDataType[j] == DATATYPE.DT_IMAGE)
                    {
                        m_Canvas[i,j].Dispose();
                    }
                }
            }

            if (m_bShowColumnHeaders && m_bShowRowHeaders)
            {
                m_CornerPanel.Dispose();
            }
            if (m_ScrollOffset > 0)
            {
                m_Scroll.Dispose();
                if (m_bShowColumnHeaders)
                {
                    m_ScrollTopPanel.Dispose();
                }
            }
        }

        /// <summary>
        /// Only stores the new origin; controls already placed stay where they are. MoveTable both
        /// stores the origin and moves the controls.
        /// </summary>
        public void SetOrigin(int X, int Y)
        {
            m_Origin.X = X;
            m_Origin.Y = Y;
        }

        /// <summary>
        /// Meaningful only after Realize has computed it. The width includes the row header and the
        /// 18-pixel scroll bar when present.
        /// </summary>
        public int GetTotalWidth()
        {
            return m_TotalWidth;
        }

        public int GetTotalHeight()
        {
            return m_TotalHeight;
        }

        public void SetCallbackCellHit(CallbackCellHit cb)
        {
            m_CallbackCellHit = cb;
        }
        
        public void SetCallbackRowHit(CallbackRowHit cb)
        {
            m_CallbackRowHit = cb;
        }
        
        public void SetCallbackColumnHit(CallbackColumnHit cb)
        {
            m_CallbackColumnHit = cb;
        }
        
        public void SetCallbackCellData(CallbackCellData cb)
        {
            m_CallbackCellData = cb;
        }
        
		public void SetCallbackCellImage(CallbackCellImage cb)
        {
            m_CallbackCellImage = cb;
        }
        
        public void SetCallbackRowHeader(CallbackRowHeader cb)
        {
            m_CallbackRowHeader = cb;
        }

        /// <summary>
        /// Returns the previous width, or 0 for an out-of-range index, in which case nothing
        /// changes. Existing controls are not resized, so the call matters before Realize. Under
        /// CC_AUTO a CW_AUTO width acts only as a weight.
        /// </summary>
        public int SetColSize(int ColIndex, int w)
        {
            if (ColIndex >= 0 && ColIndex < m_Cols)
            {
                int i = m_ColWidth[ColIndex];

                m_ColWidth[ColIndex] = w;

                return i;
            }

            return 0;
        }

        /// <summary>
        /// Stores the flag that gates image placement and shows or hides each control Realize
        /// created. An image box without an image is left alone, so showing the table does not
        /// reveal empty boxes.
        /// </summary>
        public void Visible(bool b)
        {
            int i;
            int j;
            m_bVisible = b;

            if (m_bShowColumnHeaders)
            {
                for (j = 0; j < m_Cols; j++)
                {
                    m_ColHeaderPanels[j].Visible = b;
                }
            }
            if (m_bShowRowHeaders)
            {
                for (i = 0; i < m_Rows; i++)
                {
                    m_RowHeaderPanels[i].Visible = b;
                }
            }

            for (i = 0; i < m_Rows; i++)
            {
                for (j = 0; j < m_Cols; j++)
                {
                    m_Panels[i,j].Visible = b;
                    if ((m_ColDataType[j] == DATATYPE.DT_IMAGE) && (m_Canvas[i,j].Image != null))
                    {
                        m_Canvas[i,j].Visible = b;
                    }
                }
            }
            if (m_bShowColumnHeaders && m_bShowRowHeaders)
            {
                m_CornerPanel.Visible = b;
            }
            if (m_ScrollOffset > 0)
            {
                m_Scroll.Visible = b;
                if (m_bShowColumnHeaders)
                {
                    m_ScrollTopPanel.Visible = b;
                }
            }
        }

        // Called when the table is updated.
        public void UpdateTable()
        {
            // These locals are shared by every cell and row header in this pass. A callback that
            // leaves an argument untouched therefore passes on the value from the previous cell.
            String textptr = "";
            Font fontptr = null;
            Color colorptr = Color.Black;

            int ir;
            int ic;

            // Moves the highlight after a scroll. The old position is cleared using the previous
            // offset, and the new one is painted using the current offset, each only if it falls
            // inside the window. Example: highlighted data row 10, previous offset 5 and new
            // offset 8 turn panel row 5 white and panel row 2 yellow. When no scroll happened,
            // both offsets are equal and the row is cleared and painted again.
            if (m_bSelected)
            {
                switch (eHighlightType)
                {
                    case HIGHLIGHTTYPE.HL_CELL:
                        if (m_Highlight.X - m_PrevScrollCurrOffset >= 0 &&
                            m_Highlight.X - m_PrevScrollCurrOffset < m_Rows)
                        {
                            m_Panels[m_Highlight.X - m_PrevScrollCurrOffset,
                                     m_Highlight.Y].BackColor = Color.White;
                        }

                        if (m_Highlight.X - m_ScrollCurrOffset >= 0 &&
                            m_Highlight.X - m_ScrollCurrOffset < m_Rows)
                        {
                            m_Panels[m_Highlight.X - m_ScrollCurrOffset,
                                     m_Highlight.Y].BackColor = Color.Yellow;
                        }

                        break;

                    case HIGHLIGHTTYPE.HL_ROW:
                        if (m_Highlight.X - m_PrevScrollCurrOffset >= 0 &&
                            m_Highlight.X - m_PrevScrollCurrOffset < m_Rows)
                        {
                            for (int j = 0; j < m_Cols; j++)
                            {
                                m_Panels[m_Highlight.X - m_PrevScrollCurrOffset,
                                         j].BackColor = Color.White;
                            }
                        }
                        if (m_Highlight.X - m_ScrollCurrOffset >= 0 &&
                            m_Highlight.X - m_ScrollCurrOffset < m_Rows)
                        {
                            for (int j = 0; j < m_Cols; j++)
                            {
                                m_Panels[m_Highlight.X - m_ScrollCurrOffset,
                                         j].BackColor = Color.Yellow;
                            }
                        }

                        break;
                }
            }

            // Visible row ir shows data row ir + m_ScrollCurrOffset, so the callbacks always
            // receive data rows.
            for (ir = 0; ir < m_Rows; ir++)
            {
                for (ic = 0; ic < m_Cols; ic++)
                {
                    if (m_ColDataType[ic] == DATATYPE.DT_TEXT)
                    {
                        // The colour is applied even when it was not set. It then keeps the
                        // previous cell's colour, or black for the first cell.
                        m_CallbackCellData(ir + m_ScrollCurrOffset,
                                           ic, 
                                           ref textptr, 
                                           ref fontptr, 
                                           ref colorptr);

                        if (textptr != null)
                        {
                            m_Panels[ir,ic].Text = textptr;
                        }
                        if (fontptr != null)
                        {
                            m_Panels[ir,ic].Font = fontptr;
                        }
                        m_Panels[ir,ic].ForeColor = colorptr;
                    }
                    else
                    {
                        // Image cells are skipped entirely while hidden, so boxes keep their old
                        // images until the next refresh with the table shown.
                        if (m_bVisible)
                        {
                            Image im = null;

                            m_CallbackCellImage(ir + m_ScrollCurrOffset, 
                                                ic,
                                                m_ColWidth[ic],
                                                m_RowHeight,
                                                ref im);
                            // A null image hides this cell's box, and continue moves on to the
                            // next column.
                            if (im == null)
                            {
                                Trace.WriteLine("CallbackCellImage returns null");
                                m_Canvas[ir, ic].Visible = false;
                                continue;
                            }
                            else
                            {
                                Trace.WriteLine(im.ToString());
                            }

                            Point p = m_Panels[ir,ic].Location;
                            
                            m_Canvas[ir,ic].Image = im;
                            // Centring and clipping follow the same formula as SetImage.
                            m_Canvas[ir,ic].Location = new Point(p.X + (m_ColWidth[ic] - im.Width) / 2 + 1,
                                                                 p.Y + 1);
                            m_Canvas[ir, ic].Size = new System.Drawing.Size(im.Width - 2, im.Height - 2);
                            m_Canvas[ir,ic].Visible = true;
                        }
                    }
                }
            }

            // Row headers exist only when shown, as Realize creates them.
            for (ir = 0; m_bShowRowHeaders && ir < m_Rows; ir++)
            {
                // The header callback starts from the text and font left over from the last cell
                // of the pass above.
                m_CallbackRowHeader(ir + m_ScrollCurrOffset,
                                   ref textptr, 
                                   ref fontptr);
                if (textptr != null)
                {
                    m_RowHeaderPanels[ir].Text = textptr;
                }
                if (fontptr != null)
                {
                    m_RowHeaderPanels[ir].Font = fontptr;
                }
            }
        }

        /// <summary>
        /// r is a data row. A row outside the window is ignored, and c is not range checked. Calls
        /// from another thread are sent synchronously to the UI thread first, so SetText's own
        /// check then finds no marshalling needed.
        /// </summary>
        public void UpdateCellData(int r, int c)
        {
            // Font, colour and image are set on the thread that created the cells, as SetText
            // does for the text.
            if (m_ParentForm.InvokeRequired)
            {
                m_ParentForm.Invoke(new Action<int, int>(UpdateCellData), new object[] { r, c });
                return;
            }
            if (r - m_ScrollCurrOffset >= 0 &&
                r - m_ScrollCurrOffset < m_Rows)
            {
                // Here the locals are fresh for each call, so an untouched argument means empty
                // text, no font change and black.
                if (m_ColDataType[c] == DATATYPE.DT_TEXT)
                {
                    String textptr = "";
                    Font fontptr = null;
                    Color colorptr = Color.Black;
                    
                    m_CallbackCellData(r,c, 
                                       ref textptr, 
                                       ref fontptr, 
                                       ref colorptr);
                    
                    if (textptr != null)
                    {
                        SetText(r-m_ScrollCurrOffset,c,textptr);
                    }
                    if (fontptr != null)
                    {
                        m_Panels[r-m_ScrollCurrOffset,c].Font = fontptr;
                    }
                    m_Panels[r-m_ScrollCurrOffset,c].ForeColor = colorptr;
                }
                else
                {
                    if (m_bVisible)
                    {
                        Image im = null;

                        // The image is placed straight away on the UI thread, using the same
                        // centring and two-pixel clipping as SetImage.
                        m_CallbackCellImage(r,c,
                                            m_ColWidth[c],
                                            m_RowHeight,
                                            ref im);

                        if (im == null)
                        {
                            Trace.WriteLine("CallbackCellImage returns null");
                            m_Canvas[r-m_ScrollCurrOffset,c].Visible = false;
                            return;
                        }
                        else
                        {
                            Trace.WriteLine(im.ToString());
                        }

                        Point p = m_Panels[r - m_ScrollCurrOffset, c].Location;
                        
                        m_Canvas[r - m_ScrollCurrOffset, c].Image = im;
                        m_Canvas[r - m_ScrollCurrOffset, c].Location = new Point(p.X + (m_ColWidth[c] - im.Width) / 2 + 1,
                                                                                 p.Y + 1);
						m_Canvas[r - m_ScrollCurrOffset, c].Size = new System.Drawing.Size(im.Width - 2, im.Height - 2);
                        m_Canvas[r-m_ScrollCurrOffset,c].Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the given text, font and colour without asking the data callback. A row outside
        /// the window, or an image column, is ignored. A null font keeps the current font, while
        /// the colour is always set.
        /// </summary>
        public void UpdateCellText(int r, int c, string s, Font font, Color color)
        {
            // Font and colour are set on the thread that created the cells, as SetText does for
            // the text.
            if (m_ParentForm.InvokeRequired)
            {
                m_ParentForm.Invoke(new Action<int, int, string, Font, Color>(UpdateCellText), new object[] { r, c, s, font, color });
                return;
            }
            if (r - m_ScrollCurrOffset >= 0 &&
                r - m_ScrollCurrOffset < m_Rows)
            {
                if (m_ColDataType[c] == DATATYPE.DT_TEXT)
                {
                    SetText(r-m_ScrollCurrOffset, c, s);
                    if (font != null)
                    {
                        m_Panels[r-m_ScrollCurrOffset,c].Font = font;
                    }
                    m_Panels[r-m_ScrollCurrOffset,c].ForeColor = color;
                }
            }
        }

        /// <summary>
        /// r is a data row, and the image is scaled to fit the cell before it is shown. This method
        /// does no thread check of its own; SetImage posts the placement to the UI thread when
        /// needed. A row outside the window or a text column returns without effect.
        /// </summary>
        public void UpdateCellImage(int r, int c, Image im)
        {
            if (r - m_ScrollCurrOffset >= 0 &&
                r - m_ScrollCurrOffset < m_Rows)
            {
                if (m_ColDataType[c] != DATATYPE.DT_IMAGE)
                {
                    return;
                }
                else
                {
                    // A null image is passed through so that SetImage hides the box.
                    if (im == null)
                    {
                        SetImage(r, c, null);
                        return;
                    }

                    int w;
                    int h = m_RowHeight;
                    
                    // The image is first scaled to the row height, then narrowed to the column if
                    // still too wide. Example: a 20-pixel row and a 100×50 image give w = 40; with
                    // a 30-pixel column, w becomes 30 and h = 50·30/100 = 15. Integer arithmetic
                    // truncates.
                    w = im.Width * h / im.Height;
                    
                    if (w > m_ColWidth[c])
                    {
                        w = m_ColWidth[c];
                        h = im.Height * w / im.Width;
                    }
                    
                    // The thumbnail is built at the computed size before being handed to SetImage.
                    // Its abort callback only traces and returns false. It is drawn from a copy:
                    // under libgdiplus an image that has been drawn cannot be rotated afterwards,
                    // and the caller goes on to rotate it.
                    Image im2 = ((Image)im.Clone()).GetThumbnailImage(w,h,new Image.GetThumbnailImageAbort(this.ThumbnailCallback),
                                                     System.IntPtr.Zero);
                    
                    SetImage(r,c,im2);
                }
            }
        }

        /// <summary>
        /// Refreshes every column of one data row through the callbacks. It runs on the caller's
        /// thread with no marshalling, and a row outside the window is ignored.
        /// </summary>
        public void UpdateRowData(int r)
        {
            int ic;

            if (r - m_ScrollCurrOffset >= 0 &&
                r - m_ScrollCurrOffset < m_Rows)
            {
                for (ic = 0; ic < m_Cols; ic++)
                {
                    switch (m_ColDataType[ic])
                    {
                        case DATATYPE.DT_TEXT:
                        {
                            String textptr = "";
                            Font fontptr = null;
                            Color colorptr = Color.Black;

                            m_CallbackCellData(r,ic,
                                               ref textptr, 
                                               ref fontptr, 
                                               ref colorptr);            

                            if (textptr != null)
                            {
                                m_Panels[r-m_ScrollCurrOffset,ic].Text = textptr;
                            }
                            if (fontptr != null)
                            {
                                m_Panels[r-m_ScrollCurrOffset,ic].Font = fontptr;
                            }
                            m_Panels[r-m_ScrollCurrOffset,ic].ForeColor = colorptr;
                        }
                        break;

                        case DATATYPE.DT_IMAGE:
                        {
                            // While the table is hidden no image is placed, as in UpdateTable.
                            if (!m_bVisible)
                                break;
                            Image im = null;

                            m_CallbackCellImage(r,ic, 
                                                m_ColWidth[ic],
                                                m_RowHeight,
                                                ref im);

                            // A null image hides the box, and continue moves on to the next
                            // column.
                            if (im == null)
                            {
                                Trace.WriteLine("CallbackCellImage returns null");
                                m_Canvas[r-m_ScrollCurrOffset, ic].Visible = false;
                                continue;
                            }
   
                            Point p = m_Panels[r-m_ScrollCurrOffset,ic].Location;
                                
                            m_Canvas[r-m_ScrollCurrOffset,ic].Location = new Point(p.X + (m_ColWidth[ic] - im.Width) / 2 + 1,
                                                                                   p.Y + 1);
							m_Canvas[r-m_ScrollCurrOffset,ic].Size = new System.Drawing.Size(im.Width - 2, im.Height - 2);
                            m_Canvas[r-m_ScrollCurrOffset,ic].Image = im;
                            m_Canvas[r-m_ScrollCurrOffset,ic].Visible = true;
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes one column in every visible row, asking the callbacks for data rows ir +
        /// m_ScrollCurrOffset. c is not range checked, and no marshalling is done.
        /// </summary>
        public void UpdateColumnData(int c)
        {
            int ir;

            for (ir = 0; ir < m_Rows; ir++)
            {
                if (m_ColDataType[c] == DATATYPE.DT_TEXT)
                {
                    String textptr = "";
                    Font fontptr = null;
                    Color colorptr = Color.Black;

                    m_CallbackCellData(ir+m_ScrollCurrOffset,c, 
                                       ref textptr, 
                                       ref fontptr, 
                                       ref colorptr);            

                    if (textptr != null)
                    {
                        m_Panels[ir,c].Text = textptr;
                    }
                    if (fontptr != null)
                    {
                        m_Panels[ir,c].Font = fontptr;
                    }
                    m_Panels[ir,c].ForeColor = colorptr;
                }
                else if (m_bVisible)
                {
                    Image im = null;

                    m_CallbackCellImage(ir+m_ScrollCurrOffset,c,
                                        m_ColWidth[c],
                                        m_RowHeight,
                                        ref im);

                    if (im == null)
                    {
                        Trace.WriteLine("CallbackCellImage returns null");
                        m_Canvas[ir, c].Visible = false;
                        continue;
                    }

                    Point p = m_Panels[ir,c].Location;
                        
                    m_Canvas[ir, c].Location = new Point(p.X + (m_ColWidth[c] - im.Width) / 2 + 1,
                                                         p.Y + 1);
					m_Canvas[ir, c].Size = new System.Drawing.Size(im.Width - 2, im.Height - 2);
                    m_Canvas[ir, c].Image = im;
                    m_Canvas[ir, c].Visible = true;
                }
            }
        }

        // This form contains 4 things -
        // 1/ a 2D matrix of panels containing data
        // 2/ call back functions to determine what data value to use for each cell
        // 3/ column sizes
        // 4/ Number of rows
        public bool Realize(Form form)
        {
            // Creates and positions all controls on the given form from the current settings, then
            // records the total size. It must run once, after fonts, column types, widths,
            // captions and cell type are set, and before any refresh, move, Visible or Dispose. It
            // always returns true.
            int ir;
            int ic;
            int xpos;
            int ypos;

            // Pixel offsets of the cell body from the origin. They are zero for a header that is
            // not shown.
            int ybody = m_bShowColumnHeaders ? m_ColHeaderHeight : 0;
            int xbody = m_bShowRowHeaders ? m_RowHeaderWidth : 0;

            // If column auto scaling, figure out new widths
            if (eColCalcMode == COLCALCMODE.CC_AUTO)
            {
                // Count up current size
                int currsize = 0;
                // Sums the CW_AUTO widths, which serve as weights for sharing the space.
                for (ic = 0; ic < m_Cols; ic++)
                {
                    if (m_ColWidthType[ic] == COLWIDTHTYPE.CW_AUTO)
                    {
                        currsize += m_ColWidth[ic];
                    }
                }

                // The space to share is the client width minus a 50-pixel margin, the row header
                // and every fixed column. Example: 800 − 50 − 60 − 80 = 610.
                int desiredsize = m_ClientWidth - 50;
                if (m_bShowRowHeaders)
                {
                    desiredsize -= m_RowHeaderWidth;
                }
                for (ic = 0; ic < m_Cols; ic++)
                {
                    if (m_ColWidthType[ic] == COLWIDTHTYPE.CW_FIXED)
                    {
                        desiredsize -= m_ColWidth[ic];
                    }
                }

                // Adjust auto fields
                for (ic = 0; ic < m_Cols; ic++)
                {
                    if (m_ColWidthType[ic] == COLWIDTHTYPE.CW_AUTO)
                    {
                        // Each auto column gets its share of the space by weight. Example: two
                        // 80-pixel auto columns with 610 pixels give 80·610/160 = 305 each. The
                        // product is formed before dividing, so the result is truncated only once.
                        m_ColWidth[ic] = m_ColWidth[ic] * desiredsize / currsize;
                    }
                }
            }

            // Re-align parameters based on cell type
            int adjust;
            BorderStyle bordertype;
            // adjust is added to each label's width and height. +1 makes neighbours overlap by one
            // pixel; −1 leaves a one-pixel gap.
            switch (eCellType)
            {
                case CELLTYPE.CT_NOLINE:
                    adjust = 0;
                    bordertype = BorderStyle.None;
                    break;

                // Any other value falls back to the grid style.
                case CELLTYPE.CT_GRID:
                default:
                    adjust = 1;
                    bordertype = BorderStyle.FixedSingle;
                    break;
                
                case CELLTYPE.CT_3D:
                    adjust = -1;
                    bordertype = BorderStyle.Fixed3D;
                    break;
            }

            // Corner Panel
            if (m_bShowColumnHeaders && m_bShowRowHeaders)
            {
                // Fills the square where the header row and header column meet, at the origin
                // itself.
                m_CornerPanel = new Label();
                m_CornerPanel.BorderStyle = bordertype;
                m_CornerPanel.Location = new Point(m_Origin.X,
                                                   m_Origin.Y);
                m_CornerPanel.Size = new System.Drawing.Size(m_RowHeaderWidth + adjust, 
                                                             m_ColHeaderHeight + adjust);
                m_CornerPanel.BackColor = Color.LightGray;
                form.Controls.Add(m_CornerPanel);
            }

            // Construct column headers
            if (m_bShowColumnHeaders)
            {
                // Header X positions accumulate column widths, so header ic starts at the sum of
                // the widths before it, to the right of any row header.
                xpos = 0;
                for (ic = 0; ic < m_Cols; ic++)
                {
                    m_ColHeaderPanels[ic] = new Label();
                    m_ColHeaderPanels[ic].BorderStyle = bordertype;
                    m_ColHeaderPanels[ic].Location = new Point(m_Origin.X + xbody + xpos,
                                                               m_Origin.Y);
                    m_ColHeaderPanels[ic].Size = new System.Drawing.Size(m_ColWidth[ic] + adjust,
                                                                         m_ColHeaderHeight + adjust);
                    m_ColHeaderPanels[ic].BackColor = Color.LightGray;
                    m_ColHeaderPanels[ic].ForeColor = Color.Black;
                    m_ColHeaderPanels[ic].MouseDown += new MouseEventHandler(this.ColumnHeader_MouseDown);
                    m_ColHeaderPanels[ic].TextAlign = ContentAlignment.MiddleCenter;
                    m_ColHeaderPanels[ic].Font = m_ColHeaderFont;
                    m_ColHeaderPanels[ic].Text = m_ColumnHeaders[ic];
                    xpos += m_ColWidth[ic];
                    form.Controls.Add(m_ColHeaderPanels[ic]);
                }
            }

            // Construct row headers
            if (m_bShowRowHeaders)
            {
                // Header ir sits level with visible row ir. Its text comes later, from the
                // row-header callback in UpdateTable.
                for (ir = 0; ir < m_Rows; ir++)
                {
                    m_RowHeaderPanels[ir] = new Label();
                    m_RowHeaderPanels[ir].BorderStyle = bordertype;
                    m_RowHeaderPanels[ir].Location = new Point(m_Origin.X,
                                                               m_Origin.Y + ybody + ir * m_RowHeight);
                    m_RowHeaderPanels[ir].Size = new System.Drawing.Size(m_RowHeaderWidth + adjust,
                                                                         m_RowHeight + adjust);
                    m_RowHeaderPanels[ir].BackColor = Color.LightGray;
                    m_RowHeaderPanels[ir].ForeColor = Color.Black;
                    m_RowHeaderPanels[ir].MouseDown += new MouseEventHandler(this.RowHeader_MouseDown);
                    m_RowHeaderPanels[ir].TextAlign = ContentAlignment.MiddleCenter;
                    m_RowHeaderPanels[ir].Font = m_RowHeaderFont;
                    form.Controls.Add(m_RowHeaderPanels[ir]);
                }
            }

            // Construct table values
            for (ir = 0; ir < m_Rows; ir++)
            {
                // xpos restarts for each row, so cells line up under the column headers.
                xpos = 0;

                for (ic = 0; ic < m_Cols; ic++)
                {
                    m_Panels[ir, ic] = new Label();
                    if (m_ColDataType[ic] == DATATYPE.DT_IMAGE)
                    {
                        // The picture box covers the cell's area and is added before its label,
                        // which puts it in front of the label in the form's z-order.
                        m_Canvas[ir, ic] = new PictureBox();
                        // Layout is suspended in both branches, and ResumeLayout(false) at the end
                        // of the column loop pairs with it for each cell.
                        form.SuspendLayout();
                        m_Canvas[ir, ic].BorderStyle = BorderStyle.None;
                        m_Canvas[ir, ic].Location = new Point(m_Origin.X + xbody + xpos,
                                                              m_Origin.Y + ybody + ir * m_RowHeight);
						m_Canvas[ir, ic].Size = new System.Drawing.Size(m_ColWidth[ic] + adjust, 
                                                                        m_RowHeight + adjust);
                        form.Controls.Add(m_Canvas[ir, ic]);
                    }
                    else
                    {
                        form.SuspendLayout();
                    }

                    m_Panels[ir, ic].BorderStyle = bordertype;
                    m_Panels[ir, ic].Location = new Point(m_Origin.X + xbody + xpos,
                                                          m_Origin.Y + ybody + ir * m_RowHeight);
                    m_Panels[ir, ic].Size = new System.Drawing.Size(m_ColWidth[ic] + adjust, 
                                                                    m_RowHeight + adjust);
                    m_Panels[ir, ic].BackColor = Color.White;
                    m_Panels[ir, ic].Font = m_CellFont;
                    // Every cell label shares one handler, which finds the clicked cell by
                    // searching m_Panels.
                    m_Panels[ir, ic].MouseDown += new MouseEventHandler(this.Panel_MouseDown);
                    m_Panels[ir, ic].TextAlign = ContentAlignment.MiddleCenter;
                    form.Controls.Add(m_Panels[ir,ic]);
                    xpos += m_ColWidth[ic];

                    form.ResumeLayout(false);
                }
            }

            // Construct basic scroll bar if necessary
            if (m_ScrollOffset > 0)
            {
                // The bar goes just right of the last column.
                xpos = 0;
                for (ic = 0; ic < m_Cols; ic++)
                {
                    xpos += m_ColWidth[ic];
                }
                m_Scroll = new VScrollBar();
                // With LargeChange 1, the reachable top value equals Maximum. Example: an offset
                // range of 36 lets the user scroll from 0 to 36 one row at a time.
                m_Scroll.Maximum = m_ScrollOffset;
                m_Scroll.Minimum = 0;
                m_Scroll.LargeChange = 1;
                m_Scroll.SmallChange = 1;
                m_Scroll.Value = m_ScrollCurrOffset;
                m_Scroll.Location = new Point(m_Origin.X + xbody + xpos,
                                              m_Origin.Y + ybody);
                m_Scroll.Size = new System.Drawing.Size(18 + adjust, 
                                                        m_Rows * m_RowHeight);
                m_Scroll.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);
                form.Controls.Add(m_Scroll);

                if (m_bShowColumnHeaders)
                {
                    // Fills the gap above the scroll bar, level with the column headers.
                    m_ScrollTopPanel = new Label();
                    m_ScrollTopPanel.BorderStyle = bordertype;
                    m_ScrollTopPanel.Location = new Point(m_Origin.X + xbody + xpos,
                                                          m_Origin.Y);
                    m_ScrollTopPanel.Size = new System.Drawing.Size(18 + adjust,
                                                                    m_ColHeaderHeight + adjust);
                    m_ScrollTopPanel.BackColor = Color.LightGray;
                    form.Controls.Add(m_ScrollTopPanel);
                }
            }

            // Determine overall size
            m_TotalWidth = xbody;
            for (ic = 0; ic < m_Cols; ic++)
            {
                m_TotalWidth += m_ColWidth[ic];
            }
            if (m_ScrollOffset > 0)
            {
                m_TotalWidth += 18;
            }

            m_TotalHeight = ybody;
            m_TotalHeight += m_RowHeight * m_Rows;

            return true;
        }

        /// <summary>
        /// Stores the new origin and moves the corner, headers, cell labels and scroll bar to
        /// positions recomputed from the current column widths. Sizes are not changed, and Realize
        /// must have created the controls first.
        /// </summary>
        public void MoveTable(Point newOrig)
        {
            int ir;
            int ic;
            int xpos;

            int ybody = m_bShowColumnHeaders ? m_ColHeaderHeight : 0;
            int xbody = m_bShowRowHeaders ? m_RowHeaderWidth : 0;

            // Re-locate table parameters
            m_Origin = newOrig;

            // Relocate corner panel
            if (m_bShowColumnHeaders && m_bShowRowHeaders)
            {
                m_CornerPanel.Location = new Point(m_Origin.X,
                                                   m_Origin.Y);
            }

            // Re-locate column headers
            if (m_bShowColumnHeaders)
            {
                xpos = 0;
                for (ic = 0; ic < m_Cols; ic++)
                {
                    m_ColHeaderPanels[ic].Location = new Point(m_Origin.X + xbody + xpos,
                                                               m_Origin.Y);
                    xpos += m_ColWidth[ic];
                }
            }

            // Re-locate row headers
            if (m_bShowRowHeaders)
            {
                for (ir = 0; ir < m_Rows; ir++)
                {
                    m_RowHeaderPanels[ir].Location = new Point(m_Origin.X,
                                                               m_Origin.Y + ybody + ir * m_RowHeight);
                }
            }

            // Re-locate table values
            for (ir = 0; ir < m_Rows; ir++)
            {
                xpos = 0;
                for (ic = 0; ic < m_Cols; ic++)
                {
                    m_Panels[ir, ic].Location = new Point(m_Origin.X + xbody + xpos,
                                                          m_Origin.Y + ybody + ir * m_RowHeight);
                    xpos += m_ColWidth[ic];
                }
            }

            // Re-locate basic scroll bar if necessary
            if (m_ScrollOffset > 0)
            {
                xpos = 0;
                for (ic = 0; ic < m_Cols; ic++)
                {
                    xpos += m_ColWidth[ic];
                }

                m_Scroll.Location = new Point(m_Origin.X + xbody + xpos,
                                              m_Origin.Y + ybody);
                
                if (m_bShowColumnHeaders)
                {
                    m_ScrollTopPanel.Location = new Point(m_Origin.X + xbody + xpos,
                                                          m_Origin.Y);
                }
            }
        }

        // Event Handlers
        private void ColumnHeader_MouseDown(Object sender, MouseEventArgs e)
        {
        }

        private void RowHeader_MouseDown(Object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Finds the clicked label by a linear search over all visible cells, so ir is a visible
        /// row. It updates the highlight, then reports the click with the data row. It stops at the
        /// first match.
        /// </summary>
        private void Panel_MouseDown(Object sender, MouseEventArgs e)
        {
            int ir;
            int ic;

            for (ir = 0; ir < m_Rows; ir++)
            {
                for (ic = 0; ic < m_Cols; ic++)
                {
                    if (sender.Equals(m_Panels[ir, ic]))
                    {
                        Trace.WriteLine("Hit "+ir+","+ic);
                        switch (eHighlightType)
                        {
                            case HIGHLIGHTTYPE.HL_CELL:
                                // Clears the previous cell highlight, but only if it was set and
                                // is still inside the window.
                                if (m_Highlight.X != -1 && m_Highlight.Y != -1 &&
                                    m_Highlight.X - m_ScrollCurrOffset >= 0 && 
                                    m_Highlight.X - m_ScrollCurrOffset < m_Rows)
                                {
                                    m_Panels[m_Highlight.X - m_ScrollCurrOffset,
                                             m_Highlight.Y].BackColor = Color.White;
                                }
                                // Clicking a different cell selects it. Clicking the same cell
                                // does not change the target, and the current m_bToggle decides
                                // the result.
                                if (m_Highlight.X - m_ScrollCurrOffset != ir ||
                                    m_Highlight.Y != ic)
                                {
                                    m_bToggle = true;
                                    m_Highlight.X = ir + m_ScrollCurrOffset;
                                    m_Highlight.Y = ic;
                                }

                                // Example: the first click on a cell selects it and clears
                                // m_bToggle. A second click on the same cell finds m_bToggle
                                // false, so it leaves the cell white, deselects and sets
                                // m_bToggle. A third click selects it again.
                                if (m_bToggle)
                                {
                                    m_bToggle = false;
                                    m_bSelected = true;
                                    if (m_Highlight.X - m_ScrollCurrOffset >= 0 &&
                                        m_Highlight.X - m_ScrollCurrOffset < m_Rows)
                                    {
                                        m_Panels[m_Highlight.X - m_ScrollCurrOffset,
                                                 m_Highlight.Y].BackColor = Color.Yellow;
                                    }
                                }
                                else
                                {
                                    m_bToggle = true;
                                    m_bSelected = false;
                                }
                                break;

                            case HIGHLIGHTTYPE.HL_ROW:
                                // The row case compares only rows, so a click in another column of
                                // the highlighted row counts as a repeat and toggles the
                                // selection.
                                if (m_Highlight.X != -1 &&
                                    m_Highlight.X - m_ScrollCurrOffset >= 0 &&
                                    m_Highlight.X - m_ScrollCurrOffset < m_Rows)
                                {
                                    for (int i = 0; i < m_Cols; i++)
                                    {
                                        m_Panels[m_Highlight.X - m_ScrollCurrOffset,
                                                 i].BackColor = Color.White;
                                    }
                                }
                                if (m_Highlight.X - m_ScrollCurrOffset != ir)
                                {
                                    m_bToggle = true;
                                    m_Highlight.X = ir + m_ScrollCurrOffset;
                                }
                                
                                if (m_bToggle)
                                {
                                    m_bToggle = false;
                                    m_bSelected = true;
                                    if (m_Highlight.X - m_ScrollCurrOffset >= 0 &&
                                        m_Highlight.X - m_ScrollCurrOffset < m_Rows)
                                    {
                                        for (int i = 0; i < m_Cols; i++)
                                        {
                                            m_Panels[m_Highlight.X - m_ScrollCurrOffset,
                                                     i].BackColor = Color.Yellow;
                                        }
                                    }
                                }
                                else
                                {
                                    m_bToggle = true;
                                    m_bSelected = false;
                                }
                                break;

                            case HIGHLIGHTTYPE.HL_COLUMN:
                                // Column highlighting uses only Y and paints the same column in
                                // every visible row. Scrolling does not affect it.
                                if (m_Highlight.Y != -1)
                                {
                                    for (int i = 0; i < m_Rows; i++)
                                    {
                                        m_Panels[i, m_Highlight.Y].BackColor = Color.White;
                                    }
                                }
                                if (m_Highlight.Y != ic)
                                {
                                    m_bToggle = true;
                                    m_Highlight.Y = ic;
                                }
                                
                                if (m_bToggle)
                                {
                                    m_bToggle = false;
                                    m_bSelected = true;
                                    for (int i = 0; i < m_Rows; i++)
                                    {
                                        m_Panels[i, m_Highlight.Y].BackColor = Color.Yellow;
                                    }
                                }
                                else
                                {
                                    m_bToggle = true;
                                    m_bSelected = false;
                                }
                                break;

                            // The highlight and selection state are left unchanged, and the
                            // callbacks still receive the current m_bSelected.
                            case HIGHLIGHTTYPE.HL_NONE:
                                break;
                        }

                        // Each registered hit callback runs for one click, in the order cell, row,
                        // column.
                        if (m_CallbackCellHit != null)
                        {
                            m_CallbackCellHit(ir + m_ScrollCurrOffset, ic, m_bSelected);
                        }
                        if (m_CallbackRowHit != null)
                        {
                            m_CallbackRowHit(ir + m_ScrollCurrOffset, m_bSelected);
                        }
                        if (m_CallbackColumnHit != null)
                        {
                            m_CallbackColumnHit(ic, m_bSelected);
                        }

                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The old offset must be saved before the new one is read, because UpdateTable needs both
        /// to move the highlight.
        /// </summary>
        private void ScrollBar_ValueChanged(object sender, System.EventArgs e)
        {
            m_PrevScrollCurrOffset = m_ScrollCurrOffset;
            m_ScrollCurrOffset = m_Scroll.Value;

            // Update actual cells
            UpdateTable();
        }

        /// <summary>
        /// Handed to GetThumbnailImage as its abort delegate. Returning false means the thumbnail
        /// should not be aborted.
        /// </summary>
        public bool ThumbnailCallback()
        {
            Trace.WriteLine("Failed creating thumbnail.");
            return false;
        }
    }
}
