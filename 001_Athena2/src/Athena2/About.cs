/*
 * A fixed-size About dialog that fills its labels only when the form loads. It shows the product
 * version from the Application class and the version strings reported by the licensing and
 * control-file libraries. The OK button is both the AcceptButton and a DialogResult.OK button, so
 * Enter or a click closes it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Athena2
{
	/// <summary>
	/// Shows the program's name and version and the versions of the licensing and control-file
	/// parts. labelMode carries a line that the caller sets.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		public System.Windows.Forms.Label labelMode;
		private System.Windows.Forms.Label labelName;
		private System.Windows.Forms.Label labelVersions;
		private System.Windows.Forms.Button buttonOK;
		private System.ComponentModel.Container components = null;

		public About()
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
			this.labelName = new System.Windows.Forms.Label();
			this.labelVersions = new System.Windows.Forms.Label();
			this.labelMode = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelName.Location = new System.Drawing.Point(8, 8);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size(320, 20);
			this.labelName.TabIndex = 0;
			// 
			// labelVersions
			// 
			this.labelVersions.Location = new System.Drawing.Point(8, 36);
			this.labelVersions.Name = "labelVersions";
			this.labelVersions.Size = new System.Drawing.Size(320, 36);
			this.labelVersions.TabIndex = 1;
			// 
			// labelMode
			// 
			this.labelMode.Location = new System.Drawing.Point(8, 76);
			this.labelMode.Name = "labelMode";
			this.labelMode.Size = new System.Drawing.Size(320, 20);
			this.labelMode.TabIndex = 2;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(248, 104);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(80, 24);
			this.buttonOK.TabIndex = 3;
			this.buttonOK.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(336, 136);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelMode);
			this.Controls.Add(this.labelVersions);
			this.Controls.Add(this.labelName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.Load += new System.EventHandler(this.LoadHandler);
			this.ResumeLayout(false);

		}
		#endregion

		private void LoadHandler(object sender, System.EventArgs e)
		{
			labelName.Text = "Athena2 " + Application.ProductVersion;
			// The newline puts the two versions on separate lines, and labelVersions is 36 pixels
			// high so that both lines fit.
			labelVersions.Text = "Licensing " + BelmeRia.License.GetVersion() + "\nControl files " + MellaTix.AthenaControlFile.GetVersion();
		}
	}
}
