using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;

using Microsoft.Win32;

using ChannelSystem;
using TemplateSystem;
using Table;
using BelmeRia;
using PerfectlyClearProcess;
using MellaTix;

namespace Athena2
{
	/// <summary>
	/// Owns every shared list and lock of the program; m_Watcher, m_ChannelCol.m_Channels,
	/// m_ChannelCol.m_ChannelStatusList and the table rows are all indexed by the same channel
	/// number, so adding or removing a channel must keep them in step, as
	/// channelToolStripMenuItem_Click does.
	/// </summary>
	public class FormMain : Form
	{
		#region main data

		private System.ComponentModel.IContainer components = null;
		private Button buttonStartAll;
		private Button buttonStopAll;
		private TextBox textBoxProgress;
		private TextBox textBoxFeedback;
		private Button buttonShowTask;
		private Button buttonToggle;
		private TextBox textBoxText1;
		private TextBox textBoxText2;
		private MenuStrip menuStrip1;
		private ToolStripMenuItem systemToolStripMenuItem;
		private ToolStripMenuItem presetsToolStripMenuItem;
		private ToolStripMenuItem channelToolStripMenuItem;
		private ToolStripMenuItem aboutToolStripMenuItem;
		private ToolStripMenuItem displayToolStripMenuItem;
		private ToolStripMenuItem archiveToolStripMenuItem;
		private ToolStripMenuItem logToolStripMenuItem;
        private ToolStripMenuItem tableViewToolStripMenuItem;
        private ToolStripMenuItem treeViewToolStripMenuItem;
        private ToolStripMenuItem parameterViewToolStripMenuItem;
        private System.Windows.Forms.Timer timerMain;
        private PictureBox pictureBox1;
        private ImageList imageListStartAllButton;
        private Button buttonExit;
        private Label labelStatus;
        private Button buttonFolders;
        private Label label1;
        private Label label2;
        private ToolStripMenuItem licenseToolStripMenuItem;

		/// <summary>
		/// Main status grid, one row per channel and one column per COLID value; it is rebuilt, not
		/// resized, whenever the form size or the channel list changes.
		/// </summary>
		public Table.Table m_Table;
		/// <summary>
		/// Parameter view, one row per channel and one column per SUMID value, with its text
		/// supplied on demand by GetSummaryData.
		/// </summary>
		public Table.Table m_SummaryTable;
		/// <summary>
		/// Alternative view built by CreateTree; SetTreeStatus writes into it by fixed node
		/// positions, so its layout must match the order in which CreateTree adds nodes.
		/// </summary>
		public TreeView treeViewChannels;

		/// <summary>
		/// One FileSystemWatcher per channel, stored at the channel's index; the event handlers
		/// find the channel by searching this list for the sender, so its order must always match
		/// m_ChannelCol.m_Channels.
		/// </summary>
		public ArrayList m_Watcher=new ArrayList();
		/// <summary>
		/// Receives a null placeholder for each channel set up at load, kept parallel to m_Watcher.
		/// </summary>
		public ArrayList m_ThumbnailList=new ArrayList();
		/// <summary>
		/// Files that have been queued or are being processed, one FileStatusBlock each; ON_EXIT
		/// removes a block when its file leaves a process line or is cleared from the queue.
		/// </summary>
		public ArrayList m_FileStatusList=new ArrayList();
		/// <summary>
		/// Files seen but not yet judged complete; a block leaves this list when its change count
		/// reaches m_FinalCount (ON_CHANGE) or its timer fires (ON_MATURE).
		/// </summary>
		public ArrayList m_TempFileStatusList=new ArrayList();
        public ArrayList m_ControlFileStatusList = new ArrayList();
		/// <summary>
		/// FIFO of work waiting for a free process line: PUSH appends, POP takes index 0, and a
		/// task a line refuses is pushed to the back again.
		/// </summary>
		public ArrayList m_TaskInfoBlockList=new ArrayList();
		public ArrayList m_FolderRecordList=new ArrayList();
        /// <summary>
        /// Trigger files waiting for their delay timer; CheckStatus removes the entry whose
        /// TriggerTimerState is the timer's state object.
        /// </summary>
        public ArrayList m_TriggerBlockList = new ArrayList();

		/// <summary>
		/// ParseControlFile takes this mutex and m_MutFileStatus around its additions to
		/// m_TaskInfoBlockList and m_FileStatusList; FileStatusAction, TaskInfoAction and
		/// ChannelAction lock on the form object instead.
		/// </summary>
		public Mutex m_MutTaskInfoBlockList=new Mutex();
		public Mutex m_MutFileStatus=new Mutex();
		public Mutex m_MutControlFileStatus = new Mutex();
		public Mutex m_MutProcessLine=new Mutex();
		public Mutex m_MutChannelStatus= new Mutex();
        public Mutex m_MutexTrigger = new Mutex();
        public Mutex m_MutChannelCollection = new Mutex();

		/// <summary>
		/// One ImageProcessTask2 per processing line, m_NumLine in all; the status event's e.ID is
		/// used as the index into this array.
		/// </summary>
		public ImageProcessTask2 [] m_ProcessTask;
		/// <summary>
		/// Channel settings (m_Channels) and per-channel counters (m_ChannelStatusList); most code
		/// reads and writes them through ChannelAction.
		/// </summary>
		public ChannelCollection m_ChannelCol;
        public TemplateCollection m_TemplateCol;

		/// <summary>
		/// Number of change events a new file must collect in m_TempFileStatusList before it is
		/// queued; files queued by a scan or by their timer get this value as their count. Defaults
		/// to 3 and is saved as fcount.
		/// </summary>
		public int m_FinalCount;
		/// <summary>
		/// Smallest change count seen on a file at exit; it starts at 999999 when no registry key
		/// exists, so the first exit sets it, and it is saved as acount.
		/// </summary>
		public int m_AdaptiveCount;
		public bool m_bPDFEnabled;
		/// <summary>
		/// Number of process lines; the value Serialize reads is replaced in the constructor by the
		/// processor count, capped by the license.
		/// </summary>
		public int m_NumLine;
		/// <summary>
		/// Read from the firstrun registry value and passed to the template and channel
		/// collections; Serialize always writes it back as 0.
		/// </summary>
		public bool m_bFirstRun;
		/// <summary>
		/// Working directory at start-up; the log file, the PDF resources and the Folders button
		/// all build their paths from it.
		/// </summary>
		public string m_InstallPath;

		/// <summary>
		/// Selects how timerMain_Tick applies the archive limit: one shared budget m_MaxArchiveSize
		/// over all Temp folders, or each channel's own MaxArchiveSize. Stored in the registry as 0
		/// for PERCHANNEL and 1 for ALLCHANNEL.
		/// </summary>
		public enum SIZEMONITORMODE
		{
			PERCHANNEL,
			ALLCHANNEL
		};

		public SIZEMONITORMODE m_eSizeMonitorMode;

		/// <summary>
		/// Archive limit used in ALLCHANNEL mode; timerMain_Tick multiplies it by 0x100000 before
		/// comparing it with byte lengths.
		/// </summary>
		public int m_MaxArchiveSize;
		/// <summary>
		/// While true, timerMain runs and trims the Temp folders on each tick.
		/// </summary>
		public bool m_bSizeMonitorEnabled;

		public enum PRODUCTMODE
		{
			PRODUCT_ADMIN,
			PRODUCT_LIMITEDLICENSE,
			PRODUCT_PERMENANTLICENSE,
		};
		private PRODUCTMODE m_eProductMode;

		/// <summary>
		/// Picture column width and default row height handed to m_Table, in pixels.
		/// </summary>
		private int m_ColWidth= 70;
		private int m_RowHeight= 42;
		/// <summary>
		/// Vertical space kept for the buttons and labels; the tables and tree get the form height
		/// minus this value, which is 240 after load.
		/// </summary>
		private int m_ControlsHeight;
		/// <summary>
		/// False until FormMain_Load finishes; while false, Resize does nothing and Dispose skips
		/// the collections and watchers, which do not exist yet.
		/// </summary>
		private bool m_bFormLoaded;
		private bool m_bActive;
		/// <summary>
		/// Set by the constructor when the license check fails; FormMain_Load completes its set-up
		/// first and then closes the form.
		/// </summary>
		private bool m_bAbort;
		private bool m_bPaused;
        /// <summary>
        /// Registry key under HKEY_CURRENT_USER that Serialize reads and writes and that both
        /// collections receive.
        /// </summary>
        private string m_MainRegPath = @"software\Lornetra Imaging Inc\Perfectly Clear LAB 3.5";
        private string m_DialogTitle = "Perfectly Clear LAB";
        /// <summary>
        /// Read from the license in the constructor and passed to CoreProcess.InitLibrary in
        /// FormMain_Load.
        /// </summary>
        private string m_FeatureCode = "";
        private ArrayList m_Filenames = new ArrayList();

		public bool m_bUseWaterMark;
        /// <summary>
        /// When true, each newly registered file uses one unit of the license's daily count, and
        /// registration stops once GetDailyCount returns 0; demo licenses switch it off.
        /// </summary>
        public bool m_bDailyLimit;
        public bool m_bLimitedLicense;
		public int  m_LimitedLicenseDaysLeft;
		public int m_TrialLeft;
		public int m_DaysLeft;
		/// <summary>
		/// Opened for appending in the constructor before Serialize runs, because Serialize can
		/// already call Log; closed in FormMain_FormClosed after the last Log call.
		/// </summary>
		public StreamWriter m_StreamLog;
		public StreamWriter m_StreamDebug1;
        public StreamWriter m_StreamDebug2;
		public bool m_bLogEnabled;
        /// <summary>
        /// Version value read by Serialize, 0 when missing, and passed to both collections;
        /// Serialize always writes 5.
        /// </summary>
        public int m_iVersion = 0;

		/// <summary>
		/// Log writes a message only when its level is at or below this value; it is 2 until
		/// Serialize reads det, and 0 if det is missing.
		/// </summary>
		public int m_iDetailLevel;

		/// <summary>
		/// Which of the three views is visible: m_Table, treeViewChannels or m_SummaryTable.
		/// </summary>
		public enum DISPMODE
		{
			DISP_TREE,
			DISP_TABLE,
            DISP_SUMMARY
		}
		DISPMODE m_DisplayMode;

        /// <summary>
        /// Operations of ChannelAction; GET_BOTH fills both ref arguments, SET_STATUS replaces only
        /// the status block.
        /// </summary>
        public enum CHANNELACTION
        {
            GET_STATUS,
            SET_STATUS,
            GET_DATA,
            GET_BOTH
        };
		
        /// <summary>
        /// Column indexes of m_Table; COL_PENDING through COL_SKIPPED minus 2 also give the child
        /// positions 0 to 2 under each channel's Status node in the tree.
        /// </summary>
        public enum COLID
		{
			COL_NAME,
			COL_STATUS,
			COL_PENDING,
			COL_PROCESSED,
			COL_SKIPPED,
			COL_PICTURE
		};

        /// <summary>
        /// Column indexes of m_SummaryTable; SUM_NOISEREMOVAL + 1 gives its column count of 11.
        /// </summary>
        public enum SUMID
        {
           SUM_NAME,
           SUM_TINT,
           SUM_TCC,
           SUM_DCF,
           SUM_ASS,
           SUM_SHARP,
           SUM_CONTRAST,
           SUM_BIAS,
           SUM_SKINTONE,
           SUM_REDEYE,
           SUM_NOISEREMOVAL
        };

		//Folder watcher=================================================
		public enum FILESTATUSACTION
		{
			/// <summary>
			/// ON_CREATE and ON_CHANGE come from the watcher, ON_MATURE from a file's timer,
			/// ON_EXIT from a finished line or a cleared queue entry, and ON_SCAN from the
			/// directory scans.
			/// </summary>
			ON_CREATE,
			ON_CHANGE,
			ON_MATURE,
			ON_EXIT,
            ON_SCAN
		};
		/// <summary>
		/// Progress record of one watched file, matched by channel and full path.
		/// </summary>
		public struct FileStatusBlock
		{
			/// <summary>
			/// Set once the file has been pushed to the task queue and counted in pending, so the
			/// same block is never counted twice.
			/// </summary>
			public bool queued;
			/// <summary>
			/// Change events seen so far, compared with m_FinalCount.
			/// </summary>
			public int count;
			public int channel;
			public string FileName;
            /// <summary>
            /// One-shot timer that calls FsbMatured; disposed and set to null when the file is
            /// queued.
            /// </summary>
            public System.Threading.Timer tmr; 
		};

		/// <summary>
		/// Operations of TaskInfoAction on m_TaskInfoBlockList.
		/// </summary>
		public enum TASKINFOACTION
		{
			PUSH,
			POP,
			CLEAR,
            CLEARCHANNEL
		};

		public enum ITEMTYPE
		{
			ISAFILE,
			ISAFOLDER
		};

		/// <summary>
		/// One entry of the archive size list: a file with its length, or a folder with the total
		/// length of its direct files only, plus the creation time that decides the deletion order.
		/// </summary>
		public struct FolderSizeBlock
		{
			public ITEMTYPE eType;
			public string path;
			public long size;
			public DateTime dt;
		};

		/// <summary>
		/// Tree built by ParseFolder: the folder's full path, its child FolderBlocks and the full
		/// paths of its files.
		/// </summary>
		public struct FolderBlock
		{
			public string Path;
			public ArrayList FolderList;
			public ArrayList FileList;
		};

		public struct FolderRecord
		{
			public string path;
			public int count;
			public ArrayList folders;
		};

        /// <summary>
        /// State object of a trigger timer; a class, so CheckStatus can match it by reference and
        /// reach the timer in order to dispose it.
        /// </summary>
        public class TriggerTimerState
        {
            public int iChannel;
            public System.Threading.Timer timer;
        };

        /// <summary>
        /// Pairs a trigger timer's state with its channel and the trigger file's full path, which
        /// CheckStatus copies into the channel data.
        /// </summary>
        public struct TriggerBlock
        {
            public TriggerTimerState state;
            public int iChannel;
            public string FullPath;
        }

        /// <summary>
        /// These delegates carry feedback, progress and counter updates onto the UI thread through
        /// BeginInvoke; they are bound in FormMain_Load.
        /// </summary>
        private delegate void MethodSetFeedback(string feedback);
		private MethodSetFeedback DlgtSetFeedback;

		private delegate void MethodSetProgress(string progress);
		private MethodSetProgress DlgtSetProgress;

        private delegate void MethodSetChannelStatus(int iChannel, ChannelCollection.CHANNELSTATUS chnStatus, int iPending, int iProcessed, int iSkipped);
        private MethodSetChannelStatus DlgtSetChannelStatus;

		public delegate void MethodSetThumbnail(int r, int c, Image im);
        public delegate void MethodLog(string msg, uint iLevel);

        /// <summary>
        /// Signature used to run OnTaskExit asynchronously through BeginInvoke, so the
        /// process-status handler does not do the exit bookkeeping inline.
        /// </summary>
        private delegate string MethodOnTaskExit(int iChannel, string filename, bool bNormalExit);

        /// <summary>
        /// Created in the constructor and disposed in FormMain_FormClosed; supplies the feature
        /// code, the CPU cap, the PDF flag, the demo and limited days left and the daily count.
        /// </summary>
        private BelmeRia.License m_License;
        public BelmeRia.APPLICATIONSTATUS m_LicenseStatus;

		#endregion

        /// <summary>
        /// Sets the status label from any thread; off the UI thread it re-queues itself with
        /// BeginInvoke and returns at once, so a caller holding the form lock, as FileStatusAction
        /// does, does not wait on the UI thread.
        /// </summary>
        private void SetStatus(string text)
        {
            if (this.labelStatus.InvokeRequired)
            {
                SetStatusCallback d = new SetStatusCallback(SetStatus);
                this.BeginInvoke(d, new object[] { text });
            }
            else
            {
                this.labelStatus.Text = text;
            }
        }

        /// <summary>
        /// Writes the three counters into the tree; unlike SetStatus it uses Invoke, so a caller on
        /// another thread waits until the UI thread has applied the text.
        /// </summary>
        private void SetTreeStatus(int iChannel, int iPending, int iProcessed, int iSkipped)
        {
            if (this.treeViewChannels.InvokeRequired)
            {
                SetTreeStatusCallback d = new SetTreeStatusCallback(SetTreeStatus);
                this.Invoke(d, new object[] { iChannel, iPending, iProcessed, iSkipped });
            }
            else
            {
                // Nodes[0] is the Channels root, Nodes[iChannel] the channel and Nodes[1] its
                // Status node; the COLID arithmetic maps pending, processed and skipped to
                // children 0, 1 and 2, e.g. COL_PENDING (2) - 2 = 0.
                treeViewChannels.Nodes[0].Nodes[iChannel].Nodes[1].Nodes[(int)COLID.COL_PENDING - 2].Text = "Pending : " + iPending.ToString();
                treeViewChannels.Nodes[0].Nodes[iChannel].Nodes[1].Nodes[(int)COLID.COL_PROCESSED - 2].Text = "Processed : " + iProcessed.ToString();
                treeViewChannels.Nodes[0].Nodes[iChannel].Nodes[1].Nodes[(int)COLID.COL_SKIPPED - 2].Text = "Skipped : " + iSkipped.ToString();
            }
        }

        #region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			// Settings are written to the registry on every call, whether or not disposing is
			// true.
			Serialize(true);
            // The collections and watchers exist only after FormMain_Load, so they are disposed
            // only when it completed.
            if(m_bFormLoaded)
            {
                m_ChannelCol.Dispose();
                m_TemplateCol.Dispose();
                foreach(FileSystemWatcher key in this.m_Watcher)
                {
                    key.Dispose();
                }
            }

			base.Dispose( disposing );
		}
        #endregion

        #region Component Designer generated code
        /// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.buttonStartAll = new System.Windows.Forms.Button();
            this.buttonStopAll = new System.Windows.Forms.Button();
            this.textBoxProgress = new System.Windows.Forms.TextBox();
            this.textBoxFeedback = new System.Windows.Forms.TextBox();
            this.buttonShowTask = new System.Windows.Forms.Button();
            this.buttonToggle = new System.Windows.Forms.Button();
            this.textBoxText1 = new System.Windows.Forms.TextBox();
            this.textBoxText2 = new System.Windows.Forms.TextBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.systemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.displayToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.treeViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.parameterViewToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.presetsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.channelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.archiveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.logToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.licenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.timerMain = new System.Windows.Forms.Timer(this.components);
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.imageListStartAllButton = new System.Windows.Forms.ImageList(this.components);
            this.buttonExit = new System.Windows.Forms.Button();
            this.labelStatus = new System.Windows.Forms.Label();
            this.buttonFolders = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonStartAll
            // 
            this.buttonStartAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStartAll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(64)))), ((int)(((byte)(112)))));
            this.buttonStartAll.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.buttonStartAll.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonStartAll.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonStartAll.ImageKey = "start_OVER.bmp";
            this.buttonStartAll.Location = new System.Drawing.Point(432, 43);
            this.buttonStartAll.Name = "buttonStartAll";
            this.buttonStartAll.Size = new System.Drawing.Size(100, 30);
            this.buttonStartAll.TabIndex = 0;
            this.buttonStartAll.Text = "Start All";
            this.buttonStartAll.UseVisualStyleBackColor = false;
            this.buttonStartAll.Click += new System.EventHandler(this.buttonStart_Click);
            // 
            // buttonStopAll
            // 
            this.buttonStopAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonStopAll.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(64)))), ((int)(((byte)(112)))));
            this.buttonStopAll.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonStopAll.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonStopAll.Location = new System.Drawing.Point(538, 43);
            this.buttonStopAll.Name = "buttonStopAll";
            this.buttonStopAll.Size = new System.Drawing.Size(100, 30);
            this.buttonStopAll.TabIndex = 1;
            this.buttonStopAll.Text = "Stop All";
            this.buttonStopAll.UseVisualStyleBackColor = false;
            this.buttonStopAll.Click += new System.EventHandler(this.buttonStop_Click);
            // 
            // textBoxProgress
            // 
            this.textBoxProgress.Enabled = false;
            this.textBoxProgress.Location = new System.Drawing.Point(8, 487);
            this.textBoxProgress.Name = "textBoxProgress";
            this.textBoxProgress.Size = new System.Drawing.Size(178, 20);
            this.textBoxProgress.TabIndex = 2;
            this.textBoxProgress.Visible = false;
            // 
            // textBoxFeedback
            // 
            this.textBoxFeedback.Enabled = false;
            this.textBoxFeedback.Location = new System.Drawing.Point(9, 514);
            this.textBoxFeedback.Name = "textBoxFeedback";
            this.textBoxFeedback.Size = new System.Drawing.Size(177, 20);
            this.textBoxFeedback.TabIndex = 4;
            this.textBoxFeedback.Visible = false;
            // 
            // buttonShowTask
            // 
            this.buttonShowTask.Enabled = false;
            this.buttonShowTask.Location = new System.Drawing.Point(350, 487);
            this.buttonShowTask.Name = "buttonShowTask";
            this.buttonShowTask.Size = new System.Drawing.Size(85, 23);
            this.buttonShowTask.TabIndex = 5;
            this.buttonShowTask.Text = "Show Task";
            this.buttonShowTask.UseVisualStyleBackColor = true;
            this.buttonShowTask.Visible = false;
            this.buttonShowTask.Click += new System.EventHandler(this.buttonShowTask_Click);
            // 
            // buttonToggle
            // 
            this.buttonToggle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonToggle.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(64)))), ((int)(((byte)(112)))));
            this.buttonToggle.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonToggle.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonToggle.Location = new System.Drawing.Point(670, 43);
            this.buttonToggle.Name = "buttonToggle";
            this.buttonToggle.Size = new System.Drawing.Size(100, 30);
            this.buttonToggle.TabIndex = 6;
            this.buttonToggle.Text = "Start/Stop";
            this.buttonToggle.UseVisualStyleBackColor = false;
            this.buttonToggle.Click += new System.EventHandler(this.buttonToggle_Click);
            // 
            // textBoxText1
            // 
            this.textBoxText1.Enabled = false;
            this.textBoxText1.Location = new System.Drawing.Point(192, 487);
            this.textBoxText1.Name = "textBoxText1";
            this.textBoxText1.ReadOnly = true;
            this.textBoxText1.Size = new System.Drawing.Size(152, 20);
            this.textBoxText1.TabIndex = 7;
            this.textBoxText1.Visible = false;
            // 
            // textBoxText2
            // 
            this.textBoxText2.Enabled = false;
            this.textBoxText2.Location = new System.Drawing.Point(192, 514);
            this.textBoxText2.Name = "textBoxText2";
            this.textBoxText2.ReadOnly = true;
            this.textBoxText2.Size = new System.Drawing.Size(152, 20);
            this.textBoxText2.TabIndex = 8;
            this.textBoxText2.Visible = false;
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.systemToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(784, 24);
            this.menuStrip1.TabIndex = 9;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // systemToolStripMenuItem
            // 
            this.systemToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.displayToolStripMenuItem,
            this.presetsToolStripMenuItem,
            this.channelToolStripMenuItem,
            this.archiveToolStripMenuItem,
            this.logToolStripMenuItem,
            this.licenseToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.systemToolStripMenuItem.Name = "systemToolStripMenuItem";
            this.systemToolStripMenuItem.Size = new System.Drawing.Size(57, 20);
            this.systemToolStripMenuItem.Text = "System";
            // 
            // displayToolStripMenuItem
            // 
            this.displayToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tableViewToolStripMenuItem,
            this.treeViewToolStripMenuItem,
            this.parameterViewToolStripMenuItem});
            this.displayToolStripMenuItem.Name = "displayToolStripMenuItem";
            this.displayToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.displayToolStripMenuItem.Text = "Display";
            // 
            // tableViewToolStripMenuItem
            // 
            this.tableViewToolStripMenuItem.Name = "tableViewToolStripMenuItem";
            this.tableViewToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.tableViewToolStripMenuItem.Text = "Table View";
            this.tableViewToolStripMenuItem.Click += new System.EventHandler(this.tableViewToolStripMenuItem_Click);
            // 
            // treeViewToolStripMenuItem
            // 
            this.treeViewToolStripMenuItem.Name = "treeViewToolStripMenuItem";
            this.treeViewToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.treeViewToolStripMenuItem.Text = "Tree View";
            this.treeViewToolStripMenuItem.Click += new System.EventHandler(this.treeViewToolStripMenuItem_Click);
            // 
            // parameterViewToolStripMenuItem
            // 
            this.parameterViewToolStripMenuItem.Name = "parameterViewToolStripMenuItem";
            this.parameterViewToolStripMenuItem.Size = new System.Drawing.Size(156, 22);
            this.parameterViewToolStripMenuItem.Text = "Parameter View";
            this.parameterViewToolStripMenuItem.Click += new System.EventHandler(this.parameterViewToolStripMenuItem_Click);
            // 
            // presetsToolStripMenuItem
            // 
            this.presetsToolStripMenuItem.Name = "presetsToolStripMenuItem";
            this.presetsToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.presetsToolStripMenuItem.Text = "Presets...";
            this.presetsToolStripMenuItem.Click += new System.EventHandler(this.templateToolStripMenuItem_Click);
            // 
            // channelToolStripMenuItem
            // 
            this.channelToolStripMenuItem.Name = "channelToolStripMenuItem";
            this.channelToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.channelToolStripMenuItem.Text = "Channels...";
            this.channelToolStripMenuItem.Click += new System.EventHandler(this.channelToolStripMenuItem_Click);
            // 
            // archiveToolStripMenuItem
            // 
            this.archiveToolStripMenuItem.Name = "archiveToolStripMenuItem";
            this.archiveToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.archiveToolStripMenuItem.Text = "Archive...";
            this.archiveToolStripMenuItem.Click += new System.EventHandler(this.archiveToolStripMenuItem_Click);
            // 
            // logToolStripMenuItem
            // 
            this.logToolStripMenuItem.Name = "logToolStripMenuItem";
            this.logToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.logToolStripMenuItem.Text = "Log...";
            this.logToolStripMenuItem.Click += new System.EventHandler(this.logToolStripMenuItem_Click);
            // 
            // licenseToolStripMenuItem
            // 
            this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
            this.licenseToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.licenseToolStripMenuItem.Text = "License...";
            this.licenseToolStripMenuItem.Click += new System.EventHandler(this.licenseToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(132, 22);
            this.aboutToolStripMenuItem.Text = "About...";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // timerMain
            // 
            this.timerMain.Interval = 900000;
            this.timerMain.Tick += new System.EventHandler(this.timerMain_Tick);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(5, 27);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(225, 46);
            this.pictureBox1.TabIndex = 10;
            this.pictureBox1.TabStop = false;
            // 
            // imageListStartAllButton
            // 
            this.imageListStartAllButton.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStartAllButton.ImageStream")));
            this.imageListStartAllButton.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListStartAllButton.Images.SetKeyName(0, "start_ON.bmp");
            this.imageListStartAllButton.Images.SetKeyName(1, "start_OVER.bmp");
            this.imageListStartAllButton.Images.SetKeyName(2, "start_PRESSED.bmp");
            this.imageListStartAllButton.Images.SetKeyName(3, "startstop_OFF.bmp");
            // 
            // buttonExit
            // 
            this.buttonExit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonExit.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(64)))), ((int)(((byte)(112)))));
            this.buttonExit.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonExit.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonExit.Location = new System.Drawing.Point(670, 518);
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.Size = new System.Drawing.Size(100, 30);
            this.buttonExit.TabIndex = 12;
            this.buttonExit.Text = "Exit";
            this.buttonExit.UseVisualStyleBackColor = false;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.labelStatus.ForeColor = System.Drawing.SystemColors.Info;
            this.labelStatus.Location = new System.Drawing.Point(554, 76);
            this.labelStatus.Name = "labelStatus";
            this.labelStatus.Size = new System.Drawing.Size(216, 16);
            this.labelStatus.TabIndex = 13;
            // 
            // buttonFolders
            // 
            this.buttonFolders.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonFolders.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(64)))), ((int)(((byte)(112)))));
            this.buttonFolders.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonFolders.ForeColor = System.Drawing.SystemColors.ButtonFace;
            this.buttonFolders.Location = new System.Drawing.Point(564, 518);
            this.buttonFolders.Name = "buttonFolders";
            this.buttonFolders.Size = new System.Drawing.Size(100, 30);
            this.buttonFolders.TabIndex = 14;
            this.buttonFolders.Text = "Folders";
            this.buttonFolders.UseVisualStyleBackColor = false;
            this.buttonFolders.Click += new System.EventHandler(this.button_FoldersClicked);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Arial", 9.75F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.label1.Location = new System.Drawing.Point(12, 512);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(209, 16);
            this.label1.TabIndex = 15;
            this.label1.Text = "The Real World... Perfectly Clear";
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label2.Location = new System.Drawing.Point(12, 533);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(356, 13);
            this.label2.TabIndex = 16;
            this.label2.Text = "The world\'s fastest, most accurate, and most visually-pleasing correction";
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(17)))), ((int)(((byte)(32)))), ((int)(((byte)(56)))));
            this.ClientSize = new System.Drawing.Size(784, 564);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonFolders);
            this.Controls.Add(this.labelStatus);
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.textBoxText2);
            this.Controls.Add(this.textBoxText1);
            this.Controls.Add(this.buttonToggle);
            this.Controls.Add(this.buttonShowTask);
            this.Controls.Add(this.textBoxFeedback);
            this.Controls.Add(this.textBoxProgress);
            this.Controls.Add(this.buttonStopAll);
            this.Controls.Add(this.buttonStartAll);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MinimumSize = new System.Drawing.Size(756, 580);
            this.Name = "FormMain";
            this.Text = "Perfectly Clear LAB";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Resize += new System.EventHandler(this.FormMain_Resize);
            this.Load += new System.EventHandler(this.FormMain_Load);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		
        /// <summary>
        /// Runs before the window is shown: starts the PDF library, loads saved settings, queries
        /// the license and decides how many process lines to use; a failed license only sets
        /// m_bAbort, and FormMain_Load closes the form after its set-up.
        /// </summary>
        public FormMain()
		{
			// Every path built from this depends on the working directory at launch, not on where
			// the executable lives.
			m_InstallPath= Directory.GetCurrentDirectory();
            pdftron.PDFNet.Initialize();

            pdftron.PDFNet.SetResourcesPath(m_InstallPath + @"\PDFRes");
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_bFormLoaded=false;
			m_iDetailLevel=2;
			// AppendText creates log.txt when needed, but the Logs folder must already exist under
			// the install path.
			m_StreamLog= File.AppendText(m_InstallPath + @"\Logs\log.txt");
			// Comes after the stream is opened, since Serialize can log a failure once it has read
			// log=1.
			Serialize(false);
			m_License= new BelmeRia.License();
            m_FeatureCode= m_License.FeatureCode;
            System.Diagnostics.Trace.WriteLine("Feature code loaded.");
			this.m_bDailyLimit = m_License.UseDailyCount;
			m_LicenseStatus = m_License.AppStatus;

			// Example: 8 processors with a license MaxCPU of 2 raise the cap to 4, so m_NumLine is
			// 4; with 2 processors m_NumLine is 2 whatever the license allows. This replaces the
			// nline value Serialize read.
			m_NumLine= System.Environment.ProcessorCount;
			int Cap= m_License.MaxCPU;
			if(Cap < 4)
			{
				Cap= 4;
			}
			if(m_NumLine > Cap)
			{
				m_NumLine= Cap;
			}

			m_bPDFEnabled= m_License.PDFEnabled;
			m_bAbort= false;

			// Only the locked, demo and limited states are checked here; any other status leaves
			// m_bAbort false.
			switch (m_LicenseStatus)
			{
				case APPLICATIONSTATUS.APPLICATION_LOCKED:
					m_License.LicenseStatus();
					m_bAbort = true;
					break;
				case APPLICATIONSTATUS.APPLICATION_DEMO:
					// Warns during the last 13 days of an evaluation and aborts at 0; e.g. 5 days
					// left shows a message, 20 shows nothing.
					if(m_License.DemoDaysLeft < 14)
					{
						if(m_License.DemoDaysLeft == 0)
						{
							m_License.LicenseStatus();
							m_bAbort = true;
						}
						else
						{
							MessageBox.Show("Your evaluation period will expired in " + m_License.DemoDaysLeft.ToString() + " days.","License Status");
						}
					}
					// Demo runs are never bound by the daily count, whatever the license reports.
					m_bDailyLimit = false;
					break;
				case APPLICATIONSTATUS.APPLICATION_LIMITED:
					// Same pattern for limited licenses with a 30-day warning window: 0 days
					// aborts, 1 to 29 shows the days left.
					if(m_License.LimitedLicenseDaysLeft < 30)
					{
                        if(m_License.LimitedLicenseDaysLeft == 0)
						{
							m_License.LicenseStatus();
							m_bAbort = true;
						}
						else
						{
                            MessageBox.Show("Your license will expire in " + m_License.LimitedLicenseDaysLeft.ToString() + " days.", "License Status");
						}
					}
					break;
			} 
		}

		/// <summary>
		/// Builds the run-time state in dependency order: templates, then channels (which receive
		/// the templates), then the views sized from the channel count, then one watcher per
		/// channel, then the core library and the process lines.
		/// </summary>
		private void FormMain_Load(object sender, System.EventArgs e)
		{
            this.buttonToggle.Enabled = false;
			// Replaces the license value read in the constructor, so PDF files count as supported
			// in every extension test below.
			this.m_bPDFEnabled= true;
			m_ControlsHeight = 240;
			m_DisplayMode= DISPMODE.DISP_TABLE;

            this.DlgtSetFeedback = new MethodSetFeedback(this.SetFeedBack);
            this.DlgtSetProgress = new MethodSetProgress(this.SetProgress);
            this.DlgtSetChannelStatus = new MethodSetChannelStatus(this.SetChannelStatus);

            // Created first because ChannelCollection receives its m_Templates list.
            m_TemplateCol = new TemplateCollection(m_MainRegPath, m_bFirstRun,m_iVersion);

			m_ChannelCol= new ChannelCollection(m_InstallPath, m_MainRegPath, m_TemplateCol.m_Templates, m_bFirstRun,m_iVersion);
			CreateTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
			CreateTree();
			
			CreateSummaryTable(this.Size.Width,this.Size.Height-m_ControlsHeight);

			// Centers the summary table horizontally; e.g. a form 800 pixels wide and a table 600
			// wide give X = 100.
			Point Ori = new Point((this.Size.Width - m_SummaryTable.GetTotalWidth())/2, m_SummaryTable.m_Origin.Y);
			m_SummaryTable.MoveTable(Ori);
			treeViewChannels.Location = m_Table.m_Origin;
			treeViewChannels.Size = new Size(m_Table.GetTotalWidth(),this.Size.Height-m_ControlsHeight);
			this.tableViewToolStripMenuItem.Checked = true;
			this.treeViewToolStripMenuItem.Checked = false;
			this.parameterViewToolStripMenuItem.Checked = false;

			ChannelCollection.ChannelStatusBlock csb;
			ChannelCollection.ChannelData cd;

			// Every channel gets a watcher at its own index, even a locked one, so m_Watcher stays
			// parallel to the channel list; a locked channel's watcher gets no Path and is not
			// started, because buttonStart_Click only starts STOPPED channels.
			for (int i=0;i<m_ChannelCol.m_Channels.Count;i++)
			{
				csb = new ChannelCollection.ChannelStatusBlock();
				cd = new ChannelCollection.ChannelData();
				if(ChannelAction(FormMain.CHANNELACTION.GET_STATUS,i,ref cd,ref csb))
				{
					FileSystemWatcher watcher= new FileSystemWatcher();
					if ( csb.status != ChannelCollection.CHANNELSTATUS.LOCKED )
					{
						try
						{
							watcher.Path = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i]).In;
							watcher.NotifyFilter = NotifyFilters.FileName| NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
							// A larger internal buffer lets the watcher hold more events during
							// bursts of file activity before it overflows.
							watcher.InternalBufferSize = 65536;
						}
						catch(Exception exc)
						{
							System.Diagnostics.Trace.WriteLine(exc.Message);
						}
					}
					// Subdirectories are watched too, which is how OnCreated sees new folders and
					// files deep inside In.
					watcher.Filter = "*.*";
					watcher.IncludeSubdirectories = true;
					watcher.Changed += new FileSystemEventHandler(OnChanged);
					watcher.Created += new FileSystemEventHandler(OnCreated);
					watcher.Renamed += new RenamedEventHandler(OnRenamed);

					m_Watcher.Add(watcher);
					m_ThumbnailList.Add(null);
				}
			}

			// The core library is initialised before any process line is created and released in
			// FormMain_FormClosed.
			CoreProcess.InitLibrary(m_FeatureCode);

			// Each line reports status, progress, thumbnails and log lines through these handlers;
			// status changes drive the queue through OnImageProcessStatusChanged.
			m_ProcessTask = new ImageProcessTask2[m_NumLine];
			for(int i=0;i<m_NumLine;i++)
			{
				System.Diagnostics.Trace.WriteLine("Creating image process task " + i.ToString());
				m_ProcessTask[i]= new ImageProcessTask2(i);
				m_ProcessTask[i].ProcessStatusChanged += new ImageProcessTask2.ProcessStatusEventHandler(OnImageProcessStatusChanged);
				m_ProcessTask[i].ProcessProgressChanged += new ImageProcessTask2.ProcessProgressEventHandler(OnImageProcessProgressChanged);
				m_ProcessTask[i].DlgtSetThumbnail += new MethodSetThumbnail(SetChannelThumbnail);
				m_ProcessTask[i].DlgtLog += new MethodLog(Log);
			}

			Log("LABS started.",0);	
			Log("Number of Processing Thread(s) = " + m_NumLine.ToString() + ".",0);
			Log("PDF Processing " + (m_bPDFEnabled? "Enabled." : "Not enabled."),0);
            // A size monitor saved as enabled runs from the start, as after the Archive dialog.
            if (this.m_bSizeMonitorEnabled)
                this.timerMain.Start();
            // From here on Resize rebuilds the views and Dispose tears down the collections and
            // watchers.
            m_bFormLoaded = true;

            // Closing only after the set-up means Dispose and FormClosed find every object they
            // release.
            if(this.m_bAbort)
            {
                this.Close();
            }
		}

		/// <summary>
		/// Logs the stop before closing the stream, then releases the core and PDF libraries and
		/// the license.
		/// </summary>
		private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
		{
		   Log("LABS stopped.",0);	
		   m_StreamLog.Close();
            
		   CoreProcess.ReleaseLibrary();
            pdftron.PDFNet.Terminate();
		   this.m_License.Dispose();
		}

		// Posted to the window's queue, so the updates of the threads keep their order; once the
		// window is closed they are dropped.
		private void PostChannelStatus(int iChannel, ChannelCollection.ChannelStatusBlock csb)
		{
			try
			{
				// The counters go into the argument array as separate ints, so the UI thread shows
				// the block's values as they were at the moment of posting.
				BeginInvoke(DlgtSetChannelStatus, iChannel, csb.status, csb.pending, csb.processed, csb.skipped);
			}
			catch(InvalidOperationException)
			{
			}
		}

		/// <summary>
		/// Runs on the UI thread through DlgtSetChannelStatus; repaints the status and three
		/// counter cells of the channel's row, then the matching tree nodes.
		/// </summary>
		private void SetChannelStatus(int iChannel, ChannelCollection.CHANNELSTATUS chnStatus, int iPending, int iProcessed, int iSkipped)
		{
			string str="";
			Color color;
			color = new Color();

			switch(chnStatus)
			{
				case ChannelCollection.CHANNELSTATUS.STOPPED:
					str="STOPPED";
					color = Color.Red;
					break;
				case ChannelCollection.CHANNELSTATUS.RUNNING:
					str="RUNNING";
					color = Color.ForestGreen;
					break;
				case ChannelCollection.CHANNELSTATUS.LOCKED:
					str="LOCKED";
					color = Color.Magenta;
					break;
				default:
					str="";
					break;
			}
			// Status text and color follow the same mapping as GetData, so cells set here and
			// cells drawn through the callback look alike.
			m_Table.UpdateCellText(iChannel,(int)COLID.COL_STATUS,str,null,color);
			m_Table.UpdateCellText(iChannel,(int)COLID.COL_PENDING,iPending.ToString(),null,Color.Black);
			m_Table.UpdateCellText(iChannel,(int)COLID.COL_PROCESSED,iProcessed.ToString(),null,Color.Black);
			m_Table.UpdateCellText(iChannel,(int)COLID.COL_SKIPPED,iSkipped.ToString(),null,Color.Black);
			SetTreeStatus(iChannel,iPending,iProcessed,iSkipped);
		}

		private delegate void SetStatusCallback(string s);

		private delegate void SetTreeStatusCallback(int iChannel, int iPending, int iProcessed, int iSkipped);

		#region image processing
        /// <summary>
        /// Handler for the lines' DlgtSetThumbnail; r is the channel row and c the column, and the
        /// status handler passes COL_PICTURE with null to clear the picture.
        /// </summary>
        private void SetChannelThumbnail(int r, int c, System.Drawing.Image im)
        {            
           m_Table.UpdateCellImage(r,c,im);
        }

        private void SetFeedBack(string feedback)
        {
            this.textBoxFeedback.Text = feedback;
        }

        private void SetProgress(string progress)
        {
            this.textBoxProgress.Text = progress;
        }

		/// <summary>
		/// Progress handler; writes the line ID and file name into the hidden progress box.
		/// </summary>
		private void OnImageProcessProgressChanged(object sender, ProcessEventArgs e)
		{
			this.textBoxProgress.Text = e.ID.ToString()+"  "+e.Filename;
		}

		/// <summary>
		/// Called when a process line changes state. When a line goes idle it clears the channel's
		/// thumbnail and hands the exit bookkeeping to OnTaskExit on another thread; then, if the
		/// line is idle, it gets the next queued task, which is pushed back if the line refuses it.
		/// </summary>
		private void OnImageProcessStatusChanged(object sender, ProcessEventArgs e)
		{
            //e is in iLine, iChannel, Filename, Process status, Normal exit
            Trace.WriteLine(" In OnImageProcessStatusChanged: " + e.iChannel.ToString() + " " + e.Filename + " " + e.Status.ToString());
            // The lock is re-entrant, so the TaskInfoAction calls below take it again on this
            // thread; OnTaskExit, running on a pool thread, waits for it inside FileStatusAction
            // until this block ends.
            lock (this)
            {
                if (e.Status == ProcessStatus.IDLE)
                {
                    // null clears the picture cell; the delegate's BeginInvoke below runs
                    // OnTaskExit on a thread-pool thread, and OnTaskExitAsyncCallback collects its
                    // result.
                    SetChannelThumbnail(e.iChannel, (int)COLID.COL_PICTURE, null);

                    //pop file status block
                    MethodOnTaskExit dlgtExit = OnTaskExit;
                    // Create delegate to the callback AsyncCallback
                    AsyncCallback RemovalCallback = OnTaskExitAsyncCallback;
                    // Asynchronously invoke the exit handler
                    dlgtExit.BeginInvoke(e.iChannel, e.Filename, e.bNormalExit, RemovalCallback, dlgtExit);
                }

                // if line is available to assigned a new task?
                if (m_ProcessTask[e.ID].TaskAction(ImageProcessTask2.TASKACTION.GETSTATUS, 0, "", new ChannelCollection.ChannelData(), null) == ProcessStatus.IDLE)
                {
                    ChannelCollection.TaskInfoBlock tib = new ChannelCollection.TaskInfoBlock();
                    // POP with -1 takes the oldest queued task of any channel.
                    if (TaskInfoAction(FormMain.TASKINFOACTION.POP, ref tib, -1))
                    {
                        // assign a task to the idle line if there is any
                        if (m_ProcessTask[e.ID].TaskAction(ImageProcessTask2.TASKACTION.STARTPROCESS, tib.Channel, tib.FileName, tib.CData, null) == ProcessStatus.PROCESS)
                        {
                            System.Diagnostics.Trace.WriteLine(" Assigned to Line 0");
                        }
                        else
                        {
                            // A line that does not answer PROCESS leaves the task at the back of
                            // the queue, after any tasks queued in the meantime.
                            System.Diagnostics.Trace.WriteLine(" Rejected task re-entered.");
                            TaskInfoAction(FormMain.TASKINFOACTION.PUSH, ref tib, -1);
                        }
                    }
                    else
                    {
                        // Queue empty: the message goes to the progress box through BeginInvoke on
                        // the control that owns DlgtSetProgress.
                        string str1 = "Finished. No more task.";
                        Control ctl = DlgtSetProgress.Target as Control;
                        ctl.BeginInvoke(DlgtSetProgress, new object[] { str1 });
                    }
                }
            }
            System.Diagnostics.Trace.WriteLine(" Out OnImageProcessStatusChanged.");
		}

        /// <summary>
        /// Runs on a thread-pool thread: ON_EXIT removes the file's block and updates the channel
        /// counters, then the file name is returned for the callback to trace.
        /// </summary>
        private string OnTaskExit(int iChannel, string filename, bool bNormalExit)
        {
            Trace.WriteLine(" In OnTaskExit " + iChannel.ToString() + " " + filename + " " + bNormalExit.ToString());
            FileStatusAction(FormMain.FILESTATUSACTION.ON_EXIT, iChannel, filename, bNormalExit);
            return filename;
        }

        /// <summary>
        /// Completes the asynchronous call; EndInvoke is called on the same delegate instance,
        /// which was passed in as the async state.
        /// </summary>
        private void OnTaskExitAsyncCallback(IAsyncResult ar)
        {
            string fsb;
            MethodOnTaskExit dlgt = (MethodOnTaskExit)ar.AsyncState;
            fsb = dlgt.EndInvoke(ar);
            Trace.WriteLine("  Popped fsb " + fsb);
        }
		#endregion
		
		#region Channels
		/// <summary>
		/// Starts every STOPPED channel: enables its watcher, queues the files already in its In
		/// folder, marks it RUNNING and posts the counters; LOCKED and RUNNING channels are left
		/// alone. JumpStart then feeds the queued files to idle lines.
		/// </summary>
		private void buttonStart_Click(object sender, System.EventArgs e)
		{
			for(int iChannel=0;iChannel< m_Watcher.Count;iChannel++)
			{
				ChannelCollection.ChannelStatusBlock csb;
				csb = new ChannelCollection.ChannelStatusBlock();
				ChannelCollection.ChannelData cd;
				cd = new ChannelCollection.ChannelData();
				if(!ChannelAction(FormMain.CHANNELACTION.GET_STATUS,iChannel,ref cd,ref csb))
				{
					System.Diagnostics.Trace.WriteLine("Unexpected: ChannelAction returns false.");
				}
				if(csb.status == ChannelCollection.CHANNELSTATUS.STOPPED )
				{
					System.Diagnostics.Trace.WriteLine("Starting channel " + (iChannel+1));
					string str1= "Starting channel ";
					str1 +=(iChannel+1);
					FileSystemWatcher watcher = (FileSystemWatcher)m_Watcher[iChannel];
					try
					{
						// The watcher is switched on before the scan, so files written during the
						// scan raise events; ON_CREATE ignores a path already in either status
						// list.
						watcher.EnableRaisingEvents = true;
					}
					catch(Exception exc)
					{
						System.Diagnostics.Trace.WriteLine(exc.Message);
						str1 +=" FAILED";
					}

					Log(str1,0);
					// Scans only when the channel has nothing pending; see ScanDirectory.
					ScanDirectory(iChannel);
					// Re-reads the status, because ScanDirectory has just stored new counters.
					ChannelAction(FormMain.CHANNELACTION.GET_STATUS,iChannel,ref cd,ref csb);
					csb.status = ChannelCollection.CHANNELSTATUS.RUNNING;
					ChannelAction(FormMain.CHANNELACTION.SET_STATUS,iChannel,ref cd,ref csb);

                    PostChannelStatus(iChannel, csb);
				}
			}
			// Called once after the loop, so the files of all started channels are handed out in
			// queue order.
			JumpStart();
		}

		/// <summary>
		/// Stops every RUNNING channel's watcher and marks it STOPPED, then empties the whole task
		/// queue; tasks already running on a line are not interrupted.
		/// </summary>
		private void buttonStop_Click(object sender, System.EventArgs e)
		{
			for(int iChannel=0;iChannel< m_Watcher.Count;iChannel++)
			{				
				ChannelCollection.ChannelData cd;
				cd = new ChannelCollection.ChannelData();
				ChannelCollection.ChannelStatusBlock csb;
				csb = new ChannelCollection.ChannelStatusBlock();
				
				ChannelAction(FormMain.CHANNELACTION.GET_STATUS,iChannel,ref cd, ref csb);

				if(csb.status == ChannelCollection.CHANNELSTATUS.RUNNING)
				{
					string str1= "Stopping channel ";
					str1 +=(iChannel+1);
			
					FileSystemWatcher watcher = (FileSystemWatcher)m_Watcher[iChannel];
					try
					{
						watcher.EnableRaisingEvents = false;
					}
					catch(Exception exc)
					{
						System.Diagnostics.Trace.WriteLine(exc.Message);
						str1 +="FAILED";
					}
					
					Log(str1,0);
					csb.status = ChannelCollection.CHANNELSTATUS.STOPPED;
						
					ChannelAction(FormMain.CHANNELACTION.SET_STATUS,iChannel,ref cd, ref csb);
                    PostChannelStatus(iChannel, csb);
				}
			}
			ChannelCollection.TaskInfoBlock tib = new ChannelCollection.TaskInfoBlock();
			// CLEAR sends each queued task through ON_EXIT with bNormalExit false, so pending
			// drops by one per task and processed does not rise.
			TaskInfoAction(FormMain.TASKINFOACTION.CLEAR,ref tib,-1);
		}

		/// <summary>
		/// Starts or stops only the highlighted channel, whose row index is m_Table.m_Highlight.X.
		/// </summary>
		private void buttonToggle_Click(object sender, System.EventArgs e)
		{
			int iChannel=this.m_Table.m_Highlight.X;
			ChannelCollection.ChannelStatusBlock csb;
			csb = new ChannelCollection.ChannelStatusBlock();
			ChannelCollection.ChannelData cd;
			cd = new ChannelCollection.ChannelData();
			
			ChannelAction(FormMain.CHANNELACTION.GET_STATUS,iChannel,ref cd, ref csb);

			FileSystemWatcher watcher = (FileSystemWatcher)m_Watcher[iChannel];

			// Rescans before starting only when nothing is pending, so files still counted as
			// pending are not queued twice.
			if(csb.pending == 0 && !watcher.EnableRaisingEvents)
			{
				ScanDirectory(iChannel);
			}

			string str1= "Channel ";
			str1 +=((iChannel+1) + " ");
			// toggle channel

			try
				{
				// The new status is taken from the watcher after the toggle; if setting
				// EnableRaisingEvents throws, the watcher keeps its state and the channel keeps
				// its old status.
				watcher.EnableRaisingEvents = !watcher.EnableRaisingEvents;
				str1 += (watcher.EnableRaisingEvents ? "Started":"Stopped" );
			}
				
			catch (Exception exc)
			{
				System.Diagnostics.Trace.WriteLine(exc.Message);
				str1 +=" FAILED";
			}
			Log(str1,0); 
			m_Watcher.RemoveAt(iChannel);
			m_Watcher.Insert(iChannel,watcher);
			

			ChannelAction(FormMain.CHANNELACTION.GET_STATUS,iChannel,ref cd, ref csb);
			csb.status=(watcher.EnableRaisingEvents ? ChannelCollection.CHANNELSTATUS.RUNNING : ChannelCollection.CHANNELSTATUS.STOPPED);
			ChannelAction(FormMain.CHANNELACTION.SET_STATUS,iChannel,ref cd, ref csb);
			string s="";
			Color color;
			color = new Color();
			switch(csb.status)
			{
				case ChannelCollection.CHANNELSTATUS.STOPPED:
					s="STOPPED";
					color = Color.Red;
					break;
				case ChannelCollection.CHANNELSTATUS.RUNNING:
					s="RUNNING";
					color = Color.ForestGreen;
					break;
				case ChannelCollection.CHANNELSTATUS.LOCKED:
					s="LOCKED";
					color = Color.Magenta;
					break;
				default:
					s="";
					break;
			}
			// Only the status cell is refreshed here; the counters change when the cleared tasks
			// pass through ON_EXIT.
			m_Table.UpdateCellText(iChannel,(int)COLID.COL_STATUS,s,null,color);

			// Stopping drops only this channel's queued tasks; starting feeds idle lines at once.
			if(csb.status == ChannelCollection.CHANNELSTATUS.STOPPED)
			{
				ChannelCollection.TaskInfoBlock tib = new ChannelCollection.TaskInfoBlock();
				TaskInfoAction(FormMain.TASKINFOACTION.CLEARCHANNEL,ref tib,iChannel);
			}
			else
			{
				JumpStart();
			}
		}

        private void buttonExit_Click(object sender, EventArgs e)
        {
            this.Close();
        }
		#endregion
			
        #region file watcher events
		/// <summary>
		/// Watcher handler, run on a thread-pool thread. In picture mode a supported file counts
		/// one change towards its maturity (ON_CHANGE) and any other file is moved to Out at once,
		/// with a copy in Temp unless the channel deletes after use. Directory events return early;
		/// OnCreated handles new folders.
		/// </summary>
		private void OnChanged(object source, System.IO.FileSystemEventArgs e)
		{
			DebugLog1("OnChanged entered.");
			// need to deal with folder creation
			if(Directory.Exists(e.FullPath))
			{
				return;
			}
			System.Diagnostics.Trace.WriteLine("OnChanged:new file: " + e.FullPath + " " + e.ChangeType);
			Log("OnChanged:new file: " + e.FullPath + " " + e.ChangeType, 2);
			DebugLog1("OnChanged:new file: " + e.FullPath + " " + e.ChangeType);
			int index;
			// Finds the channel index from the sending watcher; m_Watcher and the channel list
			// share indexes.
			for(index=0;index<m_Watcher.Count;index++)
			{
				if(source.Equals(m_Watcher[index]))
				{
					break;
				}
			}
			ChannelCollection.ChannelStatusBlock csb;
			ChannelCollection.ChannelData cd;
			csb = new ChannelCollection.ChannelStatusBlock();
			cd = new ChannelCollection.ChannelData();
			if(!ChannelAction(FormMain.CHANNELACTION.GET_DATA,index,ref cd,ref csb))
			{
				System.Diagnostics.Trace.WriteLine("Unexpected: ChannelAction returns false.");
				Log("Unexpected: ChannelAction returns false.",0);
                return;
			}

            // Supported extensions, compared in upper case: JPG, BMP, TIF, PNG, and PDF while
            // m_bPDFEnabled; e.g. photo.Jpg passes, photo.jpeg does not.
            if (cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE)
            {
                string extension = Path.GetExtension(e.FullPath).ToUpper();
                if (extension.CompareTo(".JPG") == 0 ||
                    extension.CompareTo(".BMP") == 0 ||
                    extension.CompareTo(".TIF") == 0 ||
                    extension.CompareTo(".PNG") == 0 ||
                    (m_bPDFEnabled && extension.CompareTo(".PDF") == 0))
                {
                    FileStatusAction(FILESTATUSACTION.ON_CHANGE, index, e.FullPath, true);
                }
                else
                {
                    try
                    {
                        string path;
                        if (!cd.bDeleteAfterUse)
                        {
                            // Paths are mapped by string replacement of the In folder: with In
                            // C:\In and Out D:\Out, C:\In\a\x.txt goes to D:\Out\a\x.txt. Replace
                            // is case-sensitive and changes every occurrence in the path.
                            path = e.FullPath.Replace(cd.In, cd.Temp);
                            // File.Copy does not overwrite; if the Temp copy already exists it
                            // throws, the catch logs it and the move to Out is skipped, so the
                            // file stays in In.
                            File.Copy(e.FullPath, path);
                        }

                        path = e.FullPath.Replace(cd.In, cd.Out);
                        File.Move(e.FullPath, path);
                    }
                    catch (Exception exc)
                    {
                        System.Diagnostics.Trace.WriteLine("Skip file: " + exc.ToString());
                        Log("Skip file: " + exc.ToString(), 0);
                    }
                }
            }
            else if (cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_TRIGGERFILE)
            {
                string filename = Path.GetFileName(e.FullPath);
                // In trigger mode a change to the trigger file is only logged; OnCreated and
                // OnRenamed start the work.
                if (filename.ToUpper().CompareTo(cd.tib.TriggerFileName.ToUpper()) == 0)
                {
                    Trace.WriteLine("OnChanged:Trigger file " + filename);
                    Log("OnChanged:Trigger file " + filename, 2);
                }
            }
		}

		/// <summary>
		/// Watcher handler for new entries. A new folder is recorded in the channel's folders list
		/// and mirrored under Out and Temp; a new file is registered for maturing or counted as
		/// skipped in picture mode, or, when it is the trigger file, starts a delay timer that
		/// later queues the pictures folder.
		/// </summary>
		private void OnCreated(object source, System.IO.FileSystemEventArgs e)
		{
			System.Diagnostics.Trace.WriteLine("OnCreated:new file: " + e.FullPath + " " + e.ChangeType);
			Log("OnCreated:new file: " + e.FullPath + " " + e.ChangeType, 2);
			DebugLog1("OnCreated entered.");

			int index;
			for(index=0;index<m_Watcher.Count;index++)
			{
				if(source.Equals(m_Watcher[index]))
				{
					break;
				}
			}
			ChannelCollection.ChannelStatusBlock csb;
			ChannelCollection.ChannelData cd;
			
			csb = new ChannelCollection.ChannelStatusBlock();
			cd = new ChannelCollection.ChannelData();
			if(!ChannelAction(FormMain.CHANNELACTION.GET_DATA,index,ref cd,ref csb))
			{
				System.Diagnostics.Trace.WriteLine("Unexpected: ChannelAction returns false.");
				Log("OnCreated::Unexpected: ChannelAction returns false.",2);
				return;
			}


            // need to deal with folder creation
			if(Directory.Exists(e.FullPath))
			{
				System.Diagnostics.Trace.WriteLine("  OnCreated:Found new folder: " + e.FullPath + " " + e.ChangeType);
				Log("  OnCreated:Found new folder: " + e.FullPath + " " + e.ChangeType, 2);
				DebugLog1("  OnCreated:Found new folder: " + e.FullPath + " " + e.ChangeType);
				ChannelAction(FormMain.CHANNELACTION.GET_STATUS,index,ref cd,ref csb);
				// Folders recorded here are deleted by ON_EXIT once the channel's pending count
				// falls back to 0.
				csb.folders.Add(e.FullPath);
				ChannelAction(FormMain.CHANNELACTION.SET_STATUS,index,ref cd,ref csb);

				string path;

				// create destination folder
				path= e.FullPath.Replace(cd.In, cd.Out);
				// CreateDirectory does nothing when the folder already exists, so a second event
				// for the same folder changes nothing.
				Directory.CreateDirectory(path);

				if(!cd.bDeleteAfterUse)
				{
					// create temp folder
					path= e.FullPath.Replace(cd.In, cd.Temp);
					Directory.CreateDirectory(path);
				}
			}
			else
			{
                System.Diagnostics.Trace.WriteLine("  OnCreated:Found new file: " + e.FullPath + " " + e.ChangeType);
                Log("  OnCreated:Found new file: " + e.FullPath + " " + e.ChangeType, 2);
                DebugLog1("  OnCreated:Found new file: " + e.FullPath + " " + e.ChangeType);
                if (cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE)
                {
                    string extension = Path.GetExtension(e.FullPath).ToUpper();
                    if (extension.CompareTo(".JPG") == 0 ||
                        extension.CompareTo(".BMP") == 0 ||
                        extension.CompareTo(".TIF") == 0 ||
                        extension.CompareTo(".PNG") == 0 ||
                        (m_bPDFEnabled && extension.CompareTo(".PDF") == 0))
                    {
                        FileStatusAction(FormMain.FILESTATUSACTION.ON_CREATE, index, e.FullPath, true);
                    }
                    else
                    {
                        // Unsupported files are only counted here; OnChanged or a later scan moves
                        // them to Out.
                        if (ChannelAction(FormMain.CHANNELACTION.GET_STATUS, index, ref cd, ref csb))
                        {
                            csb.skipped++;
                            ChannelAction(FormMain.CHANNELACTION.SET_STATUS, index, ref cd, ref csb);
                            PostChannelStatus(index, csb);
                        }
                    }
                }
                else if (cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_TRIGGERFILE)
                {
                    string fileShortName = Path.GetFileName(e.FullPath);
                    if (fileShortName.ToUpper().CompareTo(cd.tib.TriggerFileName.ToUpper()) == 0)
                    {
                        Trace.WriteLine("OnCreate: Trigger file " + fileShortName + " shows up.");
                        Log("OnCreate: Trigger file " + fileShortName + " shows up.",2);

                        // extract image path from reported path
                        string tempstr = Path.GetDirectoryName(e.FullPath);
                        // The pictures folder is resolved relative to the folder holding the
                        // trigger file; see ResolvePath.
                        cd.tib.AbsolutePathOfPictures = ResolvePath(tempstr, cd.tib.RelativePathOfPictures);
                        Trace.WriteLine("Image path " + cd.tib.AbsolutePathOfPictures);
                        // Stores cd back at the channel's index, so ShallowScanDirectory later
                        // reads the resolved path through GET_DATA.
                        m_ChannelCol.m_Channels[index] = cd; 

                        // create a timer that does not raise event again.
                        TriggerTimerState sc = new TriggerTimerState();
                        sc.iChannel = index;
                        TimerCallback timerCB = new TimerCallback(this.CheckStatus);
                        // Due time and period are both iDelay seconds, e.g. 5 gives 5000 ms;
                        // CheckStatus disposes the timer on its first run.
                        System.Threading.Timer stateTimer = new System.Threading.Timer(timerCB, sc, cd.tib.iDelay * 1000, cd.tib.iDelay * 1000);
                        sc.timer = stateTimer;
                        TriggerBlock tb = new TriggerBlock();
                        tb.iChannel = index;
                        tb.state = sc;
                        tb.FullPath = e.FullPath;
                        m_TriggerBlockList.Add(tb);
                    }
                }
			}
		}

		/// <summary>
		/// Handles renames. In trigger mode, renaming a file to the trigger name resolves the
		/// pictures folder, moves the trigger file to Out (copying it to Temp first unless the
		/// channel deletes after use) and queues the pictures at once, with no delay timer.
		/// </summary>
		private void OnRenamed(object source, RenamedEventArgs e)
		{
			Console.WriteLine("File: {0} renamed to {1}", e.OldFullPath, e.FullPath);

			int index;
			for(index=0;index<m_Watcher.Count;index++)
			{
				if(source.Equals(m_Watcher[index]))
				{
					break;
				}
			}

			// Reads the channel data straight from the list, outside ChannelAction's lock.
			ChannelCollection.ChannelData cd = (ChannelCollection.ChannelData)m_ChannelCol.m_Channels[index];
            if (cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_TRIGGERFILE)            
                {
                string fileShortName = Path.GetFileName(e.FullPath);
                if (fileShortName.ToUpper().CompareTo(cd.tib.TriggerFileName.ToUpper()) == 0)
                {
                    Trace.WriteLine("OnRename: Trigger file " + fileShortName + " name changed.");

                    // extract image path from reported path
                    string longestr = Path.GetDirectoryName(e.FullPath);
                    cd.tib.AbsolutePathOfPictures = ResolvePath(longestr, cd.tib.RelativePathOfPictures);
                    Trace.WriteLine("Image path " + cd.tib.AbsolutePathOfPictures);
                    m_ChannelCol.m_Channels[index] = cd;

                    try
                    {
                        string path;
                        if (!cd.bDeleteAfterUse)
                        {
                            path = e.FullPath.Replace(cd.In, cd.Temp);
                            File.Copy(e.FullPath, path);
                        }
                        path = e.FullPath.Replace(cd.In, cd.Out);
                        File.Move(e.FullPath, path);
                    }
                    catch (Exception exc)
                    {
                        Trace.WriteLine("Skip file: " + exc.ToString());
                    }
                    // Queues the pictures of the resolved folder and adds them to the counters,
                    // then starts idle lines.
                    ShallowScanDirectory(index);
                    JumpStart();
                }
            }
            else if (cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_CONTROLFILE)
            {
                Trace.WriteLine("OnRenamed :" + e.FullPath);
            }
		}

        /// <summary>
        /// Trigger timer callback on a pool thread. Finds the TriggerBlock owning this timer, stops
        /// the timer, stores the trigger file's path so ON_EXIT can move it to Out once the
        /// channel's pending count returns to 0, then queues the pictures folder and starts idle
        /// lines. With no matching block it does nothing.
        /// </summary>
        private void CheckStatus(object state)
        {
            TriggerTimerState tts = (TriggerTimerState)state;
            Trace.WriteLine("CheckStatus: " + tts.iChannel);
            for (int i = 0; i < m_TriggerBlockList.Count; i++)
            {
                TriggerBlock tb = (TriggerBlock)m_TriggerBlockList[i];
                if (tb.state.Equals(tts))
                {
                    // Disposing first means a callback that still arrives later finds no block and
                    // returns.
                    tts.timer.Dispose();
                    m_TriggerBlockList.RemoveAt(i);
                    ChannelCollection.ChannelData cd = (ChannelCollection.ChannelData)m_ChannelCol.m_Channels[tb.iChannel];
                    cd.TriggerFilePath = tb.FullPath;
                    m_ChannelCol.m_Channels[tb.iChannel] = cd;
                    ShallowScanDirectory(tb.iChannel);
                    JumpStart();
                    return;
                }
            }
        }
        #endregion

        protected bool JumpStart()
        {
            bool bAssigned =false;
            System.Diagnostics.Trace.WriteLine("Enter JumpStart");
            // look for idle lines; each one takes a task while there are any
            for (int iLine = 0; iLine < m_NumLine; iLine++)
            {
                if (m_ProcessTask[iLine].TaskAction(ImageProcessTask2.TASKACTION.GETSTATUS, 0, "",new ChannelCollection.ChannelData(),null) == ProcessStatus.IDLE)
                {
                    // found an idle line
                    ChannelCollection.TaskInfoBlock tib = new ChannelCollection.TaskInfoBlock();
                    if (TaskInfoAction(FormMain.TASKINFOACTION.POP,ref tib,-1))
                    {
                        // assign a task to the idle line if there is any
                        m_ProcessTask[iLine].TaskAction(ImageProcessTask2.TASKACTION.STARTPROCESS,tib.Channel,tib.FileName,tib.CData,null);
                        bAssigned = true;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            System.Diagnostics.Trace.WriteLine("Exit JumpStart" + bAssigned.ToString());
            return bAssigned;
        }

		/// <summary>
		/// State machine for watched files, run under the form lock so watcher, timer and line
		/// threads change the two status lists, the task queue and the counters one at a time. A
		/// file enters m_TempFileStatusList through ON_CREATE or a first ON_CHANGE, is queued by
		/// ON_CHANGE or ON_MATURE, and leaves m_FileStatusList through ON_EXIT; ON_SCAN queues it
		/// directly. Returns true only when ON_EXIT found the file.
		/// </summary>
		protected bool FileStatusAction(FILESTATUSACTION eAction, int iChannel, string filename, bool bNormalExit)
		{
			bool bRetVal=false;
			System.Diagnostics.Trace.WriteLine("In FileStatusAction " + iChannel.ToString() + " " + filename + " " + bNormalExit.ToString());
			lock(this)
			{
				FileStatusBlock fsb;
				switch(eAction)	
				{
					// pop
					case FormMain.FILESTATUSACTION.ON_EXIT:
						System.Diagnostics.Trace.WriteLine("Enter ON_EXIT");
						// Matches on channel and a case-insensitive path; only the first match is
						// removed.
						for(int i=0;i<m_FileStatusList.Count;i++)
						{
							fsb= (FileStatusBlock)m_FileStatusList[i];
							if(fsb.channel == iChannel && fsb.FileName.ToUpper().Equals(filename.ToUpper()))
							{
								// do stat before we kill the data
								if(fsb.count < m_AdaptiveCount)
								{
									// Example: with m_AdaptiveCount at 999999, a block with count
									// 3 makes it 3; a later block with count 4 leaves it at 3.
									m_AdaptiveCount = fsb.count;
								}
								m_FileStatusList.RemoveAt(i);
                                ChannelCollection.ChannelStatusBlock csb;
                                ChannelCollection.ChannelData cd;
                                csb = new ChannelCollection.ChannelStatusBlock();
                                cd = new ChannelCollection.ChannelData();
                                if (ChannelAction(FormMain.CHANNELACTION.GET_BOTH, iChannel, ref cd, ref csb))
                                {
                                    // Every exit lowers pending, but only a normal exit raises
                                    // processed; e.g. pending 2 and processed 5 with a cleared
                                    // task give pending 1 and processed 5.
                                    csb.pending--;
                                    if (bNormalExit)
                                    {
                                        csb.processed++;
                                    }
                                    ChannelAction(FormMain.CHANNELACTION.SET_STATUS, iChannel, ref cd, ref csb);

                                    // When the channel becomes idle, the trigger file recorded by
                                    // CheckStatus is moved to Out and the subfolders recorded by
                                    // scans and OnCreated are deleted.
                                    if (csb.pending == 0)
                                    {
                                        // trigger file, move to out folder
                                        if (cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_TRIGGERFILE)
                                        {
                                            // move the file to the Out
                                            try
                                            {
                                                // backup the input file before process.
                                                string path;
                                                if (!cd.bDeleteAfterUse)
                                                {
                                                    path = cd.TriggerFilePath.Replace(cd.In, cd.Temp);
                                                    File.Copy(cd.TriggerFilePath, path);
                                                }
                                                path = cd.TriggerFilePath.Replace(cd.In, cd.Out);
                                                File.Move(cd.TriggerFilePath, path);
                                            }
                                            catch (Exception exc1)
                                            {
                                                System.Diagnostics.Trace.WriteLine("Skip file: " + exc1.ToString());
                                                Log("Skip file: " + exc1.ToString(), 0);
                                            }
                                        }

                                        // Deletes each recorded subfolder with HardDelete, then
                                        // empties the list.
                                        for (int j = 0; j < csb.folders.Count; j++)
                                        {
                                            Trace.WriteLine(" Delete " + csb.folders[j].ToString());
                                            HardDelete(csb.folders[j].ToString());
                                        }
                                        csb.folders.Clear();
                                    }
                                    PostChannelStatus(iChannel, csb);
                                }
								bRetVal=true;
								break;
							}
						}
						System.Diagnostics.Trace.WriteLine("Exit ON_EXIT");
					break;
					// push 1
					case FormMain.FILESTATUSACTION.ON_CREATE:
						uint dailyCount = m_License.GetDailyCount();
						// Allowed when there is no daily limit or the license still has count
						// left; e.g. with the limit on and GetDailyCount() at 0 the file is
						// refused and the label says so.
						bool bAllowed = (m_bDailyLimit && dailyCount > 0) || !m_bDailyLimit;
						if (bAllowed)
						{
							System.Diagnostics.Trace.WriteLine("Enter ON_CREATE");

							// A path already waiting or already queued on this channel is not
							// registered twice, which covers files a scan queued while the watcher
							// was already running.
							bool bFound = false;
							for(int i=0;i<m_TempFileStatusList.Count;i++)
							{
								fsb = (FileStatusBlock)m_TempFileStatusList[i];
								if(fsb.channel == iChannel && fsb.FileName.ToUpper().Equals(filename.ToUpper()))
								{
									bFound = true;
								}
							}
							if(!bFound)
							{
								for(int i=0;i<m_FileStatusList.Count;i++)
								{
									fsb = (FileStatusBlock)m_FileStatusList[i];
									if(fsb.channel == iChannel && fsb.FileName.ToUpper().Equals(filename.ToUpper()))
									{
										bFound = true;
									}
								}
							}

							if(!bFound)
							{
								fsb = new FileStatusBlock();
								fsb.queued=false;
								fsb.FileName=filename;
								fsb.count=0;
								fsb.channel = iChannel;
								TimerCallback timerDelegate = new TimerCallback(FsbMatured);
								// One-shot timer: FsbMatured runs once after 3 s unless the file
								// was queued first. The timer gets fsb as a boxed copy before tmr
								// is set, so the callback's copy has queued false and no timer.
								System.Threading.Timer Mytimer = new System.Threading.Timer(timerDelegate, fsb, 3000, 0);

								fsb.tmr = Mytimer;
								m_TempFileStatusList.Add(fsb);
								System.Diagnostics.Trace.WriteLine("  ON_CREATE::Add fsb");
								if (m_bDailyLimit)
								{
									// Each registered file uses one unit of the daily count,
									// whether or not it is later processed.
									m_License.DecrementCount(1);
								}
							}
							System.Diagnostics.Trace.WriteLine("Exit ON_CREATE");
						}
						else
						{
							SetStatus("Daily limit exceeded.");
						}
						break;
					// push 2
					case FormMain.FILESTATUSACTION.ON_CHANGE:
						// A change either advances a waiting file, is ignored for a file already
						// queued, or registers a file not seen yet.
						bool bAccept=false;
						System.Diagnostics.Trace.WriteLine("Enter ON_CHANGE");

						// can be new or old
						for(int i=0;i<m_TempFileStatusList.Count;i++)
						{
							fsb = (FileStatusBlock)m_TempFileStatusList[i];
                            System.Diagnostics.Trace.WriteLine("  check " + fsb.FileName);
                            // Matches the exact path string, without the channel test or case
                            // folding the other lookups use.
                            if (filename.Equals(fsb.FileName))
                            {
                                bAccept = true;
                                fsb.count++;
                                System.Diagnostics.Trace.WriteLine("  count " + fsb.count);
                                Log("  count " + fsb.count ,2);

                                // With m_FinalCount 3, a file registered with count 0 is queued on
                                // its third counted change: 1, 2, then 3 reaches the threshold.
                                if (fsb.count >= m_FinalCount)
                                {
                                    System.Diagnostics.Trace.WriteLine("  trigger");
                                    Log("  trigger" , 2);
                                    m_TempFileStatusList.RemoveAt(i);

                                    ChannelCollection.TaskInfoBlock tib = new ChannelCollection.TaskInfoBlock();
                                    tib.FileName = fsb.FileName;
                                    tib.CData = (ChannelCollection.ChannelData)m_ChannelCol.m_Channels[iChannel];
                                    tib.Channel = iChannel;
                                    TaskInfoAction(FormMain.TASKINFOACTION.PUSH, ref tib, -1);
                                    System.Diagnostics.Trace.WriteLine("Add " + fsb.FileName);
                                    Log("Add " + fsb.FileName, 2);

                                    ChannelCollection.ChannelStatusBlock csb;
                                    csb = new ChannelCollection.ChannelStatusBlock();
                                    ChannelCollection.ChannelData cd;
                                    cd = new ChannelCollection.ChannelData();
                                    if (ChannelAction(FormMain.CHANNELACTION.GET_STATUS, iChannel, ref cd, ref csb))
                                    {
                                        // queued guards the pending count, so a block is counted
                                        // once; its timer is disposed so FsbMatured does not run
                                        // for it.
                                        if (!fsb.queued)
                                        {
                                            fsb.queued = true;
                                            fsb.tmr.Dispose();
                                            fsb.tmr = null;
                                            csb.pending++;
                                            System.Diagnostics.Trace.WriteLine("   ON_CHANGE::Kill timer. Inc count.");
                                        }
                                        m_FileStatusList.Add(fsb);
                                        ChannelAction(FormMain.CHANNELACTION.SET_STATUS, iChannel, ref cd, ref csb);
                                        PostChannelStatus(iChannel, csb);
                                    }
                                    // Starts an idle line at once; this runs inside the lock, so
                                    // the line's own status events on other threads wait until
                                    // FileStatusAction returns.
                                    JumpStart();
                                    break;
                                }
                                else
                                {
                                    // move the filestatusblock to the end of the list.
                                    m_TempFileStatusList.RemoveAt(i);
                                    m_TempFileStatusList.Add(fsb);
                                    break;
                                }
                            }
						}

						// check for in file status list
						if(!bAccept)
						{
							// A file already queued or in process still raises change events while
							// it is written or read; they are accepted and ignored.
							for(int i=0;i<m_FileStatusList.Count;i++)
							{
								fsb = (FileStatusBlock)m_FileStatusList[i];
								if(fsb.channel == iChannel && fsb.FileName.ToUpper().Equals(filename.ToUpper()))
								{
									bAccept = true;
								}
							}
						}

						// register a new file
						if(!bAccept)
						{
							// A new file first seen through a change: same registration as
							// ON_CREATE, but with a 2 s timer.
							uint dailyCount1 = m_License.GetDailyCount();
							bool bAllowed1 = (m_bDailyLimit && dailyCount1 > 0) || !m_bDailyLimit;
							if (bAllowed1)
							{
								fsb = new FileStatusBlock();
								fsb.queued=false;
								fsb.FileName=filename;
								fsb.count=0;
								fsb.channel = iChannel;
								TimerCallback timerDelegate1 = new TimerCallback(FsbMatured);
								System.Threading.Timer Mytimer1 = new System.Threading.Timer(timerDelegate1, fsb, 2000, 0);
								fsb.tmr = Mytimer1;
								m_TempFileStatusList.Add(fsb);
								System.Diagnostics.Trace.WriteLine("  ON_CHANGE::fsb not found. Add fsb.");
								m_License.DecrementCount(1);
							}
							else
							{
								SetStatus("Daily limit exceeded.");
							}
						}
						System.Diagnostics.Trace.WriteLine("Exit ON_CHANGE");
					break;
					case FormMain.FILESTATUSACTION.ON_MATURE:
						// The file's timer ran out while it was still waiting, so it is treated as
						// complete and queued with count m_FinalCount; if ON_CHANGE already moved
						// it out, no entry matches and nothing happens.
						System.Diagnostics.Trace.WriteLine("Enter ON_MATURE");

						// can be new or old
						for(int i=0;i<m_TempFileStatusList.Count;i++)
						{
							fsb = (FileStatusBlock)m_TempFileStatusList[i];
							System.Diagnostics.Trace.WriteLine("  check " + fsb.FileName);
							if(filename.Equals(fsb.FileName))
							{
							    System.Diagnostics.Trace.WriteLine("  matured ");
								m_TempFileStatusList.RemoveAt(i);
								fsb.count = m_FinalCount;
								ChannelCollection.TaskInfoBlock tib = new ChannelCollection.TaskInfoBlock();
								tib.FileName = fsb.FileName;					
								tib.CData = (ChannelCollection.ChannelData)m_ChannelCol.m_Channels[iChannel];
								tib.Channel = iChannel;
								TaskInfoAction(FormMain.TASKINFOACTION.PUSH,ref tib,-1);
								System.Diagnostics.Trace.WriteLine("Add " + fsb.FileName);
								Log("Add " + fsb.FileName,2);

								ChannelCollection.ChannelStatusBlock csb;
								csb = new ChannelCollection.ChannelStatusBlock();
								ChannelCollection.ChannelData cd;
								cd = new ChannelCollection.ChannelData();
								if(ChannelAction(FormMain.CHANNELACTION.GET_STATUS,iChannel,ref cd,ref csb))
								{
									if(!fsb.queued)
									{
										fsb.queued = true;
										fsb.tmr.Dispose();
										fsb.tmr = null;
										csb.pending++;
										System.Diagnostics.Trace.WriteLine("  ON_MATURE::Kill timer. Inc count.");
									}
									m_FileStatusList.Add(fsb);
									ChannelAction(FormMain.CHANNELACTION.SET_STATUS,iChannel,ref cd, ref csb);
									PostChannelStatus(iChannel, csb);
								}
								JumpStart();
							}
						}
						System.Diagnostics.Trace.WriteLine("Exit ON_MATURE");
						break;

                    // scan, complete process to avoid raceondition
					case FormMain.FILESTATUSACTION.ON_SCAN:
						// Scan results are queued directly with count m_FinalCount and queued set,
						// bypassing the daily count and the timers; the callers add these files to
						// pending themselves.
						fsb = new FileStatusBlock();
						fsb.queued=true;
						fsb.channel = iChannel;
						fsb.count=m_FinalCount;
						fsb.FileName=filename;
						m_FileStatusList.Add(fsb);

						ChannelCollection.TaskInfoBlock tib1 = new ChannelCollection.TaskInfoBlock();
						tib1.FileName = filename;
						tib1.CData = (ChannelCollection.ChannelData)m_ChannelCol.m_Channels[iChannel];
						tib1.Channel = iChannel;
						TaskInfoAction(FormMain.TASKINFOACTION.PUSH,ref tib1,-1);
						break;
				}
			}
			return bRetVal;
		}

		/// <summary>
		/// All changes to the task queue go through here under the form lock. CLEAR and
		/// CLEARCHANNEL call FileStatusAction(ON_EXIT) for each dropped task, which takes the same
		/// lock again on this thread.
		/// </summary>
		protected bool TaskInfoAction(FormMain.TASKINFOACTION eAction, ref ChannelCollection.TaskInfoBlock tib, int iChannel)
		{
			bool bRetVal=false;

			lock(this)
			{
				switch (eAction)
				{
					// Returns false and leaves tib unchanged when the queue is empty.
					case FormMain.TASKINFOACTION.POP:
						System.Diagnostics.Trace.WriteLine("Enter POP");
						if(m_TaskInfoBlockList.Count > 0)
						{
							tib= (ChannelCollection.TaskInfoBlock)m_TaskInfoBlockList[0];
							System.Diagnostics.Trace.WriteLine("  POP " + tib.FileName);
							m_TaskInfoBlockList.RemoveAt(0);
							bRetVal = true;
						}
						System.Diagnostics.Trace.WriteLine("Exit POP");
						break;
					case FormMain.TASKINFOACTION.PUSH:
						System.Diagnostics.Trace.WriteLine("Enter PUSH");
						m_TaskInfoBlockList.Add(tib);
						bRetVal = true;
						System.Diagnostics.Trace.WriteLine("Exit PUSH");
						break;
					case FormMain.TASKINFOACTION.CLEAR:
						System.Diagnostics.Trace.WriteLine("Enter CLEAR");
						while(m_TaskInfoBlockList.Count > 0)
						{
							ChannelCollection.TaskInfoBlock t = (ChannelCollection.TaskInfoBlock)m_TaskInfoBlockList[0];
							FileStatusAction(FormMain.FILESTATUSACTION.ON_EXIT,t.Channel,t.FileName,false);
							m_TaskInfoBlockList.RemoveAt(0);
						}
						bRetVal = true;
						System.Diagnostics.Trace.WriteLine("Exit CLEAR");
						break;
					// Drains the queue, exits this channel's tasks and re-appends the others in
					// their original order; e.g. tasks of channels 1, 2, 1 cleared for channel 1
					// leave only the channel 2 task. This case returns false.
					case FormMain.TASKINFOACTION.CLEARCHANNEL:
							ArrayList al = new ArrayList();
							while(m_TaskInfoBlockList.Count > 0)
							{
								ChannelCollection.TaskInfoBlock t = (ChannelCollection.TaskInfoBlock)m_TaskInfoBlockList[0];
								if(t.Channel == iChannel)
								{
									FileStatusAction(FormMain.FILESTATUSACTION.ON_EXIT,iChannel,t.FileName,false);
								}
								else
								{
									al.Add(t);
								}
								m_TaskInfoBlockList.RemoveAt(0);
							}
							for(int i=0;i<al.Count;i++)
							{
								m_TaskInfoBlockList.Add(al[i]);
							}
						break;
				}
			}
			return bRetVal;
		}

		/// <summary>
		/// Reads or replaces a channel's data and counters under the form lock. Each call is one
		/// locked step, so a GET_STATUS, change, SET_STATUS sequence is atomic only when the caller
		/// already holds the lock, as FileStatusAction does. Every defined action returns true; an
		/// index outside the lists throws from ArrayList.
		/// </summary>
		protected bool ChannelAction(FormMain.CHANNELACTION eAction, int iChannel, ref ChannelCollection.ChannelData cd, ref ChannelCollection.ChannelStatusBlock csb)
		{
			bool bRetVal=false;
			lock(this)
			{
				System.Diagnostics.Trace.WriteLine("Enter ChannelAction");
				switch(eAction)
				{
					case FormMain.CHANNELACTION.GET_BOTH:
						cd=(ChannelCollection.ChannelData)m_ChannelCol.m_Channels[iChannel];
						csb=(ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[iChannel];
						bRetVal = true;
						break;
					case FormMain.CHANNELACTION.GET_DATA:
						cd=(ChannelCollection.ChannelData)m_ChannelCol.m_Channels[iChannel];
						bRetVal = true;
						break;
					case FormMain.CHANNELACTION.GET_STATUS:
						csb=(ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[iChannel];
						bRetVal = true;
						break;
					// Replaces the whole block at the index, so counters another thread changed
					// since the caller's GET are overwritten.
					case FormMain.CHANNELACTION.SET_STATUS:
						m_ChannelCol.m_ChannelStatusList.RemoveAt(iChannel);
						m_ChannelCol.m_ChannelStatusList.Insert(iChannel, csb);
						bRetVal = true;
						break;
				}
                System.Diagnostics.Trace.WriteLine("Exit ChannelAction");
            }
			return bRetVal;
		}

        /// <summary>
        /// Appends one timestamped line when logging is on and iLevel is at or below
        /// m_iDetailLevel; e.g. with detail 1, levels 0 and 1 are written and level 2 is dropped.
        /// </summary>
        public void Log(string logMessage, uint iLevel)
        {
            if (m_bLogEnabled && iLevel <= m_iDetailLevel)
            {
                // The watcher, timer and process threads log too; one line is written at a time.
                lock (m_StreamLog)
                {
                    // Line layout: long time, long date, two spaces, a colon and the message;
                    // flushed each time so the file stays current.
                    m_StreamLog.Write("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                    m_StreamLog.WriteLine("  :{0}", logMessage);
                    m_StreamLog.Flush();
                }
            }
        }

        public void DebugLog1(string logMessage)
        {
        }

        public void DebugLog2(string logMessage)
        {
            m_StreamDebug2.Write("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
            m_StreamDebug2.WriteLine("  :{0}", logMessage);
            m_StreamDebug2.Flush();
        }
               
		/// <summary>
		/// Builds m_Table for the current channel count in the given area; callers dispose the old
		/// table first. Cell text comes from GetData, row headers from GetRowHeader, and row clicks
		/// reach ChannelSelected.
		/// </summary>
		private void CreateTable(int w, int h)
		{
			m_Table = new Table.Table(
					this,								//Form
					20,									//X
					100,								//Y
					Table.Table.COLCALCMODE.CC_AUTO,	//ColCalcMode
					w,									//AreaWidth
					Table.Table.ROWCALCMODE.RC_AUTO,	//RowCalcMode
					h,									//AreaHeight
					(int)COLID.COL_PICTURE+1,			//ColCount
					m_ChannelCol.m_Channels.Count,		//RowCount
					true,								//bShowRowHeaders
					true,								//bShowColHeaders
					m_RowHeight,							//DefaultHeight
					40,									//DefaultHeaderHeight
					50									//DefaultHeaderWidth
				);
			
			// The five text columns start at 105 pixels with automatic width; the picture column
			// keeps m_ColWidth and holds images.
			for(int iCol=0; iCol<(int)COLID.COL_PICTURE; iCol++)
			{
				m_Table.m_ColWidth[iCol]=105;
				m_Table.m_ColWidthType[iCol]=Table.Table.COLWIDTHTYPE.CW_AUTO;
			}

            m_Table.m_ColWidth[(int)COLID.COL_PICTURE] = m_ColWidth;
            m_Table.m_ColDataType[(int)COLID.COL_PICTURE] = Table.Table.DATATYPE.DT_IMAGE;

			m_Table.m_ColHeaderFont= new Font ("Microsoft Sans Serif", 10, FontStyle.Bold, GraphicsUnit.Point, 0);
			m_Table.m_CellFont = new Font("Microsoft Sans Serif",9.75F,FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
			m_Table.m_RowHeaderFont=new Font ("Microsoft Sans Serif", 9.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
			m_Table.m_ColumnHeaders[(int)COLID.COL_NAME]="Channel";
			m_Table.m_ColumnHeaders[(int)COLID.COL_STATUS]="Status";
			m_Table.m_ColumnHeaders[(int)COLID.COL_PENDING]="Pending";
			m_Table.m_ColumnHeaders[(int)COLID.COL_PROCESSED]="Processed";
			m_Table.m_ColumnHeaders[(int)COLID.COL_SKIPPED]="Skipped";
			m_Table.m_ColumnHeaders[(int)COLID.COL_PICTURE]="Picture";

			
			m_Table.SetCallbackCellData(new Table.Table.CallbackCellData(GetData));
			m_Table.SetCallbackCellImage(new Table.Table.CallbackCellImage(GetImage));
			m_Table.SetCallbackRowHeader(new Table.Table.CallbackRowHeader(GetRowHeader));
			m_Table.SetCallbackRowHit(new Table.Table.CallbackRowHit(ChannelSelected));

			// Realize and UpdateTable run before visibility is set, so the table is built even
			// while another view is shown.
			m_Table.Realize(this);
			m_Table.UpdateTable();
			m_Table.Visible(m_DisplayMode == DISPMODE.DISP_TABLE);
		}

		/// <summary>
		/// Builds the read-only parameter view: no highlight, cell text from GetSummaryData and row
		/// numbers from GetSummaryRowHeader.
		/// </summary>
		private void CreateSummaryTable(int w, int h)
		{
            m_SummaryTable = new Table.Table(
                    this,								//Form
                    20,									//X
                    100,								//Y
                    Table.Table.COLCALCMODE.CC_AUTO,	//ColCalcMode
                    w,									//AreaWidth
                    Table.Table.ROWCALCMODE.RC_AUTO,	//RowCalcMode
                    h,									//AreaHeight
                    (int)SUMID.SUM_NOISEREMOVAL + 1,			//ColCount
                    m_ChannelCol.m_Channels.Count,		//RowCount
                    true,								//bShowRowHeaders
                    true,								//bShowColHeaders
                    36,							//DefaultHeight
                    50,									//DefaultHeaderHeight
                    40									//DefaultHeaderWidth
                );

            m_SummaryTable.m_ColWidth[(int)SUMID.SUM_NAME] = 110;
            m_SummaryTable.m_ColWidth[(int)SUMID.SUM_TINT] = 65;
            m_SummaryTable.m_ColWidth[(int)SUMID.SUM_TCC] = 55;
            m_SummaryTable.m_ColWidth[(int)SUMID.SUM_DCF] = 55;
            m_SummaryTable.m_ColWidth[(int)SUMID.SUM_ASS] = 55;
            m_SummaryTable.m_ColWidthType[(int)SUMID.SUM_ASS] = Table.Table.COLWIDTHTYPE.CW_AUTO;

            // Covers SUM_SHARP and SUM_CONTRAST (5 and 6); the next loop covers SUM_BIAS through
            // SUM_REDEYE (7 to 9).
            for (int c = (int)SUMID.SUM_SHARP; c < (int)SUMID.SUM_BIAS; c++)
            {
                m_SummaryTable.m_ColWidth[c] = 65;
                m_SummaryTable.m_ColWidthType[c] = Table.Table.COLWIDTHTYPE.CW_AUTO;
            }

            for (int c = (int)SUMID.SUM_BIAS; c <= (int)SUMID.SUM_REDEYE; c++)
            {
                m_SummaryTable.m_ColWidth[c] = 54;
                m_SummaryTable.m_ColWidthType[c] = Table.Table.COLWIDTHTYPE.CW_AUTO;
            }

            
            m_SummaryTable.m_ColWidth[(int)SUMID.SUM_NOISEREMOVAL] = 70;
            m_SummaryTable.m_ColWidthType[(int)SUMID.SUM_NOISEREMOVAL] = Table.Table.COLWIDTHTYPE.CW_AUTO;

            m_SummaryTable.m_ColHeaderFont = new Font("Tahoma", 7, FontStyle.Bold, GraphicsUnit.Point, 0);
            m_SummaryTable.m_CellFont = new Font("Tahoma", 7, FontStyle.Bold, GraphicsUnit.Point, ((System.Byte)(0)));
            m_SummaryTable.m_RowHeaderFont = new Font("Tahoma", 7, FontStyle.Bold, GraphicsUnit.Point, 0);
            
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_NAME] = "Channel";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_TINT] = "Tint Correction";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_TCC] = "Color Vibrancy";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_DCF] = "Color Fidelity";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_ASS] = "ASS / Governor";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_SHARP] = "Sharpen";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_CONTRAST] = "Contrast";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_BIAS] = "Bias";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_SKINTONE] = "Skin Tone";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_REDEYE] = "Red Eye";
            m_SummaryTable.m_ColumnHeaders[(int)SUMID.SUM_NOISEREMOVAL] = "Noise Removal/ str./ det.";
            
            m_SummaryTable.SetCallbackCellData(new Table.Table.CallbackCellData(GetSummaryData));
            m_SummaryTable.SetCallbackRowHeader(new Table.Table.CallbackRowHeader(GetSummaryRowHeader));
            m_SummaryTable.eHighlightType = Table.Table.HIGHLIGHTTYPE.HL_NONE;
            m_SummaryTable.Realize(this);
            m_SummaryTable.UpdateTable();
            m_SummaryTable.Visible(m_DisplayMode == DISPMODE.DISP_SUMMARY);
		}

		/// <summary>
		/// Replaces the tree control with a new one built from the current channel list. Each
		/// channel gets an Info node (source, target, delete or move) and a Status node whose three
		/// children, in the order Pending, Processed, Skipped, are the ones SetTreeStatus rewrites.
		/// </summary>
		private void CreateTree()
		{
			// Drops the previous tree from the form before the new one is added.
			this.Controls.Remove(treeViewChannels);
			treeViewChannels= new TreeView();
			this.Controls.Add(treeViewChannels);
			treeViewChannels.Anchor = AnchorStyles.Top | AnchorStyles.Bottom;
			treeViewChannels.Visible = (m_DisplayMode==DISPMODE.DISP_TREE);
			treeViewChannels.ImageIndex = -1;
			this.treeViewChannels.Location = new System.Drawing.Point(8, 8);
			this.treeViewChannels.Name = "treeViewChannels";
			this.treeViewChannels.SelectedImageIndex = -1;
			this.treeViewChannels.Size = new System.Drawing.Size(672, this.Size.Height-m_ControlsHeight);
			this.treeViewChannels.TabIndex = 4;

			treeViewChannels.BeginUpdate();

			int i;
			TreeNode tn0= new TreeNode("Channels");
			treeViewChannels.Nodes.Add(tn0);

			for(i=0;i<m_ChannelCol.m_Channels.Count;i++)
			{
				TreeNode tn1 = new TreeNode(((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i]).Name);
				tn0.Nodes.Add(tn1);
				TreeNode tn2 = new TreeNode("Info");
				tn1.Nodes.Add(tn2);

				tn2.Nodes.Add("Source : "+ ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i]).In);
				tn2.Nodes.Add("Target : "+ ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i]).Out);
				bool bTemp= ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i]).bDeleteAfterUse;
				tn2.Nodes.Add((bTemp ?"Delete after use":"Move after use to " + ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i]).Temp));

				tn2.Collapse();

				TreeNode tn3 = new TreeNode("Status");
				tn1.Nodes.Add(tn3);
				tn3.Nodes.Add(new TreeNode("Pending : 0"));
				tn3.Nodes.Add(new TreeNode("Processed : 0"));
				tn3.Nodes.Add(new TreeNode("Skipped : 0"));
				tn3.Expand();
				tn1.Expand();
			}
			tn0.Expand();
			treeViewChannels.EndUpdate();
		}

		/// <summary>
		/// true writes the current settings to the registry key, false reads them back. Reading
		/// with no key sets defaults and returns, leaving m_iDetailLevel and m_iVersion as they
		/// were. The archive settings, log flag, detail level and version are read in separate try
		/// blocks, so each missing group falls back on its own.
		/// </summary>
		private void Serialize(bool bWriteParams)
		{
			if (bWriteParams)
			{
				// CreateSubKey opens the key, creating it if needed.
				RegistryKey rk= Registry.CurrentUser.CreateSubKey(m_MainRegPath);
			    Trace.WriteLine(rk.Name);
				
				try 
				{
					rk.SetValue("nline", m_NumLine);					
					rk.SetValue("fcount", m_FinalCount);
					rk.SetValue("acount", m_AdaptiveCount);
					// firstrun is always stored as 0, so a first-run value read at start-up
					// applies to one session only.
					rk.SetValue("firstrun",0);
					rk.SetValue("sizemode", (m_eSizeMonitorMode == SIZEMONITORMODE.PERCHANNEL? 0:1));
					rk.SetValue("maxarchive",m_MaxArchiveSize);
					rk.SetValue("sizemonitor",(m_bSizeMonitorEnabled?1:0));
					rk.SetValue("log",(m_bLogEnabled?1:0));
					rk.SetValue("det",m_iDetailLevel);
                    // version is always written as 5, whatever m_iVersion held.
                    rk.SetValue("version", 5);
				} 
				catch (UnauthorizedAccessException e) 
				{ 
					System.Diagnostics.Trace.WriteLine("Serialize::Access denied. " + e.ToString()); 
					Log("Serialize::Access denied. " + e.ToString(),1);  
				} 
				catch (Exception e) 
				{ 
					System.Diagnostics.Trace.WriteLine("Serialize::Unable to write value. " + e.ToString());
					Log("Serialize::Unable to write value. "+ e.ToString(),1);
				}
				rk.Close();
			}
			else
			{
				RegistryKey rk= Registry.CurrentUser.OpenSubKey(m_MainRegPath);
				// No key yet: defaults are 1 line, a final count of 3, an adaptive count of
				// 999999, a shared limit of 1000 with monitoring off, and logging off.
				if(rk == null)
				{
					m_NumLine = 1;
					if(System.Environment.OSVersion.Version.Major > 5)
					{
						m_FinalCount = 3;
					}
					else
					{
						m_FinalCount = 3;
					}
					m_AdaptiveCount = 999999;
					m_eSizeMonitorMode = FormMain.SIZEMONITORMODE.ALLCHANNEL;
					m_MaxArchiveSize = 1000;
					m_bSizeMonitorEnabled = false;
					m_bLogEnabled=false;
					return;
				}
				Trace.WriteLine(rk.Name);

                m_NumLine = (int)rk.GetValue("nline");
                m_FinalCount = (int)rk.GetValue("fcount");
                m_AdaptiveCount = (int)rk.GetValue("acount");
                // Only the value 1 counts as a first run; when it is, the final count is reset to
                // 3.
                m_bFirstRun = (int)rk.GetValue("firstrun") == 1;
				if (m_bFirstRun)
				{
					if(System.Environment.OSVersion.Version.Major > 5)
					{
						m_FinalCount = 3;
					}
					else
					{
						m_FinalCount = 3;
					}
				}

                // If any of the three archive values is missing, all three fall back together:
                // shared mode, a limit of 500, monitoring off.
                try
                {
                    m_eSizeMonitorMode = (int)rk.GetValue("sizemode") == 0 ? FormMain.SIZEMONITORMODE.PERCHANNEL : FormMain.SIZEMONITORMODE.ALLCHANNEL;
                    m_MaxArchiveSize = (int)rk.GetValue("maxarchive");
                    m_bSizeMonitorEnabled = ((int)rk.GetValue("sizemonitor") == 1);
                }
                catch(Exception E)
                {
                    System.Diagnostics.Trace.WriteLine("Serialize::Exception:" + E.ToString());
                    Log("Serialize::Exception:" + E.ToString(),1);
					m_eSizeMonitorMode = FormMain.SIZEMONITORMODE.ALLCHANNEL;
					m_MaxArchiveSize = 500;
					m_bSizeMonitorEnabled = false;
                }

                try
                {
                    m_bLogEnabled = (((int)rk.GetValue("log")) == 1);
                }
                catch(Exception E)
                {
                    System.Diagnostics.Trace.WriteLine("Serialize::Exception:" + E.ToString());
                    Log("Serialize::Exception:" + E.ToString(),1);
					m_bLogEnabled=false;
                }

                try
                {
                    m_iDetailLevel = (int)rk.GetValue("det");
                }
                catch(Exception E)
                {
                    System.Diagnostics.Trace.WriteLine("Serialize::Exception:" + E.ToString());
                    Log("Serialize::Exception:" + E.ToString(), 1);
                    m_iDetailLevel = 0;
                }

                try
                {
                    m_iVersion = (int)rk.GetValue("version");
                }
                catch(Exception E)
                {
                    System.Diagnostics.Trace.WriteLine("Serialize::Exception:" + E.ToString());
                    Log("Serialize::Exception:" + E.ToString(), 1);
                    m_iVersion = 0; // initial version
                }
                rk.Close();
			}
		}

        /// <summary>
        /// Scans every channel that is not LOCKED; ScanDirectory itself skips a channel that still
        /// has pending files.
        /// </summary>
        private void ScanAllDirectory()
        {
            for (int iChannel = 0; iChannel < m_ChannelCol.m_Channels.Count; iChannel++)
            {
                if (((ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[iChannel]).status != ChannelCollection.CHANNELSTATUS.LOCKED)
                {
                    ScanDirectory(iChannel);
                }
            }
        }

        /// <summary>
        /// Queues the files already present in a channel's In tree. It does nothing while files are
        /// pending; otherwise it resets processed and skipped, counts what DeepScanDirectory
        /// queues, stores the counters and writes them to the table and tree directly, which is why
        /// its callers are UI event handlers.
        /// </summary>
        private void ScanDirectory(int iChannel)
        {
            int iPending;
            int iSkipped;

            ChannelCollection.ChannelStatusBlock csb;
            csb = new ChannelCollection.ChannelStatusBlock();
            ChannelCollection.ChannelData cd;
            cd = new ChannelCollection.ChannelData();
            ChannelAction(FormMain.CHANNELACTION.GET_STATUS, iChannel, ref cd, ref csb);

            if (csb.pending == 0)
            {
                // only rescan if no files in channel.
                ChannelAction(FormMain.CHANNELACTION.GET_DATA, iChannel, ref cd, ref csb);

                if (csb.pending == 0)
                {
                    //Reset counters
                    csb.processed = 0;
                    csb.skipped = 0;
                }
                iSkipped = 0;
                iPending = 0;
                // DeepScanDirectory returns false in control-file mode; the counters are then not
                // stored here, because ParseControlFile already updated them per picture.
                if (DeepScanDirectory(cd.In, iChannel, ref cd, ref csb, ref iPending, ref iSkipped))
                {
                    csb.pending = iPending;
                    csb.skipped = iSkipped;
                    ChannelAction(FormMain.CHANNELACTION.SET_STATUS, iChannel, ref cd, ref csb);
                    m_Table.UpdateCellText(iChannel, (int)FormMain.COLID.COL_PENDING, iPending.ToString(), null, Color.Black);
                    m_Table.UpdateCellText(iChannel, (int)FormMain.COLID.COL_PROCESSED, csb.processed.ToString(), null, Color.Black);
                    m_Table.UpdateCellText(iChannel, (int)FormMain.COLID.COL_SKIPPED, iSkipped.ToString(), null, Color.Black);
                    SetTreeStatus(iChannel, iPending, csb.processed, iSkipped);
                }
            }
        }

        /// <summary>
        /// Walks RootPath and its subfolders. Picture mode queues supported files through ON_SCAN
        /// and moves the rest to Out; trigger mode looks for the trigger file in each folder and
        /// queues the pictures it points to; any other mode parses each .XML control file. Every
        /// subfolder is recorded for later deletion and mirrored under Out and Temp before
        /// recursion.
        /// </summary>
        private bool DeepScanDirectory(string RootPath, int iChannel, ref ChannelCollection.ChannelData cd, ref ChannelCollection.ChannelStatusBlock csb, ref int iPending, ref int iSkipped)
		{
			bool retval=true;
			string[] fileEntries;
			
			fileEntries=Directory.GetFiles(RootPath);

			if(cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_PICTUREFILE)
			{
				foreach(string i in fileEntries)
				{
					string extension=Path.GetExtension(i).ToUpper();
					if(extension.CompareTo(".JPG") == 0 ||
						extension.CompareTo(".BMP") == 0 ||
						extension.CompareTo(".TIF") == 0 ||
						extension.CompareTo(".PNG") == 0 ||
						(m_bPDFEnabled && extension.CompareTo(".PDF") == 0))
					{
						FileStatusAction(FILESTATUSACTION.ON_SCAN,iChannel,i,true);
						System.Diagnostics.Trace.WriteLine("DeepScanDirectory: Add " + i);
						Log("DeepScanDirectory: Add " + i,2);
						iPending++;
					}
					else
					{
						iSkipped++;
						// move the file to the Out
						try
						{
							// backup the input file before process.
							string path;
							if(!cd.bDeleteAfterUse)
							{
								path = i.Replace(cd.In, cd.Temp);
								// Copy and move share one try, so a failed Temp copy leaves the
								// file in In while it is still counted as skipped; a path not
								// containing cd.In is left unchanged by Replace, so the copy onto
								// itself fails the same way.
								File.Copy(i, path);
							}
                            path = i.Replace(cd.In, cd.Out);
							File.Move(i, path);
						}
						catch(Exception exc)
						{
							System.Diagnostics.Trace.WriteLine("Skip file: " + exc.ToString());
							Log("Skip file: " + exc.ToString(),1);
						}
					}
				}
			}
            else if (cd.eMonitorMode == ChannelCollection.MONITORMODE.MONITOR_TRIGGERFILE)
            {
                // we will need to parse the directory down to all the image directory
                // in the Imagepath tag
                foreach (string i in fileEntries)
                {
                    string triggerFilename = Path.GetFileName(i);
                    Trace.WriteLine("DeepScanDirectory:" + triggerFilename);
                    // Trigger names are compared case-insensitively.
                    if (triggerFilename.ToUpper().Equals(cd.tib.TriggerFileName.ToUpper()))
                    {
                        Trace.WriteLine("Trigger file " + triggerFilename + " shows up.");

                        // extract image path from reported path
                        string tempstr = Path.GetDirectoryName(i);
                        cd.tib.AbsolutePathOfPictures = ResolvePath(tempstr, cd.tib.RelativePathOfPictures);
                        Trace.WriteLine("Image path " + cd.tib.AbsolutePathOfPictures);

                        m_ChannelCol.m_Channels[iChannel] = cd;

                        // move the file to the Out
                        try
                        {
                            // backup the input file before process.
                            string path;
                            if (!cd.bDeleteAfterUse)
                            {
                                path = i.Replace(cd.In, cd.Temp);
                                File.Copy(i, path);
                            }

                            path = i.Replace(cd.In, cd.Out);
                            File.Move(i, path);
                        }
                        catch (Exception exc)
                        {
                            Trace.WriteLine("Skip file: " + exc.ToString());
                        }

                        // parse the image files
                        string[] imageFiles = Directory.GetFiles(cd.tib.AbsolutePathOfPictures);
                        // The pictures folder is read one level deep, and its files are added
                        // straight to m_FileStatusList and m_TaskInfoBlockList with the values
                        // ON_SCAN uses, without taking the form lock.
                        foreach (string j in imageFiles)
                        {
                            string extension = Path.GetExtension(j).ToUpper();

                            if (extension.CompareTo(".JPG") == 0 ||
                                extension.CompareTo(".BMP") == 0 ||
                                extension.CompareTo(".TIF") == 0 ||
                                extension.CompareTo(".PNG") == 0 ||
                                (m_bPDFEnabled && extension.CompareTo(".PDF") == 0))
                            {
                                FileStatusBlock fsb = new FileStatusBlock();
                                fsb.queued = true;
                                fsb.channel = iChannel;
                                fsb.count = m_FinalCount;
                                fsb.FileName = j;
                                m_FileStatusList.Add(fsb);

                                ChannelCollection.TaskInfoBlock tib = new ChannelCollection.TaskInfoBlock();
                                tib.FileName = j;
                                tib.CData = cd;
                                tib.Channel = iChannel;
                                m_TaskInfoBlockList.Add(tib);
                                iPending++;
                            }
                            else
                            {
                                iSkipped++;
                                try
                                {
                                    string path;
                                    if (!cd.bDeleteAfterUse)
                                    {
                                        path = j.Replace(cd.In, cd.Temp);
                                        File.Copy(j, path);
                                    }
                                    path = j.Replace(cd.In, cd.Out);
                                    File.Move(j, path);
                                }
                                catch (Exception exc)
                                {
                                    Trace.WriteLine("Skip file: " + exc.ToString());
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Control-file mode: returning false tells ScanDirectory not to store counters.
                retval = false;
                foreach (string i in fileEntries)
                {
                    string cfilename = Path.GetFileName(i);
                    Trace.WriteLine("DeepScanDirectory:" + cfilename);
                    Log("DeepScanDirectory:" + cfilename,2);
                    string extension = Path.GetExtension(cfilename).ToUpper();
                    Trace.WriteLine("ext " + extension);
                    Log("ext " + extension ,1);

                    if (extension.Equals(".XML"))
                    {
                        Trace.WriteLine("DeepScanDirectory: Control file " + cfilename + " shows up.");
                        Log("DeepScanDirectory: Control file " + cfilename + " shows up.",2);
                        ParseControlFile(i, iChannel);
                    }
                }
            }

			// do channel/subfolders
			string[] folderEntries;
			
			folderEntries=Directory.GetDirectories(RootPath);
			foreach(string i in folderEntries)
			{				
				
				// Recorded in the caller's csb, which ScanDirectory stores along with the
				// counters.
				csb.folders.Add(i);
				string outpath;

				if(!cd.bDeleteAfterUse)
				{
					// create temp folder
					outpath= i.Replace(cd.In, cd.Temp);
					Trace.WriteLine("Temp Path:" + outpath);
					Log("Temp Path:" + outpath,2);
					Directory.CreateDirectory(outpath);
				}

				// create destination folder
				outpath= i.Replace(cd.In, cd.Out);
				Trace.WriteLine("Output Path:" + outpath);
				Log("Output Path:" + outpath,2);
				Directory.CreateDirectory(outpath);

				// The recursion shares cd, csb and both counters by reference, so totals
				// accumulate over the whole tree; e.g. 3 pictures in In and 2 in In\a give
				// iPending 5. Only the top call's return value is used.
				DeepScanDirectory(i, iChannel, ref cd,ref csb,ref iPending,ref iSkipped);
			}
			return retval;
		}

        /// <summary>
        /// Queues the pictures in a trigger channel's resolved pictures folder, without recursion,
        /// and adds the counts to the channel's pending and skipped totals rather than replacing
        /// them. It posts the counters, so it runs from timer and watcher threads.
        /// </summary>
        private void ShallowScanDirectory(int iChannel)
        {
            ChannelCollection.ChannelData cd;
            ChannelCollection.ChannelStatusBlock csb;
            csb = new ChannelCollection.ChannelStatusBlock();
            cd = new ChannelCollection.ChannelData();
            ChannelAction(FormMain.CHANNELACTION.GET_DATA, iChannel, ref cd, ref csb);
            // Nothing is queued or counted when the folder is missing.
            if (!Directory.Exists(cd.tib.AbsolutePathOfPictures))
            {
                Trace.WriteLine("Path " + cd.tib.AbsolutePathOfPictures + " does not exist.");
                return;
            }

            // parse the image files
            string[] imageFiles = Directory.GetFiles(cd.tib.AbsolutePathOfPictures);

            int NumPending = 0;
            int NumSkipped = 0;
            foreach (string j in imageFiles)
            {
                string extension = Path.GetExtension(j).ToUpper();

                if (extension.CompareTo(".JPG") == 0 ||
                    extension.CompareTo(".BMP") == 0 ||
                    extension.CompareTo(".TIF") == 0 ||
                    extension.CompareTo(".PNG") == 0 ||
                    (m_bPDFEnabled && extension.CompareTo(".PDF") == 0))
                {
                    // ON_SCAN does not read bNormalExit.
                    FileStatusAction(FILESTATUSACTION.ON_SCAN, iChannel, j, false);
                    NumPending++;
                }
                else
                {
                    NumSkipped++;
                    try
                    {
                        string path;
                        if (!cd.bDeleteAfterUse)
                        {
                            path = j.Replace(cd.In, cd.Temp);
                            File.Copy(j, path);
                        }
                        path = j.Replace(cd.In, cd.Out);
                        File.Move(j, path);
                    }
                    catch (Exception exc)
                    {
                        Trace.WriteLine("Skip file: " + exc.ToString());
                        Log("Skip file: " + exc.ToString(), 2);
                    }
                }
            }

            // Re-reads the counters after queuing and adds to them; e.g. pending 2 plus 4 new
            // pictures gives 6.
            ChannelAction(FormMain.CHANNELACTION.GET_STATUS, iChannel, ref cd, ref csb);
            csb.pending += NumPending;
            csb.skipped += NumSkipped;
            ChannelAction(FormMain.CHANNELACTION.SET_STATUS, iChannel, ref cd, ref csb);
            PostChannelStatus(iChannel, csb);
        }

        /// <summary>
        /// Turns one XML control file into work. Each picture marked bApplySettings is queued with
        /// its own ChannelData built from the file's parameters and the channel's Out, Temp and
        /// delete setting; other pictures are copied to Out unchanged. The control file is then
        /// moved to Out, and the method always returns true.
        /// </summary>
        private bool ParseControlFile(string cfile, int iChannel)
        {
            ChannelCollection.ChannelData inputCD = (ChannelCollection.ChannelData)m_ChannelCol.m_Channels[iChannel];
            bool bRetVal = true;
            AthenaControlFile acf = new AthenaControlFile(cfile);
            ControlFile controlf = acf.content;

            for (int i = 0; i < controlf.PictureList.Count; i++)
            {
                PictureBlock pb = (PictureBlock)controlf.PictureList[i];
                if (pb.bApplySettings == true)
                {
                    // ok, we cannot move the file to the folder till all the images are queue-ed

                    System.Diagnostics.Trace.WriteLine("  - picture : " + pb.source);

                    ChannelCollection.ChannelData cd = new ChannelCollection.ChannelData();
                    // custom setting by default
                    // ignore cd.In to pass the path checking
                    cd.In = Path.GetDirectoryName(pb.source);
                    System.Diagnostics.Trace.WriteLine("cd.In:" + cd.In);
                    cd.Out = inputCD.Out;
                    cd.Temp = inputCD.Temp;
                    cd.bDeleteAfterUse = inputCD.bDeleteAfterUse;

                    // bVF takes ass.bEnabled and bASS takes ass.bAuto; the remaining fields map
                    // one to one from the control-file parameters.
                    cd.bVF = pb.param.ass.bEnabled;
                    cd.bASS = pb.param.ass.bAuto;
                    cd.iTarget = pb.param.ass.iTarget;
                    cd.iCeiling = pb.param.ass.iCeiling;
                    cd.iStrength = pb.param.ass.iStrength;

                    cd.bContrast = pb.param.contrast.bEnabled;
                    cd.iContrast = pb.param.contrast.iIndex;

                    cd.bDCF = pb.param.dcf.bEnabled;
                    cd.iDCFMode = pb.param.dcf.iMode;

                    cd.bLightDiffusion = pb.param.lightdiff.bEnabled;

                    cd.bNoiseRemoval = pb.param.noise.bEnabled;
                    cd.iSetting = pb.param.noise.iPreset;
                    cd.iNRStrengthOffset = pb.param.noise.iChroma;
                    cd.iNRDetailOffset = pb.param.noise.iLuma;

                    // Red-eye correction is on only when it is enabled with mode 0; any other mode
                    // turns it off.
                    cd.bRedEyeCorrection = (pb.param.redeye.bEnabled && pb.param.redeye.iMode == 0);

                    cd.bSharpen = pb.param.sharpen.bEnabled;
                    cd.iSharpenScale = pb.param.sharpen.iScale;

                    cd.bSkinTone = pb.param.skintone.bEnabled;
                    cd.iSkinToneScale = pb.param.skintone.iScale;

                    cd.bTCC = pb.param.vibrancy.bEnabled;
                    cd.iTCC = pb.param.vibrancy.iIndex;

                    cd.bTint = pb.param.tint.bEnabled;
                    cd.iTintMethod = pb.param.tint.iMethod;

                    // Crop, rotation and flip come from the picture's manipulation block.
                    cd.iCropx = pb.mani.crop.x;
                    cd.iCropy = pb.mani.crop.y;
                    cd.iCropw = pb.mani.crop.w;
                    cd.iCroph = pb.mani.crop.h;
                    cd.iRotate = pb.mani.rotate;
                    cd.iFlip = pb.mani.flip;

                    // produce a task info block
                    ChannelCollection.TaskInfoBlock tib = new ChannelCollection.TaskInfoBlock();

                    tib.CData = cd;
                    tib.Channel = iChannel;
                    tib.FileName = pb.source;

                    // The task is added without JumpStart; lines pick it up on the next JumpStart
                    // or line status change.
                    m_MutTaskInfoBlockList.WaitOne();
                    m_TaskInfoBlockList.Add(tib);
                    m_MutTaskInfoBlockList.ReleaseMutex();

                    FileStatusBlock fsb = new FileStatusBlock();

                    fsb.queued = true;
                    fsb.FileName = pb.source;
                    fsb.count = m_FinalCount;
                    fsb.channel = iChannel;

                    m_MutFileStatus.WaitOne();
                    m_FileStatusList.Add(fsb);
                    m_MutFileStatus.ReleaseMutex();

                    ChannelCollection.ChannelStatusBlock csb;
                    csb = (ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[iChannel];

                    // The first picture after an idle period resets processed and skipped; pending
                    // then grows by one per picture.
                    if (csb.pending == 0)
                    {
                        csb.processed = 0;
                        csb.skipped = 0;
                    }
                    csb.pending++;

                    // Writes the block directly rather than through ChannelAction, then refreshes
                    // the three counter cells of the row.
                    m_ChannelCol.m_ChannelStatusList.RemoveAt(iChannel);
                    m_ChannelCol.m_ChannelStatusList.Insert(iChannel, csb);
                    m_Table.UpdateCellData(iChannel, (int)FormMain.COLID.COL_PENDING);
                    m_Table.UpdateCellData(iChannel, (int)FormMain.COLID.COL_PROCESSED);
                    m_Table.UpdateCellData(iChannel, (int)FormMain.COLID.COL_SKIPPED);
                }
                else
                {
                    // just copy it
                    string fnew = inputCD.Out +"\\" + Path.GetFileName(pb.source);
                    try
                    {
                        // Overwrites a file of the same name in Out; only IOException is caught
                        // here.
                        File.Copy(pb.source, fnew, true);                        
                    }
                    catch(IOException e)
                    {
                        Trace.WriteLine(e.ToString());
                    }
                }
            }

            // relocate control file
            string fn = Path.GetFileName(cfile);
            string path= inputCD.Out +"\\" + fn;
            try
            {
                // File.Move does not overwrite; if a control file of that name is already in Out
                // the move throws, is traced, and the file stays where it was.
                File.Move(cfile, path); 
            }
            catch(Exception e1)
            {
                Trace.WriteLine(e1.ToString());
            }

            return bRetVal;
        }

        /// <summary>
        /// Joins RelPath onto OrigPath, applying '..' and '.' segments. Example: OrigPath
        /// C:\In\job1 and RelPath ..\images\set give C:\In\images\set. An empty RelPath adds one
        /// trailing separator.
        /// </summary>
        private string ResolvePath(string OrigPath, string RelPath)
        {
            string RetPath;

            ArrayList al = new ArrayList();
            Trace.WriteLine("Orig Path:" + OrigPath);
            int pos = RelPath.LastIndexOf('\\');

            string tempstr = RelPath;

            // Splits RelPath at backslashes from the end, so al holds the segments in reverse
            // order; only the backslash separates segments here.
            while (pos > -1)
            {
                string s1 = tempstr.Substring(pos + 1, tempstr.Length - pos - 1);
                Trace.WriteLine(":" + s1);
                tempstr = tempstr.Substring(0, pos);
                al.Add(s1);
                pos = tempstr.LastIndexOf('\\');
            }
            Trace.WriteLine(":" + tempstr);
            al.Add(tempstr);

            RetPath = OrigPath;

            int Num = al.Count;

            // Walks the segments in their original order: '..' cuts RetPath at its last '\' or '/'
            // if it has one, '.' is skipped, and any other segment is appended.
            for (int i = Num - 1; i >= 0; i--)
            {
                string s2 = (string)al[i];
                if (s2.Equals(".."))
                {
                    pos = RetPath.LastIndexOfAny(new char[] { '\\', '/' });
                    if (pos > -1)
                    {
                        RetPath = RetPath.Substring(0, pos);
                    }
                }
                else if (s2.Equals("."))
                {
                }
                else
                {
                    RetPath += (Path.DirectorySeparatorChar + s2);
                }
            }
            return RetPath;
        }

		/// <summary>
		/// Deletes a folder tree bottom-up: subfolders first, then the files, each made writable by
		/// setting its attributes to Archive alone, then the emptied folder. Failures are logged
		/// and the rest carries on; a missing path returns at once.
		/// </summary>
		private void HardDelete(string path)
		{
			
			if(!Directory.Exists(path))
				return;
						
			DirectoryInfo dr= new DirectoryInfo(path);
			
			DirectoryInfo[] fs = dr.GetDirectories();
			foreach (DirectoryInfo item in fs)
				HardDelete(item.FullName);

			try
			{
				// One file that fails stops the remaining files of this folder, and the
				// non-recursive folder delete then fails too.
				FileInfo[] fi = dr.GetFiles();
				foreach (FileInfo f in fi)
				{
					f.Attributes = FileAttributes.Archive;
					Trace.WriteLine(f.Name + ":" + f.Attributes.ToString());
					f.Delete();
				}
			}
			catch(Exception e)
			{
				Trace.WriteLine("HardDelete::" + e.ToString());
				Log("HardDelete::" + e.ToString(),2);
			}

			try
			{
				Directory.Delete(path,false);
			}
			catch(Exception e)
			{
				Trace.WriteLine("HardDelete::Exception:" + e.ToString());
				Log("HardDelete::Exception:" + e.ToString(),2);
			}
		}

		/// <summary>
		/// Recursively builds a FolderBlock tree; subfolders are parsed before the folder's own
		/// files are listed.
		/// </summary>
		private FolderBlock ParseFolder(string RootPath)
		{
			FolderBlock fb = new FolderBlock();
			fb.Path=RootPath;
			fb.FolderList = new ArrayList();
			fb.FileList = new ArrayList();

			// get sub folders
			string[] folderEntries = Directory.GetDirectories(RootPath);
			foreach(string i in folderEntries)
			{
				FolderBlock fb1= ParseFolder(i);
				fb.FolderList.Add(fb1);
			}

			//get files
			string[] fileEntries = Directory.GetFiles(RootPath);
			foreach(string j in fileEntries)
			{
				fb.FileList.Add(j);
			}
			return fb;
		}

		/// <summary>
		/// Traces the queued tasks and channel 0's pending count; the button is created hidden and
		/// disabled.
		/// </summary>
		private void buttonShowTask_Click(object sender, System.EventArgs e)
		{
			for(int i=0;i<m_TaskInfoBlockList.Count;i++)
			{
				ChannelCollection.TaskInfoBlock tib= (ChannelCollection.TaskInfoBlock)m_TaskInfoBlockList[i];
				System.Diagnostics.Trace.WriteLine("  orphan " + tib.FileName);
			}
			ChannelCollection.ChannelStatusBlock csb;
			csb = new ChannelCollection.ChannelStatusBlock();
			ChannelCollection.ChannelData cd;
			cd = new ChannelCollection.ChannelData();
			ChannelAction(FormMain.CHANNELACTION.GET_STATUS,0,ref cd,ref csb);
			System.Diagnostics.Trace.WriteLine(" Checking csb iPending " + csb.pending);
		}
		#region Delegate methods
		/// <summary>
		/// Cell text callback for m_Table, called with row r (the channel) and column c (a COLID);
		/// font is set to null and color picks the text color. The picture column and any other
		/// column get empty text.
		/// </summary>
		public void GetData(int r, int c, ref string s, ref Font font, ref Color color)
		{
			font=null;
			switch((COLID)c)
			{
				case FormMain.COLID.COL_NAME:
					s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).Name;
                    color = Color.Black;
					break;
				case FormMain.COLID.COL_STATUS:
					switch(((ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[r]).status)
					{
						case ChannelCollection.CHANNELSTATUS.STOPPED:
							s="STOPPED";
							color = Color.Red;
							break;
						case ChannelCollection.CHANNELSTATUS.RUNNING:
							s="RUNNING";
							color = Color.ForestGreen;
							break;
						case ChannelCollection.CHANNELSTATUS.LOCKED:
							s="LOCKED";
							color = Color.Magenta;
							break;
						default:
							s="";
							break;
					}
					break;
				case FormMain.COLID.COL_PENDING:
					int iPending=((ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[r]).pending;
					s = iPending.ToString();
					// Pending shows red while non-zero and processed green once non-zero; zero
					// values are black.
					if(iPending == 0)
					{
						color = Color.Black;
					}
					else
					{
						color = Color.Red;
					}
					break;
				case FormMain.COLID.COL_PROCESSED:
					int iProcessed=((ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[r]).processed;
					s = iProcessed.ToString();
					if(iProcessed == 0)
					{
						color = Color.Black;
					}
					else
					{
						color = Color.ForestGreen;
					}
					break;
				case FormMain.COLID.COL_SKIPPED:
					s = ((ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[r]).skipped.ToString();
					color = Color.Black;
					break;
				default:
					s = "";
					break;
			}
		}

        /// <summary>
        /// Text callback for the parameter view; each column summarises one correction of channel r
        /// as ON or OFF plus its setting. Examples: tint method 1 gives ON/ dflt, sharpen scale 7
        /// gives ON/ 70%, bias 0 gives OFF and bias 2 gives Bias2.
        /// </summary>
        public void GetSummaryData(int r, int c, ref string s, ref Font font, ref Color color)
        {
            font = null;
            string tempStr="";
            int iEffect;
            switch ((SUMID)c)
            {
                case FormMain.SUMID.SUM_NAME:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).Name;
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_TINT:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bTint? "ON" : "OFF";
                    if (((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bTint)
                    {
                        int iMethod = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iTintMethod;
                        // A method outside 0 to 3 leaves tempStr empty, giving just ON/ followed
                        // by a space.
                        switch (iMethod)
                        {
                            case 0:
                                tempStr = "aggr"; break;
                            case 1:
                                tempStr = "dflt"; break;
                            case 2:
                                tempStr = "cnsv"; break;
                            case 3:
                                tempStr = "stng"; break;
                        }
                        s += "/ ";
                        s += tempStr;
                    }
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_TCC:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bTCC ? "ON/" : "OFF/";
                    s += ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iTCC;
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_DCF:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bDCF ? "ON" : "OFF";
                    if (((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bDCF)
                    {
                        int iMethod = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iDCFMode;
                        switch (iMethod)
                        {
                            case 0:
                                tempStr = "standard"; break;
                            case 1:
                                tempStr = "vivid"; break;
                        }
                        s += "/ ";
                        s += tempStr;
                    }
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_ASS:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bASS ? "ON/" : "OFF/";
                    s +=  ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iCeiling;
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_SHARP:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bSharpen ? "ON" : "OFF";

                    if (((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bSharpen)
                    {
                        iEffect = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iSharpenScale;
                        iEffect *= 10;
                        tempStr = iEffect.ToString();                       
                        s += "/ ";
                        s += tempStr;
                        s += "%";
                    }
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_CONTRAST:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bContrast? "ON/" : "OFF/";
                    // iCurve 0 shows Hi Cntrst, any other value Hi Defn; e.g. enabled, curve 0 and
                    // contrast 5 give ON/Hi Cntrst/5.
                    s += (((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iCurve == 0? "Hi Cntrst/" : "Hi Defn/");
                    s += ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iContrast;
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_BIAS:
                    iEffect = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iBias;
                    if (iEffect == 0)
                    {
                        s = "OFF";
                    }
                    else
                    {
                        s = "Bias" + iEffect.ToString();
                    }
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_SKINTONE:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bSkinTone ? "ON" : "OFF";

                    if (((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bSkinTone)
                    {
                        iEffect = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iSkinToneScale;
                        iEffect *= 10;
                        tempStr = iEffect.ToString();
                        s += "/ ";
                        s += tempStr;
                        s += "%";
                    }
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_REDEYE:
                    s = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bRedEyeCorrection ? "ON" : "OFF";
                    color = Color.Black;
                    break;
                case FormMain.SUMID.SUM_NOISEREMOVAL:
                    if (((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).bNoiseRemoval)
                    {
                        // Preset name, then strength and detail offsets; e.g. preset 1 with
                        // offsets 3 and -2 gives portrait/ 3/-2.
                        int iMethod = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iSetting;
                        switch (iMethod)
                        {
                            case 0: tempStr = "default"; break;
                            case 1: tempStr = "portrait"; break;
                            case 2: tempStr = "night scene"; break;
                            case 3: tempStr = "camera phone"; break;
                        }
                        s = tempStr;
                        s += "/ ";
                        s += ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iNRStrengthOffset;
                        s += "/" ;
                        s += ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[r]).iNRDetailOffset;
                    }
                    else
                    {
                        s = "OFF";
                    }
                    color = Color.Black;
                    break;
                default:
                    s = "";
                    break;
            }
        }

		/// <summary>
		/// Leaves image unchanged; picture cells are filled through SetChannelThumbnail and
		/// UpdateCellImage instead.
		/// </summary>
		public void GetImage(int r, int c, int w, int h, ref Image image)
        {           
        }

        /// <summary>
        /// Row headers are 1-based: row 0 shows 1.
        /// </summary>
        public void GetRowHeader(int r, ref string s, ref Font font)
        {
            s = (r + 1).ToString();
            font = null;
        }

        public void GetSummaryRowHeader(int r, ref string s, ref Font font)
        {
            s = (r + 1).ToString();
            font = null;
        }

		/// <summary>
		/// Row-hit callback from m_Table: the Start/Stop button is enabled only while an unlocked
		/// channel is selected.
		/// </summary>
		public void ChannelSelected(int r, bool bSelected)
        {
        	if(((ChannelCollection.ChannelStatusBlock)m_ChannelCol.m_ChannelStatusList[r]).status == ChannelCollection.CHANNELSTATUS.LOCKED)
			{
				buttonToggle.Enabled=false;
				return;
			}
            buttonToggle.Enabled = bSelected;
        }

		#endregion
		#region menu callback
		/// <summary>
		/// Reacts to the result of the channel dialog m_ChannelCol.Add. Results 0 to 2 rebuild both
		/// tables and the tree and disable Start/Stop; 0 also creates watchers for channels beyond
		/// the current watcher count, 1 points the watcher at m_LastIndex to its channel's In
		/// folder, and 2 disposes and removes that watcher, keeping m_Watcher parallel to the
		/// channel list.
		/// </summary>
		private void channelToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			switch(m_ChannelCol.Add())
			{				
                case 0:
					m_Table.Dispose();
					CreateTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
					Size size=this.Size;
					// Centers the rebuilt table: X is half the width left beside it.
					Point Ori = new Point((size.Width - m_Table.GetTotalWidth())/2, m_Table.m_Origin.Y);
					m_Table.MoveTable(Ori);
					m_SummaryTable.Dispose();
					CreateSummaryTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
					size=this.Size;
					Ori = new Point((size.Width - m_SummaryTable.GetTotalWidth())/2, m_SummaryTable.m_Origin.Y);
					m_SummaryTable.MoveTable(Ori);
					CreateTree();
					// New watchers start with events off; a channel begins watching when Start All
					// or Start/Stop starts it.
					for (int i = m_Watcher.Count; i < m_ChannelCol.m_Channels.Count; i++)
					{
						FileSystemWatcher watcher= new FileSystemWatcher();
						try
						{
							watcher.Path = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i]).In;
						}
						catch(Exception exc)
						{
							System.Diagnostics.Trace.WriteLine(exc.Message);
						}
						watcher.NotifyFilter = NotifyFilters.FileName| NotifyFilters.DirectoryName | NotifyFilters.LastWrite;
						watcher.InternalBufferSize = 65536;
						watcher.Filter = "*.*";
						watcher.IncludeSubdirectories = true;
						watcher.Changed += new FileSystemEventHandler(OnChanged);
						watcher.Created += new FileSystemEventHandler(OnCreated);
						watcher.Renamed += new RenamedEventHandler(OnRenamed);
						m_Watcher.Add(watcher);
					}
					// Start/Stop stays off until ChannelSelected reports a selected row in the new
					// table.
					this.buttonToggle.Enabled = false;
					break;
				case 1:
					((FileSystemWatcher)m_Watcher[m_ChannelCol.m_LastIndex]).Path = ((ChannelCollection.ChannelData)m_ChannelCol.m_Channels[m_ChannelCol.m_LastIndex]).In;
					m_Table.Dispose();
					CreateTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
					Size size1 = this.Size;
					Point Ori1 = new Point((size1.Width - m_Table.GetTotalWidth())/2, m_Table.m_Origin.Y);
					m_Table.MoveTable(Ori1);
					m_SummaryTable.Dispose();
					CreateSummaryTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
					size1=this.Size;
					Ori1 = new Point((size1.Width - m_SummaryTable.GetTotalWidth())/2, m_SummaryTable.m_Origin.Y);
					m_SummaryTable.MoveTable(Ori1);
					CreateTree();
					this.buttonToggle.Enabled = false;
					break;
				case 2:
					((FileSystemWatcher)m_Watcher[m_ChannelCol.m_LastIndex]).Dispose();
					m_Watcher.RemoveAt(m_ChannelCol.m_LastIndex);
					m_Table.Dispose();
					CreateTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
					Size size2=this.Size;
					Point Ori2 = new Point((size2.Width - m_Table.GetTotalWidth())/2, m_Table.m_Origin.Y);
					m_Table.MoveTable(Ori2);
					m_SummaryTable.Dispose();
					CreateSummaryTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
					Ori2 = new Point((this.Size.Width - m_SummaryTable.GetTotalWidth())/2, m_SummaryTable.m_Origin.Y);
					m_SummaryTable.MoveTable(Ori2);
					CreateTree();
					this.buttonToggle.Enabled = false;
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Preset editing is handed entirely to m_TemplateCol.Add.
		/// </summary>
		private void templateToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            m_TemplateCol.Add();
		}

		/// <summary>
		/// Edits the archive settings; the dialog receives the channel list by reference. On OK the
		/// timer is started or stopped only when monitoring was switched, so a timer already
		/// running keeps its schedule.
		/// </summary>
		private void archiveToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            SizeMonitor sm = new SizeMonitor(ref m_ChannelCol.m_Channels);
            bool bTemp = this.m_bSizeMonitorEnabled;
            sm.bSizeMonitorEnabled = this.m_bSizeMonitorEnabled;
            sm.MaxArchiveSize= this.m_MaxArchiveSize; 
            sm.eSizeMonitorMode = this.m_eSizeMonitorMode;

            if (sm.ShowDialog() == DialogResult.OK)
            {
                this.m_bSizeMonitorEnabled = sm.bSizeMonitorEnabled;
                this.m_MaxArchiveSize = sm.MaxArchiveSize;
                this.m_eSizeMonitorMode = sm.eSizeMonitorMode;
                if (this.m_bSizeMonitorEnabled && !bTemp)
                {
                    this.timerMain.Start();
                }
                else if (bTemp && !this.m_bSizeMonitorEnabled)
                {
                    this.timerMain.Stop();
                }
			}
		}

		/// <summary>
		/// Applies the log setting from the dialog. Turning logging on sets the flag before the
		/// message and turning it off writes the message before clearing the flag, so both changes
		/// are recorded in the log.
		/// </summary>
		private void logToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			SystemLog sl= new SystemLog();
			sl.m_bLogEnabled = m_bLogEnabled;
			sl.m_InstallPath = m_InstallPath;
			if(sl.ShowDialog() == DialogResult.OK)
			{    
				if(sl.m_bLogEnabled)
                {
					m_bLogEnabled= sl.m_bLogEnabled;
                    Log("System Logging turned ON", 0);
                }
				else
                {
                    Log("System Logging turned OFF", 0);
					m_bLogEnabled=sl.m_bLogEnabled;
                }
			}
		}

		/// <summary>
		/// After the license dialog, a demo with no days left closes the program; otherwise the
		/// status label is refreshed.
		/// </summary>
		private void licenseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.m_License.LicenseStatus();
			if (m_License.AppStatus == APPLICATIONSTATUS.APPLICATION_DEMO)
			{
				if(this.m_License.DemoDaysLeft == 0)
				{
					this.Close();
					return;
				}
			}
			this.ShowStatus();
		}

		/// <summary>
		/// Shows the About dialog with an empty mode label.
		/// </summary>
		private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
            string str="";

            About a= new About();
            a.labelMode.Text=str;
            a.ShowDialog();
		}
		#endregion

		/// <summary>
		/// View switch: sets m_DisplayMode, shows only the matching view and checks only the
		/// matching menu item; the tree and parameter handlers below do the same for their views.
		/// </summary>
		private void tableViewToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			m_DisplayMode = DISPMODE.DISP_TABLE;
			m_Table.Visible(m_DisplayMode==DISPMODE.DISP_TABLE);
			treeViewChannels.Visible = (m_DisplayMode==DISPMODE.DISP_TREE);
			this.m_SummaryTable.Visible(m_DisplayMode == DISPMODE.DISP_SUMMARY);
			this.tableViewToolStripMenuItem.Checked = true;
			this.treeViewToolStripMenuItem.Checked = false;
			this.parameterViewToolStripMenuItem.Checked = false;
		}

		private void treeViewToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			m_DisplayMode = DISPMODE.DISP_TREE;
			m_Table.Visible(m_DisplayMode==DISPMODE.DISP_TABLE);
			treeViewChannels.Visible = (m_DisplayMode==DISPMODE.DISP_TREE);
			this.m_SummaryTable.Visible(m_DisplayMode == DISPMODE.DISP_SUMMARY);
			this.tableViewToolStripMenuItem.Checked = false;
			this.treeViewToolStripMenuItem.Checked = true;
			this.parameterViewToolStripMenuItem.Checked = false;
		}

        private void parameterViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            m_DisplayMode = DISPMODE.DISP_SUMMARY;
			m_Table.Visible(m_DisplayMode==DISPMODE.DISP_TABLE);
			treeViewChannels.Visible = (m_DisplayMode==DISPMODE.DISP_TREE);
			this.m_SummaryTable.Visible(m_DisplayMode == DISPMODE.DISP_SUMMARY);
			this.tableViewToolStripMenuItem.Checked = false;
			this.treeViewToolStripMenuItem.Checked = false;
			this.parameterViewToolStripMenuItem.Checked = true;
        }

		/// <summary>
		/// Archive trimming run by timerMain every 900000 ms (15 minutes). It lists the Temp
		/// folders of channels that keep copies, oldest first, and deletes entries from the front
		/// until the total is within the limit: one shared limit in ALLCHANNEL mode, each channel's
		/// MaxArchiveSize otherwise.
		/// </summary>
		private void timerMain_Tick(object sender, System.EventArgs e)
		{
			int i, j;

            if (this.m_eSizeMonitorMode == FormMain.SIZEMONITORMODE.ALLCHANNEL)
            {
                ArrayList FolderSizeList = new ArrayList();
                for (i = 0; i < m_ChannelCol.m_Channels.Count; i++)
                {
                    ChannelCollection.ChannelData cd = (ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i];
                    if (cd.bDeleteAfterUse == false)
                    {
                        // CompileFolderSize re-sorts the whole accumulated list on each call, so
                        // after the last channel the list is ordered by creation time across all
                        // channels.
                        CompileFolderSize(cd.Temp, ref FolderSizeList);
                    }
                }
                long totalsize = 0;
                i = 0;
                for (i = 0; i < FolderSizeList.Count; i++)
                {
                    FolderSizeBlock fsb = (FolderSizeBlock)FolderSizeList[i];
                    System.Diagnostics.Trace.WriteLine(fsb.path + " : " + fsb.size.ToString());
                    totalsize += System.Convert.ToInt64(fsb.size);
                }
                System.Diagnostics.Trace.WriteLine("Folder Monitor: Total size " + totalsize);

                long maxSize = System.Convert.ToInt64(m_MaxArchiveSize);
                // Example: a limit of 1000 becomes 1,048,576,000, compared with lengths from
                // FileInfo, which are in bytes.
                maxSize *= 0x100000;

                // With 1,100,000,000 bytes listed and that limit, entries are deleted oldest first
                // until at least 51,424,000 bytes have been subtracted.
                while (totalsize > maxSize)
                {
                    FolderSizeBlock fsb = (FolderSizeBlock)FolderSizeList[0];
                    FolderSizeList.RemoveAt(0);
                    // Files are made writable by setting Archive before deleting; folders go
                    // through HardDelete, which also removes their subfolders.
                    if (fsb.eType == ITEMTYPE.ISAFILE)
                    {
                        try
                        {
                            FileInfo fi1 = new FileInfo(fsb.path);
                            fi1.Attributes = FileAttributes.Archive;
                            fi1.Delete();
                        }
                        catch (Exception e1)
                        {
                            System.Diagnostics.Trace.WriteLine(e1.ToString());
                        }
                    }
                    else
                    {
                        HardDelete(fsb.path);
                    }
                    // The size is subtracted whether or not the delete worked, so each entry is
                    // tried at most once per tick.
                    totalsize -= System.Convert.ToInt64(fsb.size);
                }
            }
            else
            {
                // deal channel by channel
                ArrayList FolderSizeList = new ArrayList();

                for (i = 0; i < m_ChannelCol.m_Channels.Count; i++)
                {
                    // PERCHANNEL: the list is rebuilt for each channel and checked against that
                    // channel's MaxArchiveSize.
                    FolderSizeList.Clear();

                    ChannelCollection.ChannelData cd;
                    cd = (ChannelCollection.ChannelData)m_ChannelCol.m_Channels[i];

                    if (cd.bDeleteAfterUse == false)
                    {
                        CompileFolderSize(cd.Temp, ref FolderSizeList);

                        long totalsize = 0;

                        for (j = 0; j < FolderSizeList.Count; j++)
                        {
                            FolderSizeBlock fsb = (FolderSizeBlock)FolderSizeList[j];
                            System.Diagnostics.Trace.WriteLine(fsb.path + " : " + fsb.size.ToString());
                            totalsize += System.Convert.ToInt64(fsb.size);
                        }
                        System.Diagnostics.Trace.WriteLine("Folder Monitor: Total size " + totalsize);

                        long maxSize = System.Convert.ToInt64(cd.MaxArchiveSize);
                        maxSize *= 0x100000;

                        while (totalsize > maxSize)
                        {
                            FolderSizeBlock fsb = (FolderSizeBlock)FolderSizeList[0];
                            FolderSizeList.RemoveAt(0);
                            if (fsb.eType == ITEMTYPE.ISAFILE)
                            {
                                try
                                {
									FileInfo fi1 = new FileInfo(fsb.path);
                                    fi1.Attributes = FileAttributes.Archive;
                                    fi1.Delete();
                                }
                                catch (Exception e1)
                                {
                                    System.Diagnostics.Trace.WriteLine(e1.ToString());
                                }
                            }
                            else
                            {
								HardDelete(fsb.path);
                            }
                            totalsize -= System.Convert.ToInt64(fsb.size);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// Rebuilds both tables for the new size, centers them and moves the tree onto the table's
		/// origin. Skipped before load completes and while minimized.
		/// </summary>
		private void FormMain_Resize(object sender, EventArgs e)
		{
			System.Diagnostics.Trace.WriteLine("Resize " + e.ToString() + "  " + Size.ToString());
			System.Diagnostics.Trace.WriteLine("Window state " + WindowState.ToString());

			if(m_bFormLoaded && WindowState != FormWindowState.Minimized)
			{
				m_Table.Dispose();
				CreateTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
				Size size = this.Size;
				Point Ori = new Point((size.Width - m_Table.GetTotalWidth())/2, m_Table.m_Origin.Y);
				m_Table.MoveTable(Ori);
				m_SummaryTable.Dispose();
				CreateSummaryTable(this.Size.Width,this.Size.Height-m_ControlsHeight);
				size = this.Size;
				Ori = new Point((size.Width - m_SummaryTable.GetTotalWidth())/2, m_SummaryTable.m_Origin.Y);
				m_SummaryTable.MoveTable(Ori);
				treeViewChannels.Location = m_Table.m_Origin;
				treeViewChannels.Size = new Size(m_Table.GetTotalWidth(),this.Size.Height-m_ControlsHeight);
			}
		}

		/// <summary>
		/// Shows the daily-limit message when the license uses a daily count and none is left;
		/// otherwise clears the label.
		/// </summary>
		private void ShowStatus()
		{
			//Feature code expiration
			if(m_License.UseDailyCount)
			{
				if(m_License.GetDailyCount()  <= 0)
				{
					labelStatus.Text="Daily Limit Exceeded!";
					return;
				}
			}
			labelStatus.Text="";
		}

        /// <summary>
        /// Adds the entries under RootPath to List and bubble-sorts the whole list by creation
        /// time, oldest first; e.g. times 3, 1, 2 end as 1, 2, 3, and equal times keep their order.
        /// </summary>
        private void CompileFolderSize(string RootPath, ref ArrayList List)
        {
            GetArchiveFolderSize(RootPath, ref List);
            for (int i = List.Count - 1; i > 0; i--)
            {
                for (int j = 0; j < i; j++)
                {
                    FolderSizeBlock fsb1 = (FolderSizeBlock)List[j];
                    FolderSizeBlock fsb2 = (FolderSizeBlock)List[j + 1];
                    if (fsb2.dt.CompareTo(fsb1.dt) < 0)
                    {
                        List[j] = fsb2;
                        List[j + 1] = fsb1;
                    }
                }
            }
        }

        /// <summary>
        /// Lists RootPath's own files as file entries and every folder below it as a folder entry;
        /// RootPath itself gets no entry and is never deleted by the trimming.
        /// </summary>
        private void GetArchiveFolderSize(string RootPath, ref ArrayList List)
        {
            DirectoryInfo di = new DirectoryInfo(RootPath);

            FolderSizeBlock fsb;

            foreach (FileInfo fi in di.GetFiles())
            {
                fsb = new FolderSizeBlock();
                fsb.eType = ITEMTYPE.ISAFILE;
                fsb.path = fi.FullName;
                fsb.size = fi.Length;
                fsb.dt = fi.CreationTime;
                List.Add(fsb);
            }

            foreach (DirectoryInfo idi in di.GetDirectories())
            {
                GetFolderSize(idi.FullName, ref List);
            }
        }

        /// <summary>
        /// Adds one folder entry sized by its direct files only, then recurses; e.g. Temp\a with 10
        /// bytes of files and Temp\a\b with 5 give entries of 10 and 5, so no byte is counted
        /// twice. Deleting a removes b as well, and b's entry later meets a missing path in
        /// HardDelete.
        /// </summary>
        private void GetFolderSize(string RootPath, ref ArrayList List)
        {
            DirectoryInfo di = new DirectoryInfo(RootPath);
            long size = 0;

            foreach (FileInfo fi in di.GetFiles())
            {
                size += fi.Length;
            }

            FolderSizeBlock fsb;
            fsb = new FolderSizeBlock();
            fsb.eType = ITEMTYPE.ISAFOLDER;
            fsb.path = RootPath;
            fsb.size = size;
            fsb.dt = di.CreationTime;
            List.Add(fsb);

            foreach (DirectoryInfo idi in di.GetDirectories())
            {
                GetFolderSize(idi.FullName, ref List);
            }
        }

        /// <summary>
        /// Timer callback on a pool thread. obj is the boxed copy made when the timer was created,
        /// so queued is false here; ON_MATURE ignores the file if it is no longer waiting.
        /// </summary>
        private void FsbMatured(System.Object obj)
        {
            FileStatusBlock fsb = (FileStatusBlock)obj;
            System.Diagnostics.Trace.WriteLine("  FSB mature: " + fsb.FileName);
            if (fsb.queued == false)
            {
                // need to add it to queue
                System.Diagnostics.Trace.WriteLine("  Timer add fsb");
                FileStatusAction(FormMain.FILESTATUSACTION.ON_MATURE, fsb.channel, fsb.FileName, false);
            }
        }

		/// <summary>
		/// Opens Explorer on a folder under the install path; the quotes keep a path with spaces as
		/// one argument.
		/// </summary>
		private void button_FoldersClicked(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("Explorer.exe","\"" + this.m_InstallPath + "\\Perfectly Clear Folders\"");
		}
	}
}
