/*
 * A channel editor that works directly on lists it shares with its caller: the channel and status
 * ArrayLists are the caller's own objects, so Add, Accept and Delete change them in place before
 * setting DialogResult. The name box holds "<New>" at position 0 and the channels after it, so
 * every selection maps to m_Channels[SelectedIndex - 1]. Choosing an entry fills the controls,
 * UpdateDisplay enables only the controls that apply, and FromControls reads them back into a
 * ChannelData before ChannelCollection checks it. The folder, export and import buttons go through
 * the standard folder and file dialogs.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using TemplateSystem;

namespace ChannelSystem
{
	/// <summary>
	/// Adds, changes and deletes channels, and exports or imports the channel file. The channel
	/// list and the status list are the caller's own, kept in step index by index. The result
	/// tells the caller what happened: Yes when channels were added at the end (one, or those
	/// imported), No when a channel was changed in place, Abort when the channel at m_LastIndex
	/// was removed, and Cancel when nothing changed.
	/// </summary>
	public class formNewChannel : System.Windows.Forms.Form
	{
		/// <summary>
		/// Index in m_Channels of the channel last added, changed or removed; it stays -1 until one
		/// of those happens, and an import leaves it as it is.
		/// </summary>
		public int m_LastIndex;

		private string m_InstallPath;
		private ChannelCollection m_ChannelCol;
		/// <summary>
		/// Holds the caller's list object, so Add, item assignment and RemoveAt here change the
		/// caller's list as well.
		/// </summary>
		private ArrayList m_Channels;
		private ArrayList m_Templates;
		/// <summary>
		/// Kept at the same length and order as m_Channels: each add appends one status and each
		/// delete removes the same index.
		/// </summary>
		private ArrayList m_ChannelStatusList;

		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox comboBoxName;
		private System.Windows.Forms.GroupBox groupBoxFolders;
		private System.Windows.Forms.Label labelIn;
		private System.Windows.Forms.TextBox textBoxIn;
		private System.Windows.Forms.Button buttonIn;
		private System.Windows.Forms.Label labelOut;
		private System.Windows.Forms.TextBox textBoxOut;
		private System.Windows.Forms.Button buttonOut;
		private System.Windows.Forms.Label labelTemp;
		private System.Windows.Forms.TextBox textBoxTemp;
		private System.Windows.Forms.Button buttonTemp;
		private System.Windows.Forms.CheckBox checkBoxDelete;
		private System.Windows.Forms.GroupBox groupBoxMonitor;
		private System.Windows.Forms.RadioButton radioButtonPicture;
		private System.Windows.Forms.RadioButton radioButtonTrigger;
		private System.Windows.Forms.RadioButton radioButtonControl;
		private System.Windows.Forms.Label labelTrigger;
		private System.Windows.Forms.TextBox textBoxTrigger;
		private System.Windows.Forms.Label labelRelPath;
		private System.Windows.Forms.TextBox textBoxRelPath;
		private System.Windows.Forms.Label labelDelay;
		private System.Windows.Forms.NumericUpDown numericUpDownDelay;
		private System.Windows.Forms.GroupBox groupBoxOutput;
		private System.Windows.Forms.Label labelPreset;
		private System.Windows.Forms.ComboBox comboBoxPreset;
		private System.Windows.Forms.RadioButton radioButtonAuto;
		private System.Windows.Forms.RadioButton radioButtonJPEG;
		private System.Windows.Forms.Label labelQuality;
		private System.Windows.Forms.NumericUpDown numericUpDownQuality;
		private System.Windows.Forms.CheckBox checkBoxResize;
		private System.Windows.Forms.Label labelMaxSize;
		private System.Windows.Forms.NumericUpDown numericUpDownMaxSize;
		private System.Windows.Forms.CheckBox checkBoxOrigSize;
		private System.Windows.Forms.Label labelPDF;
		private System.Windows.Forms.ComboBox comboBoxPDF;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonAccept;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonExport;
		private System.Windows.Forms.Button buttonImport;
		private System.Windows.Forms.Button buttonCancel;
		private System.ComponentModel.Container components = null;

		public formNewChannel(string InstallPath, ChannelCollection cc, ref ArrayList Channels, ArrayList Templates, ArrayList ChannelStatusList)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_InstallPath = InstallPath;
			m_ChannelCol = cc;
			m_Channels = Channels;
			m_Templates = Templates;
			m_ChannelStatusList = ChannelStatusList;
			m_LastIndex = -1;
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
			this.comboBoxName = new System.Windows.Forms.ComboBox();
			this.groupBoxFolders = new System.Windows.Forms.GroupBox();
			this.labelIn = new System.Windows.Forms.Label();
			this.textBoxIn = new System.Windows.Forms.TextBox();
			this.buttonIn = new System.Windows.Forms.Button();
			this.labelOut = new System.Windows.Forms.Label();
			this.textBoxOut = new System.Windows.Forms.TextBox();
			this.buttonOut = new System.Windows.Forms.Button();
			this.labelTemp = new System.Windows.Forms.Label();
			this.textBoxTemp = new System.Windows.Forms.TextBox();
			this.buttonTemp = new System.Windows.Forms.Button();
			this.checkBoxDelete = new System.Windows.Forms.CheckBox();
			this.groupBoxMonitor = new System.Windows.Forms.GroupBox();
			this.radioButtonPicture = new System.Windows.Forms.RadioButton();
			this.radioButtonTrigger = new System.Windows.Forms.RadioButton();
			this.radioButtonControl = new System.Windows.Forms.RadioButton();
			this.labelTrigger = new System.Windows.Forms.Label();
			this.textBoxTrigger = new System.Windows.Forms.TextBox();
			this.labelRelPath = new System.Windows.Forms.Label();
			this.textBoxRelPath = new System.Windows.Forms.TextBox();
			this.labelDelay = new System.Windows.Forms.Label();
			this.numericUpDownDelay = new System.Windows.Forms.NumericUpDown();
			this.groupBoxOutput = new System.Windows.Forms.GroupBox();
			this.labelPreset = new System.Windows.Forms.Label();
			this.comboBoxPreset = new System.Windows.Forms.ComboBox();
			this.radioButtonAuto = new System.Windows.Forms.RadioButton();
			this.radioButtonJPEG = new System.Windows.Forms.RadioButton();
			this.labelQuality = new System.Windows.Forms.Label();
			this.numericUpDownQuality = new System.Windows.Forms.NumericUpDown();
			this.checkBoxResize = new System.Windows.Forms.CheckBox();
			this.labelMaxSize = new System.Windows.Forms.Label();
			this.numericUpDownMaxSize = new System.Windows.Forms.NumericUpDown();
			this.checkBoxOrigSize = new System.Windows.Forms.CheckBox();
			this.labelPDF = new System.Windows.Forms.Label();
			this.comboBoxPDF = new System.Windows.Forms.ComboBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonAccept = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonExport = new System.Windows.Forms.Button();
			this.buttonImport = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxFolders.SuspendLayout();
			this.groupBoxMonitor.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelay)).BeginInit();
			this.groupBoxOutput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownQuality)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxSize)).BeginInit();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 20);
			this.label1.TabIndex = 0;
			this.label1.Text = "Channel name";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxName
			// 
			this.comboBoxName.Items.AddRange(new object[] {
			"<New>"});
			this.comboBoxName.Location = new System.Drawing.Point(112, 12);
			this.comboBoxName.Name = "comboBoxName";
			this.comboBoxName.Size = new System.Drawing.Size(320, 21);
			this.comboBoxName.TabIndex = 1;
			this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
			// 
			// groupBoxFolders
			// 
			this.groupBoxFolders.Controls.Add(this.labelIn);
			this.groupBoxFolders.Controls.Add(this.textBoxIn);
			this.groupBoxFolders.Controls.Add(this.buttonIn);
			this.groupBoxFolders.Controls.Add(this.labelOut);
			this.groupBoxFolders.Controls.Add(this.textBoxOut);
			this.groupBoxFolders.Controls.Add(this.buttonOut);
			this.groupBoxFolders.Controls.Add(this.labelTemp);
			this.groupBoxFolders.Controls.Add(this.textBoxTemp);
			this.groupBoxFolders.Controls.Add(this.buttonTemp);
			this.groupBoxFolders.Controls.Add(this.checkBoxDelete);
			this.groupBoxFolders.Location = new System.Drawing.Point(8, 44);
			this.groupBoxFolders.Name = "groupBoxFolders";
			this.groupBoxFolders.Size = new System.Drawing.Size(560, 132);
			this.groupBoxFolders.TabIndex = 2;
			this.groupBoxFolders.TabStop = false;
			this.groupBoxFolders.Text = "Folders";
			// 
			// labelIn
			// 
			this.labelIn.Location = new System.Drawing.Point(8, 20);
			this.labelIn.Name = "labelIn";
			this.labelIn.Size = new System.Drawing.Size(64, 20);
			this.labelIn.TabIndex = 0;
			this.labelIn.Text = "Input";
			this.labelIn.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxIn
			// 
			this.textBoxIn.Location = new System.Drawing.Point(80, 20);
			this.textBoxIn.Name = "textBoxIn";
			this.textBoxIn.Size = new System.Drawing.Size(432, 20);
			this.textBoxIn.TabIndex = 1;
			this.textBoxIn.Text = "";
			// 
			// buttonIn
			// 
			this.buttonIn.Location = new System.Drawing.Point(520, 20);
			this.buttonIn.Name = "buttonIn";
			this.buttonIn.Size = new System.Drawing.Size(32, 20);
			this.buttonIn.TabIndex = 2;
			this.buttonIn.Text = "...";
			this.buttonIn.Click += new System.EventHandler(this.buttonFolder_Clicked);
			// 
			// labelOut
			// 
			this.labelOut.Location = new System.Drawing.Point(8, 48);
			this.labelOut.Name = "labelOut";
			this.labelOut.Size = new System.Drawing.Size(64, 20);
			this.labelOut.TabIndex = 3;
			this.labelOut.Text = "Output";
			this.labelOut.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxOut
			// 
			this.textBoxOut.Location = new System.Drawing.Point(80, 48);
			this.textBoxOut.Name = "textBoxOut";
			this.textBoxOut.Size = new System.Drawing.Size(432, 20);
			this.textBoxOut.TabIndex = 4;
			this.textBoxOut.Text = "";
			// 
			// buttonOut
			// 
			this.buttonOut.Location = new System.Drawing.Point(520, 48);
			this.buttonOut.Name = "buttonOut";
			this.buttonOut.Size = new System.Drawing.Size(32, 20);
			this.buttonOut.TabIndex = 5;
			this.buttonOut.Text = "...";
			this.buttonOut.Click += new System.EventHandler(this.buttonFolder_Clicked);
			// 
			// labelTemp
			// 
			this.labelTemp.Location = new System.Drawing.Point(8, 76);
			this.labelTemp.Name = "labelTemp";
			this.labelTemp.Size = new System.Drawing.Size(64, 20);
			this.labelTemp.TabIndex = 6;
			this.labelTemp.Text = "Original";
			this.labelTemp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTemp
			// 
			this.textBoxTemp.Location = new System.Drawing.Point(80, 76);
			this.textBoxTemp.Name = "textBoxTemp";
			this.textBoxTemp.Size = new System.Drawing.Size(432, 20);
			this.textBoxTemp.TabIndex = 7;
			this.textBoxTemp.Text = "";
			// 
			// buttonTemp
			// 
			this.buttonTemp.Location = new System.Drawing.Point(520, 76);
			this.buttonTemp.Name = "buttonTemp";
			this.buttonTemp.Size = new System.Drawing.Size(32, 20);
			this.buttonTemp.TabIndex = 8;
			this.buttonTemp.Text = "...";
			this.buttonTemp.Click += new System.EventHandler(this.buttonFolder_Clicked);
			// 
			// checkBoxDelete
			// 
			this.checkBoxDelete.Location = new System.Drawing.Point(80, 104);
			this.checkBoxDelete.Name = "checkBoxDelete";
			this.checkBoxDelete.Size = new System.Drawing.Size(320, 20);
			this.checkBoxDelete.TabIndex = 9;
			this.checkBoxDelete.Text = "Delete originals after use";
			this.checkBoxDelete.CheckedChanged += new System.EventHandler(this.UpdateDisplay);
			// 
			// groupBoxMonitor
			// 
			this.groupBoxMonitor.Controls.Add(this.radioButtonPicture);
			this.groupBoxMonitor.Controls.Add(this.radioButtonTrigger);
			this.groupBoxMonitor.Controls.Add(this.radioButtonControl);
			this.groupBoxMonitor.Controls.Add(this.labelTrigger);
			this.groupBoxMonitor.Controls.Add(this.textBoxTrigger);
			this.groupBoxMonitor.Controls.Add(this.labelRelPath);
			this.groupBoxMonitor.Controls.Add(this.textBoxRelPath);
			this.groupBoxMonitor.Controls.Add(this.labelDelay);
			this.groupBoxMonitor.Controls.Add(this.numericUpDownDelay);
			this.groupBoxMonitor.Location = new System.Drawing.Point(8, 184);
			this.groupBoxMonitor.Name = "groupBoxMonitor";
			this.groupBoxMonitor.Size = new System.Drawing.Size(560, 104);
			this.groupBoxMonitor.TabIndex = 3;
			this.groupBoxMonitor.TabStop = false;
			this.groupBoxMonitor.Text = "Monitor";
			// 
			// radioButtonPicture
			// 
			this.radioButtonPicture.Location = new System.Drawing.Point(16, 20);
			this.radioButtonPicture.Name = "radioButtonPicture";
			this.radioButtonPicture.Size = new System.Drawing.Size(160, 20);
			this.radioButtonPicture.TabIndex = 0;
			this.radioButtonPicture.Text = "Picture files";
			this.radioButtonPicture.CheckedChanged += new System.EventHandler(this.UpdateDisplay);
			// 
			// radioButtonTrigger
			// 
			this.radioButtonTrigger.Location = new System.Drawing.Point(184, 20);
			this.radioButtonTrigger.Name = "radioButtonTrigger";
			this.radioButtonTrigger.Size = new System.Drawing.Size(160, 20);
			this.radioButtonTrigger.TabIndex = 1;
			this.radioButtonTrigger.Text = "Trigger file";
			this.radioButtonTrigger.CheckedChanged += new System.EventHandler(this.UpdateDisplay);
			// 
			// radioButtonControl
			// 
			this.radioButtonControl.Location = new System.Drawing.Point(352, 20);
			this.radioButtonControl.Name = "radioButtonControl";
			this.radioButtonControl.Size = new System.Drawing.Size(160, 20);
			this.radioButtonControl.TabIndex = 2;
			this.radioButtonControl.Text = "Control file";
			this.radioButtonControl.CheckedChanged += new System.EventHandler(this.UpdateDisplay);
			// 
			// labelTrigger
			// 
			this.labelTrigger.Location = new System.Drawing.Point(8, 48);
			this.labelTrigger.Name = "labelTrigger";
			this.labelTrigger.Size = new System.Drawing.Size(96, 20);
			this.labelTrigger.TabIndex = 3;
			this.labelTrigger.Text = "Trigger file name";
			this.labelTrigger.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxTrigger
			// 
			this.textBoxTrigger.Location = new System.Drawing.Point(112, 48);
			this.textBoxTrigger.Name = "textBoxTrigger";
			this.textBoxTrigger.Size = new System.Drawing.Size(160, 20);
			this.textBoxTrigger.TabIndex = 4;
			this.textBoxTrigger.Text = "";
			// 
			// labelRelPath
			// 
			this.labelRelPath.Location = new System.Drawing.Point(280, 48);
			this.labelRelPath.Name = "labelRelPath";
			this.labelRelPath.Size = new System.Drawing.Size(104, 20);
			this.labelRelPath.TabIndex = 5;
			this.labelRelPath.Text = "Pictures' path";
			this.labelRelPath.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxRelPath
			// 
			this.textBoxRelPath.Location = new System.Drawing.Point(392, 48);
			this.textBoxRelPath.Name = "textBoxRelPath";
			this.textBoxRelPath.Size = new System.Drawing.Size(160, 20);
			this.textBoxRelPath.TabIndex = 6;
			this.textBoxRelPath.Text = "";
			// 
			// labelDelay
			// 
			this.labelDelay.Location = new System.Drawing.Point(8, 76);
			this.labelDelay.Name = "labelDelay";
			this.labelDelay.Size = new System.Drawing.Size(96, 20);
			this.labelDelay.TabIndex = 7;
			this.labelDelay.Text = "Delay (seconds)";
			this.labelDelay.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numericUpDownDelay
			// 
			this.numericUpDownDelay.Location = new System.Drawing.Point(112, 76);
			this.numericUpDownDelay.Maximum = new System.Decimal(new int[] {
			3600,
			0,
			0,
			0});
			this.numericUpDownDelay.Name = "numericUpDownDelay";
			this.numericUpDownDelay.Size = new System.Drawing.Size(64, 20);
			this.numericUpDownDelay.TabIndex = 8;
			// 
			// groupBoxOutput
			// 
			this.groupBoxOutput.Controls.Add(this.labelPreset);
			this.groupBoxOutput.Controls.Add(this.comboBoxPreset);
			this.groupBoxOutput.Controls.Add(this.radioButtonAuto);
			this.groupBoxOutput.Controls.Add(this.radioButtonJPEG);
			this.groupBoxOutput.Controls.Add(this.labelQuality);
			this.groupBoxOutput.Controls.Add(this.numericUpDownQuality);
			this.groupBoxOutput.Controls.Add(this.checkBoxResize);
			this.groupBoxOutput.Controls.Add(this.labelMaxSize);
			this.groupBoxOutput.Controls.Add(this.numericUpDownMaxSize);
			this.groupBoxOutput.Controls.Add(this.checkBoxOrigSize);
			this.groupBoxOutput.Controls.Add(this.labelPDF);
			this.groupBoxOutput.Controls.Add(this.comboBoxPDF);
			this.groupBoxOutput.Location = new System.Drawing.Point(8, 296);
			this.groupBoxOutput.Name = "groupBoxOutput";
			this.groupBoxOutput.Size = new System.Drawing.Size(560, 132);
			this.groupBoxOutput.TabIndex = 4;
			this.groupBoxOutput.TabStop = false;
			this.groupBoxOutput.Text = "Processing";
			// 
			// labelPreset
			// 
			this.labelPreset.Location = new System.Drawing.Point(8, 20);
			this.labelPreset.Name = "labelPreset";
			this.labelPreset.Size = new System.Drawing.Size(64, 20);
			this.labelPreset.TabIndex = 0;
			this.labelPreset.Text = "Preset";
			this.labelPreset.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxPreset
			// 
			this.comboBoxPreset.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPreset.Location = new System.Drawing.Point(80, 20);
			this.comboBoxPreset.Name = "comboBoxPreset";
			this.comboBoxPreset.Size = new System.Drawing.Size(240, 21);
			this.comboBoxPreset.TabIndex = 1;
			// 
			// radioButtonAuto
			// 
			this.radioButtonAuto.Location = new System.Drawing.Point(16, 48);
			this.radioButtonAuto.Name = "radioButtonAuto";
			this.radioButtonAuto.Size = new System.Drawing.Size(152, 20);
			this.radioButtonAuto.TabIndex = 2;
			this.radioButtonAuto.Text = "Same format as input";
			this.radioButtonAuto.CheckedChanged += new System.EventHandler(this.UpdateDisplay);
			// 
			// radioButtonJPEG
			// 
			this.radioButtonJPEG.Location = new System.Drawing.Point(176, 48);
			this.radioButtonJPEG.Name = "radioButtonJPEG";
			this.radioButtonJPEG.Size = new System.Drawing.Size(64, 20);
			this.radioButtonJPEG.TabIndex = 3;
			this.radioButtonJPEG.Text = "JPEG";
			this.radioButtonJPEG.CheckedChanged += new System.EventHandler(this.UpdateDisplay);
			// 
			// labelQuality
			// 
			this.labelQuality.Location = new System.Drawing.Point(248, 48);
			this.labelQuality.Name = "labelQuality";
			this.labelQuality.Size = new System.Drawing.Size(72, 20);
			this.labelQuality.TabIndex = 4;
			this.labelQuality.Text = "Quality (%)";
			this.labelQuality.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numericUpDownQuality
			// 
			this.numericUpDownQuality.Location = new System.Drawing.Point(328, 48);
			this.numericUpDownQuality.Name = "numericUpDownQuality";
			this.numericUpDownQuality.Size = new System.Drawing.Size(56, 20);
			this.numericUpDownQuality.TabIndex = 5;
			// 
			// checkBoxResize
			// 
			this.checkBoxResize.Location = new System.Drawing.Point(16, 76);
			this.checkBoxResize.Name = "checkBoxResize";
			this.checkBoxResize.Size = new System.Drawing.Size(64, 20);
			this.checkBoxResize.TabIndex = 6;
			this.checkBoxResize.Text = "Resize";
			this.checkBoxResize.CheckedChanged += new System.EventHandler(this.UpdateDisplay);
			// 
			// labelMaxSize
			// 
			this.labelMaxSize.Location = new System.Drawing.Point(80, 76);
			this.labelMaxSize.Name = "labelMaxSize";
			this.labelMaxSize.Size = new System.Drawing.Size(120, 20);
			this.labelMaxSize.TabIndex = 7;
			this.labelMaxSize.Text = "Maximum size (pixels)";
			this.labelMaxSize.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numericUpDownMaxSize
			// 
			this.numericUpDownMaxSize.Increment = new System.Decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.numericUpDownMaxSize.Location = new System.Drawing.Point(208, 76);
			this.numericUpDownMaxSize.Maximum = new System.Decimal(new int[] {
			100000000,
			0,
			0,
			0});
			this.numericUpDownMaxSize.Minimum = new System.Decimal(new int[] {
			1,
			0,
			0,
			0});
			this.numericUpDownMaxSize.Name = "numericUpDownMaxSize";
			this.numericUpDownMaxSize.Size = new System.Drawing.Size(96, 20);
			this.numericUpDownMaxSize.TabIndex = 8;
			this.numericUpDownMaxSize.Value = new System.Decimal(new int[] {
			3000000,
			0,
			0,
			0});
			// 
			// checkBoxOrigSize
			// 
			this.checkBoxOrigSize.Location = new System.Drawing.Point(320, 76);
			this.checkBoxOrigSize.Name = "checkBoxOrigSize";
			this.checkBoxOrigSize.Size = new System.Drawing.Size(200, 20);
			this.checkBoxOrigSize.TabIndex = 9;
			this.checkBoxOrigSize.Text = "Process at the original size";
			// 
			// labelPDF
			// 
			this.labelPDF.Location = new System.Drawing.Point(8, 104);
			this.labelPDF.Name = "labelPDF";
			this.labelPDF.Size = new System.Drawing.Size(64, 20);
			this.labelPDF.TabIndex = 10;
			this.labelPDF.Text = "PDF";
			this.labelPDF.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxPDF
			// 
			this.comboBoxPDF.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxPDF.Items.AddRange(new object[] {
			"All images",
			"Images not yet enhanced",
			"Images with saturation above 10%",
			"Images with saturation above 20%"});
			this.comboBoxPDF.Location = new System.Drawing.Point(80, 104);
			this.comboBoxPDF.Name = "comboBoxPDF";
			this.comboBoxPDF.Size = new System.Drawing.Size(240, 21);
			this.comboBoxPDF.TabIndex = 11;
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(8, 440);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(80, 24);
			this.buttonAdd.TabIndex = 5;
			this.buttonAdd.Text = "Add";
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Clicked);
			// 
			// buttonAccept
			// 
			this.buttonAccept.Location = new System.Drawing.Point(96, 440);
			this.buttonAccept.Name = "buttonAccept";
			this.buttonAccept.Size = new System.Drawing.Size(80, 24);
			this.buttonAccept.TabIndex = 6;
			this.buttonAccept.Text = "Accept";
			this.buttonAccept.Click += new System.EventHandler(this.buttonAccept_Clicked);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new System.Drawing.Point(184, 440);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(80, 24);
			this.buttonDelete.TabIndex = 7;
			this.buttonDelete.Text = "Delete";
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Clicked);
			// 
			// buttonExport
			// 
			this.buttonExport.Location = new System.Drawing.Point(280, 440);
			this.buttonExport.Name = "buttonExport";
			this.buttonExport.Size = new System.Drawing.Size(80, 24);
			this.buttonExport.TabIndex = 8;
			this.buttonExport.Text = "Export...";
			this.buttonExport.Click += new System.EventHandler(this.buttonExport_Clicked);
			// 
			// buttonImport
			// 
			this.buttonImport.Location = new System.Drawing.Point(368, 440);
			this.buttonImport.Name = "buttonImport";
			this.buttonImport.Size = new System.Drawing.Size(80, 24);
			this.buttonImport.TabIndex = 9;
			this.buttonImport.Text = "Import...";
			this.buttonImport.Click += new System.EventHandler(this.buttonImport_Clicked);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(488, 440);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(80, 24);
			this.buttonCancel.TabIndex = 10;
			this.buttonCancel.Text = "Exit";
			// 
			// formNewChannel
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(576, 472);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxName);
			this.Controls.Add(this.groupBoxFolders);
			this.Controls.Add(this.groupBoxMonitor);
			this.Controls.Add(this.groupBoxOutput);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.buttonAccept);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonExport);
			this.Controls.Add(this.buttonImport);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formNewChannel";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Channel";
			this.Load += new System.EventHandler(this.LoadHandler);
			this.groupBoxFolders.ResumeLayout(false);
			this.groupBoxMonitor.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDelay)).EndInit();
			this.groupBoxOutput.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownQuality)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownMaxSize)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		private void LoadHandler(object sender, System.EventArgs e)
		{
			// Names go after the designer's "<New>" entry, which gives the index-1 offset used
			// elsewhere.
			for(int k=0; k<m_Channels.Count; k++)
			{
				comboBoxName.Items.Add(((ChannelCollection.ChannelData)m_Channels[k]).Name);
			}
			// Preset positions match m_Templates indexes, which FromControls relies on.
			for(int k=0; k<m_Templates.Count; k++)
			{
				comboBoxPreset.Items.Add(((TemplateCollection.TemplateData)m_Templates[k]).Name);
			}
			// Starts on "<New>", so the form opens showing new-channel defaults.
			comboBoxName.SelectedIndex = 0;
			comboBoxName_SelectedIndexChanged(null, null);
		}

		/// <summary>
		/// "<New>" shows the defaults of a new channel; a channel shows its own values, and its
		/// enhancement values stay unless a preset is chosen.
		/// </summary>
		private void comboBoxName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Position 0 is "<New>": SelectedIndex 0 gives -1 (a new channel), and SelectedIndex 3
			// gives m_Channels[2].
			int index = comboBoxName.SelectedIndex - 1;
			ChannelCollection.ChannelData cd;
			if (index < 0)
			{
				// Defaults for a new channel; any field not set here keeps whatever the
				// ChannelData constructor gives it.
				cd = new ChannelCollection.ChannelData();
				cd.tib.iDelay = 1;
				cd.iJPEGQuality = 90;
				cd.bProcessOrigSize = true;
				cd.iMaxSize = 3000000;
				cd.In = cd.Out = cd.Temp = "";
				cd.tib.TriggerFileName = cd.tib.RelativePathOfPictures = "";
			}
			else
			{
				cd = (ChannelCollection.ChannelData)m_Channels[index];
			}
			textBoxIn.Text = cd.In;
			textBoxOut.Text = cd.Out;
			textBoxTemp.Text = cd.Temp;
			checkBoxDelete.Checked = cd.bDeleteAfterUse;
			radioButtonPicture.Checked = cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE;
			radioButtonTrigger.Checked = cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_TRIGGERFILE;
			radioButtonControl.Checked = cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_CONTROLFILE;
			textBoxTrigger.Text = cd.tib.TriggerFileName;
			textBoxRelPath.Text = cd.tib.RelativePathOfPictures;
			// NumericUpDown throws when Value falls outside Minimum..Maximum, so a stored delay
			// must lie within 0..3600 and a stored quality within the default 0..100.
			numericUpDownDelay.Value = cd.tib.iDelay;
			// A new channel starts on the first preset if there is one; an existing channel starts
			// with none, so FromControls keeps its stored enhancement values.
			comboBoxPreset.SelectedIndex = (index < 0 && m_Templates.Count > 0) ? 0 : -1;
			radioButtonAuto.Checked = cd.eFormat == ChannelCollection.OUTPUTFORMAT.OUTPUT_AUTO;
			radioButtonJPEG.Checked = cd.eFormat == ChannelCollection.OUTPUTFORMAT.OUTPUT_JPEG;
			numericUpDownQuality.Value = cd.iJPEGQuality;
			checkBoxResize.Checked = cd.bNeedResize;
			// The box's Minimum is 1, so a stored 0 or a negative size shows as 1 instead of
			// throwing.
			numericUpDownMaxSize.Value = Math.Max(1, cd.iMaxSize);
			checkBoxOrigSize.Checked = cd.bProcessOrigSize;
			// Must be -1..3 to match the four PDF entries; any other value throws.
			comboBoxPDF.SelectedIndex = cd.iPDFOption;
			buttonAccept.Enabled = buttonDelete.Enabled = (index >= 0);
			// Called directly because CheckedChanged fires only when a value changes, so without
			// this call the enabled states could lag behind the newly shown channel.
			UpdateDisplay(null, null);
		}

		private void UpdateDisplay(object sender, System.EventArgs e)
		{
			// The Original folder is disabled when originals are deleted; the trigger fields apply
			// only in trigger mode, quality only to JPEG output, and the size options only when
			// resizing.
			textBoxTemp.Enabled = buttonTemp.Enabled = !checkBoxDelete.Checked;
			textBoxTrigger.Enabled = textBoxRelPath.Enabled = numericUpDownDelay.Enabled = radioButtonTrigger.Checked;
			numericUpDownQuality.Enabled = radioButtonJPEG.Checked;
			numericUpDownMaxSize.Enabled = checkBoxOrigSize.Enabled = checkBoxResize.Checked;
		}

		/// <summary>
		/// The channel as the controls show it. The enhancement values come from the chosen preset,
		/// or stay as they are when none is chosen.
		/// </summary>
		private ChannelCollection.ChannelData FromControls(ChannelCollection.ChannelData cd)
		{
			// The name comes from the editable box text, so a newly typed name is what Add stores.
			cd.Name = comboBoxName.Text.Trim();
			cd.In = textBoxIn.Text.Trim();
			cd.Out = textBoxOut.Text.Trim();
			cd.Temp = textBoxTemp.Text.Trim();
			cd.bDeleteAfterUse = checkBoxDelete.Checked;
			// Picture mode is the fallback whenever neither trigger nor control is checked,
			// including when no radio button is checked.
			if (radioButtonTrigger.Checked)
				cd.eMonitorMode = ChannelCollection.MONITORMODE.MONITOR_TRIGGERFILE;
			else if (radioButtonControl.Checked)
				cd.eMonitorMode = ChannelCollection.MONITORMODE.MONITOR_CONTROLFILE;
			else
				cd.eMonitorMode = ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib.TriggerFileName = textBoxTrigger.Text.Trim();
			cd.tib.RelativePathOfPictures = textBoxRelPath.Text.Trim();
			cd.tib.iDelay = (int)numericUpDownDelay.Value;
			cd.eFormat = radioButtonJPEG.Checked ? ChannelCollection.OUTPUTFORMAT.OUTPUT_JPEG : ChannelCollection.OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality = (int)numericUpDownQuality.Value;
			cd.bNeedResize = checkBoxResize.Checked;
			cd.iMaxSize = (int)numericUpDownMaxSize.Value;
			cd.bProcessOrigSize = checkBoxOrigSize.Checked;
			// -1 (nothing chosen) is stored as 0, the first PDF entry.
			cd.iPDFOption = Math.Max(0, comboBoxPDF.SelectedIndex);

			// The preset index maps straight into m_Templates because the presets were added in
			// that order.
			if (comboBoxPreset.SelectedIndex >= 0)
			{
				TemplateCollection.TemplateData td = (TemplateCollection.TemplateData)m_Templates[comboBoxPreset.SelectedIndex];
				cd.bTint = td.bTint;
				cd.iTintMethod = td.iTintMethod;
				cd.fTintScale = td.fTintScale;
				cd.bTCC = td.bTCC;
				cd.iBlackEnhance = td.iBlackEnhance;
				cd.bVF = td.bVF;
				cd.bASS = td.bASS;
				cd.bSharpen = td.bSharpen;
				cd.iSharpenScale = td.iSharpenScale;
				cd.bContrast = td.bContrast;
				cd.iTCC = td.iTCC;
				cd.iStrength = td.iStrength;
				cd.iCeiling = td.iCeiling;
				cd.iTarget = td.iTarget;
				cd.iContrast = td.iContrast;
				cd.iCurve = td.iCurve;
				cd.iBias = td.iBias;
				cd.fBiasScale = td.fBiasScale;
				cd.bDCF = td.bDCF;
				cd.iDCFMode = td.iDCFMode;
				cd.bLightDiffusion = td.bLightDiffusion;
				cd.bSkinTone = td.bSkinTone;
				cd.iSkinToneScale = td.iSkinToneScale;
				cd.bNoiseRemoval = td.bNoiseRemoval;
				cd.iSetting = td.iSetting;
				cd.iNRStrengthOffset = td.iNRStrengthOffset;
				cd.iNRDetailOffset = td.iNRDetailOffset;
				cd.bRedEyeCorrection = td.bRedEyeCorrection;
				cd.iDeltaRed = td.iDeltaRed;
				cd.iDeltaGreen = td.iDeltaGreen;
				cd.iDeltaBlue = td.iDeltaBlue;
			}
			return cd;
		}

		/// <summary>
		/// A new channel gets its trigger block and a STOPPED status block, and its shortcuts.
		/// The dialog stays open while CheckChannel or SanityCheck reports a conflict.
		/// </summary>
		private void buttonAdd_Clicked(object sender, System.EventArgs e)
		{
			ChannelCollection.ChannelData cd = new ChannelCollection.ChannelData();
			// Set before FromControls, which does not touch it, so every added channel starts with
			// 500.
			cd.MaxArchiveSize = 500;
			cd = FromControls(cd);
			// An empty name or the placeholder text is rejected, since "<New>" already stands for
			// position 0 in the name list.
			if (cd.Name.Length == 0 || cd.Name.Equals("<New>"))
			{
				MessageBox.Show("Please enter a name for the new channel.", "Channel error");
				return;
			}
			// A non-zero result from either check returns before anything is added, so both lists
			// stay unchanged.
			if (m_ChannelCol.CheckChannel(cd) != 0 || m_ChannelCol.SanityCheck(cd) != 0)
			{
				return;
			}
			// The trigger mutex and status list are created only after the checks pass, so a
			// rejected channel gets neither.
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			m_Channels.Add(cd);
			// Appending a status at the same time keeps both lists the same length.
			m_ChannelStatusList.Add(NewStatus(ChannelCollection.CHANNELSTATUS.STOPPED));
			ChannelCollection.CreateShortcut(cd, m_InstallPath);
			// The new channel is always last, so with two existing channels its index is 2.
			m_LastIndex = m_Channels.Count - 1;
			// Setting DialogResult closes the dialog when it was opened with ShowDialog.
			this.DialogResult = DialogResult.Yes;
		}

		/// <summary>
		/// The selected channel is changed in place; the overall SanityCheck runs after the change,
		/// since the one-argument form would compare the channel with itself.
		/// </summary>
		private void buttonAccept_Clicked(object sender, System.EventArgs e)
		{
			// Accept is enabled only when index >= 0, so this always names an existing channel.
			int index = comboBoxName.SelectedIndex - 1;
			ChannelCollection.ChannelData old = (ChannelCollection.ChannelData)m_Channels[index];
			ChannelCollection.ChannelData cd = FromControls(old);
			// The changed channel goes into the list first so that SanityCheck() sees it among the
			// others.
			m_Channels[index] = cd;
			if (m_ChannelCol.CheckChannel(cd) != 0 || m_ChannelCol.SanityCheck() != 0)
			{
				// On failure, the slot gets back the value that was read before the change.
				m_Channels[index] = old;
				return;
			}
			m_LastIndex = index;
			this.DialogResult = DialogResult.No;
		}

		private void buttonDelete_Clicked(object sender, System.EventArgs e)
		{
			int index = comboBoxName.SelectedIndex - 1;
			ChannelCollection.ChannelData cd = (ChannelCollection.ChannelData)m_Channels[index];
			string message = "Channel '" + cd.Name + "' will be permenantly deleted. OK to proceed?";
			if (MessageBox.Show(message, "Warning!", MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				// Both lists lose the same index, so the remaining statuses stay matched to their
				// channels.
				m_Channels.RemoveAt(index);
				m_ChannelStatusList.RemoveAt(index);
				// Names the position the removed channel held; after the last channel is deleted
				// this equals Count.
				m_LastIndex = index;
				this.DialogResult = DialogResult.Abort;
			}
		}

		private void buttonFolder_Clicked(object sender, System.EventArgs e)
		{
			// Any sender other than the Input or Output button selects the Original box.
			TextBox box = (sender == buttonIn) ? textBoxIn : (sender == buttonOut) ? textBoxOut : textBoxTemp;
			FolderBrowserDialog dlg = new FolderBrowserDialog();
			// The browser opens at the box's current path; Cancel leaves the box as it was.
			dlg.SelectedPath = box.Text;
			if (dlg.ShowDialog() == DialogResult.OK)
				box.Text = dlg.SelectedPath;
		}

		private void buttonExport_Clicked(object sender, System.EventArgs e)
		{
			SaveFileDialog dlg = new SaveFileDialog();
			dlg.Filter = "Channel files (*.chn)|*.chn|All files (*.*)|*.*";
			// Nothing is written when the save dialog is cancelled.
			if (dlg.ShowDialog() == DialogResult.OK)
				m_ChannelCol.ExportChannels(dlg.FileName);
		}

		/// <summary>
		/// ImportChannels appends each channel with its trigger block and status block.
		/// </summary>
		private void buttonImport_Clicked(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter = "Channel files (*.chn)|*.chn|All files (*.*)|*.*";
			if (dlg.ShowDialog() != DialogResult.OK)
				return;
			m_ChannelCol.ImportChannels(dlg.FileName);
			// Returns Yes even though an import does not change m_LastIndex.
			this.DialogResult = DialogResult.Yes;
		}

		/// <summary>
		/// ChannelStatusBlock is a struct, since this local is filled field by field without new;
		/// every field must be assigned before the return, so any new field needs a line here.
		/// </summary>
		private static ChannelCollection.ChannelStatusBlock NewStatus(ChannelCollection.CHANNELSTATUS status)
		{
			ChannelCollection.ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = status;
			// The counters start at zero and the folder list starts empty.
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			return csb;
		}
	}
}
