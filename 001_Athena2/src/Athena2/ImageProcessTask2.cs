/*
 * Runs one image or PDF enhancement job at a time on a thread-pool thread and reports its state
 * changes through events. A start request goes through TaskAction, which under a lock either
 * launches Process through an asynchronous delegate and moves to PROCESS, or, when busy, parks the
 * request in a single overflow slot. When Process returns, its callback re-enters TaskAction with
 * ENDPROCESS, which collects the result and then either launches the parked request or returns to
 * IDLE. Each transition that changes the state raises ProcessStatusChanged asynchronously with a
 * ProcessEventArgs carrying the channel and file.
 */
using System;
using System.Diagnostics;
using System.IO;
using pdftron.PDF;
using Athena2;
namespace Athena2
{
	/// <summary>
	/// Payload of the status events; StartProcess, StopProcess and ENDPROCESS fill ID, Status,
	/// iChannel, Filename and bNormalExit.
	/// </summary>
	public class ProcessEventArgs : EventArgs
	{
		public int      ID;
		public int		iChannel;
		public string	Filename;
		public string	Result;
		public int		Progress;
		public ProcessStatus	Status;
		/// <summary>
		/// False when the finished Process call threw, as detected by EndInvoke in ENDPROCESS;
		/// start and stop events always set it true.
		/// </summary>
		public bool		bNormalExit;

		/// <summary>
		/// Sets Status to PROCESS for a job that is starting.
		/// </summary>
		public ProcessEventArgs (int id, string filename)
		{
			ID = id;
			Filename = filename;
			Status = ProcessStatus.PROCESS;
		}
        /// <summary>
        /// Used for state-change events; the caller fills in iChannel, Filename and bNormalExit
        /// afterwards.
        /// </summary>
        public ProcessEventArgs (int id, ProcessStatus status )
		{
			ID = id;
			Status = status;
		}
    }

    /// <summary>
    /// Perfectly Clear Image Process Task
    /// </summary>
    public class ImageProcessTask2
    {

        protected int _id;
		protected int		_iChannel;
		protected ChannelSystem.ChannelCollection.ChannelData _cd;

		protected string	_Filename;
		/// <summary>
		/// _bOverflow and the fields below it form a one-slot queue. A StartProcess while not IDLE
		/// stores the request here, and a second such request before the current job ends replaces
		/// the first.
		/// </summary>
		protected bool		_bOverflow;
		protected string	_OverflowFilename;
		protected ChannelSystem.ChannelCollection.ChannelData _OverflowChannelData;

		protected string	_OFInDir;
		protected string	_OFOutDir;
		protected string	_OFOrigDir;
		protected int		_OverflowChannel;

		/// <summary>
		/// Changed by StartProcess, StopProcess and ENDPROCESS, each of which compares the state
		/// before and after so that an event fires only on a real change.
		/// </summary>
		ProcessStatus			_procState;
		/// <summary>
		/// Both delegates are invoked from the worker thread without a null check, so they must be
		/// assigned before the first start.
		/// </summary>
		public FormMain.MethodSetThumbnail	DlgtSetThumbnail;
		public FormMain.MethodLog			DlgtLog;

        public delegate void ProcessStatusEventHandler(object sender, ProcessEventArgs e);
        /// <summary>
        /// Raised with BeginInvoke and no null check, so a handler must be attached before any
        /// state change; handlers run on a thread-pool thread, not the caller's.
        /// </summary>
        public event ProcessStatusEventHandler ProcessStatusChanged;

        public delegate void ProcessProgressEventHandler(object sender, ProcessEventArgs e);
        public event ProcessProgressEventHandler ProcessProgressChanged;
		
		/// <summary>
		/// Process uses this object both to load images and to run the enhancement on the opened
		/// object.
		/// </summary>
		protected PerfectlyClearProcess.ProcessLine	_core;

		/// <summary>
		/// Requests accepted by TaskAction; ENDPROCESS is issued by the EndProcess callback and
		/// needs its IAsyncResult.
		/// </summary>
		public enum TASKACTION {
			STARTPROCESS,
			STOPPROCESS,
			ENDPROCESS,
			GETSTATUS,
		};

        /// <summary>
        /// Each task owns its own ProcessLine and starts with an empty overflow slot. _procState is
        /// not set here, so it holds ProcessStatus's default value until the first transition.
        /// </summary>
        public ImageProcessTask2(int id)
        {
			_bOverflow=false;
            _id = id;
			_core = new PerfectlyClearProcess.ProcessLine ();
        }

        public int GetID()
        {
            return _id;
        }

		// Called asynchronously
		private delegate bool ProcessDelegate(  int 	iChannel,
												string 	filename, 
												string 	InDir, 
												string 	OutDir,
												string 	TempDir,
												bool 	bDelAfterUse, 
												bool 	bControlFileChannel,
												bool 	bWaterMark,
												bool	bNeedResize,
                        						bool	bProcessOrigSize,
                        						int		iMaxSize,
												PerfectlyClearProcess.ProcessParam		pparam,
												PerfectlyClearProcess.ManipulationParam	mparam);

		/// <summary>
		/// Serialises every state change by locking the task object; GETSTATUS and the default case
		/// only report the state. The channel, filename and ChannelData are used only by
		/// STARTPROCESS, and ar only by ENDPROCESS.
		/// </summary>
		public ProcessStatus TaskAction(TASKACTION eAction, int iChannel, string filename, 
										ChannelSystem.ChannelCollection.ChannelData cd,
										IAsyncResult ar)
		{
			lock (this)
			{
                switch (eAction)
				{
					case TASKACTION.GETSTATUS:
						return _procState;
					case TASKACTION.STARTPROCESS:
						return this.StartProcess(iChannel,filename,cd);
                   	case TASKACTION.STOPPROCESS:
						this.StopProcess();
						return _procState;
                   	case TASKACTION.ENDPROCESS:
						Trace.WriteLine("Enter EndProcess");
						// AsyncState holds the ProcessDelegate passed as the last BeginInvoke
						// argument, and EndInvoke must be called on that same delegate so the
						// finished call is reaped; an exception from Process is rethrown here,
						// logged and reported as an abnormal exit, and the line still goes on to
						// its next state.
						ProcessDelegate	dlgProc=(ProcessDelegate)ar.AsyncState;
						bool bNormalExit = true;
						try
						{
							dlgProc.EndInvoke(ar);
						}
						catch (System.Exception e)
						{
							bNormalExit = false;
							DlgtLog.Invoke("Process::Exception:"+e.ToString(),0);
						}
						// st keeps the state from before the transition. When an overflow request
						// is launched, the state is left as it was, so no event fires and the next
						// completion again arrives through EndProcess.
						ProcessStatus st=_procState;
						if (_bOverflow)
						{
							Trace.WriteLine (" Do overflow "+ _OverflowFilename);
							// The current file, channel and data switch to the parked request so
							// that later events report it.
							_Filename = _OverflowFilename;
							_iChannel = _OverflowChannel;
							_cd = _OverflowChannelData;

							// This copy mirrors StartProcess field for field; a setting added
							// there must be added here too, or overflow jobs run without it.
							PerfectlyClearProcess.ProcessParam pparam = new PerfectlyClearProcess.ProcessParam ();
							pparam.bAutoFormat = _OverflowChannelData.eFormat == ChannelSystem.ChannelCollection.OUTPUTFORMAT.OUTPUT_AUTO;
							pparam.bASS = _OverflowChannelData.bASS;
							pparam.bContrast = _OverflowChannelData.bContrast;
							pparam.bDCF = _OverflowChannelData.bDCF;
							pparam.bLightDiffusion = _OverflowChannelData.bLightDiffusion;
							pparam.bNeedResize = _OverflowChannelData.bNeedResize;
							pparam.iMaxSize = _OverflowChannelData.iMaxSize;
							pparam.iBlackEnhancement = _OverflowChannelData.iBlackEnhance;
							pparam.bNoiseRemoval=_OverflowChannelData.bNoiseRemoval;
							pparam.bProcessOrigSize = _OverflowChannelData.bProcessOrigSize;
							pparam.bRedEyeCorrection = _OverflowChannelData.bRedEyeCorrection;
							pparam.iPDFOption = _OverflowChannelData.iPDFOption;
							pparam.bSharpen=_OverflowChannelData.bSharpen;
							pparam.bSkinTone = _OverflowChannelData.bSkinTone;
							pparam.bTCC = _OverflowChannelData.bTCC;
							pparam.bTint = _OverflowChannelData.bTint;
							pparam.bVF = _OverflowChannelData.bVF;
							pparam.iCeiling = _OverflowChannelData.iCeiling;
							pparam.iContrast = _OverflowChannelData.iContrast;
							pparam.iContrastMode = _OverflowChannelData.iCurve;
							pparam.iBiasMode=_OverflowChannelData.iBias;
							pparam.fBiasScale=_OverflowChannelData.fBiasScale;
							pparam.iDCFMode = _OverflowChannelData.iDCFMode;
							pparam.iDeltaBlue = _OverflowChannelData.iDeltaBlue;
							pparam.iDeltaGreen = _OverflowChannelData.iDeltaGreen;
							pparam.iDeltaRed = _OverflowChannelData.iDeltaRed;
							pparam.iNRStrengthOffset=_OverflowChannelData.iNRStrengthOffset;
							pparam.iNRDetailOffset=_OverflowChannelData.iNRDetailOffset;
							pparam.iPresetNumber = _OverflowChannelData.iSetting;
							pparam.iQuality = _OverflowChannelData.iJPEGQuality;
							pparam.iSharpenScale = _OverflowChannelData.iSharpenScale;
							pparam.iSkinToneScale = _OverflowChannelData.iSkinToneScale;
							pparam.iStrength = _OverflowChannelData.iStrength;
							pparam.iTarget = _OverflowChannelData.iTarget;
							pparam.iTCC = _OverflowChannelData.iTCC;
							pparam.iTintMethod = _OverflowChannelData.iTintMethod;
							pparam.fTintScale = _OverflowChannelData.fTintScale;

							PerfectlyClearProcess.ManipulationParam mparam = new PerfectlyClearProcess.ManipulationParam ();
							mparam.iCroph	= _OverflowChannelData.iCroph;
							mparam.iCropw	= _OverflowChannelData.iCropw;
							mparam.iCropx	=_OverflowChannelData.iCropx;
							mparam.iCropy	=_OverflowChannelData.iCropy;
							mparam.iFlip	=_OverflowChannelData.iFlip;
							mparam.iRotate	=_OverflowChannelData.iRotate;

							ProcessDelegate	d=new ProcessDelegate (this.Process);
							// Uses the same callback as StartProcess, so this job's completion
							// re-enters ENDPROCESS and can pick up a request parked in the
							// meantime.
							d.BeginInvoke(_OverflowChannel,_OverflowFilename,
										 _OverflowChannelData.In,
										 _OverflowChannelData.Out,
										 _OverflowChannelData.Temp,
										 _OverflowChannelData.bDeleteAfterUse,
										 false,
										 false,
										 _OverflowChannelData.bNeedResize,
										 _OverflowChannelData.bProcessOrigSize,
										 _OverflowChannelData.iMaxSize,
										 pparam,mparam,
										 new AsyncCallback(EndProcess), d
											);
							// Cleared after the launch while the lock is still held, so no
							// StartProcess can park a new request in between.
							_bOverflow=false;
						}
						else
						{
							// With no parked work the task becomes free for the next StartProcess,
							// including after an ABORT.
							_procState = ProcessStatus.IDLE;
						}
						if (st != _procState)
						{
							ProcessEventArgs  evt = new ProcessEventArgs(_id, _procState);
							evt.iChannel = _iChannel;
							evt.Filename=_Filename;	
							evt.bNormalExit=bNormalExit;
							ProcessStatusChanged.BeginInvoke(this, evt,null,null);
						}
						Trace.WriteLine("Exit EndProcess");
						return _procState;
						
					default:
						return _procState;
				}
			}
		}

		/// <summary>
		/// Private and called from TaskAction with the lock held. When IDLE it records the job,
		/// copies the channel settings into ProcessParam and ManipulationParam, launches Process
		/// asynchronously and moves to PROCESS; otherwise it parks the request and leaves the state
		/// unchanged.
		/// </summary>
		private ProcessStatus StartProcess(int iChannel,string filename, ChannelSystem.ChannelCollection.ChannelData cd)
		{
			ProcessStatus	st=_procState;
			if ( _procState == ProcessStatus.IDLE)
			{
				_cd			= cd;
				_Filename = filename;
				_iChannel = iChannel;

				ProcessDelegate		d = new ProcessDelegate(this.Process);
				PerfectlyClearProcess.ProcessParam pparam = new PerfectlyClearProcess.ProcessParam ();
				// Only OUTPUT_AUTO enables automatic format choice; any other format value leaves
				// bAutoFormat false.
				pparam.bAutoFormat = cd.eFormat == ChannelSystem.ChannelCollection.OUTPUTFORMAT.OUTPUT_AUTO;
				pparam.bASS = cd.bASS;
				pparam.bContrast = cd.bContrast;
				pparam.bDCF = cd.bDCF;
				pparam.bLightDiffusion = cd.bLightDiffusion;
				pparam.bNeedResize = cd.bNeedResize;
				pparam.iMaxSize = cd.iMaxSize;
				pparam.iBlackEnhancement = cd.iBlackEnhance;
				pparam.bNoiseRemoval=cd.bNoiseRemoval;
				pparam.bProcessOrigSize = cd.bProcessOrigSize;
				pparam.bRedEyeCorrection = cd.bRedEyeCorrection;
				pparam.iPDFOption = cd.iPDFOption;
				pparam.bSharpen=cd.bSharpen;
				pparam.bSkinTone = cd.bSkinTone;
				pparam.bTCC = cd.bTCC;
				pparam.bTint = cd.bTint;
				pparam.bVF = cd.bVF;
				pparam.iCeiling = cd.iCeiling;
				pparam.iContrast = cd.iContrast;
				pparam.iContrastMode = cd.iCurve;
				pparam.iBiasMode=cd.iBias;
				pparam.fBiasScale=cd.fBiasScale;
				pparam.iDCFMode = cd.iDCFMode;
				pparam.iDeltaBlue = cd.iDeltaBlue;
				pparam.iDeltaGreen = cd.iDeltaGreen;
				pparam.iDeltaRed = cd.iDeltaRed;
				pparam.iNRStrengthOffset=cd.iNRStrengthOffset;
				pparam.iNRDetailOffset=cd.iNRDetailOffset;
				pparam.iPresetNumber = cd.iSetting;
				pparam.iQuality = cd.iJPEGQuality;
				pparam.iSharpenScale = cd.iSharpenScale;
				pparam.iSkinToneScale = cd.iSkinToneScale;
				pparam.iStrength = cd.iStrength;
				pparam.iTarget = cd.iTarget;
				pparam.iTCC = cd.iTCC;
				pparam.iTintMethod = cd.iTintMethod;
				pparam.fTintScale = cd.fTintScale;

				PerfectlyClearProcess.ManipulationParam mparam = new PerfectlyClearProcess.ManipulationParam ();
				mparam.iCroph	= cd.iCroph;
				mparam.iCropw	= cd.iCropw;
				mparam.iCropx	= cd.iCropx;
				mparam.iCropy	= cd.iCropy;
				mparam.iFlip	= cd.iFlip;
				mparam.iRotate	= cd.iRotate;

				// The control-file-channel and watermark flags are always passed as false.
				d.BeginInvoke(	iChannel, 
								filename, 
								cd.In, 
								cd.Out, 
								cd.Temp,
                        		cd.bDeleteAfterUse, 
								false,
								false,
								cd.bNeedResize,
								cd.bProcessOrigSize,
								cd.iMaxSize,
								pparam,mparam,
								new AsyncCallback(EndProcess), d 
								);
				// Set after BeginInvoke but still inside the lock, so the completion callback,
				// which must take the same lock, cannot see the old state.
				_procState = ProcessStatus.PROCESS;
			}
			else
			{
				Trace.WriteLine(" Reject task "+ filename);
				_OverflowFilename = filename;
				_OverflowChannelData = cd;
				_bOverflow = true;
				_OverflowChannel = iChannel;
			}
			if (st != _procState)
			{
				ProcessEventArgs  evt = new ProcessEventArgs(_id, _procState);
				evt.iChannel = _iChannel;
				evt.Filename=_Filename;
				evt.bNormalExit=true;
				ProcessStatusChanged.BeginInvoke(this, evt,null,null);
			}
			return _procState;
		}

		/// <summary>
		/// Only marks a running job as ABORT and announces it. The Process call already in flight
		/// keeps running, and the state goes back to IDLE when it completes with no parked request.
		/// </summary>
		public void StopProcess()
		{
			ProcessStatus	st=_procState;
			if (_procState == ProcessStatus.PROCESS)
			{
				_procState = ProcessStatus.ABORT;
			}
			if (st != _procState)
			{
				ProcessEventArgs evt = new ProcessEventArgs(_id, _procState);
				evt.iChannel = _iChannel;
				evt.Filename=_Filename;
				evt.bNormalExit=true;
				ProcessStatusChanged.BeginInvoke(this, evt,null,null);
			}
		}

		/// <summary>
		/// Asynchronous process Method
		/// </summary>
		private bool Process(int 	iChannel,
							string 	filename, 
							string 	InDir, 
							string 	OutDir,
							string 	TempDir,
							bool 	bDelAfterUse, 
							bool 	bControlFileChannel,
							bool 	bWaterMark,
							bool	bNeedResize,
                        	bool	bProcessOrigSize,
                        	int		iMaxSize,
							PerfectlyClearProcess.ProcessParam		pparam,
							PerfectlyClearProcess.ManipulationParam	mparam)
		{
			// Runs on a thread-pool thread and returns true only when the file was opened.
			// ENDPROCESS does not look at this value.
			_iChannel = iChannel;
			bool	bRet = false;
			PerfectlyClearProcess.ATIOBJECT	pobj=new PerfectlyClearProcess.ATIOBJECT ();
			
			//Open the file
			string ext = System.IO.Path.GetExtension (filename).ToUpper ();
			// The match is case-insensitive through ToUpper, and only these four exact extensions
			// count as images. Names such as .JPEG or .TIFF fall through both branches and leave
			// bRet false.
			if (ext.CompareTo (".JPG") == 0 || ext.CompareTo (".BMP") == 0 ||
					ext.CompareTo (".PNG") == 0 || ext.CompareTo (".TIF") == 0)
			{
				pobj.eType = PerfectlyClearProcess.ATIOBJECTTYPE.IMAGE;
				try
				{
					// Downscaling happens only when resizing is on and the original size is not
					// forced; iMaxSize is compared with a pixel count, not an edge length.
					if ( bNeedResize && !bProcessOrigSize )
					{
						System.Drawing.Bitmap	b = _core.ReadImage (filename);
						int	count = b.Width*b.Height;
						if ( count > iMaxSize )
						{
							double aspectRatio = (double)b.Width/b.Height;
							// Scales so the pixel count is about iMaxSize while keeping the aspect
							// ratio. For 4000x3000 and iMaxSize 3,000,000, the aspect is 1.333, ww
							// = sqrt(4,000,000) = 2000 and hh = 1500, giving 3,000,000 pixels;
							// truncation to int can make it slightly smaller.
							double ww=(float)Math.Sqrt (iMaxSize*aspectRatio);
							double hh=ww/aspectRatio;
							System.Drawing.Size	size=new System.Drawing.Size ((int)ww,(int)hh);
							pobj.image = new System.Drawing.Bitmap (b,size);
							// The full-size source is disposed once the scaled copy exists; in the
							// else branch the same Bitmap becomes pobj.image and must stay alive.
							b.Dispose ();
							System.Diagnostics.Trace.WriteLine (" Preproc resize "+size.ToString ());
						}
						else
						{
							pobj.image = b;
						}
					}
					else
					{
						pobj.image = _core.ReadImage (filename);
					}
					bRet = true;
				}
				catch (System.Exception)
				{
					Trace.WriteLine (" ***Exception: Read image");
					// Resetting the type to NONE is what stops the finally block from sending a
					// thumbnail for a failed read.
					pobj.eType = PerfectlyClearProcess.ATIOBJECTTYPE.NONE;
					 DlgtLog.Invoke("Process::Exception: Reading "+filename,0);
				}
				finally
				{
					if (pobj.eType == PerfectlyClearProcess.ATIOBJECTTYPE.IMAGE)
						DlgtSetThumbnail.Invoke (iChannel,(int)FormMain.COLID.COL_PICTURE,pobj.image);
				}
			}
			else if (ext.CompareTo (".PDF") == 0)
			{
				pobj.eType = PerfectlyClearProcess.ATIOBJECTTYPE.PDF;
				 try
				 {
					// The PDF is opened with PDFNet's PDFDoc; a failure is logged with the full
					// exception and leaves bRet false, so nothing is processed.
					pobj.pdf = new PDFDoc (filename);  
					bRet = true;
				 }
				 catch (System.Exception e)
				 {
					pobj.eType = PerfectlyClearProcess.ATIOBJECTTYPE.NONE;
					DlgtLog.Invoke("Process::Exception:"+e.ToString(),0);
				 }
					
			}

			//Then Process
			if (bRet)
				_core.ProcessObject	(pobj, filename, InDir, OutDir, TempDir, bDelAfterUse, bControlFileChannel, bWaterMark, pparam, mparam);

			Trace.WriteLine("Exiting Process");
			// A false result is not reported as an abnormal exit, because bNormalExit reflects
			// only exceptions that escape Process.
			return bRet;
		}

		/// <summary>
		/// AsyncCallback for every launched Process. It funnels into TaskAction so that the lock
		/// orders it with concurrent start requests; the channel, filename and new ChannelData
		/// passed here are not read by ENDPROCESS.
		/// </summary>
		private void EndProcess(IAsyncResult ar)
		{
			TaskAction(TASKACTION.ENDPROCESS,0,"", new ChannelSystem.ChannelCollection.ChannelData(),ar);
		}// EndProcess
	}
}
