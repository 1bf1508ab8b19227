/*
 * Both constructor arguments are only stored; the form's Load event reads them once to fill the
 * four labels and two boxes, and the Extend button hands the same native pointer on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelmeRia
{
	/// <summary>
	/// Licence status dialog. It shows the state held in the INFOBLOCK and the site code of the
	/// native block. Extend... opens ExtendLicense with the same block; when that returns Yes the
	/// dialog closes with OK, so License reads the licence again. Close returns Cancel.
	/// </summary>
	public class Status : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelState;
		private System.Windows.Forms.Label labelDailyCount;
		private System.Windows.Forms.Label labelCPU;
		private System.Windows.Forms.Label labelPDF;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox textBoxFeatureCode;
		private System.Windows.Forms.Label label2;
		public System.Windows.Forms.TextBox textBoxSiteCode;
		private System.Windows.Forms.Button buttonExtend;
		private System.Windows.Forms.Button buttonClose;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The caller owns the block; it must stay valid while the dialog is shown.
		/// </summary>
		protected unsafe LICENSEINFO* m_pLicenseInfo = null;
		protected INFOBLOCK m_InfoBlock;

		public unsafe Status( LICENSEINFO *pLicenseInfo, INFOBLOCK InfoBlock)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_pLicenseInfo = pLicenseInfo;
			m_InfoBlock = InfoBlock;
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
			this.labelState = new System.Windows.Forms.Label();
			this.labelDailyCount = new System.Windows.Forms.Label();
			this.labelCPU = new System.Windows.Forms.Label();
			this.labelPDF = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxFeatureCode = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.textBoxSiteCode = new System.Windows.Forms.TextBox();
			this.buttonExtend = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelState
			// 
			this.labelState.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelState.Location = new System.Drawing.Point(8, 8);
			this.labelState.Name = "labelState";
			this.labelState.Size = new System.Drawing.Size(400, 20);
			this.labelState.TabIndex = 0;
			// 
			// labelDailyCount
			// 
			this.labelDailyCount.Location = new System.Drawing.Point(8, 36);
			this.labelDailyCount.Name = "labelDailyCount";
			this.labelDailyCount.Size = new System.Drawing.Size(400, 16);
			this.labelDailyCount.TabIndex = 1;
			// 
			// labelCPU
			// 
			this.labelCPU.Location = new System.Drawing.Point(8, 56);
			this.labelCPU.Name = "labelCPU";
			this.labelCPU.Size = new System.Drawing.Size(400, 16);
			this.labelCPU.TabIndex = 2;
			// 
			// labelPDF
			// 
			this.labelPDF.Location = new System.Drawing.Point(8, 76);
			this.labelPDF.Name = "labelPDF";
			this.labelPDF.Size = new System.Drawing.Size(400, 16);
			this.labelPDF.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 104);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 20);
			this.label1.TabIndex = 4;
			this.label1.Text = "Feature code";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxFeatureCode
			// 
			this.textBoxFeatureCode.Location = new System.Drawing.Point(104, 104);
			this.textBoxFeatureCode.Name = "textBoxFeatureCode";
			this.textBoxFeatureCode.ReadOnly = true;
			this.textBoxFeatureCode.Size = new System.Drawing.Size(304, 20);
			this.textBoxFeatureCode.TabIndex = 5;
			this.textBoxFeatureCode.Text = "";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 132);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(88, 20);
			this.label2.TabIndex = 6;
			this.label2.Text = "Site code";
			this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxSiteCode
			// 
			this.textBoxSiteCode.Location = new System.Drawing.Point(104, 132);
			this.textBoxSiteCode.Name = "textBoxSiteCode";
			this.textBoxSiteCode.ReadOnly = true;
			this.textBoxSiteCode.Size = new System.Drawing.Size(160, 20);
			this.textBoxSiteCode.TabIndex = 7;
			this.textBoxSiteCode.Text = "";
			// 
			// buttonExtend
			// 
			this.buttonExtend.Location = new System.Drawing.Point(224, 168);
			this.buttonExtend.Name = "buttonExtend";
			this.buttonExtend.Size = new System.Drawing.Size(88, 24);
			this.buttonExtend.TabIndex = 8;
			this.buttonExtend.Text = "Extend...";
			this.buttonExtend.Click += new System.EventHandler(this.buttonExtend_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonClose.Location = new System.Drawing.Point(320, 168);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(88, 24);
			this.buttonClose.TabIndex = 9;
			this.buttonClose.Text = "Close";
			// 
			// Status
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(416, 200);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonExtend);
			this.Controls.Add(this.textBoxSiteCode);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.textBoxFeatureCode);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.labelPDF);
			this.Controls.Add(this.labelCPU);
			this.Controls.Add(this.labelDailyCount);
			this.Controls.Add(this.labelState);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Status";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "License Status";
			this.Load += new System.EventHandler(this.Status_Load);
			this.ResumeLayout(false);

		}
		#endregion

		private unsafe void Status_Load(object sender, System.EventArgs e)
		{
			// Any AppStatus other than the three handled ones falls to the default and reads as
			// locked.
			switch (m_InfoBlock.AppStatus)
			{
				case APPLICATIONSTATUS.APPLICATION_DEMO:
					// With DemoDaysLeft 12 and DemoUsesLeft 30 the label reads "Evaluation: 12
					// days and 30 uses left."
					labelState.Text = "Evaluation: " + m_InfoBlock.DemoDaysLeft + " days and " + m_InfoBlock.DemoUsesLeft + " uses left.";
					break;
				case APPLICATIONSTATUS.APPLICATION_PERMANENT:
					labelState.Text = "Permanent license.";
					break;
				case APPLICATIONSTATUS.APPLICATION_LIMITED:
					labelState.Text = "Limited license: " + m_InfoBlock.LimitedLicenseDaysLeft + " days left.";
					break;
				default:
					labelState.Text = "The application is locked.";
					break;
			}
			// DailyCount is shown only when bDailyCount is true; otherwise its value is not read
			// at all.
			labelDailyCount.Text = m_InfoBlock.bDailyCount ? "Daily count left: " + m_InfoBlock.DailyCount : "No daily limit.";
			labelCPU.Text = "Processors: " + m_InfoBlock.MaxCPU;
			labelPDF.Text = m_InfoBlock.bPDFEnabled ? "PDF processing enabled." : "PDF processing not enabled.";
			// With a null native pointer the site code box keeps the empty text set in
			// InitializeComponent.
			textBoxFeatureCode.Text = m_InfoBlock.FeatureCode;
			// Written as uppercase hex with no prefix, as ExtendLicense shows the next site code.
			if (m_pLicenseInfo != null)
				textBoxSiteCode.Text = (*m_pLicenseInfo).PCGI_SiteCode.ToString("X");
		}

		private unsafe void buttonExtend_Click(object sender, System.EventArgs e)
		{
			// The second dialog gets the pointer itself, so it works on the caller's native block.
			ExtendLicense ExtendDlg = new ExtendLicense(m_pLicenseInfo);
			// Any other result leaves this dialog open with no result set, so the user can still
			// use Close.
			if (ExtendDlg.ShowDialog() == DialogResult.Yes)
			{
				// Setting DialogResult on a form shown modally closes it, so this both ends the
				// dialog and reports OK.
				this.DialogResult = DialogResult.OK;
			}
		}
	}
}
