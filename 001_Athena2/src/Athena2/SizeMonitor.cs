/*
 * Dialog that edits archive size limit settings: whether size control is on, whether one limit
 * applies to all channels or each channel has its own, and the shared limit. The caller sets the
 * public fields and passes its channel list. LoadHandler records the starting values in the Old
 * fields and fills the channel combo box in list order. Control events go through UIControl for
 * visibility, Dirty for the Accept button and DirtySave for the per-channel Save button. Save
 * writes a channel's limit straight into the caller's list, while Accept writes only the
 * all-channel limit to MaxArchiveSize and closes with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using ChannelSystem;
using static ChannelSystem.ChannelCollection;


namespace Athena2
{
	public class SizeMonitor : System.Windows.Forms.Form
	{
		/// <summary>
		/// The caller's own list rather than a copy, so a limit stored by buttonSave_Clicked is in
		/// it as soon as Save is clicked, however the dialog is later closed.
		/// </summary>
		private ArrayList m_Channels;

		public bool bSizeMonitorEnabled;
		/// <summary>
		/// The Old fields hold the values seen at load; Dirty compares the mode and enabled flag
		/// against them.
		/// </summary>
		public bool bOldSizeMonitorEnabled;
		public int MaxArchiveSize;
		public int OldMaxArchiveSize;
		public FormMain.SIZEMONITORMODE eSizeMonitorMode;
		public FormMain.SIZEMONITORMODE eOldSizeMonitorMode;

		/// <summary>
		/// Baseline for the all-channel limit: the MaxArchiveSize value last put into the text box,
		/// so Dirty can tell whether the user edited it.
		/// </summary>
		private int m_TempValue;
		/// <summary>
		/// Stored limit of the channel selected in the combo box, the baseline DirtySave compares
		/// the text against.
		/// </summary>
		private int m_ChannelValue;

		private System.Windows.Forms.RadioButton radioButtonAllChannels;
		private System.Windows.Forms.RadioButton radioButtonPerChannel;
		private System.Windows.Forms.GroupBox groupBoxAllChannels;
		private System.Windows.Forms.Button buttonAccept;
		private System.Windows.Forms.Button buttonExit;
		private System.Windows.Forms.ComboBox comboBoxChannel;
		private System.Windows.Forms.TextBox textBoxLimit;
		private System.Windows.Forms.CheckBox checkBoxEnable;
		private System.Windows.Forms.Label labelChannelName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonSave;
		private System.Windows.Forms.Label label3;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The public fields must be set before the form is shown, since LoadHandler reads them.
		/// </summary>
		public SizeMonitor(ref ArrayList cc)
		{
			// Required designer code
			InitializeComponent();

      m_Channels = cc;

		} // Constructor


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		} 



		/// <summary>
		/// The channel picker, its label and Save appear only in per-channel mode, and the limit
		/// inputs are enabled only while size control is on; the enable check box itself stays
		/// usable.
		/// </summary>
		private void UIControl()
		{
			radioButtonAllChannels.Enabled = this.bSizeMonitorEnabled;
			radioButtonPerChannel.Enabled = this.bSizeMonitorEnabled;
			textBoxLimit.Enabled = this.bSizeMonitorEnabled;
			comboBoxChannel.Visible  = (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.PERCHANNEL)? true:false;
			comboBoxChannel.Enabled = this.bSizeMonitorEnabled;
			labelChannelName.Visible = (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.PERCHANNEL)? true:false;
			buttonSave.Visible = (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.PERCHANNEL)? true:false;
			
		} // UIControl

		private void Dirty()
		{
			bool bDirty = false;

			// Text edits count only in all-channel mode: with MaxArchiveSize 500, typing 600
			// enables Accept and typing 500 again disables it, unless the mode or enabled flag
			// also changed.
			if (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.ALLCHANNEL && !this.textBoxLimit.Text.Equals(this.m_TempValue.ToString()))
				bDirty = true;

			else if (this.eOldSizeMonitorMode != this.eSizeMonitorMode)
				bDirty = true;

			else if (this.bOldSizeMonitorEnabled != this.bSizeMonitorEnabled)
				bDirty = true;
			
			this.buttonAccept.Enabled = bDirty;
		} // Dirty


		private void DirtySave()
		{
			bool bDirty = false;

			// Save needs a selected channel to store the limit in.
			if (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.PERCHANNEL && this.comboBoxChannel.SelectedIndex >= 0)
			{
				if (!this.textBoxLimit.Text.Equals(this.m_ChannelValue.ToString()))
					bDirty = true;
			}
			
			this.buttonSave.Enabled = bDirty;
		} // DirtySave



		/// <summary>
		/// The index must be valid for m_Channels; combo items are added in list order, so combo
		/// and list indexes match. m_ChannelValue is set before the text because TextChanged runs
		/// DirtySave, which must compare against the new channel's value.
		/// </summary>
		private void SelectChannel(int index)
		{
			this.comboBoxChannel.SelectedIndex = index;
			ChannelData cd = (ChannelData)this.m_Channels[index];
			this.m_ChannelValue = cd.MaxArchiveSize;
			this.textBoxLimit.Text = cd.MaxArchiveSize.ToString();

		} // SelectChannel

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SizeMonitor));
			this.radioButtonAllChannels = new System.Windows.Forms.RadioButton();
			this.radioButtonPerChannel = new System.Windows.Forms.RadioButton();
			this.groupBoxAllChannels = new System.Windows.Forms.GroupBox();
			this.buttonSave = new System.Windows.Forms.Button();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.labelChannelName = new System.Windows.Forms.Label();
			this.textBoxLimit = new System.Windows.Forms.TextBox();
			this.comboBoxChannel = new System.Windows.Forms.ComboBox();
			this.checkBoxEnable = new System.Windows.Forms.CheckBox();
			this.buttonAccept = new System.Windows.Forms.Button();
			this.buttonExit = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBoxAllChannels.SuspendLayout();
			this.SuspendLayout();
			// 
			// radioButtonAllChannels
			// 
			this.radioButtonAllChannels.Location = new System.Drawing.Point(27, 90);
			this.radioButtonAllChannels.Name = "radioButtonAllChannels";
			this.radioButtonAllChannels.Size = new System.Drawing.Size(146, 21);
			this.radioButtonAllChannels.TabIndex = 0;
			this.radioButtonAllChannels.Text = "Apply limit to all channels";
			this.radioButtonAllChannels.Click += new System.EventHandler(this.radioButtonAllChannels_Clicked);
			// 
			// radioButtonPerChannel
			// 
			this.radioButtonPerChannel.Location = new System.Drawing.Point(207, 90);
			this.radioButtonPerChannel.Name = "radioButtonPerChannel";
			this.radioButtonPerChannel.Size = new System.Drawing.Size(153, 21);
			this.radioButtonPerChannel.TabIndex = 1;
			this.radioButtonPerChannel.Text = "Apply channel specific limit";
			this.radioButtonPerChannel.Click += new System.EventHandler(this.radioButtonPerChannel_Clicked);
			// 
			// groupBoxAllChannels
			// 
			this.groupBoxAllChannels.Controls.Add(this.buttonSave);
			this.groupBoxAllChannels.Controls.Add(this.label2);
			this.groupBoxAllChannels.Controls.Add(this.label1);
			this.groupBoxAllChannels.Controls.Add(this.labelChannelName);
			this.groupBoxAllChannels.Controls.Add(this.textBoxLimit);
			this.groupBoxAllChannels.Controls.Add(this.comboBoxChannel);
			this.groupBoxAllChannels.Location = new System.Drawing.Point(13, 111);
			this.groupBoxAllChannels.Name = "groupBoxAllChannels";
			this.groupBoxAllChannels.Size = new System.Drawing.Size(380, 104);
			this.groupBoxAllChannels.TabIndex = 2;
			this.groupBoxAllChannels.TabStop = false;
			// 
			// buttonSave
			// 
			this.buttonSave.Location = new System.Drawing.Point(273, 62);
			this.buttonSave.Name = "buttonSave";
			this.buttonSave.Size = new System.Drawing.Size(94, 21);
			this.buttonSave.TabIndex = 5;
			this.buttonSave.Text = "Use new size";
			this.buttonSave.Click += new System.EventHandler(this.buttonSave_Clicked);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(207, 62);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(60, 21);
			this.label2.TabIndex = 4;
			this.label2.Text = "Megabytes";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(33, 62);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(60, 21);
			this.label1.TabIndex = 3;
			this.label1.Text = "Size limit";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelChannelName
			// 
			this.labelChannelName.Location = new System.Drawing.Point(13, 21);
			this.labelChannelName.Name = "labelChannelName";
			this.labelChannelName.Size = new System.Drawing.Size(80, 14);
			this.labelChannelName.TabIndex = 2;
			this.labelChannelName.Text = "Channel name";
			this.labelChannelName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxLimit
			// 
			this.textBoxLimit.Location = new System.Drawing.Point(107, 62);
			this.textBoxLimit.Name = "textBoxLimit";
			this.textBoxLimit.Size = new System.Drawing.Size(86, 20);
			this.textBoxLimit.TabIndex = 1;
			this.textBoxLimit.TextChanged += new System.EventHandler(this.textBoxLimit_TextChanged);
			// 
			// comboBoxChannel
			// 
			this.comboBoxChannel.Location = new System.Drawing.Point(107, 21);
			this.comboBoxChannel.Name = "comboBoxChannel";
			this.comboBoxChannel.Size = new System.Drawing.Size(260, 21);
			this.comboBoxChannel.TabIndex = 0;
			this.comboBoxChannel.SelectedIndexChanged += new System.EventHandler(this.comboBoxChannel_SelectedIndexChanged);
			// 
			// checkBoxEnable
			// 
			this.checkBoxEnable.Location = new System.Drawing.Point(13, 7);
			this.checkBoxEnable.Name = "checkBoxEnable";
			this.checkBoxEnable.Size = new System.Drawing.Size(274, 21);
			this.checkBoxEnable.TabIndex = 3;
			this.checkBoxEnable.Text = "Enable archive folder size control";
			this.checkBoxEnable.CheckedChanged += new System.EventHandler(this.checkBoxEnable_CheckedChanged);
			// 
			// buttonAccept
			// 
			this.buttonAccept.Location = new System.Drawing.Point(240, 222);
			this.buttonAccept.Name = "buttonAccept";
			this.buttonAccept.Size = new System.Drawing.Size(73, 21);
			this.buttonAccept.TabIndex = 4;
			this.buttonAccept.Text = "Accept";
			this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Clicked);
			// 
			// buttonExit
			// 
			this.buttonExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonExit.Location = new System.Drawing.Point(320, 222);
			this.buttonExit.Name = "buttonExit";
			this.buttonExit.Size = new System.Drawing.Size(73, 21);
			this.buttonExit.TabIndex = 5;
			this.buttonExit.Text = "Exit";
			this.buttonExit.Click += new System.EventHandler(this.buttonExit_Clicked);
			// 
			// label3
			// 
			this.label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.label3.Location = new System.Drawing.Point(20, 35);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(373, 48);
			this.label3.TabIndex = 6;
			this.label3.Text = resources.GetString("label3.Text");
			// 
			// SizeMonitor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(401, 253);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.buttonExit);
			this.Controls.Add(this.buttonAccept);
			this.Controls.Add(this.checkBoxEnable);
			this.Controls.Add(this.groupBoxAllChannels);
			this.Controls.Add(this.radioButtonPerChannel);
			this.Controls.Add(this.radioButtonAllChannels);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SizeMonitor";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Archive size management";
			this.Load += new System.EventHandler(this.LoadHandler);
			this.groupBoxAllChannels.ResumeLayout(false);
			this.groupBoxAllChannels.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion

		private void LoadHandler(object sender, System.EventArgs e)
		{
			this.eOldSizeMonitorMode = this.eSizeMonitorMode;
			this.OldMaxArchiveSize = this.MaxArchiveSize;
			this.bOldSizeMonitorEnabled = this.bSizeMonitorEnabled;

			// Set data in the channel combo box
			for (int i = 0; i < this.m_Channels.Count; i++) 
				this.comboBoxChannel.Items.Add(((ChannelData)this.m_Channels[i]).Name);

			this.radioButtonAllChannels.Checked = (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.ALLCHANNEL)? true:false;
			this.radioButtonPerChannel.Checked = (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.PERCHANNEL)? true:false;

			// Setting the text and check box raises TextChanged and possibly CheckedChanged, whose
			// Dirty calls run before m_TempValue is set and may enable Accept, so Accept is forced
			// off below.
			this.textBoxLimit.Text = this.MaxArchiveSize.ToString();
			this.checkBoxEnable.Checked = this.bSizeMonitorEnabled;
		
			this.m_TempValue = this.MaxArchiveSize;

			// In per-channel mode the text box then shows the first channel's limit instead of
			// MaxArchiveSize.
			if (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.PERCHANNEL)
			{
				if (this.m_Channels.Count > 0)
					SelectChannel(0);
			}

			this.buttonAccept.Enabled = false;

			UIControl();

		} // LoadHandler

		private void buttonAccept_Clicked(object sender, System.EventArgs e)
		{
			// Empty or non-numeric text, and values beyond the int range, give 0 and the message
			// below.
			int.TryParse(this.textBoxLimit.Text, out int NewSize);

			// Limit values
			if (NewSize <= 0)
			{
				MessageBox.Show("Size limit cannot be zero of negative.");
				return; // Size limit cannot be zero or negative
			}
			else if (NewSize > int.MaxValue)
			{
				MessageBox.Show("Size limit is too large.");
				return; // Archive size is too large
			} // if

			// In per-channel mode the parsed value only decides whether the dialog closes; channel
			// limits were already stored by Save.
			if (this.eSizeMonitorMode == FormMain.SIZEMONITORMODE.ALLCHANNEL)
			{
				this.MaxArchiveSize = NewSize;
			} // if

			// A ShowDialog caller sees OK here; Exit returns Cancel through its designer
			// DialogResult.
			this.DialogResult = DialogResult.OK;

			this.Close();
		} // buttonAccept_Clicked

		private void buttonExit_Clicked(object sender, System.EventArgs e)
		{
		} // buttonExit_Clicked


		private void radioButtonAllChannels_Clicked(object sender, System.EventArgs e)
		{
			this.eSizeMonitorMode = FormMain.SIZEMONITORMODE.ALLCHANNEL;
			// Both the baseline and the text go back to the shared limit, replacing any channel
			// value left in the box.
			this.m_TempValue = this.MaxArchiveSize;
			this.textBoxLimit.Text = this.MaxArchiveSize.ToString();
			UIControl();
			Dirty();

		} // radioButtonAllChannels_Clicked

		private void radioButtonPerChannel_Clicked(object sender, System.EventArgs e)
		{
			this.eSizeMonitorMode = FormMain.SIZEMONITORMODE.PERCHANNEL;
			
			// With no channels the text box keeps its previous contents.
			if (this.m_Channels.Count > 0)
				SelectChannel(0);

			UIControl();
			Dirty();

		} // radioButtonPerChannel_Clicked

		private void checkBoxEnable_CheckedChanged(object sender, System.EventArgs e)
		{
			this.bSizeMonitorEnabled = this.checkBoxEnable.Checked;
			UIControl();
			Dirty();
		} // checkBoxEnable_CheckedChanged

		private void comboBoxChannel_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			SelectChannel(this.comboBoxChannel.SelectedIndex);
			DirtySave();
		} // comboBoxChannel_SelectedIndexChanged

		private void textBoxLimit_TextChanged(object sender, System.EventArgs e)
		{
			// Both checks run because one text box serves both the shared limit and the selected
			// channel's limit.
			Dirty();
			DirtySave();
		} // textBoxLimit_TextChanged

		private void buttonSave_Clicked(object sender, System.EventArgs e)
		{
			int.TryParse(this.textBoxLimit.Text, out int NewSize);

			// Limit values
			if (NewSize <= 0)
			{
				MessageBox.Show("Size limit cannot be zero of negative.");
				return; // Size limit cannot be zero or negative
			}
			else if (NewSize > int.MaxValue)
			{
				MessageBox.Show("Size limit is too large.");
				return; // Archive size is too large
			} // if

			// DirtySave enables Save only while a channel is selected, so the index is valid here.
			ChannelData cur = (ChannelData)this.m_Channels[this.comboBoxChannel.SelectedIndex];
			cur.MaxArchiveSize = NewSize;
			// The item is stored back at the same index, then the baseline moves to the new value
			// so DirtySave disables Save until the text changes again.
			this.m_Channels[this.comboBoxChannel.SelectedIndex] = cur;
			this.m_ChannelValue = NewSize;

			DirtySave();

		} // buttonSaveClicked


	} // class

} // namespace
