/*
 * Edits a caller-supplied list of TemplateCollection.TemplateData presets in a dialog. When the
 * form loads, the list's names are placed after a fixed "<New>" entry in comboBoxName. Choosing an
 * entry copies either built-in defaults or that preset into paired working and snapshot fields,
 * then pushes the working values into the controls. Each control's change handler writes its value
 * back into the working field and calls SetDirtyFlag, which compares working against snapshot to
 * enable Accept, while the Update*Group methods show or hide dependent controls. Accept overwrites
 * the selected preset, Add appends a new one and Delete removes one, all in the shared list;
 * nothing here writes to disk.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics;

namespace TemplateSystem
{
	/// <summary>
	/// Summary description for formNewTemplate.
	/// </summary>
	public class formNewTemplate : System.Windows.Forms.Form
	{
		/// <summary>
		/// Working copy of the settings being edited. It is filled from a preset or from defaults
		/// when comboBoxName changes, kept in step with the controls by their change handlers, and
		/// read by Accept and Add.
		/// </summary>
		private bool m_bTint;
		/// <summary>
		/// Tint method in stored order, where 0 and 2 are swapped relative to comboBoxTintMethod's
		/// item order; GetTintMethod and SetTintMethod convert between the two.
		/// </summary>
		private int m_iTintMethod;
		/// <summary>
		/// Tint scale as trackBarTintScale.Value / 10, so the slider's default 0..10 range gives
		/// 0.0..1.0; for example 7 becomes 0.7.
		/// </summary>
		private float m_fTintScale;
		private bool m_bTCC;
		private int m_iBlackEnhance;
		private int m_iTCC;
		private bool m_bVF;
		/// <summary>
		/// True for automatic exposure, false for manual; UpdateVFGroup uses it to show either the
		/// governor and aggressiveness controls or the fixed strength slider.
		/// </summary>
		private bool m_bASS;
		private bool m_bSharpen;
		private int m_iSharpenScale;
		private bool m_bContrast;
		private int m_iStrength;
		/// <summary>
		/// Governor ceiling from trackBarGovernor, range 0..150.
		/// </summary>
		private int m_iCeiling;
		/// <summary>
		/// Aggressiveness target: 55, 60 or 65 for radio buttons A, B and C.
		/// </summary>
		private int m_iTarget;
		private int m_iContrast;
		private int m_iCurve;
		/// <summary>
		/// Bias on or off; together with m_iBias this is how a preset's single iBias number is
		/// split for editing.
		/// </summary>
		private bool m_bBias;
		/// <summary>
		/// Bias mode as a comboBoxBiasMode index 0..2. Presets store it as index + 1, with 0
		/// meaning bias off, so a stored 3 loads as checked with index 2.
		/// </summary>
		private int m_iBias;
		/// <summary>
		/// Bias scale as trackBarBiasScale.Value / 100, so 0..100 gives 0.0..1.0; for example 45
		/// becomes 0.45.
		/// </summary>
		private float m_fBiasScale;
		private bool m_bLightDiffusion;
		private bool m_bDCF;
		private int m_iDCFMode;
		private bool m_bSkinTone;
		private int m_iSkinToneScale;
		private bool m_bNoiseRemoval;
		private int m_iSetting;
		/// <summary>
		/// Noise removal offsets from trackBarNRStrength (-30..30) and trackBarNRDetail (-5..5).
		/// </summary>
		private int m_iNRStrengthOffset;
		private int m_iNRDetailOffset;
		private bool m_bRedEyeCorrection;
		/// <summary>
		/// Per-channel adjustments from the three NumericUpDown controls, each limited to -25..25.
		/// </summary>
		private int m_iDeltaRed;
		private int m_iDeltaGreen;
		private int m_iDeltaBlue;
		/// <summary>
		/// Gates the Accept button in SetDirtyFlag and the Enabled state of each editable control;
		/// both branches of the preset loader set it true.
		/// </summary>
		private bool m_bEditable;
		/// <summary>
		/// True when at least one working field differs from its snapshot; recomputed by
		/// SetDirtyFlag and checked when Exit is clicked.
		/// </summary>
		private bool m_bDirty;

		/// <summary>
		/// Snapshot of the working fields taken when a preset or the defaults were loaded.
		/// SetDirtyFlag compares against it, and it is written only in
		/// comboBoxName_SelectedIndexChanged.
		/// </summary>
		private bool m_bTintOrig;
		private int m_iTintMethodOrig;
		private float m_fTintScaleOrig;
		private bool m_bTCCOrig;
		private int m_iBlackEnhanceOrig;
		private int m_iTCCOrig;
		private bool m_bVFOrig;
		private bool m_bASSOrig;
		private bool m_bSharpenOrig;
		private int m_iSharpenScaleOrig;
		private bool m_bContrastOrig;
		private int m_iStrengthOrig;
		private int m_iCeilingOrig;
		private int m_iTargetOrig;
		private int m_iContrastOrig;
		private int m_iCurveOrig;
		private bool m_bBiasOrig;
		private int m_iBiasOrig;
		private float m_fBiasScaleOrig;
		private bool m_bLightDiffusionOrig;
		private bool m_bDCFOrig;
		private int m_iDCFModeOrig;
		private bool m_bSkinToneOrig;
		private int m_iSkinToneScaleOrig;
		private bool m_bNoiseRemovalOrig;
		private int m_iSettingOrig;
		private int m_iNRStrengthOffsetOrig;
		private int m_iNRDetailOffsetOrig;
		private bool m_bRedEyeCorrectionOrig;
		private int m_iDeltaRedOrig;
		private int m_iDeltaGreenOrig;
		private int m_iDeltaBlueOrig;

		/// <summary>
		/// The caller's list object itself, not a copy: Add, Accept and Delete change it in place,
		/// so the caller sees every edit. List item k appears at comboBoxName index k + 1.
		/// </summary>
		private ArrayList m_Templates;

		/// <summary>
		/// Index 0 is the designer-added "&lt;New&gt;" entry; each index from 1 maps to
		/// m_Templates[index - 1].
		/// </summary>
		private System.Windows.Forms.ComboBox comboBoxName;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox checkBoxTint;
		private System.Windows.Forms.CheckBox checkBoxTCC;
		private System.Windows.Forms.TrackBar trackBarTCC;
		private System.Windows.Forms.Label labelTCC;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.CheckBox checkBoxASS;
		private System.Windows.Forms.CheckBox checkBoxVF;
		private System.Windows.Forms.TrackBar trackBarGovernor;
		private System.Windows.Forms.Label labelGovernor;
		private System.Windows.Forms.Label labelGovernorValue;
		private System.Windows.Forms.RadioButton radioButtonA;
		private System.Windows.Forms.RadioButton radioButtonB;
		private System.Windows.Forms.RadioButton radioButtonC;
		private System.Windows.Forms.Label labelAggressiveness;
		private System.Windows.Forms.CheckBox checkBoxSharpen;
		private System.Windows.Forms.CheckBox checkBoxContrast;
		private System.Windows.Forms.Label labelContrastValue;
		private System.Windows.Forms.TrackBar trackBarContrast;
		private System.Windows.Forms.Label labelStrength;
		private System.Windows.Forms.TrackBar trackBarStrength;
		private System.Windows.Forms.Label labelStrengthValue;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.ToolTip toolTipTemplate;
		private System.Windows.Forms.Button buttonFile;
		private System.Windows.Forms.Label labelVFMore;
		private System.Windows.Forms.Label labelVFLess;
		private System.Windows.Forms.Label labelGovrLess;
		private System.Windows.Forms.Label labelGovrMore;
		private System.Windows.Forms.ComboBox comboBoxTintMethod;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown numericUpDownDeltaBlue;
		private System.Windows.Forms.NumericUpDown numericUpDownDeltaGreen;
		private System.Windows.Forms.NumericUpDown numericUpDownDeltaRed;
		private System.Windows.Forms.CheckBox checkBoxDCF;
		private System.Windows.Forms.ComboBox comboBoxDCFMode;
		private System.Windows.Forms.CheckBox checkBoxSkinTone;
		private System.Windows.Forms.CheckBox checkBoxLightDiffusion;
		private System.Windows.Forms.TrackBar trackBarSkinToneScale;
		private System.Windows.Forms.CheckBox checkBoxNoiseRemoval;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.ComboBox comboBoxNoiseWareSetting;
		private System.Windows.Forms.Label labelSetting;
		private System.Windows.Forms.TrackBar trackBarNRStrength;
		private System.Windows.Forms.Label labelNRStrValue;
		private System.Windows.Forms.Label labelNRStr;
		private System.Windows.Forms.Label labelDetail;
		private System.Windows.Forms.Label labelNRDetailValue;
		private System.Windows.Forms.TrackBar trackBarNRDetail;
		private System.Windows.Forms.CheckBox checkBoxRedEye;
		private System.Windows.Forms.Label labelSkinToneLess;
		private System.Windows.Forms.Label labelSkinToneMore;
		private System.Windows.Forms.Label labelSharpMore;
		private System.Windows.Forms.Label labelSharpLess;
		private System.Windows.Forms.TrackBar trackBarSharpenScale;
		private System.Windows.Forms.Label labelCtstMore;
		private System.Windows.Forms.Label labelCtstLess;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.ComboBox comboBoxCurve;
		private System.Windows.Forms.Label labelSharpenValue;
		private System.Windows.Forms.Label labelTintMore;
		private System.Windows.Forms.Label labelTintLess;
		private System.Windows.Forms.TrackBar trackBarTintScale;
		private System.Windows.Forms.ComboBox comboBoxBiasMode;
		private System.Windows.Forms.Label labelBiasMore;
		private System.Windows.Forms.Label labelBiasLess;
		private System.Windows.Forms.TrackBar trackBarBiasScale;
		private System.Windows.Forms.TrackBar trackBarBlackEnhance;
		private System.Windows.Forms.Label labelBlackEnhance;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.CheckBox checkBoxBias;
		private System.Windows.Forms.GroupBox groupBoxAggressiveness;
		private System.Windows.Forms.RadioButton radioButtonManualExposure;
		private System.Windows.Forms.RadioButton radioButtonAutoExposure;
		/// <summary>
		/// Holds the tooltip component so Dispose can release it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// UserInterface constructor.  
		/// </summary>   
		/// <remarks>This form allows you to add, modify or remove templates from a users template collection by
		/// working on the ArrayList of TemplateCollection.TemplateData objects handed in by the caller.  Switching between templates
		/// in the ComboBox loads the setting in that template and can be modified.  The "Add" button appends the current settings as
		/// a new template and the "Accept" button writes the changes back to the selected template.   </remarks>      
		public formNewTemplate(ref ArrayList tc)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			
			// Stores the reference only; the combo box is filled later in LoadHandler when the
			// Load event fires, and in-place list edits reach the caller through this shared
			// reference.
			m_Templates = tc;
		}

		/// <summary>
		/// Runs on the form's Load event. Appends each preset's name after "&lt;New&gt;", which
		/// offsets combo indices by one from list indices; an empty list leaves only "&lt;New&gt;".
		/// </summary>
		private void LoadHandler(object sender, System.EventArgs e)
		{
			for(int k=0; k<m_Templates.Count; k++)
			{
				// Every element must be a TemplateCollection.TemplateData, or the cast throws.
				comboBoxName.Items.Add(((TemplateCollection.TemplateData)m_Templates[k]).Name);
			}
			// Selects "<New>" so the dialog opens on the built-in defaults.
			comboBoxName.SelectedIndex = 0;
			// The direct call loads the defaults into the controls whether or not the assignment
			// above raised SelectedIndexChanged.
			comboBoxName_SelectedIndexChanged(null, null);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not when called with
			// disposing false.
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formNewTemplate));
			this.comboBoxName = new System.Windows.Forms.ComboBox();
			this.label1 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.trackBarBlackEnhance = new System.Windows.Forms.TrackBar();
			this.labelBlackEnhance = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.labelTintMore = new System.Windows.Forms.Label();
			this.labelTintLess = new System.Windows.Forms.Label();
			this.trackBarTintScale = new System.Windows.Forms.TrackBar();
			this.labelSkinToneMore = new System.Windows.Forms.Label();
			this.labelSkinToneLess = new System.Windows.Forms.Label();
			this.trackBarSkinToneScale = new System.Windows.Forms.TrackBar();
			this.checkBoxLightDiffusion = new System.Windows.Forms.CheckBox();
			this.checkBoxSkinTone = new System.Windows.Forms.CheckBox();
			this.comboBoxDCFMode = new System.Windows.Forms.ComboBox();
			this.checkBoxDCF = new System.Windows.Forms.CheckBox();
			this.comboBoxTintMethod = new System.Windows.Forms.ComboBox();
			this.labelTCC = new System.Windows.Forms.Label();
			this.trackBarTCC = new System.Windows.Forms.TrackBar();
			this.checkBoxTCC = new System.Windows.Forms.CheckBox();
			this.checkBoxTint = new System.Windows.Forms.CheckBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.checkBoxBias = new System.Windows.Forms.CheckBox();
			this.comboBoxBiasMode = new System.Windows.Forms.ComboBox();
			this.labelBiasMore = new System.Windows.Forms.Label();
			this.labelBiasLess = new System.Windows.Forms.Label();
			this.trackBarBiasScale = new System.Windows.Forms.TrackBar();
			this.labelSharpenValue = new System.Windows.Forms.Label();
			this.comboBoxCurve = new System.Windows.Forms.ComboBox();
			this.labelCtstMore = new System.Windows.Forms.Label();
			this.labelCtstLess = new System.Windows.Forms.Label();
			this.labelSharpMore = new System.Windows.Forms.Label();
			this.labelSharpLess = new System.Windows.Forms.Label();
			this.trackBarSharpenScale = new System.Windows.Forms.TrackBar();
			this.labelGovrMore = new System.Windows.Forms.Label();
			this.labelGovrLess = new System.Windows.Forms.Label();
			this.labelVFLess = new System.Windows.Forms.Label();
			this.labelVFMore = new System.Windows.Forms.Label();
			this.labelStrengthValue = new System.Windows.Forms.Label();
			this.trackBarStrength = new System.Windows.Forms.TrackBar();
			this.labelStrength = new System.Windows.Forms.Label();
			this.trackBarContrast = new System.Windows.Forms.TrackBar();
			this.labelContrastValue = new System.Windows.Forms.Label();
			this.checkBoxContrast = new System.Windows.Forms.CheckBox();
			this.checkBoxSharpen = new System.Windows.Forms.CheckBox();
			this.labelAggressiveness = new System.Windows.Forms.Label();
			this.radioButtonC = new System.Windows.Forms.RadioButton();
			this.radioButtonB = new System.Windows.Forms.RadioButton();
			this.radioButtonA = new System.Windows.Forms.RadioButton();
			this.labelGovernorValue = new System.Windows.Forms.Label();
			this.trackBarGovernor = new System.Windows.Forms.TrackBar();
			this.labelGovernor = new System.Windows.Forms.Label();
			this.checkBoxVF = new System.Windows.Forms.CheckBox();
			this.checkBoxASS = new System.Windows.Forms.CheckBox();
			this.checkBoxRedEye = new System.Windows.Forms.CheckBox();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.toolTipTemplate = new System.Windows.Forms.ToolTip(this.components);
			this.buttonFile = new System.Windows.Forms.Button();
			this.numericUpDownDeltaBlue = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownDeltaGreen = new System.Windows.Forms.NumericUpDown();
			this.numericUpDownDeltaRed = new System.Windows.Forms.NumericUpDown();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.label8 = new System.Windows.Forms.Label();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.checkBoxNoiseRemoval = new System.Windows.Forms.CheckBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.labelNRDetailValue = new System.Windows.Forms.Label();
			this.trackBarNRDetail = new System.Windows.Forms.TrackBar();
			this.labelDetail = new System.Windows.Forms.Label();
			this.labelNRStr = new System.Windows.Forms.Label();
			this.labelNRStrValue = new System.Windows.Forms.Label();
			this.trackBarNRStrength = new System.Windows.Forms.TrackBar();
			this.labelSetting = new System.Windows.Forms.Label();
			this.comboBoxNoiseWareSetting = new System.Windows.Forms.ComboBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.radioButtonAutoExposure = new System.Windows.Forms.RadioButton();
			this.radioButtonManualExposure = new System.Windows.Forms.RadioButton();
			this.groupBoxAggressiveness = new System.Windows.Forms.GroupBox();
			this.groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarBlackEnhance)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTintScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSkinToneScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTCC)).BeginInit();
			this.groupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarBiasScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSharpenScale)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarStrength)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarContrast)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarGovernor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDeltaBlue)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDeltaGreen)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDeltaRed)).BeginInit();
			this.groupBox5.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarNRDetail)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarNRStrength)).BeginInit();
			this.groupBox4.SuspendLayout();
			this.groupBoxAggressiveness.SuspendLayout();
			this.SuspendLayout();
			// 
			// comboBoxName
			// 
			this.comboBoxName.Items.AddRange(new object[] {
																										 "<New>"});
			this.comboBoxName.Location = new System.Drawing.Point(104, 16);
			this.comboBoxName.Name = "comboBoxName";
			this.comboBoxName.Size = new System.Drawing.Size(232, 21);
			this.comboBoxName.TabIndex = 0;
			this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(16, 16);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Choose Preset";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.trackBarBlackEnhance);
			this.groupBox1.Controls.Add(this.labelBlackEnhance);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.labelTintMore);
			this.groupBox1.Controls.Add(this.labelTintLess);
			this.groupBox1.Controls.Add(this.trackBarTintScale);
			this.groupBox1.Controls.Add(this.labelSkinToneMore);
			this.groupBox1.Controls.Add(this.labelSkinToneLess);
			this.groupBox1.Controls.Add(this.trackBarSkinToneScale);
			this.groupBox1.Controls.Add(this.checkBoxLightDiffusion);
			this.groupBox1.Controls.Add(this.checkBoxSkinTone);
			this.groupBox1.Controls.Add(this.comboBoxDCFMode);
			this.groupBox1.Controls.Add(this.checkBoxDCF);
			this.groupBox1.Controls.Add(this.comboBoxTintMethod);
			this.groupBox1.Controls.Add(this.labelTCC);
			this.groupBox1.Controls.Add(this.trackBarTCC);
			this.groupBox1.Controls.Add(this.checkBoxTCC);
			this.groupBox1.Controls.Add(this.checkBoxTint);
			this.groupBox1.Location = new System.Drawing.Point(7, 42);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(340, 318);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Camera color correction";
			// 
			// trackBarBlackEnhance
			// 
			this.trackBarBlackEnhance.AutoSize = false;
			this.trackBarBlackEnhance.Location = new System.Drawing.Point(201, 115);
			this.trackBarBlackEnhance.Maximum = 25;
			this.trackBarBlackEnhance.Name = "trackBarBlackEnhance";
			this.trackBarBlackEnhance.Size = new System.Drawing.Size(120, 21);
			this.trackBarBlackEnhance.TabIndex = 25;
			this.trackBarBlackEnhance.TickFrequency = 5;
			this.toolTipTemplate.SetToolTip(this.trackBarBlackEnhance, "Adjust level of true color calibration.");
			this.trackBarBlackEnhance.ValueChanged += new System.EventHandler(this.trackBarBlackEnhance_ValueChanged);
			// 
			// labelBlackEnhance
			// 
			this.labelBlackEnhance.Location = new System.Drawing.Point(145, 115);
			this.labelBlackEnhance.Name = "labelBlackEnhance";
			this.labelBlackEnhance.Size = new System.Drawing.Size(46, 16);
			this.labelBlackEnhance.TabIndex = 24;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(36, 115);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(102, 13);
			this.label2.TabIndex = 23;
			this.label2.Text = "Black enhancement";
			// 
			// labelTintMore
			// 
			this.labelTintMore.Location = new System.Drawing.Point(287, 248);
			this.labelTintMore.Name = "labelTintMore";
			this.labelTintMore.Size = new System.Drawing.Size(40, 21);
			this.labelTintMore.TabIndex = 22;
			this.labelTintMore.Text = "more";
			this.labelTintMore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelTintLess
			// 
			this.labelTintLess.Location = new System.Drawing.Point(173, 248);
			this.labelTintLess.Name = "labelTintLess";
			this.labelTintLess.Size = new System.Drawing.Size(40, 21);
			this.labelTintLess.TabIndex = 21;
			this.labelTintLess.Text = "less";
			this.labelTintLess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// trackBarTintScale
			// 
			this.trackBarTintScale.AutoSize = false;
			this.trackBarTintScale.Location = new System.Drawing.Point(213, 248);
			this.trackBarTintScale.Name = "trackBarTintScale";
			this.trackBarTintScale.Size = new System.Drawing.Size(74, 21);
			this.trackBarTintScale.TabIndex = 20;
			this.trackBarTintScale.ValueChanged += new System.EventHandler(this.trackBarTintScale_ValueChanged);
			// 
			// labelSkinToneMore
			// 
			this.labelSkinToneMore.Location = new System.Drawing.Point(287, 157);
			this.labelSkinToneMore.Name = "labelSkinToneMore";
			this.labelSkinToneMore.Size = new System.Drawing.Size(40, 21);
			this.labelSkinToneMore.TabIndex = 12;
			this.labelSkinToneMore.Text = "more";
			this.labelSkinToneMore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelSkinToneLess
			// 
			this.labelSkinToneLess.Location = new System.Drawing.Point(173, 157);
			this.labelSkinToneLess.Name = "labelSkinToneLess";
			this.labelSkinToneLess.Size = new System.Drawing.Size(40, 21);
			this.labelSkinToneLess.TabIndex = 11;
			this.labelSkinToneLess.Text = "less";
			this.labelSkinToneLess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// trackBarSkinToneScale
			// 
			this.trackBarSkinToneScale.AutoSize = false;
			this.trackBarSkinToneScale.Location = new System.Drawing.Point(213, 157);
			this.trackBarSkinToneScale.Name = "trackBarSkinToneScale";
			this.trackBarSkinToneScale.Size = new System.Drawing.Size(74, 21);
			this.trackBarSkinToneScale.TabIndex = 10;
			this.trackBarSkinToneScale.ValueChanged += new System.EventHandler(this.trackBarSkinToneScale_ValueChanged);
			// 
			// checkBoxLightDiffusion
			// 
			this.checkBoxLightDiffusion.Location = new System.Drawing.Point(20, 203);
			this.checkBoxLightDiffusion.Name = "checkBoxLightDiffusion";
			this.checkBoxLightDiffusion.Size = new System.Drawing.Size(113, 20);
			this.checkBoxLightDiffusion.TabIndex = 9;
			this.checkBoxLightDiffusion.Text = "Light diffusion";
			this.checkBoxLightDiffusion.CheckedChanged += new System.EventHandler(this.checkBoxLightDiffusion_CheckedChanged);
			// 
			// checkBoxSkinTone
			// 
			this.checkBoxSkinTone.Location = new System.Drawing.Point(20, 157);
			this.checkBoxSkinTone.Name = "checkBoxSkinTone";
			this.checkBoxSkinTone.Size = new System.Drawing.Size(147, 21);
			this.checkBoxSkinTone.TabIndex = 8;
			this.checkBoxSkinTone.Text = "Skin tone correction";
			this.checkBoxSkinTone.CheckedChanged += new System.EventHandler(this.checkBoxSkinTone_CheckedChanged);
			// 
			// comboBoxDCFMode
			// 
			this.comboBoxDCFMode.Items.AddRange(new object[] {
																												 "Standard",
																												 "Vivid"});
			this.comboBoxDCFMode.Location = new System.Drawing.Point(202, 24);
			this.comboBoxDCFMode.Name = "comboBoxDCFMode";
			this.comboBoxDCFMode.Size = new System.Drawing.Size(120, 21);
			this.comboBoxDCFMode.TabIndex = 7;
			this.comboBoxDCFMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxDCFMode_SelectedIndexChanged);
			// 
			// checkBoxDCF
			// 
			this.checkBoxDCF.Location = new System.Drawing.Point(20, 24);
			this.checkBoxDCF.Name = "checkBoxDCF";
			this.checkBoxDCF.Size = new System.Drawing.Size(147, 21);
			this.checkBoxDCF.TabIndex = 6;
			this.checkBoxDCF.Text = "Digital color fidelity";
			this.checkBoxDCF.CheckedChanged += new System.EventHandler(this.checkBoxDCF_CheckedChanged);
			// 
			// comboBoxTintMethod
			// 
			this.comboBoxTintMethod.AllowDrop = true;
			this.comboBoxTintMethod.Items.AddRange(new object[] {
																													"Conservative",
																													"Moderate",
																													"Aggressive",
																													"Strongest"});
			this.comboBoxTintMethod.Location = new System.Drawing.Point(37, 273);
			this.comboBoxTintMethod.Name = "comboBoxTintMethod";
			this.comboBoxTintMethod.Size = new System.Drawing.Size(120, 21);
			this.comboBoxTintMethod.TabIndex = 5;
			this.comboBoxTintMethod.SelectedIndexChanged += new System.EventHandler(this.TintMethod_SelectedIndexChange);
			// 
			// labelTCC
			// 
			this.labelTCC.Location = new System.Drawing.Point(130, 69);
			this.labelTCC.Name = "labelTCC";
			this.labelTCC.Size = new System.Drawing.Size(46, 16);
			this.labelTCC.TabIndex = 4;
			// 
			// trackBarTCC
			// 
			this.trackBarTCC.AutoSize = false;
			this.trackBarTCC.Location = new System.Drawing.Point(201, 69);
			this.trackBarTCC.Maximum = 49;
			this.trackBarTCC.Name = "trackBarTCC";
			this.trackBarTCC.Size = new System.Drawing.Size(120, 21);
			this.trackBarTCC.TabIndex = 3;
			this.trackBarTCC.TickFrequency = 5;
			this.toolTipTemplate.SetToolTip(this.trackBarTCC, "Adjust level of true color calibration.");
			this.trackBarTCC.ValueChanged += new System.EventHandler(this.trackBarTCC_ValueChanged);
			// 
			// checkBoxTCC
			// 
			this.checkBoxTCC.Location = new System.Drawing.Point(21, 69);
			this.checkBoxTCC.Name = "checkBoxTCC";
			this.checkBoxTCC.Size = new System.Drawing.Size(113, 16);
			this.checkBoxTCC.TabIndex = 1;
			this.checkBoxTCC.Text = "Color Vibrancy";
			this.checkBoxTCC.CheckedChanged += new System.EventHandler(this.checkBoxTCC_CheckedChanged);
			// 
			// checkBoxTint
			// 
			this.checkBoxTint.Location = new System.Drawing.Point(20, 251);
			this.checkBoxTint.Name = "checkBoxTint";
			this.checkBoxTint.Size = new System.Drawing.Size(156, 16);
			this.checkBoxTint.TabIndex = 0;
			this.checkBoxTint.Text = "Abnormal tint correction";
			this.checkBoxTint.CheckedChanged += new System.EventHandler(this.checkBoxTint_CheckedChanged);
			// 
			// buttonAdd
			// 
			this.buttonAdd.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonAdd.Location = new System.Drawing.Point(460, 444);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(72, 24);
			this.buttonAdd.TabIndex = 3;
			this.buttonAdd.Text = "Add";
			this.toolTipTemplate.SetToolTip(this.buttonAdd, "Add above settings as new template.");
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Clicked);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(620, 445);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(72, 24);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "Exit";
			this.toolTipTemplate.SetToolTip(this.buttonCancel, "Exit from this dialog.");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Clicked);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.groupBoxAggressiveness);
			this.groupBox2.Controls.Add(this.radioButtonManualExposure);
			this.groupBox2.Controls.Add(this.radioButtonAutoExposure);
			this.groupBox2.Controls.Add(this.checkBoxBias);
			this.groupBox2.Controls.Add(this.comboBoxBiasMode);
			this.groupBox2.Controls.Add(this.labelBiasMore);
			this.groupBox2.Controls.Add(this.labelBiasLess);
			this.groupBox2.Controls.Add(this.trackBarBiasScale);
			this.groupBox2.Controls.Add(this.labelSharpenValue);
			this.groupBox2.Controls.Add(this.comboBoxCurve);
			this.groupBox2.Controls.Add(this.labelCtstMore);
			this.groupBox2.Controls.Add(this.labelCtstLess);
			this.groupBox2.Controls.Add(this.labelSharpMore);
			this.groupBox2.Controls.Add(this.labelSharpLess);
			this.groupBox2.Controls.Add(this.trackBarSharpenScale);
			this.groupBox2.Controls.Add(this.labelGovrMore);
			this.groupBox2.Controls.Add(this.labelGovrLess);
			this.groupBox2.Controls.Add(this.labelVFLess);
			this.groupBox2.Controls.Add(this.labelVFMore);
			this.groupBox2.Controls.Add(this.labelStrengthValue);
			this.groupBox2.Controls.Add(this.trackBarStrength);
			this.groupBox2.Controls.Add(this.labelStrength);
			this.groupBox2.Controls.Add(this.trackBarContrast);
			this.groupBox2.Controls.Add(this.labelContrastValue);
			this.groupBox2.Controls.Add(this.checkBoxContrast);
			this.groupBox2.Controls.Add(this.checkBoxSharpen);
			this.groupBox2.Controls.Add(this.labelAggressiveness);
			this.groupBox2.Controls.Add(this.labelGovernorValue);
			this.groupBox2.Controls.Add(this.trackBarGovernor);
			this.groupBox2.Controls.Add(this.labelGovernor);
			this.groupBox2.Controls.Add(this.checkBoxVF);
			this.groupBox2.Controls.Add(this.checkBoxASS);
			this.groupBox2.Location = new System.Drawing.Point(353, 7);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(343, 293);
			this.groupBox2.TabIndex = 5;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Operator correction";
			// 
			// checkBoxBias
			// 
			this.checkBoxBias.AutoSize = true;
			this.checkBoxBias.Location = new System.Drawing.Point(27, 235);
			this.checkBoxBias.Name = "checkBoxBias";
			this.checkBoxBias.Size = new System.Drawing.Size(123, 17);
			this.checkBoxBias.TabIndex = 44;
			this.checkBoxBias.Text = "Skin and Depth Bias";
			this.checkBoxBias.UseVisualStyleBackColor = true;
			this.checkBoxBias.CheckedChanged += new System.EventHandler(this.checkBoxBias_CheckedChanged);
			// 
			// comboBoxBiasMode
			// 
			this.comboBoxBiasMode.FormattingEnabled = true;
			this.comboBoxBiasMode.Items.AddRange(new object[] {
			"Asian preference",
			"Average preference",
			"Brighter preference"});
			this.comboBoxBiasMode.Location = new System.Drawing.Point(45, 256);
			this.comboBoxBiasMode.Name = "comboBoxBiasMode";
			this.comboBoxBiasMode.Size = new System.Drawing.Size(131, 21);
			this.comboBoxBiasMode.TabIndex = 43;
			this.comboBoxBiasMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxBiasMode_SelectedIndexChanged);
			// 
			// labelBiasMore
			// 
			this.labelBiasMore.Location = new System.Drawing.Point(299, 230);
			this.labelBiasMore.Name = "labelBiasMore";
			this.labelBiasMore.Size = new System.Drawing.Size(32, 24);
			this.labelBiasMore.TabIndex = 42;
			this.labelBiasMore.Text = "more";
			this.labelBiasMore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelBiasLess
			// 
			this.labelBiasLess.Location = new System.Drawing.Point(153, 230);
			this.labelBiasLess.Name = "labelBiasLess";
			this.labelBiasLess.Size = new System.Drawing.Size(33, 24);
			this.labelBiasLess.TabIndex = 41;
			this.labelBiasLess.Text = "less";
			this.labelBiasLess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// trackBarBiasScale
			// 
			this.trackBarBiasScale.AutoSize = false;
			this.trackBarBiasScale.Location = new System.Drawing.Point(187, 230);
			this.trackBarBiasScale.Maximum = 100;
			this.trackBarBiasScale.Name = "trackBarBiasScale";
			this.trackBarBiasScale.Size = new System.Drawing.Size(111, 21);
			this.trackBarBiasScale.TabIndex = 40;
			this.trackBarBiasScale.TickFrequency = 10;
			this.trackBarBiasScale.ValueChanged += new System.EventHandler(this.trackBarBiasScale_ValueChanged);
			// 
			// labelSharpenValue
			// 
			this.labelSharpenValue.Location = new System.Drawing.Point(105, 151);
			this.labelSharpenValue.Name = "labelSharpenValue";
			this.labelSharpenValue.Size = new System.Drawing.Size(40, 21);
			this.labelSharpenValue.TabIndex = 32;
			// 
			// comboBoxCurve
			// 
			this.comboBoxCurve.FormattingEnabled = true;
			this.comboBoxCurve.Items.AddRange(new object[] {
			"High contrast",
			"High definition"});
			this.comboBoxCurve.Location = new System.Drawing.Point(45, 201);
			this.comboBoxCurve.Name = "comboBoxCurve";
			this.comboBoxCurve.Size = new System.Drawing.Size(120, 21);
			this.comboBoxCurve.TabIndex = 31;
			this.comboBoxCurve.SelectedIndexChanged += new System.EventHandler(this.comboBoxCurve_SelectedIndexChanged);
			// 
			// labelCtstMore
			// 
			this.labelCtstMore.Location = new System.Drawing.Point(299, 178);
			this.labelCtstMore.Name = "labelCtstMore";
			this.labelCtstMore.Size = new System.Drawing.Size(32, 21);
			this.labelCtstMore.TabIndex = 30;
			this.labelCtstMore.Text = "more";
			this.labelCtstMore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelCtstLess
			// 
			this.labelCtstLess.Location = new System.Drawing.Point(153, 178);
			this.labelCtstLess.Name = "labelCtstLess";
			this.labelCtstLess.Size = new System.Drawing.Size(33, 21);
			this.labelCtstLess.TabIndex = 29;
			this.labelCtstLess.Text = "less";
			this.labelCtstLess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelSharpMore
			// 
			this.labelSharpMore.Location = new System.Drawing.Point(299, 148);
			this.labelSharpMore.Name = "labelSharpMore";
			this.labelSharpMore.Size = new System.Drawing.Size(32, 24);
			this.labelSharpMore.TabIndex = 28;
			this.labelSharpMore.Text = "more";
			this.labelSharpMore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelSharpLess
			// 
			this.labelSharpLess.Location = new System.Drawing.Point(153, 148);
			this.labelSharpLess.Name = "labelSharpLess";
			this.labelSharpLess.Size = new System.Drawing.Size(33, 24);
			this.labelSharpLess.TabIndex = 27;
			this.labelSharpLess.Text = "less";
			this.labelSharpLess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// trackBarSharpenScale
			// 
			this.trackBarSharpenScale.AutoSize = false;
			this.trackBarSharpenScale.LargeChange = 2;
			this.trackBarSharpenScale.Location = new System.Drawing.Point(187, 148);
			this.trackBarSharpenScale.Maximum = 30;
			this.trackBarSharpenScale.Name = "trackBarSharpenScale";
			this.trackBarSharpenScale.Size = new System.Drawing.Size(111, 21);
			this.trackBarSharpenScale.TabIndex = 26;
			this.trackBarSharpenScale.ValueChanged += new System.EventHandler(this.trackBarSharpenScale_ValueChanged);
			// 
			// labelGovrMore
			// 
			this.labelGovrMore.Location = new System.Drawing.Point(296, 92);
			this.labelGovrMore.Name = "labelGovrMore";
			this.labelGovrMore.Size = new System.Drawing.Size(32, 16);
			this.labelGovrMore.TabIndex = 19;
			this.labelGovrMore.Text = "more";
			this.labelGovrMore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelGovrLess
			// 
			this.labelGovrLess.Location = new System.Drawing.Point(176, 92);
			this.labelGovrLess.Name = "labelGovrLess";
			this.labelGovrLess.Size = new System.Drawing.Size(32, 16);
			this.labelGovrLess.TabIndex = 18;
			this.labelGovrLess.Text = "less";
			this.labelGovrLess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelVFLess
			// 
			this.labelVFLess.Location = new System.Drawing.Point(176, 79);
			this.labelVFLess.Name = "labelVFLess";
			this.labelVFLess.Size = new System.Drawing.Size(32, 17);
			this.labelVFLess.TabIndex = 17;
			this.labelVFLess.Text = "less";
			this.labelVFLess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelVFMore
			// 
			this.labelVFMore.Location = new System.Drawing.Point(296, 79);
			this.labelVFMore.Name = "labelVFMore";
			this.labelVFMore.Size = new System.Drawing.Size(32, 17);
			this.labelVFMore.TabIndex = 16;
			this.labelVFMore.Text = "more";
			this.labelVFMore.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelStrengthValue
			// 
			this.labelStrengthValue.Location = new System.Drawing.Point(80, 100);
			this.labelStrengthValue.Name = "labelStrengthValue";
			this.labelStrengthValue.Size = new System.Drawing.Size(32, 16);
			this.labelStrengthValue.TabIndex = 15;
			// 
			// trackBarStrength
			// 
			this.trackBarStrength.AutoSize = false;
			this.trackBarStrength.LargeChange = 10;
			this.trackBarStrength.Location = new System.Drawing.Point(208, 79);
			this.trackBarStrength.Maximum = 150;
			this.trackBarStrength.Name = "trackBarStrength";
			this.trackBarStrength.Size = new System.Drawing.Size(88, 21);
			this.trackBarStrength.TabIndex = 14;
			this.trackBarStrength.TickFrequency = 10;
			this.toolTipTemplate.SetToolTip(this.trackBarStrength, "Select constant strength to be applied.");
			this.trackBarStrength.ValueChanged += new System.EventHandler(this.trackBarStrength_ValueChanged);
			// 
			// labelStrength
			// 
			this.labelStrength.Location = new System.Drawing.Point(48, 79);
			this.labelStrength.Name = "labelStrength";
			this.labelStrength.Size = new System.Drawing.Size(96, 17);
			this.labelStrength.TabIndex = 13;
			this.labelStrength.Text = "Perfect Exposure";
			this.labelStrength.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTipTemplate.SetToolTip(this.labelStrength, "Constant strength applied to all photos.");
			// 
			// trackBarContrast
			// 
			this.trackBarContrast.AutoSize = false;
			this.trackBarContrast.Location = new System.Drawing.Point(187, 178);
			this.trackBarContrast.Maximum = 100;
			this.trackBarContrast.Name = "trackBarContrast";
			this.trackBarContrast.Size = new System.Drawing.Size(113, 21);
			this.trackBarContrast.TabIndex = 12;
			this.trackBarContrast.TickFrequency = 10;
			this.toolTipTemplate.SetToolTip(this.trackBarContrast, "Adjust contrast level to be applied. 100 being maximum contrast.");
			this.trackBarContrast.ValueChanged += new System.EventHandler(this.trackBarContrast_ValueChanged);
			// 
			// labelContrastValue
			// 
			this.labelContrastValue.Location = new System.Drawing.Point(107, 183);
			this.labelContrastValue.Name = "labelContrastValue";
			this.labelContrastValue.Size = new System.Drawing.Size(40, 21);
			this.labelContrastValue.TabIndex = 11;
			// 
			// checkBoxContrast
			// 
			this.checkBoxContrast.Location = new System.Drawing.Point(27, 178);
			this.checkBoxContrast.Name = "checkBoxContrast";
			this.checkBoxContrast.Size = new System.Drawing.Size(66, 21);
			this.checkBoxContrast.TabIndex = 10;
			this.checkBoxContrast.Text = "Contrast";
			this.toolTipTemplate.SetToolTip(this.checkBoxContrast, "Check to enable contrast enhancement.");
			this.checkBoxContrast.CheckedChanged += new System.EventHandler(this.checkBoxContrast_CheckedChanged);
			// 
			// checkBoxSharpen
			// 
			this.checkBoxSharpen.Location = new System.Drawing.Point(27, 148);
			this.checkBoxSharpen.Name = "checkBoxSharpen";
			this.checkBoxSharpen.Size = new System.Drawing.Size(66, 21);
			this.checkBoxSharpen.TabIndex = 9;
			this.checkBoxSharpen.Text = "Sharpen";
			this.toolTipTemplate.SetToolTip(this.checkBoxSharpen, "Check to enable image sharpening.");
			this.checkBoxSharpen.CheckedChanged += new System.EventHandler(this.checkBoxSharpen_CheckedChanged);
			// 
			// labelAggressiveness
			// 
			this.labelAggressiveness.Location = new System.Drawing.Point(24, 60);
			this.labelAggressiveness.Name = "labelAggressiveness";
			this.labelAggressiveness.Size = new System.Drawing.Size(88, 16);
			this.labelAggressiveness.TabIndex = 8;
			this.labelAggressiveness.Text = "Aggressiveness";
			this.labelAggressiveness.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTipTemplate.SetToolTip(this.labelAggressiveness, "Select between conservative and aggressive recommendation.");
			this.labelAggressiveness.Visible = false;
			// 
			// radioButtonC
			// 
			this.radioButtonC.Location = new System.Drawing.Point(258, 14);
			this.radioButtonC.Name = "radioButtonC";
			this.radioButtonC.Size = new System.Drawing.Size(32, 16);
			this.radioButtonC.TabIndex = 7;
			this.radioButtonC.Text = "C";
			this.toolTipTemplate.SetToolTip(this.radioButtonC, "More aggressive.");
			this.radioButtonC.CheckedChanged += new System.EventHandler(this.radioButtonC_CheckedChanged);
			// 
			// radioButtonB
			// 
			this.radioButtonB.Location = new System.Drawing.Point(210, 14);
			this.radioButtonB.Name = "radioButtonB";
			this.radioButtonB.Size = new System.Drawing.Size(32, 16);
			this.radioButtonB.TabIndex = 6;
			this.radioButtonB.Text = "B";
			this.toolTipTemplate.SetToolTip(this.radioButtonB, "Default.");
			this.radioButtonB.CheckedChanged += new System.EventHandler(this.radioButtonB_CheckedChanged);
			// 
			// radioButtonA
			// 
			this.radioButtonA.Location = new System.Drawing.Point(162, 14);
			this.radioButtonA.Name = "radioButtonA";
			this.radioButtonA.Size = new System.Drawing.Size(32, 16);
			this.radioButtonA.TabIndex = 5;
			this.radioButtonA.Text = "A";
			this.toolTipTemplate.SetToolTip(this.radioButtonA, "More conservative.");
			this.radioButtonA.CheckedChanged += new System.EventHandler(this.radioButtonA_CheckedChanged);
			// 
			// labelGovernorValue
			// 
			this.labelGovernorValue.Location = new System.Drawing.Point(80, 116);
			this.labelGovernorValue.Name = "labelGovernorValue";
			this.labelGovernorValue.Size = new System.Drawing.Size(40, 16);
			this.labelGovernorValue.TabIndex = 4;
			// 
			// trackBarGovernor
			// 
			this.trackBarGovernor.AutoSize = false;
			this.trackBarGovernor.LargeChange = 10;
			this.trackBarGovernor.Location = new System.Drawing.Point(208, 92);
			this.trackBarGovernor.Maximum = 150;
			this.trackBarGovernor.Name = "trackBarGovernor";
			this.trackBarGovernor.Size = new System.Drawing.Size(88, 21);
			this.trackBarGovernor.TabIndex = 3;
			this.trackBarGovernor.TickFrequency = 10;
			this.toolTipTemplate.SetToolTip(this.trackBarGovernor, "Adjust governor value.");
			this.trackBarGovernor.ValueChanged += new System.EventHandler(this.trackBarGovernor_ValueChanged);
			// 
			// labelGovernor
			// 
			this.labelGovernor.Location = new System.Drawing.Point(24, 92);
			this.labelGovernor.Name = "labelGovernor";
			this.labelGovernor.Size = new System.Drawing.Size(144, 16);
			this.labelGovernor.TabIndex = 2;
			this.labelGovernor.Text = "Perfect Exposure Governor";
			this.labelGovernor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.toolTipTemplate.SetToolTip(this.labelGovernor, "Ceiling value of strength recommendation.");
			// 
			// checkBoxVF
			// 
			this.checkBoxVF.Checked = true;
			this.checkBoxVF.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxVF.Location = new System.Drawing.Point(226, 11);
			this.checkBoxVF.Name = "checkBoxVF";
			this.checkBoxVF.Size = new System.Drawing.Size(95, 16);
			this.checkBoxVF.TabIndex = 1;
			this.checkBoxVF.Text = "Virtual flash";
			this.checkBoxVF.Visible = false;
			// 
			// checkBoxASS
			// 
			this.checkBoxASS.Location = new System.Drawing.Point(201, 11);
			this.checkBoxASS.Name = "checkBoxASS";
			this.checkBoxASS.Size = new System.Drawing.Size(127, 16);
			this.checkBoxASS.TabIndex = 0;
			this.checkBoxASS.Text = "Use Perfect Exposure";
			this.toolTipTemplate.SetToolTip(this.checkBoxASS, "Check to enable automatic strength selection.");
			this.checkBoxASS.Visible = false;
			this.checkBoxASS.CheckedChanged += new System.EventHandler(this.checkBoxASS_CheckedChanged);
			// 
			// checkBoxRedEye
			// 
			this.checkBoxRedEye.Location = new System.Drawing.Point(24, 24);
			this.checkBoxRedEye.Name = "checkBoxRedEye";
			this.checkBoxRedEye.Size = new System.Drawing.Size(80, 21);
			this.checkBoxRedEye.TabIndex = 20;
			this.checkBoxRedEye.Text = "Enabled";
			this.checkBoxRedEye.CheckedChanged += new System.EventHandler(this.checkBoxRedEye_CheckedChanged);
			// 
			// buttonDelete
			// 
			this.buttonDelete.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonDelete.Location = new System.Drawing.Point(540, 445);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(72, 24);
			this.buttonDelete.TabIndex = 6;
			this.buttonDelete.Text = "Delete";
			this.toolTipTemplate.SetToolTip(this.buttonDelete, "Permenantly delete current template.");
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Clicked);
			// 
			// buttonFile
			// 
			this.buttonFile.Location = new System.Drawing.Point(460, 445);
			this.buttonFile.Name = "buttonFile";
			this.buttonFile.Size = new System.Drawing.Size(72, 24);
			this.buttonFile.TabIndex = 7;
			this.buttonFile.Text = "Accept";
			this.toolTipTemplate.SetToolTip(this.buttonFile, "Commit above changes to current template.");
			this.buttonFile.Click += new System.EventHandler(this.buttonFile_Clicked);
			// 
			// numericUpDownDeltaBlue
			// 
			this.numericUpDownDeltaBlue.Location = new System.Drawing.Point(280, 28);
			this.numericUpDownDeltaBlue.Maximum = new System.Decimal(new int[] {
			25,
			0,
			0,
			0});
			this.numericUpDownDeltaBlue.Minimum = new System.Decimal(new int[] {
			25,
			0,
			0,
			-2147483648});
			this.numericUpDownDeltaBlue.Name = "numericUpDownDeltaBlue";
			this.numericUpDownDeltaBlue.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownDeltaBlue.TabIndex = 2;
			this.numericUpDownDeltaBlue.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolTipTemplate.SetToolTip(this.numericUpDownDeltaBlue, "Adjustment to blue channel");
			this.numericUpDownDeltaBlue.ValueChanged += new System.EventHandler(this.numericUpDownDeltaBlue_ValueChanged);
			// 
			// numericUpDownDeltaGreen
			// 
			this.numericUpDownDeltaGreen.Location = new System.Drawing.Point(167, 28);
			this.numericUpDownDeltaGreen.Maximum = new System.Decimal(new int[] {
			25,
			0,
			0,
			0});
			this.numericUpDownDeltaGreen.Minimum = new System.Decimal(new int[] {
			25,
			0,
			0,
			-2147483648});
			this.numericUpDownDeltaGreen.Name = "numericUpDownDeltaGreen";
			this.numericUpDownDeltaGreen.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownDeltaGreen.TabIndex = 1;
			this.numericUpDownDeltaGreen.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolTipTemplate.SetToolTip(this.numericUpDownDeltaGreen, "Adjustment to green channel");
			this.numericUpDownDeltaGreen.ValueChanged += new System.EventHandler(this.numericUpDownDeltaGreen_ValueChanged);
			// 
			// numericUpDownDeltaRed
			// 
			this.numericUpDownDeltaRed.Location = new System.Drawing.Point(47, 28);
			this.numericUpDownDeltaRed.Maximum = new System.Decimal(new int[] {
			25,
			0,
			0,
			0});
			this.numericUpDownDeltaRed.Minimum = new System.Decimal(new int[] {
			25,
			0,
			0,
			-2147483648});
			this.numericUpDownDeltaRed.Name = "numericUpDownDeltaRed";
			this.numericUpDownDeltaRed.Size = new System.Drawing.Size(40, 20);
			this.numericUpDownDeltaRed.TabIndex = 0;
			this.numericUpDownDeltaRed.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.toolTipTemplate.SetToolTip(this.numericUpDownDeltaRed, "Adjustment of red channel");
			this.numericUpDownDeltaRed.ValueChanged += new System.EventHandler(this.numericUpDownDeltaRed_ValueChanged);
			// 
			// groupBox5
			// 
			this.groupBox5.Controls.Add(this.label8);
			this.groupBox5.Controls.Add(this.label7);
			this.groupBox5.Controls.Add(this.label6);
			this.groupBox5.Controls.Add(this.numericUpDownDeltaBlue);
			this.groupBox5.Controls.Add(this.numericUpDownDeltaGreen);
			this.groupBox5.Controls.Add(this.numericUpDownDeltaRed);
			this.groupBox5.Location = new System.Drawing.Point(7, 366);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(340, 68);
			this.groupBox5.TabIndex = 31;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Channel color adjustment";
			// 
			// label8
			// 
			this.label8.ForeColor = System.Drawing.Color.Blue;
			this.label8.Location = new System.Drawing.Point(233, 28);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(40, 21);
			this.label8.TabIndex = 5;
			this.label8.Text = "Blue";
			this.label8.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label7
			// 
			this.label7.ForeColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(192)), ((System.Byte)(0)));
			this.label7.Location = new System.Drawing.Point(120, 28);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(40, 21);
			this.label7.TabIndex = 4;
			this.label7.Text = "Green";
			this.label7.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// label6
			// 
			this.label6.ForeColor = System.Drawing.Color.Red;
			this.label6.Location = new System.Drawing.Point(7, 28);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(33, 21);
			this.label6.TabIndex = 3;
			this.label6.Text = "Red";
			this.label6.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// checkBoxNoiseRemoval
			// 
			this.checkBoxNoiseRemoval.Location = new System.Drawing.Point(24, 24);
			this.checkBoxNoiseRemoval.Name = "checkBoxNoiseRemoval";
			this.checkBoxNoiseRemoval.Size = new System.Drawing.Size(120, 21);
			this.checkBoxNoiseRemoval.TabIndex = 20;
			this.checkBoxNoiseRemoval.Text = "Enabled";
			this.checkBoxNoiseRemoval.CheckedChanged += new System.EventHandler(this.checkBoxNoiseRemoval_CheckedChanged);
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.labelNRDetailValue);
			this.groupBox3.Controls.Add(this.trackBarNRDetail);
			this.groupBox3.Controls.Add(this.labelDetail);
			this.groupBox3.Controls.Add(this.labelNRStr);
			this.groupBox3.Controls.Add(this.labelNRStrValue);
			this.groupBox3.Controls.Add(this.trackBarNRStrength);
			this.groupBox3.Controls.Add(this.labelSetting);
			this.groupBox3.Controls.Add(this.comboBoxNoiseWareSetting);
			this.groupBox3.Controls.Add(this.checkBoxNoiseRemoval);
			this.groupBox3.Location = new System.Drawing.Point(504, 306);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(192, 128);
			this.groupBox3.TabIndex = 32;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Noise removal";
			// 
			// labelNRDetailValue
			// 
			this.labelNRDetailValue.Location = new System.Drawing.Point(72, 104);
			this.labelNRDetailValue.Name = "labelNRDetailValue";
			this.labelNRDetailValue.Size = new System.Drawing.Size(40, 14);
			this.labelNRDetailValue.TabIndex = 28;
			this.labelNRDetailValue.Text = "0";
			this.labelNRDetailValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// trackBarNRDetail
			// 
			this.trackBarNRDetail.AutoSize = false;
			this.trackBarNRDetail.LargeChange = 1;
			this.trackBarNRDetail.Location = new System.Drawing.Point(112, 104);
			this.trackBarNRDetail.Maximum = 5;
			this.trackBarNRDetail.Minimum = -5;
			this.trackBarNRDetail.Name = "trackBarNRDetail";
			this.trackBarNRDetail.Size = new System.Drawing.Size(76, 14);
			this.trackBarNRDetail.TabIndex = 27;
			this.trackBarNRDetail.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBarNRDetail.ValueChanged += new System.EventHandler(this.trackBarLuma_ValueChanged);
			// 
			// labelDetail
			// 
			this.labelDetail.Location = new System.Drawing.Point(6, 104);
			this.labelDetail.Name = "labelDetail";
			this.labelDetail.Size = new System.Drawing.Size(67, 14);
			this.labelDetail.TabIndex = 26;
			this.labelDetail.Text = "Detail";
			this.labelDetail.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelNRStr
			// 
			this.labelNRStr.Location = new System.Drawing.Point(16, 80);
			this.labelNRStr.Name = "labelNRStr";
			this.labelNRStr.Size = new System.Drawing.Size(57, 14);
			this.labelNRStr.TabIndex = 25;
			this.labelNRStr.Text = "Strength";
			this.labelNRStr.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelNRStrValue
			// 
			this.labelNRStrValue.Location = new System.Drawing.Point(72, 80);
			this.labelNRStrValue.Name = "labelNRStrValue";
			this.labelNRStrValue.Size = new System.Drawing.Size(40, 14);
			this.labelNRStrValue.TabIndex = 24;
			this.labelNRStrValue.Text = "0";
			this.labelNRStrValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// trackBarNRStrength
			// 
			this.trackBarNRStrength.AutoSize = false;
			this.trackBarNRStrength.Location = new System.Drawing.Point(112, 80);
			this.trackBarNRStrength.Maximum = 30;
			this.trackBarNRStrength.Minimum = -30;
			this.trackBarNRStrength.Name = "trackBarNRStrength";
			this.trackBarNRStrength.Size = new System.Drawing.Size(76, 14);
			this.trackBarNRStrength.TabIndex = 23;
			this.trackBarNRStrength.TickStyle = System.Windows.Forms.TickStyle.None;
			this.trackBarNRStrength.ValueChanged += new System.EventHandler(this.trackBarChroma_ValueChanged);
			// 
			// labelSetting
			// 
			this.labelSetting.Location = new System.Drawing.Point(16, 48);
			this.labelSetting.Name = "labelSetting";
			this.labelSetting.Size = new System.Drawing.Size(48, 21);
			this.labelSetting.TabIndex = 22;
			this.labelSetting.Text = "Preset";
			this.labelSetting.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBoxNoiseWareSetting
			// 
			this.comboBoxNoiseWareSetting.Items.AddRange(new object[] {
																																 "Default",
																																 "Portrait",
																																 "Night scene",
																																 "Camera phone"});
			this.comboBoxNoiseWareSetting.Location = new System.Drawing.Point(80, 48);
			this.comboBoxNoiseWareSetting.Name = "comboBoxNoiseWareSetting";
			this.comboBoxNoiseWareSetting.Size = new System.Drawing.Size(100, 21);
			this.comboBoxNoiseWareSetting.TabIndex = 21;
			this.comboBoxNoiseWareSetting.SelectedIndexChanged += new System.EventHandler(this.comboBoxNoiseWareSetting_SelectedIndexChanged);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.checkBoxRedEye);
			this.groupBox4.Location = new System.Drawing.Point(352, 306);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(144, 128);
			this.groupBox4.TabIndex = 33;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Red Eye Correction";
			// 
			// radioButtonAutoExposure
			// 
			this.radioButtonAutoExposure.AutoSize = true;
			this.radioButtonAutoExposure.Location = new System.Drawing.Point(29, 25);
			this.radioButtonAutoExposure.Name = "radioButtonAutoExposure";
			this.radioButtonAutoExposure.Size = new System.Drawing.Size(141, 17);
			this.radioButtonAutoExposure.TabIndex = 45;
			this.radioButtonAutoExposure.TabStop = true;
			this.radioButtonAutoExposure.Text = "Use Automatic Exposure";
			this.radioButtonAutoExposure.UseVisualStyleBackColor = true;
			this.radioButtonAutoExposure.CheckedChanged += new System.EventHandler(this.radioButtonAutoExposure_CheckedChanged);
			// 
			// radioButtonManualExposure
			// 
			this.radioButtonManualExposure.AutoSize = true;
			this.radioButtonManualExposure.Location = new System.Drawing.Point(191, 24);
			this.radioButtonManualExposure.Name = "radioButtonManualExposure";
			this.radioButtonManualExposure.Size = new System.Drawing.Size(129, 17);
			this.radioButtonManualExposure.TabIndex = 46;
			this.radioButtonManualExposure.TabStop = true;
			this.radioButtonManualExposure.Text = "Use Manual Exposure";
			this.radioButtonManualExposure.UseVisualStyleBackColor = true;
			this.radioButtonManualExposure.CheckedChanged += new System.EventHandler(this.radioButtonManualExposure_CheckedChanged);
			// 
			// groupBoxAggressiveness
			// 
			this.groupBoxAggressiveness.Controls.Add(this.radioButtonC);
			this.groupBoxAggressiveness.Controls.Add(this.radioButtonB);
			this.groupBoxAggressiveness.Controls.Add(this.radioButtonA);
			this.groupBoxAggressiveness.Location = new System.Drawing.Point(29, 46);
			this.groupBoxAggressiveness.Name = "groupBoxAggressiveness";
			this.groupBoxAggressiveness.Size = new System.Drawing.Size(301, 37);
			this.groupBoxAggressiveness.TabIndex = 47;
			this.groupBoxAggressiveness.TabStop = false;
			this.groupBoxAggressiveness.Text = "Aggressiveness";
			// 
			// formNewTemplate
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(701, 474);
			this.Controls.Add(this.groupBox3);
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.buttonFile);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.groupBox2);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.comboBoxName);
			this.Controls.Add(this.groupBox4);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formNewTemplate";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Preset";
			this.Load += new System.EventHandler(this.LoadHandler);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarBlackEnhance)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTintScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSkinToneScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarTCC)).EndInit();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBarBiasScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarSharpenScale)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarStrength)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarContrast)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarGovernor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDeltaBlue)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDeltaGreen)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownDeltaRed)).EndInit();
			this.groupBox5.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.trackBarNRDetail)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.trackBarNRStrength)).EndInit();
			this.groupBox4.ResumeLayout(false);
			this.groupBoxAggressiveness.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		// Conditionally show group items -- comprises tint method, scale and labels
		private void UpdateTintGroup()
		{
			// Visibility follows the check box; hidden controls keep their values, and Accept and
			// Add still read and save them.
			comboBoxTintMethod.Visible =  checkBoxTint.Checked;
			trackBarTintScale.Visible =  checkBoxTint.Checked;
			labelTintLess.Visible = checkBoxTint.Checked;
			labelTintMore.Visible = checkBoxTint.Checked;
		}

		// Conditionally show group items -- comprises TCC label and trackbar
		private void UpdateTCCGroup()
		{
			labelTCC.Visible = checkBoxTCC.Checked;
			trackBarTCC.Visible = checkBoxTCC.Checked;
		}

		// Conditionally show group items -- comprises DCF mode
		private void UpdateDCFGroup()
		{
			comboBoxDCFMode.Visible = checkBoxDCF.Checked;
		}

		// Conditionally show group items 
		// comprises labels, scale, etc.
		private void UpdateSkinToneGroup()
		{
			labelSkinToneLess.Visible = checkBoxSkinTone.Checked;
			labelSkinToneMore.Visible = checkBoxSkinTone.Checked;
			trackBarSkinToneScale.Visible = checkBoxSkinTone.Checked;
		}

		// Conditionally show group items -- comprises VF, ASS, and sub items
		private void UpdateVFGroup()
		{
			// Auto exposure (m_bASS true) shows the governor slider, its labels and the A/B/C
			// aggressiveness group, while manual exposure shows the fixed strength slider instead.
			// If a preset leaves checkBoxVF unchecked, both sets are hidden.
			trackBarGovernor.Visible = checkBoxVF.Checked && m_bASS;
			labelGovernor.Visible = checkBoxVF.Checked && m_bASS;
			labelGovernorValue.Visible = checkBoxVF.Checked && m_bASS;
			labelGovrLess.Visible = checkBoxVF.Checked && m_bASS;
			labelGovrMore.Visible = checkBoxVF.Checked && m_bASS;
			radioButtonA.Visible = checkBoxVF.Checked && m_bASS;
			radioButtonB.Visible = checkBoxVF.Checked && m_bASS;
			radioButtonC.Visible = checkBoxVF.Checked && m_bASS;
			groupBoxAggressiveness.Visible = checkBoxVF.Checked && m_bASS;

			trackBarStrength.Visible = checkBoxVF.Checked && !m_bASS;
			labelStrength.Visible = checkBoxVF.Checked && !m_bASS;
			labelStrengthValue.Visible = checkBoxVF.Checked && !m_bASS;
			labelVFMore.Visible = checkBoxVF.Checked && !m_bASS;
			labelVFLess.Visible = checkBoxVF.Checked && !m_bASS;
		}

		// Conditionally show group items -- comprises labels, scale
		private void UpdateSharpenGroup()
		{
			labelSharpLess.Visible = checkBoxSharpen.Checked;
			labelSharpMore.Visible = checkBoxSharpen.Checked;
			trackBarSharpenScale.Visible = checkBoxSharpen.Checked;
		}

		// Conditionally show group items -- comprises labels, trackbar, value, etc.
		private void UpdateContrastGroup()
		{
			labelCtstLess.Visible = checkBoxContrast.Checked;
			labelCtstMore.Visible = checkBoxContrast.Checked;
			labelContrastValue.Visible = checkBoxContrast.Checked;
			trackBarContrast.Visible = checkBoxContrast.Checked;
			comboBoxCurve.Visible = checkBoxContrast.Checked;
		}

		// Conditionally show group items -- comprises labels, trackbar, value, etc.
		private void UpdateBiasGroup()
		{
			bool bVisible = checkBoxBias.Checked;
			labelBiasLess.Visible = bVisible;
			labelBiasMore.Visible = bVisible;
			trackBarBiasScale.Visible = bVisible;
			comboBoxBiasMode.Visible = bVisible;
		}

		// Conditionally show group items
		// comprises NoiseWare setting, labels, scale, etc.
		private void UpdateNoiseRemovalGroup()
		{
			comboBoxNoiseWareSetting.Visible = checkBoxNoiseRemoval.Checked;
			labelSetting.Visible = checkBoxNoiseRemoval.Checked;
			trackBarNRStrength.Visible = checkBoxNoiseRemoval.Checked;
			labelNRStrValue.Visible = checkBoxNoiseRemoval.Checked;
			labelNRStr.Visible = checkBoxNoiseRemoval.Checked;
			labelDetail.Visible = checkBoxNoiseRemoval.Checked;
			labelNRDetailValue.Visible = checkBoxNoiseRemoval.Checked;
			trackBarNRDetail.Visible = checkBoxNoiseRemoval.Checked;
		}

		// Call all the group update methods due to a undeterminable change
		private void UpdateDisplay()
		{
			// Order does not matter: each group reads only its own check box, except the VF group,
			// which also reads m_bASS.
			UpdateTintGroup();
			UpdateTCCGroup();
			UpdateDCFGroup();
			UpdateVFGroup();
			UpdateSharpenGroup();
			UpdateContrastGroup();
			UpdateBiasGroup();
			UpdateSkinToneGroup();
			UpdateNoiseRemovalGroup();
		}

		// Determine if the new items is different from when we loaded the current template index.  If it's 
		// different, enable the accept button
		private void SetDirtyFlag()
		{
			// Starts clean and stops at the first field that differs from its snapshot, so it
			// records only that something changed, not what. Floats are compared exactly, so a
			// scale matches only if it is rebuilt by the same arithmetic as when it was loaded.
			m_bDirty = false;

			if (m_bTintOrig != m_bTint)
				m_bDirty = true;
			else if (m_iTintMethod != m_iTintMethodOrig)
				m_bDirty = true;
			else if (m_fTintScale != m_fTintScaleOrig)
				m_bDirty = true;
			else if (m_bTCCOrig != m_bTCC)
				m_bDirty = true;
			else if (m_iTCCOrig != m_iTCC)
				m_bDirty = true;
			else if( m_iBlackEnhanceOrig != m_iBlackEnhance)
				m_bDirty = true;
			else if (m_bVFOrig != m_bVF)
				m_bDirty = true;
			else if (m_bASSOrig != m_bASS)
				m_bDirty = true;
			else if (m_iCeilingOrig != m_iCeiling)
				m_bDirty = true;
			else if (m_iTargetOrig != m_iTarget)
				m_bDirty = true;
			else if (m_iStrengthOrig != m_iStrength)
				m_bDirty = true;
			else if (m_bSharpenOrig != m_bSharpen)
				m_bDirty = true;
			else if (m_iSharpenScaleOrig != m_iSharpenScale)
				m_bDirty = true;
			else if (m_bContrastOrig != m_bContrast)
				m_bDirty = true;
			else if (m_iContrastOrig != m_iContrast)
				m_bDirty = true;
			else if (m_iCurveOrig != m_iCurve)
				m_bDirty = true;
			else if (m_iBiasOrig != m_iBias)
				m_bDirty = true;
			else if (m_bBiasOrig != m_bBias)
				m_bDirty = true;
			else if (m_fBiasScaleOrig != m_fBiasScale)
				m_bDirty = true;
			else if( m_iDeltaRed != m_iDeltaRedOrig)
				m_bDirty = true;
			else if( m_iDeltaGreen != m_iDeltaGreenOrig)
				m_bDirty = true;
			else if( m_iDeltaBlue != m_iDeltaBlueOrig)
				m_bDirty = true;
			else if (m_bLightDiffusion != m_bLightDiffusionOrig)
				m_bDirty = true;
			else if (m_bDCF != m_bDCFOrig)
				m_bDirty = true;
			else if( m_iDCFMode != m_iDCFModeOrig)
				m_bDirty = true;
			else if (m_bSkinTone != m_bSkinToneOrig)
				m_bDirty = true;
			else if (m_iSkinToneScale != m_iSkinToneScaleOrig)
				m_bDirty = true;
			else if (m_bNoiseRemoval != m_bNoiseRemovalOrig)
				m_bDirty = true;
			else if( m_iSetting != m_iSettingOrig)
				m_bDirty = true;
			else if (m_iNRStrengthOffset != m_iNRStrengthOffsetOrig)
				m_bDirty = true;
			else if (m_iNRDetailOffset != m_iNRDetailOffsetOrig)
				m_bDirty = true;
			else if (m_bRedEyeCorrection != m_bRedEyeCorrectionOrig)
				m_bDirty = true;
			// Accept is enabled only for an editable, changed preset; with "<New>" selected the
			// button is hidden anyway.
			buttonFile.Enabled = m_bEditable && m_bDirty;
		}

		// The stored tint method and the combobox order differ: the entries Conservative
		// and Aggressive need to be swapped when converting between the two.
		private int GetTintMethod() 
		{
			// Example: combo index 0 (Conservative) returns 2 and index 2 (Aggressive) returns 0,
			// while 1, 3 or -1 for no selection pass through unchanged.
			int iM = comboBoxTintMethod.SelectedIndex;
			if (iM == 0)
			{
				iM=2;
			}
			else if (iM == 2)
			{
				iM=0;
			}
			return iM;
		}
		// Inverse of GetTintMethod: swaps Conservative and Aggressive before selecting.
		private void SetTintMethod(int iMthd) 
		{
			// Example: stored 0 selects index 2 and stored 2 selects index 0, and the defaults'
			// stored 1 selects Moderate. A value outside -1..3 throws from SelectedIndex.
			int iM = iMthd;
			if (iM == 0)
			{
				iM=2;
			}
			else if (iM == 2)
			{
				iM=0;
			}

			comboBoxTintMethod.SelectedIndex = iM;
		}

		/// <summary>
		/// Event handler for combobox name events.
		/// </summary>      
		/// <remarks>This function is called when you have switched between templates in the combobox.  This changes certain settings below,
		/// which subsequently store the settings in the current template.   This will call the SetDirtyFlag to know when an actual change 
		/// has been made from the values when this handler is first called. </remarks>   
		private void comboBoxName_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Writes the chosen name to the trace listeners.
			Trace.WriteLine(this.comboBoxName.Text);
			int indx = this.comboBoxName.SelectedIndex;

			// Index 0 is "<New>": working fields and snapshot get built-in defaults, Delete and
			// Accept are disabled, Accept is hidden and Add is shown.
			if( indx==0)
			{
				// Each chained assignment makes working value and snapshot equal, so the control
				// handlers that fire further down find nothing changed and leave m_bDirty false.
				m_bTintOrig  				= m_bTint 				= false;
				m_iTintMethodOrig 	= m_iTintMethod 	= 1;
				m_fTintScaleOrig	 	= m_fTintScale 		= 1.0f;
				m_bTCCOrig 					= m_bTCC 					= true;
				m_iTCCOrig	 				= m_iTCC 					= 2;
				m_iBlackEnhanceOrig = m_iBlackEnhance = 12;
				m_bVFOrig 					= m_bVF 					= true;
				m_bASSOrig 					= m_bASS 					= true;
				m_iCeilingOrig 			= m_iCeiling 			= 100;
				m_iTargetOrig 			= m_iTarget 			= 60;
				m_iStrengthOrig 		= m_iStrength 		= 80;
				m_bSharpenOrig 			= m_bSharpen 			= true;
				m_iSharpenScale		= m_iSharpenScaleOrig = 10;
				m_bContrastOrig 		= m_bContrast 		= true;
				m_iContrastOrig 		= m_iContrast 		= 95;
				m_iCurveOrig 				= m_iCurve 				= 0;
				m_bBiasOrig 				= m_bBias 				= false;
				m_iBiasOrig 				= m_iBias 				= 0;	
				m_fBiasScaleOrig		= m_fBiasScale 		= 1.0f;
				m_iDeltaRed 				= m_iDeltaRedOrig = 0;
				m_iDeltaGreen 			= m_iDeltaGreenOrig = 0;
				m_iDeltaBlue 				= m_iDeltaBlueOrig = 0;
				m_bLightDiffusion 	= m_bLightDiffusionOrig = false;
				m_bDCF 							= m_bDCFOrig 			= false;
				m_iDCFMode 				= m_iDCFModeOrig 	= 0;
				m_bSkinTone 				= m_bSkinToneOrig 	= false;
				m_iSkinToneScale		= m_iSkinToneScaleOrig = 10;
				m_bNoiseRemoval 		= m_bNoiseRemovalOrig = false;
				m_iSetting 					= m_iSettingOrig = 0;
				m_iNRStrengthOffset = m_iNRStrengthOffsetOrig = 0;
				m_iNRDetailOffset 	= m_iNRDetailOffsetOrig = 0;
				m_bRedEyeCorrection = m_bRedEyeCorrectionOrig = false;
				buttonDelete.Enabled = false;
				buttonFile.Enabled = false;
				buttonFile.Visible = false;
				buttonAdd.Visible = true;
				buttonAdd.Enabled = true;
				m_bEditable = true;
			}
			else
			{
				// Other indices load the preset at indx - 1, matching the offset set up in
				// LoadHandler. Accept is shown but disabled until something changes, and Add is
				// hidden.
				TemplateCollection.TemplateData td = (TemplateCollection.TemplateData)m_Templates[indx-1];

				m_bTintOrig 				= m_bTint 			= td.bTint;
				m_iTintMethodOrig 	= m_iTintMethod 	= td.iTintMethod;
				m_fTintScaleOrig 		= m_fTintScale 		= td.fTintScale;
				m_bTCCOrig 					= m_bTCC 					= td.bTCC;
				m_iTCCOrig 					= m_iTCC 		= td.iTCC;
				m_iBlackEnhanceOrig = m_iBlackEnhance = td.iBlackEnhance;
				m_bVFOrig 					= m_bVF 					= td.bVF;
				m_bASSOrig 					= m_bASS 					= td.bASS;
				m_iCeilingOrig 			= m_iCeiling 			= td.iCeiling;
				m_iTargetOrig 			= m_iTarget 			= td.iTarget;
				m_iStrengthOrig 		= m_iStrength 		= td.iStrength;
				m_bSharpenOrig 			= m_bSharpen 			= td.bSharpen;
				m_iSharpenScaleOrig = m_iSharpenScale = td.iSharpenScale;
				m_bContrastOrig 		= m_bContrast 		= td.bContrast;
				m_iContrastOrig 		= m_iContrast 		= td.iContrast;
				m_iCurveOrig 				= m_iCurve 				= td.iCurve;
				// A stored iBias of 0 means off; any other value n means on with combo index n -
				// 1, so 2 loads index 1, "Average preference".
				if(td.iBias == 0)
				{
					m_bBiasOrig 			=	m_bBias 			= false;
					m_iBiasOrig 			= m_iBias 		= 0;	
				}
				else
				{
					m_bBiasOrig 			=	m_bBias 			= true;
					m_iBiasOrig 			=	m_iBias 			= td.iBias - 1;	
				}
				m_fBiasScaleOrig 		= m_fBiasScale 		= td.fBiasScale;
				m_iDeltaRed 				= m_iDeltaRedOrig = td.iDeltaRed;
				m_iDeltaGreen 			= m_iDeltaGreenOrig = td.iDeltaGreen;
				m_iDeltaBlue 				= m_iDeltaBlueOrig = td.iDeltaBlue;
				m_bLightDiffusion 	= m_bLightDiffusionOrig = td.bLightDiffusion;
				m_bDCF 							= m_bDCFOrig 			= td.bDCF;
				m_iDCFMode 					= m_iDCFModeOrig 	= td.iDCFMode;
				m_bSkinTone 				= m_bSkinToneOrig 		= td.bSkinTone;
				m_iSkinToneScale 		= m_iSkinToneScaleOrig = td.iSkinToneScale;
				m_bNoiseRemoval 		= m_bNoiseRemovalOrig = td.bNoiseRemoval;
				m_iSetting 					= m_iSettingOrig 	= td.iSetting;
				m_iNRStrengthOffset = m_iNRStrengthOffsetOrig = td.iNRStrengthOffset;
				m_iNRDetailOffset 	= m_iNRDetailOffsetOrig 	= td.iNRDetailOffset;
				m_bRedEyeCorrection = m_bRedEyeCorrectionOrig = td.bRedEyeCorrection;
				buttonDelete.Enabled = true;
				buttonFile.Enabled = false;
				buttonFile.Visible = true;
				buttonAdd.Visible = false;
				buttonAdd.Enabled = false;
				m_bEditable = true;
			}

			// Copy the template settings to the UI components
			numericUpDownDeltaBlue.Value 	= m_iDeltaBlue;
			// Each assignment in this block that changes a control, the delta above included,
			// raises that control's handler. The handler copies the value back into the working
			// field and calls SetDirtyFlag, which is why the snapshot had to be set first. Values
			// outside a control's Minimum..Maximum throw, so stored deltas must lie in -25..25.
			numericUpDownDeltaGreen.Value = m_iDeltaGreen;
			numericUpDownDeltaRed.Value 	= m_iDeltaRed;
			checkBoxTint.Checked 					= m_bTint;
			SetTintMethod( m_iTintMethod );
			// Scale 0.0..1.0 becomes 0..10. The 0.001 keeps a product that lands just below a
			// whole number from truncating one step lower, so 0.7 gives 7. A scale above 1.0
			// exceeds the default Maximum of 10 and throws.
			trackBarTintScale.Value 			= (int)(m_fTintScale*10.0f+0.001f);
			checkBoxTCC.Checked 					= m_bTCC;
			// Black enhancement accepts 0..25 and TCC 0..49; the defaults 12 and 2 lie inside.
			trackBarBlackEnhance.Value		= m_iBlackEnhance;
			trackBarTCC.Value 						= m_iTCC;
 			// checkBoxVF is hidden, so only a loaded preset changes it, and it gates every
 			// exposure control in UpdateVFGroup.
 			checkBoxVF.Checked 						= m_bVF;
			// checkBoxASS is hidden; the visible exposure choice is the radio pair below, whose
			// handlers also set m_bASS and refresh the VF group.
			checkBoxASS.Checked 					= m_bASS;
			if( m_bASS )
				radioButtonAutoExposure.Checked = true;
			else
				radioButtonManualExposure.Checked = true;
			checkBoxLightDiffusion.Checked = m_bLightDiffusion;
			checkBoxDCF.Checked 			= m_bDCF;
			comboBoxDCFMode.SelectedIndex = m_iDCFMode;
			checkBoxSkinTone.Checked 	= m_bSkinTone;
			// Skin tone uses the slider's default 0..10 range, and the defaults' 10 is its
			// maximum.
			trackBarSkinToneScale.Value = m_iSkinToneScale;
			// Governor and strength accept 0..150. Their value labels are set directly here
			// because ValueChanged does not fire when the slider already holds the value.
			trackBarGovernor.Value 		= m_iCeiling;
			labelGovernorValue.Text 	= m_iCeiling.ToString();
			// Only 55, 60 and 65 map to A, B and C; any other stored target shows B.
			switch( m_iTarget )
			{
				case 55:
					radioButtonA.Checked = true;
					break;
				case 60:
					radioButtonB.Checked = true;
					break;
				case 65:
					radioButtonC.Checked = true;
					break;
				default:
					radioButtonB.Checked = true;
					break;
			}
			trackBarStrength.Value 			= m_iStrength;
			labelStrengthValue.Text 		= m_iStrength.ToString();
			checkBoxSharpen.Checked 		= m_bSharpen;
			// Sharpen accepts 0..30.
			trackBarSharpenScale.Value 	= m_iSharpenScale;
			checkBoxContrast.Checked 		= m_bContrast;
			// Contrast accepts 0..100.
			trackBarContrast.Value 			= m_iContrast;
			// Stored curve codes above 1 are mapped onto the two-entry combo: 18 becomes index 1,
			// and any other code, 2 among them, becomes 0. Orig is changed too, so the mapping
			// alone does not enable Accept.
			if( m_iCurve > 1 )
				switch( m_iCurve )
				{
					case 2:
						goto default;
					case 18:
						m_iCurve 					= 1;
						m_iCurveOrig			= 1;
						break;
					default:
						m_iCurve 					= 0;
						m_iCurveOrig			= 0;
						break;
				}
			comboBoxCurve.SelectedIndex   = m_iCurve;
			labelContrastValue.Text 		= m_iContrast.ToString();
			checkBoxBias.Checked    	  = m_bBias;
			// Index 0..2 for the three bias modes; when bias is off m_iBias is 0, so the first
			// mode is preselected.
			comboBoxBiasMode.SelectedIndex= m_iBias;
			// Bias scale 0.0..1.0 maps to 0..100; the 0.001 keeps a product just below a whole
			// number on its step, as for the tint. A value above 1.0 throws from Value.
			trackBarBiasScale.Value       = (int) (m_fBiasScale*100.0f+0.001f);
			checkBoxRedEye.Checked 				= m_bRedEyeCorrection;
			checkBoxNoiseRemoval.Checked  = m_bNoiseRemoval;
			// The NoiseWare preset index must be 0..3 for the four entries.
			comboBoxNoiseWareSetting.SelectedIndex = m_iSetting;
			// Noise offsets must lie in -30..30 for strength and -5..5 for detail.
			trackBarNRStrength.Value      = m_iNRStrengthOffset;
			trackBarNRDetail.Value   		  = m_iNRDetailOffset;

			// Enable/Disable all components per user editable permissions
			numericUpDownDeltaBlue.Enabled 				= m_bEditable;
			// Both branches above set m_bEditable true, so each control listed here ends up
			// enabled.
			numericUpDownDeltaGreen.Enabled				= m_bEditable;
			numericUpDownDeltaRed.Enabled	 				= m_bEditable;
			checkBoxTint.Enabled									= m_bEditable;
			comboBoxTintMethod.Enabled						= m_bEditable;
			trackBarTintScale.Enabled							= m_bEditable;
			trackBarBlackEnhance.Enabled				= m_bEditable;	
			checkBoxTCC.Enabled               = m_bEditable;
			trackBarTCC.Enabled               = m_bEditable;
			checkBoxVF.Enabled                = m_bEditable;
			checkBoxASS.Enabled               = m_bEditable;
			checkBoxLightDiffusion.Enabled		= m_bEditable;
			checkBoxDCF.Enabled								= m_bEditable;
			comboBoxDCFMode.Enabled						= m_bEditable;
			checkBoxSkinTone.Enabled					= m_bEditable;
			trackBarSkinToneScale.Enabled			= m_bEditable;
			trackBarGovernor.Enabled					= m_bEditable;
			radioButtonA.Enabled							  = m_bEditable;
			radioButtonB.Enabled							  = m_bEditable;
			radioButtonC.Enabled							  = m_bEditable;
			trackBarStrength.Enabled					= m_bEditable;
			checkBoxSharpen.Enabled						= m_bEditable;
			trackBarSharpenScale.Enabled			= m_bEditable;
			checkBoxContrast.Enabled					= m_bEditable;
			trackBarContrast.Enabled					= m_bEditable;
			comboBoxBiasMode.Enabled   		   	  = m_bEditable;
			trackBarBiasScale.Enabled	    			= m_bEditable;
			checkBoxRedEye.Enabled						= m_bEditable;
			checkBoxNoiseRemoval.Enabled			= m_bEditable;
			comboBoxNoiseWareSetting.Enabled  = m_bEditable;
			trackBarNRStrength.Enabled    		= m_bEditable;
			trackBarNRDetail.Enabled    			= m_bEditable;

			// Re-syncs every group's visibility after all check boxes hold their final states.
			// This covers groups whose handlers did not fire because the value was unchanged.
			UpdateDisplay();
		}

		/// <summary>
		///	Save all the current settings to the current template
		/// </summary>      
		/// <remarks>This event handler takes all the current setting and modifies the TemplateData object to save back to the template
		/// list -- notice the settings are not saved, but just remain as an in memory array until the form exits, then the array is serialized to 
		/// disk.  This also show a MessageBox until you click OK the display will not update and serialize. </remarks> 
		private void buttonFile_Clicked(object sender, System.EventArgs e)
		{
			// Bias stays 0 (off) unless the bias box is checked, in which case it becomes the mode
			// index + 1; index 2, for example, saves 3.
			int iBias = 0;

			// Reads every control back into the working fields before asking for confirmation. If
			// the user cancels, the working fields keep these values and nothing in the list
			// changes.
			m_iDeltaBlue 					= Convert.ToInt32( numericUpDownDeltaBlue.Value );
			m_iDeltaGreen 				= Convert.ToInt32( numericUpDownDeltaGreen.Value );
			m_iDeltaRed 					= Convert.ToInt32( numericUpDownDeltaRed.Value );
			m_bTint 								= checkBoxTint.Checked;
			m_iTintMethod 				= GetTintMethod();
			// The tint and bias scales are rebuilt with the same divisions their slider handlers
			// use.
			m_fTintScale 					= (float)trackBarTintScale.Value / 10.0f;
			m_bTCC 								= checkBoxTCC.Checked;
			m_iTCC 								= trackBarTCC.Value;	
			m_iBlackEnhance 			= trackBarBlackEnhance.Value;
			m_bVF 								= checkBoxVF.Checked;
			// The exposure mode comes from the radio buttons, as in Add.
			m_bASS 								= radioButtonAutoExposure.Checked;
			m_iCeiling 					  = trackBarGovernor.Value;	
			// The three radios share groupBoxAggressiveness, so at most one is checked; if none
			// is, m_iTarget keeps its last value.
			if (radioButtonA.Checked )
			{
				m_iTarget 					= 55;
			}
			if (radioButtonB.Checked )
			{
				m_iTarget 					= 60;
			}
			if (radioButtonC.Checked )
			{
				m_iTarget 					= 65;
			}
			m_iStrength 					= trackBarStrength.Value;	
			m_bSharpen 						= checkBoxSharpen.Checked;
			m_iSharpenScale 			= trackBarSharpenScale.Value;
			m_bContrast 					= checkBoxContrast.Checked;
			m_iContrast 					= trackBarContrast.Value;	
			// The curve is saved as the combo index, 0 or 1, not as a stored code that was mapped
			// on load.
			m_iCurve 							= comboBoxCurve.SelectedIndex;	
			if(checkBoxBias.Checked)
				iBias 							= comboBoxBiasMode.SelectedIndex+1;	
			m_fBiasScale 				  = (float)(trackBarBiasScale.Value) / 100.0f;	
			m_bLightDiffusion 		= checkBoxLightDiffusion.Checked;
			m_bDCF 								= checkBoxDCF.Checked;
			m_iDCFMode 						= comboBoxDCFMode.SelectedIndex;
			m_bSkinTone 					= checkBoxSkinTone.Checked;
			m_iSkinToneScale 			= trackBarSkinToneScale.Value;
			m_bRedEyeCorrection 	= checkBoxRedEye.Checked;	
			m_bNoiseRemoval 			= checkBoxNoiseRemoval.Checked;
			m_iSetting 						= comboBoxNoiseWareSetting.SelectedIndex;	
			m_iNRStrengthOffset 	= trackBarNRStrength.Value;	
			m_iNRDetailOffset 		= trackBarNRDetail.Value;	

			int indx = this.comboBoxName.SelectedIndex;
			int index = indx-1;
			// Accept is visible only after a preset at combo index 1 or above is loaded, which
			// gives index >= 0.
			TemplateCollection.TemplateData temp = (TemplateCollection.TemplateData)m_Templates[index];

			string message = "Preset '" + temp.Name + "' will be permenantly modified. OK to proceed?";
			if( MessageBox.Show(message, "Warning!", System.Windows.Forms.MessageBoxButtons.OKCancel) 
				== System.Windows.Forms.DialogResult.OK)
			{
				// The name comes from the combo box's current text, so text typed over the entry
				// renames the preset.
				temp.Name 							= comboBoxName.Text;
				temp.bTint 							= m_bTint;
				temp.iTintMethod 				= m_iTintMethod;
				temp.fTintScale 				= m_fTintScale;
				temp.iBlackEnhance 			= m_iBlackEnhance;
				temp.bTCC 							= m_bTCC;
				temp.iTCC 							= m_iTCC;
				temp.bVF 								= m_bVF;
				temp.bASS 							= m_bASS;
				temp.iCeiling 					= m_iCeiling;
				temp.iTarget 						= m_iTarget;
				temp.iStrength 					= m_iStrength;
				temp.bSharpen 					= m_bSharpen;
				temp.iSharpenScale 			= m_iSharpenScale;
				temp.bContrast 					= m_bContrast;
				temp.iContrast 					= m_iContrast;
				temp.iCurve 						= m_iCurve;
				temp.iBias 							= iBias;
				temp.fBiasScale 				= m_fBiasScale;
				temp.bLightDiffusion 		= m_bLightDiffusion;
				temp.bDCF 							= m_bDCF;
				temp.iDCFMode 					= m_iDCFMode;
				temp.bSkinTone 					= m_bSkinTone;
				temp.iSkinToneScale 		= m_iSkinToneScale;
				temp.bRedEyeCorrection 	= m_bRedEyeCorrection;
				temp.bNoiseRemoval 			= m_bNoiseRemoval;
				temp.iSetting 					= m_iSetting;
				temp.iNRStrengthOffset 	= m_iNRStrengthOffset;
				temp.iNRDetailOffset 		= m_iNRDetailOffset;
				temp.iDeltaRed 					= m_iDeltaRed;
				temp.iDeltaGreen 				= m_iDeltaGreen;
				temp.iDeltaBlue 				= m_iDeltaBlue;

				// Removing and reinserting at the same index puts temp back into the list, which
				// stores the edits whether TemplateData is a class or a struct.
				m_Templates.RemoveAt(index);
				m_Templates.Insert(index, temp);
				// Reloading the same index resets the snapshot to the saved values, which clears
				// the dirty state and disables Accept again.
				m_bDirty = false;
				this.comboBoxName_SelectedIndexChanged(null, null);
			}
		}

		/// <summary>
		///	Add the currents setting as a new template.
		/// </summary>      
		/// <remarks>This event handler takes all the current setting and builds a new TemplateData object that is appended to the
		/// template list, which is just an ArrayList of TemplateData objects.  This does not actually serialize the object and 
		/// write back to disk.  </remarks> 
		private void buttonAdd_Clicked(object sender, System.EventArgs e)
		{
			// Only the literal "<New>" text prompts for a name. The TemplateName dialog is shown
			// repeatedly until its m_Name is non-empty, and any other typed text is used as the
			// name as it stands.
			TemplateName n;
			if(comboBoxName.Text.Equals("<New>"))
			{
				n = new TemplateName();
				while(n.m_Name.Equals(""))
					n.ShowDialog();
				
				comboBoxName.Text = n.m_Name;
			}
			// Gathers the controls into the working fields the same way Accept does, including the
			// bias encoding of 0 for off and index + 1 for on.
			int iBias=0;

			m_iDeltaBlue					= Convert.ToInt32( numericUpDownDeltaBlue.Value );
			m_iDeltaGreen 				= Convert.ToInt32( numericUpDownDeltaGreen.Value );
			m_iDeltaRed 					= Convert.ToInt32( numericUpDownDeltaRed.Value );
			m_bTint 							= checkBoxTint.Checked;
			m_iTintMethod 				= GetTintMethod();
			m_fTintScale 					= (float)trackBarTintScale.Value / 10.0f;
			m_iBlackEnhance 			= trackBarBlackEnhance.Value;
			m_bTCC 								= checkBoxTCC.Checked;
			m_iTCC 								= trackBarTCC.Value;	
			m_bVF 								= checkBoxVF.Checked;
			m_bASS 								= radioButtonAutoExposure.Checked;
			m_iCeiling 						= trackBarGovernor.Value;	
			if ( radioButtonA.Checked )
			{
				m_iTarget 					= 55;
			}
			if ( radioButtonB.Checked )
			{
				m_iTarget 					= 60;
			}
			if ( radioButtonC.Checked )
			{
				m_iTarget 					= 65;
			}
			m_iStrength 					= trackBarStrength.Value;	
			m_bSharpen 						= checkBoxSharpen.Checked;
			m_iSharpenScale 			= trackBarSharpenScale.Value;
			m_bContrast 					= checkBoxContrast.Checked;
			m_iContrast 					= trackBarContrast.Value;	
			m_iCurve 							= comboBoxCurve.SelectedIndex;	
			if(checkBoxBias.Checked)
				iBias = comboBoxBiasMode.SelectedIndex+1;	
			m_fBiasScale 					= (float)(trackBarBiasScale.Value) / 100.0f;
			m_bLightDiffusion 		= checkBoxLightDiffusion.Checked;
			m_bDCF 								= checkBoxDCF.Checked;
			m_iDCFMode 						= comboBoxDCFMode.SelectedIndex;
			m_bSkinTone 					= checkBoxSkinTone.Checked;
			m_iSkinToneScale 			= trackBarSkinToneScale.Value;
			m_bRedEyeCorrection 	= checkBoxRedEye.Checked;
			m_bNoiseRemoval 			= checkBoxNoiseRemoval.Checked;
			m_iSetting 						= comboBoxNoiseWareSetting.SelectedIndex;	
			m_iNRStrengthOffset 	= trackBarNRStrength.Value;	
			m_iNRDetailOffset 		= trackBarNRDetail.Value;	

			// A fresh object is appended at the end of the list, and an existing preset with the
			// same name does not stop the append.
			TemplateCollection.TemplateData temp = new TemplateCollection.TemplateData();

			temp.Name 								= comboBoxName.Text;
			temp.bTint 								= m_bTint;
			temp.iTintMethod 					= m_iTintMethod;
			temp.fTintScale 					= m_fTintScale;
			temp.iBlackEnhance 				= m_iBlackEnhance;
			temp.bTCC 								= m_bTCC;
			temp.iTCC 								= m_iTCC;
			temp.bVF 									= m_bVF;
			temp.bASS 								= m_bASS;
			temp.iCeiling 						= m_iCeiling;
			temp.iTarget 							= m_iTarget;
			temp.iStrength 						= m_iStrength;
			temp.bSharpen 						= m_bSharpen;
			temp.iSharpenScale 				= m_iSharpenScale;
			temp.bContrast 						= m_bContrast;
			temp.iContrast 						= m_iContrast;
			temp.iBias 								= iBias;
			temp.fBiasScale 					= m_fBiasScale;
			temp.iCurve 							= m_iCurve;
			temp.bDCF 								= m_bDCF;
			temp.iDCFMode 						= m_iDCFMode;
			temp.bSkinTone 						= m_bSkinTone;
			temp.iSkinToneScale 			= m_iSkinToneScale;
			temp.bLightDiffusion 			= m_bLightDiffusion;
			temp.bRedEyeCorrection 		= m_bRedEyeCorrection;
			temp.bNoiseRemoval 				= m_bNoiseRemoval;
			temp.iSetting 						= m_iSetting;
			temp.iNRStrengthOffset 		= m_iNRStrengthOffset;
			temp.iNRDetailOffset 			= m_iNRDetailOffset;
			temp.iDeltaRed 						= m_iDeltaRed;
			temp.iDeltaGreen 					= m_iDeltaGreen;
			temp.iDeltaBlue 					= m_iDeltaBlue;

			// The button's DialogResult is OK, so when the form is shown modally it closes after
			// this handler returns.
			m_Templates.Add(temp);
			string message = "New preset '" + comboBoxName.Text + "' created successfully.";
			MessageBox.Show(message);
 		}

		/// <summary>
		///	Permanently delete a template.
		/// </summary>      
		/// <remarks>This event handler shows a MessageBox, once you click OK, this will remove the template from the ArrayList of TemplateData 
		/// -- This does not permenantly take effect until the template list is serialized.  </remarks> 
		private void buttonDelete_Clicked(object sender, System.EventArgs e)
		{
			// Delete is enabled only for combo indices from 1, so index is a valid list position.
			int indx = this.comboBoxName.SelectedIndex;
			int index = indx-1;

			TemplateCollection.TemplateData temp = (TemplateCollection.TemplateData)m_Templates[index];

			string message = "Preset '" + temp.Name + "' will be permenantly deleted. OK to proceed?";
			// Only the list entry is removed. Because the button's DialogResult is Cancel, a modal
			// form closes after the click whichever answer is given.
			if( MessageBox.Show(message, "Warning!", MessageBoxButtons.OKCancel) == DialogResult.OK)
			{
				m_Templates.RemoveAt(index);
			}
		}

		/// <summary>
		///	Close the form 
		/// </summary>      
		/// <remarks>This event handler closes the form -- it will ask if the user actually wants to save there changes if they have not yet
		/// saved these changes by clicking accept.</remarks> 
		private void buttonCancel_Clicked(object sender, System.EventArgs e)
		{
			// m_bDirty reflects edits not yet saved to the list; with none, the form closes
			// directly.
			if(this.m_bDirty)
			{
				DialogResult res = MessageBox.Show("You have made changes to this preset. Do you want to exit without saving?",
					"Warning", MessageBoxButtons.YesNo);
				switch(res)	
				{
						// Changes discarded
					case DialogResult.Yes:
						// Closing drops the working fields; only list changes already made by
						// Accept, Add or Delete remain.
						this.Close();
						break;
						// Nope, don't want to exit
					case DialogResult.No:
						// Clearing DialogResult stops the Exit button's own Cancel result from
						// closing the modal form, so the dialog stays open.
						this.DialogResult = DialogResult.None;
						break;
					default:
						break;
				}
			}
			else
				this.Close();
		}

		/// <summary>
		/// The handlers below share one pattern: copy the control into its working field, refresh
		/// any value label or dependent group, then recompute the dirty flag.
		/// </summary>
		private void trackBarTCC_ValueChanged(object sender, System.EventArgs e)
		{
			m_iTCC = trackBarTCC.Value;
			labelTCC.Text = m_iTCC.ToString();
			SetDirtyFlag();
		}

		private void trackBarStrength_ValueChanged(object sender, System.EventArgs e)
		{
			m_iStrength = trackBarStrength.Value;
			labelStrengthValue.Text = m_iStrength.ToString();
			SetDirtyFlag();
		}

		private void trackBarGovernor_ValueChanged(object sender, System.EventArgs e)
		{
			m_iCeiling = trackBarGovernor.Value;
			labelGovernorValue.Text = m_iCeiling.ToString();
			SetDirtyFlag();
		}

		private void trackBarContrast_ValueChanged(object sender, System.EventArgs e)
		{
			m_iContrast = trackBarContrast.Value;
			labelContrastValue.Text = m_iContrast.ToString();
			SetDirtyFlag();
		}

		private void checkBoxTCC_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bTCC = checkBoxTCC.Checked;
			UpdateTCCGroup();
			SetDirtyFlag();
		}

		private void checkBoxASS_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bASS = checkBoxASS.Checked;
			UpdateVFGroup();
			SetDirtyFlag();
		}

		private void checkBoxContrast_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bContrast = checkBoxContrast.Checked;
			UpdateContrastGroup();
			SetDirtyFlag();
		}

		private void checkBoxTint_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bTint = checkBoxTint.Checked;
			UpdateTintGroup();
			SetDirtyFlag();
		}

		private void checkBoxNM_CheckedChanged(object sender, System.EventArgs e)
		{
			SetDirtyFlag();
		}

		private void checkBoxSharpen_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bSharpen = checkBoxSharpen.Checked;
			UpdateSharpenGroup();
			SetDirtyFlag();
		}

		private void trackBarSharpenScale_ValueChanged(object sender, System.EventArgs e)
		{
			m_iSharpenScale = trackBarSharpenScale.Value;
			// The label shows ten times the slider, so 0..30 reads as 0..300, while the stored
			// value is the raw slider value.
			labelSharpenValue.Text = (m_iSharpenScale*10).ToString();
			SetDirtyFlag();
		}

		private void radioButtonA_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each radio handler acts only for the button being checked, since CheckedChanged also
			// fires on the one being unchecked.
			if(this.radioButtonA.Checked)
			{
				m_iTarget = 55;
				SetDirtyFlag();
			}
		}

		private void radioButtonB_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.radioButtonB.Checked)
			{
				m_iTarget = 60;
				SetDirtyFlag();
			}
		}

		private void radioButtonC_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.radioButtonC.Checked)
			{
				m_iTarget = 65;
				SetDirtyFlag();
			}
		}

		// TintMethod combo box
		private void TintMethod_SelectedIndexChange(object sender, System.EventArgs e)
		{
			// Converts the combo index to stored order before it is compared with the snapshot.
			m_iTintMethod = GetTintMethod();
			SetDirtyFlag();
		}

		private void numericUpDownDeltaRed_ValueChanged(object sender, System.EventArgs e)
		{
			// NumericUpDown values are decimals and are converted to int for the working field.
			m_iDeltaRed = Convert.ToInt32(this.numericUpDownDeltaRed.Value);
			SetDirtyFlag();
		}

		private void numericUpDownDeltaGreen_ValueChanged(object sender, System.EventArgs e)
		{
			m_iDeltaGreen = Convert.ToInt32(this.numericUpDownDeltaGreen.Value);
			SetDirtyFlag();
		}

		private void numericUpDownDeltaBlue_ValueChanged(object sender, System.EventArgs e)
		{
			m_iDeltaBlue = Convert.ToInt32(this.numericUpDownDeltaBlue.Value);
			SetDirtyFlag();
		}

		private void checkBoxDCF_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bDCF = checkBoxDCF.Checked;
			UpdateDCFGroup();
			SetDirtyFlag();
		}

		private void comboBoxDCFMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_iDCFMode = comboBoxDCFMode.SelectedIndex;
			SetDirtyFlag();
		}

		private void checkBoxSkinTone_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bSkinTone = checkBoxSkinTone.Checked;
			UpdateSkinToneGroup();
			SetDirtyFlag();
		}

		private void trackBarSkinToneScale_ValueChanged(object sender, System.EventArgs e)
		{
			m_iSkinToneScale = trackBarSkinToneScale.Value;
			SetDirtyFlag();
		}

		private void checkBoxRedEye_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bRedEyeCorrection = checkBoxRedEye.Checked;
			SetDirtyFlag();
		}

		private void checkBoxNoiseRemoval_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bNoiseRemoval = checkBoxNoiseRemoval.Checked;
			UpdateNoiseRemovalGroup();
			SetDirtyFlag();
		}

		private void comboBoxNoiseWareSetting_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_iSetting = comboBoxNoiseWareSetting.SelectedIndex;
			SetDirtyFlag();
		}

		/// <summary>
		/// Wired to trackBarNRStrength despite its name; range -30..30.
		/// </summary>
		private void trackBarChroma_ValueChanged(object sender, System.EventArgs e)
		{
			m_iNRStrengthOffset = trackBarNRStrength.Value;
			labelNRStrValue.Text = m_iNRStrengthOffset.ToString();
			SetDirtyFlag();
		}

		/// <summary>
		/// Wired to trackBarNRDetail despite its name; range -5..5.
		/// </summary>
		private void  trackBarLuma_ValueChanged(object sender, System.EventArgs e)
		{
			m_iNRDetailOffset = trackBarNRDetail.Value;
			labelNRDetailValue.Text = m_iNRDetailOffset.ToString();
			SetDirtyFlag();
		}

		private void  comboBoxCurve_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_iCurve = comboBoxCurve.SelectedIndex;
			SetDirtyFlag();
		}

		private void  checkBoxLightDiffusion_CheckedChanged(object sender, System.EventArgs e)
		{
			m_bLightDiffusion = checkBoxLightDiffusion.Checked;
			SetDirtyFlag();
		}

		private void  checkBoxBias_CheckedChanged(object sender, System.EventArgs e)
		{
			// Toggling the box leaves m_iBias as it is, so the chosen mode survives while bias is
			// off; only the saved iBias becomes 0.
			m_bBias	= checkBoxBias.Checked;
			SetDirtyFlag();
			UpdateBiasGroup();
		}

		private void  comboBoxBiasMode_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			m_iBias = comboBoxBiasMode.SelectedIndex;
			SetDirtyFlag();
		}

		private void  trackBarBiasScale_ValueChanged(object sender, System.EventArgs e)
		{
			// The integer is divided by 100.0f, so 45 becomes 0.45. The load side multiplies by
			// 100 with the same rounding guard, so an unchanged slider leaves the dirty flag
			// false.
			m_fBiasScale = trackBarBiasScale.Value / 100.0f;
			SetDirtyFlag();
		}

		private void trackBarTintScale_ValueChanged(object sender, System.EventArgs e)
		{
			// Divides by 10.0f the same way, so 7 becomes 0.7.
			m_fTintScale = trackBarTintScale.Value / 10.0f;
			SetDirtyFlag();
		}

		private void trackBarBlackEnhance_ValueChanged(object sender, System.EventArgs e)
		{
			m_iBlackEnhance = trackBarBlackEnhance.Value;
			labelBlackEnhance.Text = m_iBlackEnhance.ToString();
			SetDirtyFlag();
		}

		private void radioButtonAutoExposure_CheckedChanged(object sender, System.EventArgs e)
		{
			// The auto and manual exposure radios share groupBox2, separate from the
			// aggressiveness group, so checking one unchecks the other; only the newly checked one
			// acts.
			if(this.radioButtonAutoExposure.Checked )
			{
				m_bASS = true;
				UpdateVFGroup();
				SetDirtyFlag();
			}
		}

		private void radioButtonManualExposure_CheckedChanged(object sender, System.EventArgs e)
		{
			if(this.radioButtonManualExposure.Checked )
			{
				m_bASS = false;
				UpdateVFGroup();
				SetDirtyFlag();
			}
		}
	}
}
