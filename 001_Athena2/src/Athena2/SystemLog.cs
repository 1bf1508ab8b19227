/*
 * A modal dialog that the caller fills through its two public fields before showing it. On Load
 * the flag goes into the check box and the log text into the box; only the OK button copies the
 * check box back, so Cancel leaves the flag as the caller set it.
 */
using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Windows.Forms;

namespace Athena2
{
	/// <summary>
	/// Turns the system log on or off and shows the current log (Logs\log.txt under the install
	/// folder) read-only. The caller reads m_bLogEnabled after OK.
	/// </summary>
	public class SystemLog : System.Windows.Forms.Form
	{
		public bool m_bLogEnabled;
		/// <summary>
		/// Must be set before the dialog is shown; Load appends a backslash and the log path to it,
		/// so it should have no trailing separator.
		/// </summary>
		public string m_InstallPath;

		private System.Windows.Forms.CheckBox checkBoxEnable;
		private System.Windows.Forms.TextBox textBoxLog;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		public SystemLog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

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
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.checkBoxEnable = new System.Windows.Forms.CheckBox();
			this.textBoxLog = new System.Windows.Forms.TextBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// checkBoxEnable
			// 
			this.checkBoxEnable.Location = new System.Drawing.Point(8, 8);
			this.checkBoxEnable.Name = "checkBoxEnable";
			this.checkBoxEnable.Size = new System.Drawing.Size(240, 20);
			this.checkBoxEnable.TabIndex = 0;
			this.checkBoxEnable.Text = "Enable system log";
			// 
			// textBoxLog
			// 
			this.textBoxLog.Location = new System.Drawing.Point(8, 36);
			this.textBoxLog.Multiline = true;
			this.textBoxLog.Name = "textBoxLog";
			this.textBoxLog.ReadOnly = true;
			this.textBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textBoxLog.Size = new System.Drawing.Size(560, 280);
			this.textBoxLog.TabIndex = 1;
			this.textBoxLog.Text = "";
			this.textBoxLog.WordWrap = false;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(400, 328);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Clicked);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(488, 328);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// SystemLog
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(576, 360);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.textBoxLog);
			this.Controls.Add(this.checkBoxEnable);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SystemLog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "System log";
			this.Load += new System.EventHandler(this.LoadHandler);
			this.ResumeLayout(false);

		}
		#endregion

		private void LoadHandler(object sender, System.EventArgs e)
		{
			checkBoxEnable.Checked = m_bLogEnabled;
			string file = m_InstallPath + @"\Logs\log.txt";
			// If there is no log file, the text box stays empty.
			if (File.Exists(file))
			{
				// The main window keeps the log open for writing, so it is read with shared access.
				using (StreamReader reader = new StreamReader(new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
				{
					textBoxLog.Text = reader.ReadToEnd();
				}
			}
		}

		private void buttonOK_Clicked(object sender, System.EventArgs e)
		{
			// This runs before ShowDialog returns OK, so the caller sees the new value.
			m_bLogEnabled = checkBoxEnable.Checked;
		}
	}
}
