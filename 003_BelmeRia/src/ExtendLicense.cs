/*
 * Shows the machine's next site code and sends a typed extension code to the native Extend routine
 * for a fixed number of days. The caller passes a pointer to a LICENSEINFO block, and on load its
 * PCGI_NextSiteCode is shown in hex in a read-only box. Pressing Continue turns the entered text
 * into a zero-terminated byte buffer, calls Extend with m_ExtendPeriod and frees the buffer. It
 * then reports the return code in a message box and sets the Continue button's DialogResult to Yes
 * on success or No on a known failure.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

using LornetraMemory;

namespace BelmeRia
{
	/// <summary>
	/// Summary description for ExtendLicense.
	/// </summary>
	public class ExtendLicense : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox textBoxSiteCode;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonActivate;
		public System.Windows.Forms.TextBox textBoxActivationCode;
		/// <summary>
		/// Native import from PCPCORE that takes a zero-terminated code and a period in days; its
		/// int result is cast to PCGIRETURNCODE by the click handler.
		/// </summary>
		[DllImport("PCPCORE")]
		protected static extern unsafe int Extend ( byte* pCode, int iExtendPeriod );

		private System.ComponentModel.Container components = null;

        /// <summary>
        /// Days requested from Extend; the same value is quoted in the success message.
        /// </summary>
        protected int m_ExtendPeriod = 365;
        /// <summary>
        /// Owned by the caller and never freed in this form; Load dereferences it, so it must stay
        /// valid while the dialog is open.
        /// </summary>
        protected unsafe LICENSEINFO* m_pLicenseInfo = null;
        protected string m_Caption = "License Extension";
        protected string m_ATI = "Please contact Lornetra Technologies Inc.";

		/// <summary>
		/// The pointer is stored after InitializeComponent and read only when Load fires, so a null
		/// pointer fails at load, not here.
		/// </summary>
		public unsafe ExtendLicense( LICENSEINFO *pLicenseInfo)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            m_pLicenseInfo = pLicenseInfo;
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
			this.label1 = new System.Windows.Forms.Label();
			this.textBoxSiteCode = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonActivate = new System.Windows.Forms.Button();
			this.textBoxActivationCode = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(520, 24);
			this.label1.TabIndex = 0;
			this.label1.Text = "Please send the following Site Code to Lornetra Technologies Inc. and obtain the" +
				" Extension Code.";
			// 
			// textBoxSiteCode
			// 
			this.textBoxSiteCode.Location = new System.Drawing.Point(184, 48);
			this.textBoxSiteCode.Name = "textBoxSiteCode";
			this.textBoxSiteCode.ReadOnly = true;
			this.textBoxSiteCode.Size = new System.Drawing.Size(160, 20);
			this.textBoxSiteCode.TabIndex = 1;
			this.textBoxSiteCode.Text = "";
			this.textBoxSiteCode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(8, 88);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(480, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "When you are ready please enter the Extension Code in the box below and press \"Co" +
				"ntinue\".";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(440, 160);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(88, 24);
			this.buttonCancel.TabIndex = 3;
			this.buttonCancel.Text = "Cancel";
			// 
			// buttonActivate
			// 
			this.buttonActivate.DialogResult = System.Windows.Forms.DialogResult.Yes;
			this.buttonActivate.Location = new System.Drawing.Point(304, 160);
			this.buttonActivate.Name = "buttonActivate";
			this.buttonActivate.Size = new System.Drawing.Size(128, 24);
			this.buttonActivate.TabIndex = 4;
			this.buttonActivate.Text = "Continue";
			this.buttonActivate.Click += new System.EventHandler(this.buttonActivate_Click);
			// 
			// textBoxActivationCode
			// 
			this.textBoxActivationCode.Location = new System.Drawing.Point(80, 120);
			this.textBoxActivationCode.Name = "textBoxActivationCode";
			this.textBoxActivationCode.Size = new System.Drawing.Size(368, 20);
			this.textBoxActivationCode.TabIndex = 5;
			this.textBoxActivationCode.Text = "";
			this.textBoxActivationCode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// ExtendLicense
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(536, 190);
			this.ControlBox = false;
			this.Controls.Add(this.textBoxActivationCode);
			this.Controls.Add(this.textBoxSiteCode);
			this.Controls.Add(this.buttonActivate);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ExtendLicense";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Extend License";
			this.Load += new System.EventHandler(this.ExtendLicense_Load);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Builds a string one byte at a time, each byte becoming a char from 0 to 255; it reads
        /// exactly iLength bytes and does not stop at a zero.
        /// </summary>
        private unsafe string ConvertBuffer( byte *pBuffer, int iLength )
        {
            string s = "";
            for (int i=0; i<iLength; i++)
            {
                s += (char)pBuffer[i];
            }
            return s;
        }

        /// <summary>
        /// Allocates Length+1 bytes, keeps only the low byte of each char (U+0100 becomes 0) and
        /// adds a terminating zero; the caller must release the buffer with Memory.Free.
        /// </summary>
        private unsafe byte * ConvertString( string s )
        {
            int i;
            int iLength = s.Length;
            byte *p = (byte *)Memory.Alloc(Memory.ElemType.TYPEBYTE, iLength+1);
            for (i=0; i<iLength; i++)
                p[i] = (byte)s[i];
            p[iLength] = 0;
            return p;
        }


		private unsafe void buttonActivate_Click(object sender, System.EventArgs e)
		{
			Trace.WriteLine("Extend license");
            byte *p = ConvertString(textBoxActivationCode.Text);
			PCGIRETURNCODE ReturnCode = (PCGIRETURNCODE)Extend( p, m_ExtendPeriod);
			// Freed right after the native call, before any branch, so each outcome releases the
			// buffer.
			Memory.Free(p);

            switch(ReturnCode)
            {
                case PCGIRETURNCODE.PCGI_STATUS_OK:
                    MessageBox.Show("Your license has been extended for " + m_ExtendPeriod.ToString() + " days.", m_Caption);
                    buttonActivate.DialogResult = DialogResult.Yes;
                    break;
                case PCGIRETURNCODE.PCGI_ERROR_APPLICATION_IS_LOCKED:
                    MessageBox.Show("Your application is still locked.", m_Caption);
                    buttonActivate.DialogResult = DialogResult.No;
                    break;
                case PCGIRETURNCODE.PCGI_ERROR_INVALID_ACTIVATION_CODE:
                    MessageBox.Show("Extension Code is invalid. Please contact Lornetra Technologies Inc.", m_Caption);
                    buttonActivate.DialogResult = DialogResult.No;
                    break;
                case PCGIRETURNCODE.PCGI_ERROR_LICENSE_EXTENSION_ERROR:
                    MessageBox.Show("Error occurs during license extension. Please contact Lornetra Technologies Inc.", m_Caption);
                    buttonActivate.DialogResult = DialogResult.No;
                    break;
                case PCGIRETURNCODE.PCGI_ERROR_LIMITED_LICENSE_DISABLED:
                    MessageBox.Show("Limited license is not enabled for this version of software.", m_Caption);
                    buttonActivate.DialogResult = DialogResult.No;
                    break;
                case PCGIRETURNCODE.PCGI_ERROR_LICENSE_EXTENSION_DISABLED:
                    MessageBox.Show("License extension is not enabled.", m_Caption);
                    buttonActivate.DialogResult = DialogResult.No;
                    break;
                case PCGIRETURNCODE.PCGI_ERROR_INVALID_EXTENSION_PERIOD:
                    MessageBox.Show("Extension period error.", m_Caption);
                    buttonActivate.DialogResult = DialogResult.No;
                    break;
                // These two codes and any unlisted code show no message and leave the button's
                // DialogResult unchanged.
                case PCGIRETURNCODE.PCGI_ERROR_WRONG_STRUCTURE_SIZE:
                case PCGIRETURNCODE.PCGI_ERROR_TRANSFER_IMPOSSIBLE:
                default:
                    break;
            } // end of switch statement
		} // end of buttonActivate_Click

        private unsafe void ExtendLicense_Load(object sender, System.EventArgs e)
        {
            // Formats the next site code as uppercase hex with no prefix, so 6699 is shown as
            // "1A2B".
            textBoxSiteCode.Text = (*m_pLicenseInfo).PCGI_NextSiteCode.ToString("X");
        } // end of ExtendLicense_Load
    }
}
