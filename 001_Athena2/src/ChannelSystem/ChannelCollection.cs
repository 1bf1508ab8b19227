/*
 * Keeps the program's channel configurations in one list and a runtime status block for each
 * channel in a second list, and stores the configurations under a key in the current user's
 * registry hive. The constructor loads them with Serialize(false). That call either builds the
 * eleven preset channels, loads saved channels, or loads older saved channels and then appends the
 * presets. Dispose writes the whole list back with Serialize(true), and ExportChannels and
 * ImportChannels move the same fields through a binary file. CheckChannel and both SanityCheck
 * overloads test folder paths, show a message box for each problem and return bit flags. Each
 * channel added inside this class goes into m_Channels and m_ChannelStatusList together, so index
 * i in one list matches index i in the other.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Collections.Specialized;
using Microsoft.Win32;

namespace ChannelSystem
{
	/// <summary>
	/// Serialize is private and only Dispose calls it with true, so channels added or edited in
	/// memory reach the registry only if the owner calls Dispose before exit.
	/// </summary>
	public class ChannelCollection
	{
		//enumeration constants
		public enum CHANNELSTATUS {RUNNING,STOPPED,LOCKED};
		/// <summary>
		/// Both the registry and the export file store this as its integer value, 0 for OUTPUT_AUTO
		/// and 1 for OUTPUT_JPEG. On import, 0 maps back to OUTPUT_AUTO and any other integer maps
		/// to OUTPUT_JPEG.
		/// </summary>
		public enum OUTPUTFORMAT {OUTPUT_AUTO,OUTPUT_JPEG};
		/// <summary>
		/// Stored as an integer under the registry value "Monitor". When that value, "Trigger" or
		/// "RelPath" cannot be read, a loaded channel falls back to MONITOR_PICTUREFILE with empty
		/// trigger strings.
		/// </summary>
		public enum MONITORMODE {MONITOR_PICTUREFILE,MONITOR_TRIGGERFILE,MONITOR_CONTROLFILE};
		
		//trigger file monitoring status block for pending files
		public struct TriggerInfoBlock
		{
			/// <summary>
			/// Saved under "Trigger". Every preset starts with an empty string, and a failed
			/// registry read of the monitor group also sets it to empty.
			/// </summary>
			public string TriggerFileName;
			/// <summary>
			/// Saved under "RelPath" and read in the same try group as "Monitor" and "Trigger", so
			/// if any one of the three is missing, all three are reset together.
			/// </summary>
			public string RelativePathOfPictures;
			/// <summary>
			/// Neither Serialize nor ExportChannels_v1000 writes this field, so whatever is stored
			/// here does not come back after a reload or an import.
			/// </summary>
			public string AbsolutePathOfPictures;
			/// <summary>
			/// Every load path and every preset creates a new empty ArrayList here, and the list is
			/// never persisted. A freshly loaded channel therefore starts with no pending trigger
			/// entries.
			/// </summary>
			public ArrayList TriggerFileStatusList;
			/// <summary>
			/// A new Mutex is created for each channel on every path that builds one. ChannelData
			/// is a struct, so copying a channel copies this reference: all copies share one Mutex
			/// and one status list.
			/// </summary>
			public Mutex MutTriggerFileStatus;
			/// <summary>
			/// Saved as "Delay". It is 1 for every preset and also when the registry value is
			/// missing.
			/// </summary>
			public int iDelay;
		}

		//channel data block
		public struct ChannelData
		{
			//internal
			public string Name;
			/// <summary>
			/// Converted to and from int on every save and load. The registry reader defaults it to
			/// MONITOR_PICTUREFILE, but the file import casts whatever integer the file holds.
			/// </summary>
			public MONITORMODE eMonitorMode;
			/// <summary>
			/// ChannelData is a value type, so reading it out of m_Channels yields a copy.
			/// Assigning to tib fields on that copy does not change the stored channel until the
			/// whole struct is written back into the ArrayList.
			/// </summary>
			public TriggerInfoBlock tib;
			/// <summary>
			/// Still round-trips through the registry as "Maxarchive" and through the export file.
			/// It falls back to 500 when the registry value is missing.
			/// </summary>
			public int MaxArchiveSize;	//not used really

			//external
			//change
			public int iDeltaRed;
			/// <summary>
			/// The three deltas are read in one try block. If deltar, deltag or deltab is missing,
			/// all three become 0, including any that were already read successfully.
			/// </summary>
			public int iDeltaGreen;
			/// <summary>
			/// Written and exported right after iDeltaGreen. The import reads the three deltas in
			/// red, green, blue order, so that order has to stay the same in both places.
			/// </summary>
			public int iDeltaBlue;

			//picture size
			public bool bNeedResize;
			/// <summary>
			/// Persisted as 0 or 1 under "Procorig", and a load treats only 1 as true. If "Resize",
			/// "Procorig" or "MaxSize" is missing, the fallback is bNeedResize false,
			/// bProcessOrigSize true and iMaxSize 3000000.
			/// </summary>
			public bool bProcessOrigSize;
			/// <summary>
			/// Every preset uses 3000000, and so does the registry fallback. It is saved as
			/// "MaxSize".
			/// </summary>
			public int iMaxSize;

			//target output picture format
			public OUTPUTFORMAT eFormat;
			/// <summary>
			/// Read from "Qual" outside any try block, so a missing value gets no default here.
			/// Every preset uses 90.
			/// </summary>
			public int iJPEGQuality;	//JPEG quality in percentage.

			//Need to keep the original picture?
			public bool bDeleteAfterUse;

			//input, output and temp directory in absolute path
			public string In;
			/// <summary>
			/// CheckChannel adds 2 to its result when this folder does not exist and 8 when it
			/// equals In. Either case makes a loaded channel LOCKED.
			/// </summary>
			public string Out;
			/// <summary>
			/// CheckChannel tests this folder's existence only when bDeleteAfterUse is false, but
			/// it always compares it with In, adding 16 on a match. CreateShortcut likewise creates
			/// it only when originals are kept.
			/// </summary>
			public string Temp;
			
			/// <summary>
			/// Stored as 0 or 1 under "bTint". Of the presets, only the two tint-removal ones set
			/// it to true.
			/// </summary>
			public bool bTint;
			/// <summary>
			/// Stored raw as "iTint". The presets use 0, 1 or 3, and the code here does not
			/// interpret the value.
			/// </summary>
			public int iTintMethod;
			/// <summary>
			/// The registry holds this as an int scaled by 10 and truncated. For example, 0.5 is
			/// saved as 5 and read back as 0.5, but 0.95 is saved as 9 and read back as 0.9. The
			/// binary export has no field for it, so an imported channel gets 0.
			/// </summary>
			public float fTintScale;

			/// <summary>
			/// Stored as 0 or 1 under "bTCC", and read outside any try block.
			/// </summary>
			public bool bTCC;
			/// <summary>
			/// Saved as "BlkEnh" and read in the bias group. When that group fails it becomes 12.
			/// The export file does not carry it, so an imported channel gets 0.
			/// </summary>
			public int iBlackEnhance;

			/// <summary>
			/// Stored as 0 or 1 under "bVF", and read outside any try block.
			/// </summary>
			public bool bVF;
			/// <summary>
			/// Stored as 0 or 1 under "bASS", and read outside any try block.
			/// </summary>
			public bool bASS;

			/// <summary>
			/// Stored as 0 or 1 under "bSharpen". Every preset turns it on.
			/// </summary>
			public bool bSharpen;
			/// <summary>
			/// Saved as "sharpscale". It leads a try group that falls back to 10 when any member of
			/// the group is missing.
			/// </summary>
			public int iSharpenScale;

			/// <summary>
			/// Stored as 0 or 1 under "bContrast". The fix-dark preset turns it off but still sets
			/// iContrast to 25.
			/// </summary>
			public bool bContrast;
			/// <summary>
			/// Stored under "iTCC", and read outside any try block.
			/// </summary>
			public int iTCC;
			/// <summary>
			/// Every preset sets 80. It is saved under "iStrength".
			/// </summary>
			public int iStrength;
			/// <summary>
			/// Saved as "iCeiling". Preset values range from 60 to 125.
			/// </summary>
			public int iCeiling;
			/// <summary>
			/// Saved as "iTarget". Preset values range from 55 to 65.
			/// </summary>
			public int iTarget;
			/// <summary>
			/// Saved as "iContrast". Preset values range from 25 to 100.
			/// </summary>
			public int iContrast;
			/// <summary>
			/// Saved as "Curve" in a try block of its own, falling back to 0. Preset values are 0,
			/// 1, 2 or 18.
			/// </summary>
			public int iCurve;
			/// <summary>
			/// Saved as "Bias". The current-format registry load caps it at 3, so a saved 5 loads
			/// as 3, while negative values pass through. The export file does not carry it.
			/// </summary>
			public int iBias;
			/// <summary>
			/// The registry holds this as an int scaled by 100 and truncated. For example, 0.4 is
			/// saved as 40 and loads back as 0.4, and 1.0 is saved as 100. It falls back to 1 and
			/// is absent from the export file.
			/// </summary>
			public float fBiasScale;

			/// <summary>
			/// Stored as 0 or 1 under "lghtdffsn". It is true only in the older portrait preset.
			/// </summary>
			public bool bLightDiffusion;

			/// <summary>
			/// Stored as "dcf" in the same try group as the sharpen scale. A failure anywhere in
			/// that group resets it to false.
			/// </summary>
			public bool bDCF;
			/// <summary>
			/// Saved as "dcfmode". It is 0 in every preset except the older vivid one, which uses
			/// 1.
			/// </summary>
			public int iDCFMode;

			/// <summary>
			/// Stored as "skintone". When it is true, iSkinToneScale carries the amount, and the
			/// presets use 2, 3 or 5.
			/// </summary>
			public bool bSkinTone;
			/// <summary>
			/// Saved as "skintonescale". It falls back to 10 along with the rest of its try group.
			/// </summary>
			public int iSkinToneScale;

			/// <summary>
			/// Stored as "noiseremoval". Like the other members of its group, it resets to false if
			/// any value in the group is missing.
			/// </summary>
			public bool bNoiseRemoval;
			/// <summary>
			/// Saved as "nwsetting". Only the newer portrait preset uses 1, and every other preset
			/// uses 0.
			/// </summary>
			public int iSetting;
			/// <summary>
			/// Saved as "nrstrength" and read in its own try block, so a missing value ends up as 0
			/// on both load paths.
			/// </summary>
			public int iNRStrengthOffset;
			/// <summary>
			/// Saved as "nrdetail" and read together with nrstrength. If either is missing, both
			/// become 0.
			/// </summary>
			public int iNRDetailOffset;

			/// <summary>
			/// Stored as "redeye". The landscape, camera-phone and the second printing preset leave
			/// it off.
			/// </summary>
			public bool bRedEyeCorrection;

			//crop
			public int iCropx;
			/// <summary>
			/// None of the crop, rotate or flip fields is written to the registry or the export
			/// file, so a loaded channel always starts them at 0.
			/// </summary>
			public int iCropy;
			/// <summary>
			/// Not persisted, like iCropx. ChannelData is created with new, so it begins at 0.
			/// </summary>
			public int iCropw;
			/// <summary>
			/// Not persisted, so it is 0 after any load or import.
			/// </summary>
			public int iCroph;
			//rotate
			public int iRotate;
			//mirror
			public int iFlip;

			//verifier
			public string TriggerFilePath;
			
			//PDF output option
			public int iPDFOption;
		}

		//channel status block
		public struct ChannelStatusBlock
		{
			/// <summary>
			/// On load, a channel gets STOPPED when CheckChannel returns 0 and LOCKED otherwise.
			/// Presets always start STOPPED because CreateShortcut has just created their folders.
			/// </summary>
			public CHANNELSTATUS status;	//channel status
			/// <summary>
			/// Every path that adds a channel creates a new empty StringCollection here.
			/// </summary>
			public StringCollection folders;	//active folders 
			/// <summary>
			/// Reset to 0 whenever a channel is loaded, imported or created. The count is not
			/// persisted.
			/// </summary>
			public int pending;		//number pending files in the input folder
			/// <summary>
			/// Always initialised to 0 alongside pending and skipped.
			/// </summary>
			public int processed;	//number of processed files - not used really
			/// <summary>
			/// Always initialised to 0. No code here updates it after that.
			/// </summary>
			public int skipped;		//number of skipped files - not used really
		}

		//task info transfer between channel thread and task thread
		public struct TaskInfoBlock
		{
			/// <summary>
			/// This is a position in m_Channels. Because m_ChannelStatusList is kept at the same
			/// index, the same number also finds the channel's status block.
			/// </summary>
			public int Channel;		//channel index to the channel collection array
			public string FileName;	//picture file name.
			/// <summary>
			/// A struct copy of the channel, so the scalar settings are snapshots, while tib's
			/// Mutex and status list stay shared with the entry in m_Channels.
			/// </summary>
			public ChannelCollection.ChannelData CData;	//channel configuration data
		}

		//member variables
		public string m_InstallPath;	//installation directory
		/// <summary>
		/// The constructor appends "\\Channels" to the passed path, so a regpath of A becomes
		/// A\Channels under HKEY_CURRENT_USER. Every save deletes and rebuilds this entire subtree.
		/// </summary>
		public string m_MainRegPath;	//registry path for storing channel data
		/// <summary>
		/// Holds boxed ChannelData values. Each read needs a cast and gives a copy, so any edit has
		/// to be stored back by index.
		/// </summary>
		public ArrayList	m_Channels;		//channel collection array
		/// <summary>
		/// Kept only to be handed on to formNewChannel in Add. This class does not read it.
		/// </summary>
		public ArrayList	m_Templates;	//not used really
		/// <summary>
		/// Holds boxed ChannelStatusBlock values that stay index-aligned with m_Channels. Removing
		/// or reordering one list without the other breaks that pairing.
		/// </summary>
		public ArrayList	m_ChannelStatusList;	//channel status array
		/// <summary>
		/// Updated only by Add, and only when the dialog closes with No or Abort. On those results
		/// it takes the dialog's own m_LastIndex.
		/// </summary>
		public int m_LastIndex;		//current index to the channel collection array

		/// <summary>
		/// When this is true, the registry load does not read saved channels. It builds the eleven
		/// presets instead, and the next save replaces the stored set with them.
		/// </summary>
		public bool m_bFirstRun;	//flag indicating the first installation
		/// <summary>
		/// On the registry load, only the value 5 selects the current-format reader. Any other
		/// value, when not on a first run, takes the older path that filters out eight preset
		/// names.
		/// </summary>
		public int m_iVersion;		//flag for pdf production option

		//constructor
		public ChannelCollection(string install, string regpath, ArrayList tc, bool bFirst, int iVersion)
		{
			//assume the volume will be the same
			m_InstallPath = install;
			m_MainRegPath = regpath;
			// Turns the caller's application key into the parent key of the numbered channel
			// subkeys. Serialize relies on the combined path for reading, deleting and recreating.
			m_MainRegPath += "\\Channels";
			// Both lists must exist before the Serialize(false) call below, because every load
			// path appends to them.
			m_Channels			= new ArrayList();
			m_ChannelStatusList	= new ArrayList();
			// Stores the caller's list reference, not a copy, so changes the caller makes later
			// are seen by Add.
			m_Templates			= tc;
			m_bFirstRun			= bFirst;
			// Must be assigned before Serialize(false) runs, since that call branches on it.
			m_iVersion			= iVersion;

			//read configuration data
			Serialize(false);
		}

		//destructor
		public void Dispose()
		{
			//save configuration data
			Serialize(true);
		}

		//add a channel
		public int Add()
		{
			// Maps the dialog result to a code: Yes gives 0, No gives 1, Abort gives 2, and Cancel
			// or anything else gives 3. No and Abort copy the dialog's m_LastIndex.
			int ret = 0;
			// The dialog receives this instance, m_Channels by ref, the templates and the status
			// list. This method only reads the dialog's result and its m_LastIndex afterwards.
			formNewChannel channel = new formNewChannel(m_InstallPath, this, ref m_Channels, m_Templates, m_ChannelStatusList);
			// ShowDialog blocks until the form closes, so DialogResult and m_LastIndex are final
			// when the switch reads them.
			channel.ShowDialog();
			switch(channel.DialogResult)
			{
				case DialogResult.Yes:
					ret = 0;
					break;
				case DialogResult.No:
					ret = 1;
					m_LastIndex = channel.m_LastIndex;
					break;
				case DialogResult.Abort:
					ret = 2;
					m_LastIndex = channel.m_LastIndex;
					break;
				case DialogResult.Cancel:
					ret = 3;
					break;
				default:
					ret = 3;
					break;
			}

			return ret;
		}

		//check paths to determine the validity of a channel
		public int CheckChannel(ChannelData cd)
		{
			// Builds a bit sum: 1 when the input folder is missing, 2 when the output folder is
			// missing, 4 when the temp folder is missing and originals are kept, 8 when input
			// equals output, and 16 when input equals temp. For example, a missing output folder
			// plus In equal to Out gives 2 + 8 = 10, and 0 means the channel passes.
			int ret = 0;

			// Directory.Exists returns false instead of throwing for missing or inaccessible
			// folders, so every problem is reported and summed rather than stopping at the first.
			if (!Directory.Exists(cd.In) )
			{
				MessageBox.Show (cd.In.ToString () + " does not exist.", "Channel error");
				ret ++;
			}
			if (!Directory.Exists(cd.Out) )
			{
				MessageBox.Show (cd.Out.ToString () + " does not exist.", "Channel error");
				ret += 2;
			}
			// The temp folder is only needed when originals are kept, so a channel that deletes
			// its inputs after use may name a folder that does not exist.
			if ( !cd.bDeleteAfterUse && !Directory.Exists (cd.Temp))
			{
				MessageBox.Show (cd.Temp.ToString () + " does not exist.", "Channel error");
				ret += 4;
			}
			// string.Equals compares ordinally and is case-sensitive. Paths that differ only in
			// letter case or in a trailing backslash therefore count as different here.
			if(cd.In.Equals(cd.Out))
			{
				MessageBox.Show("Common folder for both input and output not allowed.", "Channel error");
				ret += 8;
			}
			// This comparison runs whether or not bDeleteAfterUse is set, unlike the temp
			// existence check above.
			if(cd.In.Equals(cd.Temp))
			{
				MessageBox.Show("Cannot move pictures to input folder after processing.", "Channel error");
				ret += 16;
			}

			// The load and import paths only test this result against zero to choose STOPPED or
			// LOCKED. Other callers can decode the individual bits.
			return ret;
		}

		//sanity check provided channel against existing ones
		public int SanityCheck(ChannelData cd)
		{
			int i;
			// cd is compared with every stored channel. Each conflict shows its own message box,
			// and the channel number in the message is index + 1.
			int count = m_Channels.Count;
			// Three bit flags are ORed in: 0x1 for a shared input, 0x10 when cd's output is
			// another channel's input, and 0x100 when cd's input is another channel's output. For
			// example, if channel 1 shares cd's input and channel 3's output equals cd's input,
			// the result is 0x101 and two messages appear.
			int ret = 0;

			//compare input paths
			for(i=0; i<count; i++)
			{
				ChannelData data = (ChannelData) m_Channels[i];
				// Two channels watching the same input folder is reported, and it sets the lowest
				// bit however many channels match.
				if(data.In.Equals(cd.In))
				{
					MessageBox.Show("Input folder conflict with channel "+(i+1).ToString(), "Channel error");
					ret |= 0x00000001;
				}
			}

			//compare output path to input path; temp path to input path
			//check with existing channel configurations
			for(i=0; i<count; i++)
			{
				ChannelData data = (ChannelData) m_Channels[i];
				// If cd's output were another channel's input, one channel's results would become
				// another channel's pictures, which the message calls recursive.
				if(data.In.Equals(cd.Out))
				{
					MessageBox.Show("Recursive activity not allowed with channel "+(i+1).ToString(), "Channel error");
					ret |= 0x00000010;
				}
			}
			for(i=0; i<count; i++)
			{
				ChannelData data = (ChannelData) m_Channels[i];
				// This is the reverse direction: an existing channel's output feeding cd's input.
				// The comparison is exact and case-sensitive, like the other checks.
				if(data.Out.Equals(cd.In))
				{
					MessageBox.Show("Recursive activity not allowed with channel "+(i+1).ToString(), "Channel error");
					ret |= 0x00000100;
				}
			}

			// A nonzero result means at least one message box has already been shown. Each bit is
			// set at most once, however many channels conflict.
			return ret;
		}

		//sanity check for the overall channel configurations
        //subset of the SanityCheck()
		public int SanityCheck()
		{
			int i;
			int j;
			// Checks the stored set against itself and does not compare temp folders. For n
			// channels, the first loop makes n(n-1)/2 comparisons and the second makes n².
			int count = m_Channels.Count;
			int ret = 0;
			
			//check input paths
			for(i=0; i<count; i++)
			{
				ChannelData data1 = (ChannelData) m_Channels[i];
				// Starting j at i+1 reports each pair of channels that share an input once, not
				// twice. For example, with three channels sharing one input, it reports 1&2, 1&3
				// and 2&3.
				for(j=i+1; j<count; j++)
				{
					ChannelData data2 = (ChannelData) m_Channels[j];
					if(data1.In.Equals(data2.In))
					{
						MessageBox.Show("Common input folder not allowed for channel "+(i+1).ToString()+" and "+(j+1).ToString(), "Channel error");
						ret |= 0x00000001;
					}
				}
			}

			//check output path with input path
			for(i=0; i<count; i++)
			{
				ChannelData data1 = (ChannelData) m_Channels[i];
				// Here j runs over every index, including i, so a channel whose own input equals
				// its own output is reported paired with itself.
				for(j=0; j<count; j++)
				{
					ChannelData data2 = (ChannelData) m_Channels[j];
					if(data1.In.Equals(data2.Out))
					{
						MessageBox.Show("Recursive activity not allowed for channel "+(i+1).ToString()+" and "+(j+1).ToString(), "Channel error");
						ret |= 0x00000010;
					}
				}
			}

			// Uses the same bit values as the overload above: 0x1 for any shared input and 0x10
			// for any output-to-input link.
			return ret;
		}

		//serializing configurations to/from the registry
		//bWriteChannels specifies the direction of this function
		private void Serialize(bool bWriteChannels)
		{	
			// The variables are shared by both directions. itemp carries the scaled float and enum
			// values to and from their int registry form.
			int i;
			RegistryKey rkMain;
			RegistryKey rkThis;
			int itemp;
			// True writes the in-memory channels out, and false reads them in during construction.
			if(bWriteChannels)
			{
				//writing channel data to the registry
				try
				{
					// Deleting the old tree first removes subkeys left behind by channels deleted
					// since the last save. If the key is absent, for example on the very first
					// save, the exception is only traced.
					Registry.CurrentUser.DeleteSubKeyTree(m_MainRegPath);
				}
				catch (Exception rke)
				{
					Trace.WriteLine(rke.Message);
				}
				
				// CreateSubKey opens the key if it exists or creates it, returning a writable key.
				rkMain = Registry.CurrentUser.CreateSubKey(m_MainRegPath);
				Trace.WriteLine(rkMain.Name);

				// The count comes first. The reader loops from 0 to nchan - 1 and opens subkeys
				// named by the decimal index, so subkey order is channel order.
				rkMain.SetValue("nchan", m_Channels.Count);
				for(i=0; i<m_Channels.Count; i++)
				{
					// Subkey names are "0", "1", and so on, matching OpenSubKey(i.ToString()) on
					// the read side.
					rkThis = rkMain.CreateSubKey(i.ToString());
					ChannelData cd = (ChannelData) m_Channels[i];
					// A failed write skips the rest of this channel's values, but the loop still
					// moves on and nchan stays at the full count. A later read then applies
					// fallbacks to the missing values.
					try
					{
						rkThis.SetValue("Name", cd.Name);
						// Writes 0 for OUTPUT_AUTO and 1 for any other value. The registry loader
						// casts that int straight back to the enum.
						rkThis.SetValue("Format", cd.eFormat==OUTPUTFORMAT.OUTPUT_AUTO?(int)OUTPUTFORMAT.OUTPUT_AUTO:(int)OUTPUTFORMAT.OUTPUT_JPEG);
						// The enum is stored as its underlying int because the reader unboxes each
						// registry value with an (int) cast.
						itemp = (int)cd.eMonitorMode;
						rkThis.SetValue("Monitor", itemp);
						// A null trigger name or relative path makes SetValue throw, which skips
						// this channel's remaining values through the catch below.
						rkThis.SetValue("Trigger", cd.tib.TriggerFileName);
						rkThis.SetValue("RelPath", cd.tib.RelativePathOfPictures);
						
						rkThis.SetValue("Delay", cd.tib.iDelay);
						rkThis.SetValue("Qual", cd.iJPEGQuality);
						// Booleans are stored as 1 or 0. The reader accepts only exactly 1 as
						// true, so any other number loads as false.
						rkThis.SetValue("Resize", cd.bNeedResize?1:0);
						rkThis.SetValue("Procorig", cd.bProcessOrigSize?1:0);
						rkThis.SetValue("MaxSize", cd.iMaxSize);
						rkThis.SetValue("Maxarchive", cd.MaxArchiveSize);
						rkThis.SetValue("In", cd.In);
						rkThis.SetValue("Out", cd.Out);
						rkThis.SetValue("Temp", cd.Temp);
						rkThis.SetValue("Del", cd.bDeleteAfterUse?1:0);
						rkThis.SetValue("bTint", cd.bTint?1:0);
						rkThis.SetValue("iTint", cd.iTintMethod);
						// Scaled by 10 and truncated. For example, 0.5 becomes 5 and 0.9 becomes
						// 9, and the loader divides by 10.
						itemp = (int)(cd.fTintScale*10.0f);
						rkThis.SetValue("fTintScale", itemp);
						rkThis.SetValue("bTCC", cd.bTCC?1:0);
						rkThis.SetValue("bVF", cd.bVF?1:0);
						rkThis.SetValue("bASS", cd.bASS?1:0);
						rkThis.SetValue("bSharpen", cd.bSharpen?1:0);
						rkThis.SetValue("sharpscale", cd.iSharpenScale);
						rkThis.SetValue("bContrast", cd.bContrast?1:0);
						rkThis.SetValue("iTCC", cd.iTCC);
						rkThis.SetValue("BlkEnh", cd.iBlackEnhance);
						rkThis.SetValue("iStrength", cd.iStrength);
						rkThis.SetValue("iCeiling", cd.iCeiling);
						rkThis.SetValue("iTarget", cd.iTarget);
						rkThis.SetValue("iContrast", cd.iContrast);
						rkThis.SetValue("Curve", cd.iCurve);
						rkThis.SetValue("Bias", cd.iBias);
						// Scaled by 100 and truncated. For example, 0.4 becomes 40 and 1.0 becomes
						// 100, and the loader divides by 100.
						rkThis.SetValue("BiasScale", (int)(cd.fBiasScale*100f));
																
						rkThis.SetValue("deltar", cd.iDeltaRed);
						rkThis.SetValue("deltag", cd.iDeltaGreen);
						rkThis.SetValue("deltab", cd.iDeltaBlue);

						// Written in a different order than the export file uses. The registry
						// matches values by name, so order only matters for the binary format.
						rkThis.SetValue("lghtdffsn", cd.bLightDiffusion?1:0);

						rkThis.SetValue("dcf", cd.bDCF?1:0);

						rkThis.SetValue("skintone", cd.bSkinTone?1:0);
						rkThis.SetValue("skintonescale", cd.iSkinToneScale);
						rkThis.SetValue("dcfmode", cd.iDCFMode);
						
						rkThis.SetValue("noiseremoval", cd.bNoiseRemoval?1:0);
						rkThis.SetValue("nwsetting", cd.iSetting);
						rkThis.SetValue("nrstrength", cd.iNRStrengthOffset);
						rkThis.SetValue("nrdetail", cd.iNRDetailOffset);
						
						rkThis.SetValue("redeye", cd.bRedEyeCorrection?1:0);
						// Last value of each channel. Serialize reads it in its own try block,
						// falling back to 0.
						rkThis.SetValue("pdf", cd.iPDFOption);
					}
					catch(UnauthorizedAccessException uae)
					{
						// Both handlers only trace the error. The channel's subkey is still closed
						// below and the loop continues.
						Trace.WriteLine("Access denied." + uae.ToString());
					}
					catch(Exception e)
					{
						Trace.WriteLine("Unable to write value." + e.ToString());
					}
					// Closes each subkey inside the loop, so handles do not pile up when there are
					// many channels.
					rkThis.Close();
				}
				// Closing the main key finishes the write.
				rkMain.Close();
			}
			else
			{
				//reading channel data from the registry
				rkMain = Registry.CurrentUser.OpenSubKey(m_MainRegPath);
				// This return comes before the first-run check, so when no key exists at all, no
				// preset channels are created and both lists stay empty.
				if(rkMain == null)
					return;	//no previous configurations
				Trace.WriteLine(rkMain.Name);

				// Unboxes the saved count before the branch. The first-run branch does not use it.
				int nRead = (int)rkMain.GetValue("nchan");

				// The saved channels are skipped entirely. The eleven presets are appended in this
				// order, which fixes their indices 0 to 10, and each one also creates its folders
				// and links.
				if(m_bFirstRun)
				{
					//first installation, create the default channels
					AddChannel_VividDetails31();
					AddChannel_Default31();	//9/1/2006
					AddChannel_Indigo();
					AddChannel_NexpressPrinting31();
					AddChannel_Landscape31();
					AddChannel_FixDark31();
					AddChannel_BrightenComplexion31();
					AddChannel_NoiseRemoval31();
					AddChannel_TintRemoval31();
					AddChannel_ShadowHighlight31();	
					AddChannel_Portrait31();
				}
				else if (m_iVersion==5)
				{
					//35
					for(i=0; i<nRead; i++)
					{
						// Opens the subkey named by the decimal index, as the write side creates
						// it.
						RegistryKey rkChan = rkMain.OpenSubKey(i.ToString());
							
						// new ChannelData() zeroes every field, so anything not read below, such
						// as crop, rotate, flip and TriggerFilePath, stays 0 or null.
						ChannelData cd = new ChannelData();
						cd.Name = (string)rkChan.GetValue("Name");
						cd.eFormat = (OUTPUTFORMAT)((int)rkChan.GetValue("Format"));
						cd.tib = new TriggerInfoBlock();
						// tib was just replaced with a new struct, so the Mutex and list have to
						// be created after that assignment or they would be lost.
						cd.tib.MutTriggerFileStatus = new Mutex();
						cd.tib.TriggerFileStatusList = new ArrayList();
						// Values are read in small try groups. When any value in a group is
						// missing, the catch resets the whole group, including members already
						// read. For example, if "Monitor" is present but "RelPath" is missing, the
						// mode still becomes MONITOR_PICTUREFILE.
						try
						{
							cd.eMonitorMode =(MONITORMODE)((int)rkChan.GetValue("Monitor"));
							cd.tib.TriggerFileName = (string)rkChan.GetValue("Trigger");
							cd.tib.RelativePathOfPictures = (string)rkChan.GetValue("RelPath");
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.eMonitorMode = MONITORMODE.MONITOR_PICTUREFILE;
							cd.tib.TriggerFileName = "";
							cd.tib.RelativePathOfPictures = "";
						}
						try
						{
							// Read on its own, so a missing value affects only this field and
							// falls back to 500.
							cd.MaxArchiveSize = (int)rkChan.GetValue("Maxarchive");
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.MaxArchiveSize = 500; //6/13/05
						}
						// The three deltas are read as one group, so a channel missing any one of
						// them gets 0 for all three.
						try
						{
							cd.iDeltaRed = (int)rkChan.GetValue("deltar");
							cd.iDeltaGreen = (int)rkChan.GetValue("deltag");
							cd.iDeltaBlue = (int)rkChan.GetValue("deltab");
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.iDeltaRed = 0;
							cd.iDeltaGreen = 0;
							cd.iDeltaBlue = 0;
						}

						try
						{
							// Falls back to 1, the same value every preset uses.
							cd.tib.iDelay = (int)rkChan.GetValue("Delay");
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.tib.iDelay = 1;
						}

						try
						{
							// If any of these nine values is missing, all of them take the
							// defaults below. For example, a channel that has "dcf" set to 1 but
							// lacks "redeye" loads with bDCF false.
							cd.iSharpenScale = (int)rkChan.GetValue("sharpscale");
							cd.bLightDiffusion = ((int)rkChan.GetValue("lghtdffsn")==1)?true:false;
							cd.bDCF = ((int)rkChan.GetValue("dcf")==1)?true:false;
							cd.iDCFMode = (int)rkChan.GetValue("dcfmode");
							cd.bSkinTone = ((int)rkChan.GetValue("skintone")==1)?true:false;
							cd.iSkinToneScale = (int)rkChan.GetValue("skintonescale");
							cd.bNoiseRemoval = ((int)rkChan.GetValue("noiseremoval")==1)?true:false;
							cd.iSetting = (int)rkChan.GetValue("nwsetting");
							cd.bRedEyeCorrection = ((int)rkChan.GetValue("redeye")==1)?true:false;
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.iSharpenScale = 10;
							cd.bLightDiffusion = false;
							cd.bDCF = false;
							cd.iDCFMode = 0;
							cd.bSkinTone = false;
							cd.iSkinToneScale = 10;
							cd.bNoiseRemoval = false;
							cd.iSetting = 0;
							cd.iNRStrengthOffset = 90;
							cd.iNRDetailOffset = 80;
							cd.bRedEyeCorrection = false;
						}

						try
						{
							// These three are reset together. The fallback keeps the original size
							// (bProcessOrigSize true) and turns resizing off.
							cd.bNeedResize = ((int)rkChan.GetValue("Resize")==1)?true:false;
							cd.bProcessOrigSize = ((int)rkChan.GetValue("Procorig")==1)?true:false;
							cd.iMaxSize = (int)rkChan.GetValue("MaxSize");
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.bNeedResize = false;
							cd.bProcessOrigSize = true;
							cd.iMaxSize = 3000000;
						}
	
						try
						{
							// In a try block of its own, so a missing "Curve" does not affect the
							// other settings.
							cd.iCurve = (int)rkChan.GetValue("Curve");
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.iCurve = 0;
						}

						try
						{
							// Float fields come back through itemp and are divided by the scale
							// used when saving. For example, a stored BiasScale of 40 gives 0.4,
							// and a stored fTintScale of 5 gives 0.5.
							cd.iBlackEnhance = (int)rkChan.GetValue("BlkEnh");
							cd.iBias = (int)rkChan.GetValue("Bias");
							itemp = (int)rkChan.GetValue("BiasScale");
							cd.fBiasScale = itemp/100.0f;
							itemp = (int)rkChan.GetValue("fTintScale");
							cd.fTintScale = itemp/10.0f;
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.iBlackEnhance = 12;	//15% 5/3/05
							cd.iBias = 0;
							cd.fBiasScale = 1f;
							cd.fTintScale = 0.5f;
						}		

						try
						{
							// Whatever the earlier catch set for these two offsets, this block
							// decides their final value: the stored numbers when both exist,
							// otherwise 0.
							cd.iNRStrengthOffset = (int)rkChan.GetValue("nrstrength");
							cd.iNRDetailOffset = (int)rkChan.GetValue("nrdetail");
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.iNRStrengthOffset = 0;
							cd.iNRDetailOffset = 0;
						}

						try
						{
							// Read in its own block, so a missing value falls back to 0 without
							// touching other settings.
							cd.iPDFOption = (int)rkChan.GetValue("pdf");
						}
						catch(Exception e)
						{
							Trace.WriteLine(e.ToString());
							cd.iPDFOption = 0;
						}
						// Caps iBias at 3 after loading. For example, a stored 5 becomes 3. Only
						// this reader applies the cap.
						if(cd.iBias>3) cd.iBias = 3;
						// The remaining fields are read without try blocks, so they get no
						// defaults here.
						cd.iJPEGQuality = (int)rkChan.GetValue("Qual");
						cd.In = (string)rkChan.GetValue("In");
						cd.Out = (string)rkChan.GetValue("Out");
						cd.Temp = (string)rkChan.GetValue("Temp");
						cd.bDeleteAfterUse = ((int)rkChan.GetValue("Del")==1)?true:false;
						cd.bTint = ((int)rkChan.GetValue("bTint")==1)?true:false;
						cd.iTintMethod = ((int)rkChan.GetValue("iTint"));
						cd.bTCC = ((int)rkChan.GetValue("bTCC")==1)?true:false;
						cd.bVF = ((int)rkChan.GetValue("bVF")==1)?true:false;
						cd.bASS = ((int)rkChan.GetValue("bASS")==1)?true:false;
						cd.bSharpen = ((int)rkChan.GetValue("bSharpen")==1)?true:false;
						cd.bContrast = ((int)rkChan.GetValue("bContrast")==1)?true:false;
						cd.iTCC = ((int)rkChan.GetValue("iTCC"));
						cd.iStrength = ((int)rkChan.GetValue("iStrength"));
						cd.iCeiling = ((int)rkChan.GetValue("iCeiling"));
						cd.iTarget = ((int)rkChan.GetValue("iTarget"));
						cd.iContrast = ((int)rkChan.GetValue("iContrast"));

						// The channel is appended before its folders are checked, so a channel
						// with bad paths is still kept, just marked LOCKED.
						m_Channels.Add(cd);

						// This runs during construction, so any folder problem shows its message
						// boxes before the main window can be used.
						int iRet = CheckChannel(cd);

						ChannelStatusBlock csb;
						csb.folders = new StringCollection();
						// For example, a missing output folder gives CheckChannel a result of 2,
						// so the channel starts LOCKED rather than STOPPED.
						csb.status = (iRet==0)?CHANNELSTATUS.STOPPED:CHANNELSTATUS.LOCKED;
						csb.pending = 0;
						csb.processed = 0;
						csb.skipped = 0;
						// Appended right after the channel, which keeps both lists aligned at the
						// same index.
						m_ChannelStatusList.Add(csb);
						// The subkey is closed after each channel and before the next OpenSubKey.
						rkChan.Close();
					}	//for
				}	//if 34/35
				else
				{
					//legacy
					for(i=0; i<nRead; i++)
					{
						// This is the older reader. It runs whenever m_iVersion is not 5, and it
						// filters channels by name before loading them.
						RegistryKey rkChan = rkMain.OpenSubKey(i.ToString());
							
						ChannelData cd = new ChannelData();
						
						// The name is read first because it alone decides whether the rest of the
						// subkey is loaded.
						string name = (string)rkChan.GetValue("Name");
						// Set when the name exactly matches one of eight fixed names. Those are
						// the Name strings built by the eight preset methods whose names end in
						// "(v3.0)". Matching channels are skipped, and because the next save
						// deletes the whole tree, their registry data is then gone.
						bool bBypass = false;

                        if(name.Equals("Perfectly Clear for screen (v3.0)"))
						{
							bBypass = true;
						}
						else if(name.Equals("Perfectly Clear for printing (v3.0)"))
						{
							bBypass = true;
						}
						else if(name.Equals("Portrait (v3.0)"))
						{
							bBypass = true;
						}
						else if(name.Equals("Vivid (v3.0)"))
						{
							bBypass = true;
						}
						else if(name.Equals("Camera Phone (v3.0)"))
						{
							bBypass = true;
						}
						else if(name.Equals("Noisy images (v3.0)"))
						{
							bBypass = true;
						}
						else if(name.Equals("Full spectrum (v3.0)"))
						{
							bBypass = true;
						}
						else if(name.Equals("Tint removal (v3.0)"))
						{
							bBypass = true;
						}

						//don't include the defaults
						if(!bBypass)
						{
							// From here on the steps mirror the current-format reader, except that
							// iBias is not capped and the sharpen-group fallback sets the noise
							// offsets to 0.
							cd.Name = name;
							cd.eFormat = (OUTPUTFORMAT)((int)rkChan.GetValue("Format"));
							cd.tib = new TriggerInfoBlock();
							// A new Mutex and list are created only for channels that are kept,
							// right after tib is replaced.
							cd.tib.MutTriggerFileStatus = new Mutex();
							cd.tib.TriggerFileStatusList = new ArrayList();
							try
							{
								cd.eMonitorMode =(MONITORMODE)((int)rkChan.GetValue("Monitor"));
								cd.tib.TriggerFileName = (string)rkChan.GetValue("Trigger");
								cd.tib.RelativePathOfPictures = (string)rkChan.GetValue("RelPath");
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.eMonitorMode = MONITORMODE.MONITOR_PICTUREFILE;
								cd.tib.TriggerFileName = "";
								cd.tib.RelativePathOfPictures = "";
							}
							try
							{
								cd.MaxArchiveSize = (int)rkChan.GetValue("Maxarchive");
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.MaxArchiveSize = 500; //6/13/05
							}
							try
							{
								cd.iDeltaRed = (int)rkChan.GetValue("deltar");
								cd.iDeltaGreen = (int)rkChan.GetValue("deltag");
								cd.iDeltaBlue = (int)rkChan.GetValue("deltab");
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.iDeltaRed = 0;
								cd.iDeltaGreen = 0;
								cd.iDeltaBlue = 0;
							}

							try
							{
								cd.tib.iDelay = (int)rkChan.GetValue("Delay");
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.tib.iDelay = 1;
							}

							try
							{
								cd.iSharpenScale = (int)rkChan.GetValue("sharpscale");
								cd.bLightDiffusion = ((int)rkChan.GetValue("lghtdffsn")==1)?true:false;
								cd.bDCF = ((int)rkChan.GetValue("dcf")==1)?true:false;
								cd.iDCFMode = (int)rkChan.GetValue("dcfmode");
								cd.bSkinTone = ((int)rkChan.GetValue("skintone")==1)?true:false;
								cd.iSkinToneScale = (int)rkChan.GetValue("skintonescale");
								cd.bNoiseRemoval = ((int)rkChan.GetValue("noiseremoval")==1)?true:false;
								cd.iSetting = (int)rkChan.GetValue("nwsetting");
								cd.bRedEyeCorrection = ((int)rkChan.GetValue("redeye")==1)?true:false;
							}
							catch(Exception e)
							{
								// The fallbacks match the current-format reader's for this group,
								// except for the two noise offsets. The later nrstrength block
								// sets those again either way.
								Trace.WriteLine(e.ToString());
								cd.iSharpenScale = 10;
								cd.bLightDiffusion = false;
								cd.bDCF = false;
								cd.iDCFMode = 0;
								cd.bSkinTone = false;
								cd.iSkinToneScale = 10;
								cd.bNoiseRemoval = false;
								cd.iSetting = 0;
								cd.iNRStrengthOffset = 0;
								cd.iNRDetailOffset = 0;
								cd.bRedEyeCorrection = false;
							}

							try
							{
								cd.bNeedResize = ((int)rkChan.GetValue("Resize")==1)?true:false;
								cd.bProcessOrigSize = ((int)rkChan.GetValue("Procorig")==1)?true:false;
								cd.iMaxSize = (int)rkChan.GetValue("MaxSize");
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.bNeedResize = false;
								cd.bProcessOrigSize = true;
								cd.iMaxSize = 3000000;
							}
	
							try
							{
								cd.iCurve = (int)rkChan.GetValue("Curve");
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.iCurve = 0;
							}

							try
							{
								cd.iBlackEnhance = (int)rkChan.GetValue("BlkEnh");
								cd.iBias = (int)rkChan.GetValue("Bias");
								itemp = (int)rkChan.GetValue("BiasScale");
								cd.fBiasScale = itemp/100.0f;
								itemp = (int)rkChan.GetValue("fTintScale");
								cd.fTintScale = itemp/10.0f;
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.iBlackEnhance = 12;	//15% 5/3/05
								cd.iBias = 0;
								cd.fBiasScale = 1f;
								cd.fTintScale = 0.5f;
							}		

							try
							{
								cd.iNRStrengthOffset = (int)rkChan.GetValue("nrstrength");
								cd.iNRDetailOffset = (int)rkChan.GetValue("nrdetail");
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.iNRStrengthOffset = 0;
								cd.iNRDetailOffset = 0;
							}

							try
							{
								cd.iPDFOption = (int)rkChan.GetValue("pdf");
							}
							catch(Exception e)
							{
								Trace.WriteLine(e.ToString());
								cd.iPDFOption = 0;
							}

							// Read without try blocks, as in the current-format path, so these
							// values get no defaults.
							cd.iJPEGQuality = (int)rkChan.GetValue("Qual");
							cd.In = (string)rkChan.GetValue("In");
							cd.Out = (string)rkChan.GetValue("Out");
							cd.Temp = (string)rkChan.GetValue("Temp");
							cd.bDeleteAfterUse = ((int)rkChan.GetValue("Del")==1)?true:false;

							cd.bTint = ((int)rkChan.GetValue("bTint")==1)?true:false;
							cd.iTintMethod = ((int)rkChan.GetValue("iTint"));
							cd.bTCC = ((int)rkChan.GetValue("bTCC")==1)?true:false;
							cd.bVF = ((int)rkChan.GetValue("bVF")==1)?true:false;
							cd.bASS = ((int)rkChan.GetValue("bASS")==1)?true:false;
							cd.bSharpen = ((int)rkChan.GetValue("bSharpen")==1)?true:false;
							cd.bContrast = ((int)rkChan.GetValue("bContrast")==1)?true:false;
							cd.iTCC = ((int)rkChan.GetValue("iTCC"));
							cd.iStrength = ((int)rkChan.GetValue("iStrength"));
							cd.iCeiling = ((int)rkChan.GetValue("iCeiling"));
							cd.iTarget = ((int)rkChan.GetValue("iTarget"));
							cd.iContrast = ((int)rkChan.GetValue("iContrast"));

							// Only channels that pass the name filter are added. For example, if 3
							// of 5 stored channels are skipped, indices 0 and 1 hold the two kept
							// channels.
							m_Channels.Add(cd);

							int iRet = CheckChannel(cd);

							ChannelStatusBlock csb;
							csb.folders = new StringCollection();
							// Nonzero from CheckChannel means LOCKED, the same rule the other load
							// paths use.
							csb.status = (iRet==0)?CHANNELSTATUS.STOPPED:CHANNELSTATUS.LOCKED;
							csb.pending = 0;
							csb.processed = 0;
							csb.skipped = 0;
							m_ChannelStatusList.Add(csb);
						}
						// The subkey is closed for skipped channels as well as loaded ones.
						rkChan.Close();
					}	//for

					//add default channels
					AddChannel_Default31();	//9/1/2006
					// These calls, starting with the one just above, append the eleven presets
					// after the kept channels, in a different order than on first run. A preset
					// whose folder links already exist keeps those links.
					AddChannel_Landscape31();
					AddChannel_Indigo();
					AddChannel_NexpressPrinting31();
					AddChannel_Portrait31();
					AddChannel_NoiseRemoval31();
					AddChannel_FixDark31();
					AddChannel_TintRemoval31();
					AddChannel_ShadowHighlight31();	
					AddChannel_BrightenComplexion31();
					AddChannel_VividDetails31();

				}	//else 34
				// Both reading paths share this final close of the main key.
				rkMain.Close();
			}	//if write
		}	//function

		//to export the channel configurations as a binary file
		public void ExportChannels(string filename)
		{
			// Whichever branch runs, the stream starts at offset 0 and the export writes from the
			// beginning.
			FileStream fs;
			if(File.Exists(filename))
			{
				fs = new FileStream(filename, FileMode.Open);
			}
			else
			{
				fs = new FileStream(filename, FileMode.CreateNew);
			}

			// BinaryWriter writes ints as four little-endian bytes and strings with a length
			// prefix, which BinaryReader reads back in ImportChannels_v1000.
			BinaryWriter w = new BinaryWriter(fs);

			//File format 35.
			//Here channel versioning is a major reason for bumping up the version number
ExportChannels_v1000(w);

			//Close the streams
			w.Close();
			// Closing the writer already closes fs. The second Close has no further effect.
			fs.Close();
		}

		//channel data writing function according to version
		public void ExportChannels_v1000(BinaryWriter w)
		{
			//write marker first
			int i;
			// ImportChannels compares the first int in the file against exactly this value. If the
			// two differ, the import does nothing.
			int version = 1000000;	//(1)(0)(35)(00)
			w.Write(version);
			
			int nchan = m_Channels.Count;
			// The channel count goes right after the marker, and the import loop reads exactly
			// this many records.
			w.Write(nchan);
			for(i=0; i<nchan; i++)
			{
				ChannelData cd = (ChannelData) m_Channels[i];
				// Each record is six length-prefixed strings and 37 four-byte ints. Fields carry
				// no tags, so the reader depends on this exact sequence.
				w.Write(cd.Name);
				// Writes 0 for OUTPUT_AUTO and 1 for anything else. The import maps any nonzero
				// value to OUTPUT_JPEG.
				w.Write(cd.eFormat==OUTPUTFORMAT.OUTPUT_AUTO?(int)OUTPUTFORMAT.OUTPUT_AUTO:(int)OUTPUTFORMAT.OUTPUT_JPEG);
				int itemp = (int)cd.eMonitorMode;
				w.Write(itemp);
				w.Write(cd.tib.TriggerFileName);
				w.Write(cd.tib.RelativePathOfPictures);
				
				// From here the order must match ImportChannels_v1000 read for read. Inserting or
				// moving one field shifts every following value.
				w.Write(cd.tib.iDelay);
				w.Write(cd.iJPEGQuality);
				w.Write(cd.bNeedResize?1:0);
				w.Write(cd.bProcessOrigSize?1:0);
				w.Write(cd.iMaxSize);
				w.Write(cd.MaxArchiveSize);
				w.Write(cd.In);
				w.Write(cd.Out);
				w.Write(cd.Temp);
				// Booleans go out as int 1 or 0 rather than as BinaryWriter bools, so each takes
				// four bytes.
				w.Write(cd.bDeleteAfterUse?1:0);
				w.Write(cd.bTint?1:0);
				w.Write(cd.iTintMethod);
				w.Write(cd.bTCC?1:0);
				w.Write(cd.bVF?1:0);
				w.Write(cd.bASS?1:0);
				w.Write(cd.bSharpen?1:0);
				w.Write(cd.iSharpenScale);
				w.Write(cd.bContrast?1:0);
				w.Write(cd.iTCC);
				w.Write(cd.iStrength);
				w.Write(cd.iCeiling);
				w.Write(cd.iTarget);
				w.Write(cd.iContrast);
				// The record layout has no fields for fTintScale, iBlackEnhance, iBias or
				// fBiasScale, so a channel imported from this file gets 0 for each of them.
				w.Write(cd.iCurve);

				w.Write(cd.iDeltaRed);
				w.Write(cd.iDeltaGreen);
				w.Write(cd.iDeltaBlue);

				w.Write(cd.bLightDiffusion?1:0);

				w.Write(cd.bDCF?1:0);

				// The skin-tone flag and scale are followed by the DCF mode. That order differs
				// from the registry value order, and only this file format depends on it.
				w.Write(cd.bSkinTone?1:0);
				w.Write(cd.iSkinToneScale);
				w.Write(cd.iDCFMode);

				w.Write(cd.bNoiseRemoval?1:0);
				w.Write(cd.iSetting);
				w.Write(cd.iNRStrengthOffset);
				w.Write(cd.iNRDetailOffset);

				w.Write(cd.bRedEyeCorrection?1:0);

				// Last field of each record. The next record's Name string follows directly.
				w.Write(cd.iPDFOption);
			}
		}

		//to import the channel configurations from a binary file
		public void ImportChannels(string filename)
		{
			// Reused first to hold the version marker. The versioned reader declares its own
			// count.
			int nchan;

			//file I/O object
			FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
			//stream reader
			BinaryReader r = new BinaryReader(fs);
			
			//get the version
			nchan = r.ReadInt32();
			// The file's first int is the marker written by ExportChannels_v1000.
			int version = nchan;
			// A file with any other marker imports nothing and shows no message.
			if(version == 1000000) //35.0
			{
				// Imported channels are appended after the existing ones. Only CheckChannel runs
				// on them: no SanityCheck, and no folder or link creation.
				ImportChannels_v1000(r);
			}

			//Close the streams
			r.Close();
			// A truncated file makes the reader throw EndOfStreamException partway through a
			// record, after earlier records have already been appended. In that case neither Close
			// runs.
			fs.Close();
		}

		//channel data reading function according to version
		private void ImportChannels_v1000(BinaryReader r)
		{
			{
			// The extra inner braces only limit scope and do not change behaviour.
			int nchan;
			int i;
			// The second int in the file is the number of records that follow.
			nchan = r.ReadInt32();
			for(i=0; i<nchan; i++)
			{
				// The new struct starts zeroed, so the four settings the file does not carry stay
				// 0. That includes fBiasScale, which the registry reader would otherwise default
				// to 1.
				ChannelData cd = new ChannelData();
				int itemp;
				cd.Name = r.ReadString();
				Trace.WriteLine(cd.Name);
				itemp = r.ReadInt32();
				// Any nonzero format value becomes OUTPUT_JPEG. For example, 1 and 7 both give
				// OUTPUT_JPEG, and only 0 gives OUTPUT_AUTO.
				cd.eFormat = (OUTPUTFORMAT)(itemp==0?(int)OUTPUTFORMAT.OUTPUT_AUTO:(int)OUTPUTFORMAT.OUTPUT_JPEG);
				Trace.WriteLine(cd.eFormat.ToString());
				itemp = r.ReadInt32();
				// The stored integer is cast directly, with no fallback, unlike the registry
				// reader.
				cd.eMonitorMode = (MONITORMODE)itemp;
				Trace.WriteLine(cd.eMonitorMode.ToString());
				cd.tib.TriggerFileName = r.ReadString();
				Trace.WriteLine(cd.tib.TriggerFileName);
				cd.tib.RelativePathOfPictures = r.ReadString();
				Trace.WriteLine(cd.tib.RelativePathOfPictures);
				
				cd.tib.iDelay = r.ReadInt32();
				cd.iJPEGQuality = r.ReadInt32();
				itemp = r.ReadInt32();
				// As with every flag here, only exactly 1 reads as true.
				cd.bNeedResize = (itemp==1);
				itemp = r.ReadInt32();
				cd.bProcessOrigSize = (itemp==1);
				cd.iMaxSize = r.ReadInt32();
				cd.MaxArchiveSize = r.ReadInt32();
				cd.In = r.ReadString();
				cd.Out = r.ReadString();
				cd.Temp = r.ReadString();
				itemp = r.ReadInt32();
				cd.bDeleteAfterUse = (itemp==1);

				itemp = r.ReadInt32();
				cd.bTint = (itemp==1);

				cd.iTintMethod = r.ReadInt32();

				itemp = r.ReadInt32();
				cd.bTCC = (itemp==1);
				itemp = r.ReadInt32();
				cd.bVF = (itemp==1);
				itemp = r.ReadInt32();
				cd.bASS = (itemp==1);
				itemp = r.ReadInt32();
				cd.bSharpen = (itemp==1);
				cd.iSharpenScale = r.ReadInt32();
				itemp = r.ReadInt32();
				cd.bContrast = (itemp==1);
				cd.iTCC = r.ReadInt32();
				cd.iStrength = r.ReadInt32();
				cd.iCeiling = r.ReadInt32();
				cd.iTarget = r.ReadInt32();
				cd.iContrast = r.ReadInt32();
				cd.iCurve = r.ReadInt32();

				cd.iDeltaRed = r.ReadInt32();
				cd.iDeltaGreen = r.ReadInt32();
				cd.iDeltaBlue = r.ReadInt32();

				itemp = r.ReadInt32();
				cd.bLightDiffusion = (itemp==1);

				itemp = r.ReadInt32();
				cd.bDCF = (itemp==1);

				itemp = r.ReadInt32();
				cd.bSkinTone = (itemp==1);
				cd.iSkinToneScale = r.ReadInt32();
				cd.iDCFMode = r.ReadInt32();

				itemp = r.ReadInt32();
				cd.bNoiseRemoval = (itemp==1);

				cd.iSetting = r.ReadInt32();
				cd.iNRStrengthOffset = r.ReadInt32();
				cd.iNRDetailOffset = r.ReadInt32();

				itemp = r.ReadInt32();
				cd.bRedEyeCorrection = (itemp==1);

				// After this field the reader is at the start of the next record, or at the end of
				// the data after the last one.
				cd.iPDFOption = r.ReadInt32();

				// As on the registry path, the trigger block gets a fresh Mutex and list, and the
				// channel a status entry: STOPPED, or LOCKED when its folders fail the check.
				cd.tib.MutTriggerFileStatus = new Mutex();
				cd.tib.TriggerFileStatusList = new ArrayList();
				m_Channels.Add(cd);

				// Runs for each imported channel, so folder problems show message boxes one
				// channel at a time during the import.
				int iRet = CheckChannel(cd);

				ChannelStatusBlock csb;
				csb.folders = new StringCollection();
				csb.status = (iRet==0)?CHANNELSTATUS.STOPPED:CHANNELSTATUS.LOCKED;
				csb.pending = 0;
				csb.processed = 0;
				csb.skipped = 0;
				m_ChannelStatusList.Add(csb);
			}
			}
		}

		//add default channels
		//GUI items not used as of 1.0.0.11 because of changes to the channel configurations format v1000
		//registry format is version 1000, the same as the binary channel configurations export
		//backward compatibility still needs to be maintained for the GUI items.
		private void AddChannel_Default31()	//9/1/2006
		{
			// Each preset method follows the same pattern: build a full ChannelData, append it,
			// create its folders and links, then append a STOPPED status. No CheckChannel call is
			// needed, because CreateShortcut has just created each folder the check requires.
			ChannelData cd = new ChannelData();
			cd.Name					= "Traditional";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			// All three folders sit directly under the install path, named after the preset with "
			// input", " output" and " original" appended.
			cd.In					= m_InstallPath + "\\Traditional input";
			cd.Out					= m_InstallPath + "\\Traditional output";
			cd.Temp					= m_InstallPath + "\\Traditional original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			// Saved as 5 by Serialize, since the value is scaled by 10.
			cd.fTintScale           = .5f;

			cd.iBlackEnhance		= 12; //5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.bContrast			= true;
			// Only this preset uses 93, and iSharpenScale 10 below is its other distinctive value.
			cd.iContrast			= 93; //7/31/2006
			cd.iCurve				= 0;
			cd.iBias				= 0;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 5; //7/31/2006

			//PATCH v2.2
			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 10;

			//PATCH v2.4
			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;
			
			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			// The status entry is appended after CreateShortcut, at the same index as this
			// channel.
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			// Always STOPPED, because CreateShortcut above created In, Out and Temp (originals are
			// kept here) if they were missing.
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Landscape
		private void AddChannel_Landscape31()
		{
			// Differs from the Traditional preset only in iContrast 80, iSharpenScale 8 and
			// red-eye correction turned off.
			ChannelData cd = new ChannelData();
			cd.Name					= "Landscape";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			// All three folder paths are distinct from every other preset's paths, so SanityCheck
			// finds no conflict with them.
			cd.In					= m_InstallPath + "\\Landscape input";
			cd.Out					= m_InstallPath + "\\Landscape output";
			cd.Temp					= m_InstallPath + "\\Landscape original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.fTintScale           = .5f;

			cd.iBlackEnhance		= 12;//5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.bContrast			= true;
			// This preset's one contrast change from the Traditional preset.
			cd.iContrast			= 80; //7/31/2006
			cd.iCurve				= 0;
			cd.iBias				= 0;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 5; ////7/31/2006

			//PATCH v2.2
			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 8;

			//PATCH v2.4
			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= false;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Portrait
		private void AddChannel_Portrait31()
		{
			// Changes from the Traditional preset: iCeiling 75, iContrast 90, iCurve 1, iTCC 1,
			// DCF on, sharpen scale 8, noise removal on with setting 1, and skin tone on at 5.
			ChannelData cd = new ChannelData();
			cd.Name					= "Portrait";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			// These folder paths are identical to the ones built by the older portrait preset
			// further down, which also uses "Portrait input", "Portrait output" and "Portrait
			// original".
			cd.In					= m_InstallPath + "\\Portrait input";
			cd.Out					= m_InstallPath + "\\Portrait output";
			cd.Temp					= m_InstallPath + "\\Portrait original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.fTintScale           = .5f;

			cd.iBlackEnhance		= 12; //5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 75;
			cd.iTarget				= 60;
			cd.bContrast			= true;
			cd.iContrast			= 90;
			cd.iCurve				= 1;
			cd.iBias				= 0;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 1;

			//PATCH v2.2
			cd.bDCF					= true;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 8;

			//PATCH v2.4
			cd.bNoiseRemoval		= true;
			// The only preset that uses noise setting 1.
			cd.iSetting				= 1;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= true;
			cd.iSkinToneScale		= 5;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}
		
		//Nexpress printing
		private void AddChannel_NexpressPrinting31()
		{
			// Uses the largest black enhance of all the presets, 25. Other changes: iCeiling 85,
			// iTarget 55, iContrast 85, iTCC 0, sharpen scale 3, noise removal on, red-eye off.
			ChannelData cd = new ChannelData();
			cd.Name					= "Nexpress Printing";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Nexpress printing input";
			cd.Out					= m_InstallPath + "\\Nexpress printing output";
			cd.Temp					= m_InstallPath + "\\Nexpress printing original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.fTintScale           = .5f;

			// Saved as "BlkEnh" with no scaling. The registry fallback would be 12.
			cd.iBlackEnhance		= 25;//5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 85;
			cd.iTarget				= 55;
			cd.bContrast			= true;
			cd.iContrast			= 85;
			cd.iCurve				= 0;
			cd.iBias				= 0;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 0;

			//PATCH v2.2
			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 3;

			//PATCH v2.4
			cd.bNoiseRemoval		= true;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			// The scale is set to 5 while bSkinTone is false, so the value is stored but the
			// feature is off.
			cd.iSkinToneScale		= 5;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= false;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Noise Removal
		private void AddChannel_NoiseRemoval31()
		{
			// Changes from the Traditional preset: iCeiling 85, iTarget 55, iContrast 85, DCF on,
			// and noise removal on. Its sharpen scale of 15 is the highest among the presets built
			// from the Traditional pattern.
			ChannelData cd = new ChannelData();
			cd.Name					= "Noise Removal";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Noise Removal input";
			cd.Out					= m_InstallPath + "\\Noise Removal output";
			cd.Temp					= m_InstallPath + "\\Noise Removal original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.fTintScale           = .5f;

			cd.iBlackEnhance		= 12; //5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 85;
			cd.iTarget				= 55;
			cd.bContrast			= true;
			cd.iContrast			= 85;
			cd.iCurve				= 0;
			cd.iBias				= 0;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 5; //7/31/2006

			//PATCH v2.2
			cd.bDCF					= true;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			// Higher than the Traditional preset's 10 and used together with noise removal below.
			cd.iSharpenScale		= 15;

			//PATCH v2.4
			cd.bNoiseRemoval		= true;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Fix Dark
		private void AddChannel_FixDark31()
		{
			// The only preset with contrast turned off. It also raises iCeiling to 125 and iTarget
			// to 65, and turns noise removal on.
			ChannelData cd = new ChannelData();
			cd.Name					= "Fix Dark";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Fix Dark input";
			cd.Out					= m_InstallPath + "\\Fix Dark output";
			cd.Temp					= m_InstallPath + "\\Fix Dark original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.fTintScale           = .5f;

			cd.iBlackEnhance		= 12; //5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			// The highest ceiling of all the presets.
			cd.iCeiling				= 125;
			cd.iTarget				= 65;
			cd.bContrast			= false;
			// Kept at 25 even though bContrast above is false, so this value is saved but the
			// contrast feature stays off for this preset.
			cd.iContrast			= 25;
			cd.iCurve				= 0;
			cd.iBias				= 0;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 5; //7/31/2006

			//PATCH v2.2
			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 8;

			//PATCH v2.4
			cd.bNoiseRemoval		= true;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Tint Removal
		private void AddChannel_TintRemoval31()
		{
			// One of two presets that enable tint removal. Here it uses method 3 with scale 0.9,
			// which Serialize saves as 9.
			ChannelData cd = new ChannelData();
			cd.Name					= "Tint Removal";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Tint Removal input";
			cd.Out					= m_InstallPath + "\\Tint Removal output";
			cd.Temp					= m_InstallPath + "\\Tint Removal original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= true;
			// Method 3 appears only in this preset. Every other preset uses 0 or 1.
			cd.iTintMethod			= 3;
			// Truncated scaling maps 0.9 to 9 in the registry, which reloads as exactly 0.9.
			cd.fTintScale           = .9f;

			cd.iBlackEnhance		= 12; //5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.bContrast			= true;
			cd.iContrast			= 85;
			cd.iCurve				= 0;
			cd.iBias				= 0;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 5; //7/31/2006

			//PATCH v2.2
			cd.bDCF					= true;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 9;

			//PATCH v2.4
			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Shadow and Highlight Details
		private void AddChannel_ShadowHighlight31()
		{
			// Same as the Traditional preset except iContrast 90, iCurve 1, sharpen scale 9 and
			// noise removal on.
			ChannelData cd = new ChannelData();
			cd.Name					= "Shadow and Highlight Details";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Shadow and Highlight Details input";
			cd.Out					= m_InstallPath + "\\Shadow and Highlight Details output";
			cd.Temp					= m_InstallPath + "\\Shadow and Highlight Details original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.fTintScale           = .5f;

			cd.iBlackEnhance		= 12; //5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.bContrast			= true;
			cd.iContrast			= 90;
			cd.iCurve				= 1;
			cd.iBias				= 0;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 5; //7/31/2006

			//PATCH v2.2
			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 9;

			//PATCH v2.4
			cd.bNoiseRemoval		= true;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Brighten Complexion
		private void AddChannel_BrightenComplexion31()
		{
			// Same as the preset above it except that iBias is 1. The current-format load cap at 3
			// leaves that value unchanged.
			ChannelData cd = new ChannelData();
			cd.Name					= "Brighten Complexion";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Brighten Complexion input";
			cd.Out					= m_InstallPath + "\\Brighten Complexion output";
			cd.Temp					= m_InstallPath + "\\Brighten Complexion original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.fTintScale           = .5f;

			cd.iBlackEnhance		= 12; //5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.bContrast			= true;
			cd.iContrast			= 90;
			cd.iCurve				= 1;
			// The only difference from the shadow-and-highlight preset.
			cd.iBias				= 1;
			cd.fBiasScale			= 1f;

			cd.bTCC					= true;
			cd.iTCC					= 5; //7/31/2006

			//PATCH v2.2
			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 9;

			//PATCH v2.4
			cd.bNoiseRemoval		= true;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Vivid Details
		private void AddChannel_VividDetails31()
		{
			// Adds bias 2 with fBiasScale 0.4, iCeiling 105, iContrast 90 and iCurve 1 to the
			// Traditional settings.
			ChannelData cd = new ChannelData();
			cd.Name					= "Vivid Details";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Vivid Details input";
			cd.Out					= m_InstallPath + "\\Vivid Details output";
			cd.Temp					= m_InstallPath + "\\Vivid Details original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.fTintScale           = .5f;

			cd.iBlackEnhance		= 12; //5/3/05

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 105;
			cd.iTarget				= 60;
			cd.bContrast			= true;
			cd.iContrast			= 90;
			cd.iCurve				= 1;
			cd.iBias				= 2;
			// Serialize saves this as 40 and the loader divides by 100, giving 0.4 again.
			cd.fBiasScale			= .4f;

			cd.bTCC					= true;
			cd.iTCC					= 5; //7/31/2006

			//PATCH v2.2
			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 10;

			//PATCH v2.4
			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Perfectly Clear for screen
		private void AddChannel_PerfectlyClearForScreen()
		{
			// This preset, like the other seven "(v3.0)" ones, never sets fTintScale,
			// iBlackEnhance, iBias or fBiasScale. All four keep the zero default and are saved as
			// 0.
			ChannelData cd = new ChannelData();
			// This exact string is one of the eight names the older registry reader skips.
			cd.Name					= "Perfectly Clear for screen (v3.0)";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Perfectly Clear for screen input";
			cd.Out					= m_InstallPath + "\\Perfectly Clear for screen output";
			cd.Temp					= m_InstallPath + "\\Perfectly Clear for screen original";
			cd.bDeleteAfterUse		= false;
			cd.bLightDiffusion		= false;

			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			cd.bRedEyeCorrection	= true;

			cd.iPDFOption			= 0;

			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;

			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.bTCC                 = true;
			cd.bVF                  = true;
			cd.bASS                 = true;
			cd.bSharpen             = true;
			cd.iSharpenScale        = 12; //4.2
			cd.bContrast            = true;
			cd.iTCC                 = 5; //7/31/2006
			cd.iStrength            = 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.iContrast            = 100;
			// Curve 18 is shared by this preset and several other "(v3.0)" presets. The
			// Traditional preset uses 0.
			cd.iCurve				= 18;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Perfectly Clear for printing
		private void AddChannel_PerfectlyClearForPrinting()
		{
			// Differs from the screen version above only in sharpen scale 25 and iCurve 2.
			ChannelData cd = new ChannelData();
			cd.Name					= "Perfectly Clear for printing (v3.0)";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Perfectly Clear for printing input";
			cd.Out					= m_InstallPath + "\\Perfectly Clear for printing output";
			cd.Temp					= m_InstallPath + "\\Perfectly Clear for printing original";
			cd.bDeleteAfterUse		= false;
			cd.bLightDiffusion		= false;

			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			cd.bRedEyeCorrection	= true;

			cd.iPDFOption			= 0;

			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;

			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.bTCC                 = true;
			cd.bVF                  = true;
			cd.bASS                 = true;
			cd.bSharpen             = true;
			// The highest sharpen scale of any preset.
			cd.iSharpenScale        = 25; //10.4
			cd.bContrast            = true;
			cd.iTCC                 = 5; //7/31/2006
			cd.iStrength            = 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.iContrast            = 100;
			cd.iCurve				= 2;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Portrait
		private void AddChannel_Portrait()
		{
			// The only preset with light diffusion turned on. It also sets skin tone at 2, iTCC 2,
			// ceiling 60 and curve 18.
			ChannelData cd = new ChannelData();
			cd.Name					= "Portrait (v3.0)";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			// These paths match those of the newer portrait preset above. In a set holding both,
			// CheckChannel and SanityCheck compare them as equal strings.
			cd.In					= m_InstallPath + "\\Portrait input";
			cd.Out					= m_InstallPath + "\\Portrait output";
			cd.Temp					= m_InstallPath + "\\Portrait original";
			cd.bDeleteAfterUse		= false;
			cd.bLightDiffusion		= true;


			cd.bDCF					= true;
			cd.iDCFMode				= 0;

			cd.bSkinTone			= true;
			cd.iSkinToneScale		= 2;

			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			cd.bRedEyeCorrection	= true;

			cd.iPDFOption			= 0;

			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;

			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.bTCC                 = true;
			cd.bVF                  = true;
			cd.bASS                 = true;
			cd.bSharpen             = true;
			cd.iSharpenScale        = 6; //3.0
			cd.bContrast            = true;
			cd.iTCC                 = 2; //7/31/2006
			cd.iStrength            = 80;
			cd.iCeiling				= 60; //6/30/2006
			cd.iTarget				= 60;
			cd.iContrast            = 100;
			cd.iCurve				= 18;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Vivid
		private void AddChannel_Vivid()
		{
			// Uses DCF mode 1, which no other preset does, along with iTCC 20 and target 65.
			ChannelData cd = new ChannelData();
			cd.Name					= "Vivid (v3.0)";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Vivid input";
			cd.Out					= m_InstallPath + "\\Vivid output";
			cd.Temp					= m_InstallPath + "\\Vivid original";
			cd.bDeleteAfterUse		= false;
			cd.bLightDiffusion		= false;


			cd.bDCF					= true;
			cd.iDCFMode				= 1;

			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			cd.bRedEyeCorrection	= true;

			cd.iPDFOption			= 0;

			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;

			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.bTCC                 = true;
			cd.bVF                  = true;
			cd.bASS                 = true;
			cd.bSharpen             = true;
			cd.iSharpenScale        = 12; //6.0
			cd.bContrast            = true;
			// The highest iTCC value of any preset.
			cd.iTCC                 = 20; //7/31/2006
			cd.iStrength            = 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 65; //6/30/2006
			cd.iContrast            = 100;
			cd.iCurve				= 2;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Camera Phone
		private void AddChannel_CameraPhone()
		{
			// The folder names use "Camera phones" while the link names come from Name, so the
			// links are named "Camera Phone (v3.0) input" and so on.
			ChannelData cd = new ChannelData();
			cd.Name					= "Camera Phone (v3.0)";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			// Folder names differ from the channel name. CreateShortcut names its links from Name,
			// not from these paths.
			cd.In					= m_InstallPath + "\\Camera phones input";
			cd.Out					= m_InstallPath + "\\Camera phones output";
			cd.Temp					= m_InstallPath + "\\Camera phones original";
			cd.bDeleteAfterUse		= false;
			cd.bLightDiffusion		= false;


			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			cd.bSkinTone			= true;
			cd.iSkinToneScale		= 5;

			cd.bNoiseRemoval		= true;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			cd.bRedEyeCorrection	= false;

			cd.iPDFOption			= 0;

			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;

			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.bTCC                 = true;
			cd.bVF                  = true;
			cd.bASS                 = true;
			cd.bSharpen             = true;
			cd.iSharpenScale        = 5; //2.5
			cd.bContrast            = true;
			cd.iTCC                 = 5; //7/31/2006
			cd.iStrength            = 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.iContrast            = 100;
			cd.iCurve				= 2;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Noisy images
		private void AddChannel_NoisyImages()
		{
			// Noise removal on with sharpen scale 20 and iTCC 8, otherwise like the screen preset
			// with curve 2.
			ChannelData cd = new ChannelData();
			cd.Name					= "Noisy images (v3.0)";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Noisy images input";
			cd.Out					= m_InstallPath + "\\Noisy images output";
			cd.Temp					= m_InstallPath + "\\Noisy images original";
			cd.bDeleteAfterUse		= false;
			cd.bLightDiffusion		= false;


			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			cd.bNoiseRemoval		= true;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			cd.bRedEyeCorrection	= true;

			cd.iPDFOption			= 0;

			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;

			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.bTCC                 = true;
			cd.bVF                  = true;
			cd.bASS                 = true;
			cd.bSharpen             = true;
			cd.iSharpenScale        = 20; //2.0
			cd.bContrast            = true;
			cd.iTCC                 = 8; //7/31/2006
			cd.iStrength            = 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.iContrast            = 100;
			cd.iCurve				= 2;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}
		
		//Full spectrum
		private void AddChannel_FullSpectrum()
		{
			// Turns DCF on in mode 0 and otherwise matches the screen preset's settings, curve 18
			// included.
			ChannelData cd = new ChannelData();
			cd.Name					= "Full spectrum (v3.0)";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Full spectrum input";
			cd.Out					= m_InstallPath + "\\Full spectrum output";
			cd.Temp					= m_InstallPath + "\\Full spectrum original";
			cd.bDeleteAfterUse		= false;
			cd.bLightDiffusion		= false;


			cd.bDCF					= true;
			cd.iDCFMode				= 0;

			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 10;

			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			cd.bRedEyeCorrection	= true;

			cd.iPDFOption			= 0;

			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;

			cd.bTint				= false;
			cd.iTintMethod			= 1;
			cd.bTCC                 = true;
			cd.bVF                  = true;
			cd.bASS                 = true;
			cd.bSharpen             = true;
			cd.iSharpenScale        = 12; //3.0
			cd.bContrast            = true;
			cd.iTCC                 = 5; //7/31/2006
			cd.iStrength            = 80;
			cd.iCeiling				= 100; //6/30/2006
			cd.iTarget				= 60;
			cd.iContrast            = 100;
			cd.iCurve				= 18;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Tint Removal
		private void AddChannel_TintRemoval()
		{
			// Enables tint with method 1, unlike the newer tint preset's method 3. fTintScale is
			// not set, so it stays 0.
			ChannelData cd = new ChannelData();
			cd.Name					= "Tint removal (v3.0)";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			// These names differ from the newer tint preset's folders only in letter case. The
			// Windows file system treats them as the same folder, but the ordinal string
			// comparisons in this class treat them as different.
			cd.In					= m_InstallPath + "\\Tint removal input";
			cd.Out					= m_InstallPath + "\\Tint removal output";
			cd.Temp					= m_InstallPath + "\\Tint removal original";
			cd.bDeleteAfterUse		= false;
			cd.bLightDiffusion		= false;


			cd.bDCF					= true;
			cd.iDCFMode				= 0;

			cd.bSkinTone			= false;
			cd.iSkinToneScale		= 5;

			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			cd.bRedEyeCorrection	= true;

			cd.iPDFOption			= 0;

			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;

			cd.bTint				= true;
			cd.iTintMethod			= 1;
			cd.bTCC                 = true;
			cd.bVF                  = true;
			cd.bASS                 = true;
			cd.bSharpen             = true;
			cd.iSharpenScale        = 12; //3.0
			cd.bContrast            = true;
			cd.iTCC                 = 5; //7/31/2006
			cd.iStrength            = 80;
			cd.iCeiling				= 100;//6/30/2006
			cd.iTarget				= 60;
			cd.iContrast            = 100;
			cd.iCurve				= 18;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Indigo Printing
		private void AddChannel_Indigo()
		{
			// Uses iBias 3, the largest value the current-format load keeps, with fBiasScale 0.5,
			// which is saved as 50. Tint method 0, skin tone at 3 and contrast 95 are its other
			// distinctive values.
			ChannelData cd = new ChannelData();
			cd.Name = "Indigo Printing";
			cd.eMonitorMode			= MONITORMODE.MONITOR_PICTUREFILE;
			cd.tib					= new TriggerInfoBlock();
			cd.tib.MutTriggerFileStatus = new Mutex();
			cd.tib.TriggerFileStatusList = new ArrayList();
			cd.tib.RelativePathOfPictures = "";
			cd.tib.TriggerFileName	= "";
			cd.tib.iDelay			= 1;
			cd.MaxArchiveSize		= 500;
			cd.eFormat				= OUTPUTFORMAT.OUTPUT_AUTO;
			cd.iJPEGQuality			= 90;
			cd.bNeedResize			= false;
			cd.bProcessOrigSize		= true;
			cd.iMaxSize				= 3000000;
			cd.In					= m_InstallPath + "\\Indigo printing input";
			cd.Out					= m_InstallPath + "\\Indigo printing output";
			cd.Temp					= m_InstallPath + "\\Indigo printing original";
			cd.bDeleteAfterUse		= false;
			cd.bTint				= false;
			// The only preset with tint method 0. Tint stays off, so the method is only stored.
			cd.iTintMethod			= 0;
			cd.fTintScale           = .5f; 

			cd.iBlackEnhance		= 12;

			cd.bVF					= true;
			cd.bASS					= true;
			cd.iStrength			= 80;
			cd.iCeiling				= 100;
			cd.iTarget				= 60;
			cd.bContrast			= true;
			cd.iContrast			= 95;
			cd.iCurve				= 1;
			// Sits exactly at the cap the current-format registry reader applies, so it reloads
			// unchanged.
			cd.iBias				= 3; //6/28/2006
			cd.fBiasScale			= .5f; //6/28/2006

			cd.bTCC					= true;
			cd.iTCC					= 3;

			//PATCH v2.2
			cd.bDCF					= false;
			cd.iDCFMode				= 0;

			//PATCH v2.3
			cd.bSharpen				= true;
			cd.iSharpenScale		= 8;

			//PATCH v2.4
			cd.bNoiseRemoval		= false;
			cd.iSetting				= 0;
			cd.iNRStrengthOffset	= 0;
			cd.iNRDetailOffset		= 0;

			//PATCH v2.4
			cd.bSkinTone			= true;
			cd.iSkinToneScale		= 3;

			//PATCH v2.5
			cd.bLightDiffusion		= false;

			//PATCH v2.6
			cd.bRedEyeCorrection	= true;

			//PATCH v3.2
			cd.iPDFOption			= 0;

			//env change
			cd.iDeltaRed			= 0;
			cd.iDeltaGreen			= 0;
			cd.iDeltaBlue			= 0;
			
			m_Channels.Add(cd);

			//PATCH for the shortcuts
			CreateShortcut(cd, m_InstallPath);

			ChannelStatusBlock csb;
			csb.folders = new StringCollection();
			csb.status = CHANNELSTATUS.STOPPED;
			csb.pending = 0;
			csb.processed = 0;
			csb.skipped = 0;
			m_ChannelStatusList.Add(csb);
		}

		//Create a channel shortcut
		public static void CreateShortcut(ChannelData chan, string InstallPath)
		{
			// Static, so callers outside this class can create a channel's folders and links
			// without an instance.
			string root;

			// All links go into one shared folder under the install path, created on demand.
			root = InstallPath + "\\Perfectly Clear Folders";
			if(!Directory.Exists(root))
			{
				// CreateDirectory also creates any missing parent folders, so the install path
				// itself need not exist yet.
				Directory.CreateDirectory(root);
			}

			// Each folder is created first so the link that follows points at an existing target.
			if(!Directory.Exists(chan.In))
			{
				Directory.CreateDirectory(chan.In);
			}
			// The link name is the channel name plus a suffix. For example, "Landscape" gives
			// "Landscape input", "Landscape output" and "Landscape original". If a link by that
			// name already exists, Update is not called, so it keeps pointing where it did before.
			if(!ShellLinks.Link.Exists(root, chan.Name+" input"))
			{
				ShellLinks.Link.Update(root, chan.In, chan.Name+" input", true);
			}

			if(!Directory.Exists(chan.Out))
			{
				Directory.CreateDirectory(chan.Out);
			}
			// Same rule as for the input link: Update is called only when Exists reports no link
			// with this name.
			if(!ShellLinks.Link.Exists(root, chan.Name+" output"))
			{
				ShellLinks.Link.Update(root, chan.Out, chan.Name+" output", true);

			}

			// The temp folder and its link exist only for channels that keep originals, matching
			// CheckChannel's rule that Temp must exist only in that case.
			if(!chan.bDeleteAfterUse)
			{
				if(!Directory.Exists(chan.Temp))
				{
					Directory.CreateDirectory(chan.Temp);
				}
				if(!ShellLinks.Link.Exists(root, chan.Name+" original"))
				{
					// Last step. Once it has run, every folder CheckChannel requires for this
					// channel exists.
					ShellLinks.Link.Update(root, chan.Temp, chan.Name+" original", true);
				}
			}
		}
	}
}
