/*
 * Enhances one image or PDF per call to ProcessObject and writes the result to an output folder.
 * For an image, the ProcessParam settings are copied into this object's fields and passed to
 * CoreProcess.Process. ManipulationParam rotation, flip and crop and an optional downscale follow,
 * then SaveAsJPEG or Bitmap.Save writes the file and the source is deleted or moved to the temp
 * folder. For a PDF, ProcessDoc1 rebuilds every page through the recursive ProcessContents, which
 * turns 8-bit RGB images into GDI+ bitmaps, enhances those that iPDFOption selects, and writes
 * them back. ProcessDoc1 reads m_ProcessParam, so it must be set first, and SaveAsJPEG depends on
 * the static JPEG codec that the constructor looks up.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Diagnostics;
using pdftron;
using pdftron.SDF;
using pdftron.PDF;
using pdftron.Common;
using pdftron.Filters;
using Image = System.Drawing.Image;
namespace PerfectlyClearProcess
{
	/// <summary>
	/// For main processing.
	/// </summary>
	public class ProcessLine
	{
		public enum CHANNELDEPTH
		{
			CHANNEL_8BIT = 0,
			CHANNEL_16BIT = 1
		}

		/// <summary>
		/// Describes one bitmap lock for DupBitmap's per-channel copy. data1, data2 and data3 hold,
		/// as plain ints, the addresses of three bytes of the current row's first pixel.
		/// columnBytes is the step between pixels and rowBytes is the stride added to reach the
		/// next row.
		/// </summary>
		protected struct PerfectlyClearImageTransfer
		{
			public CHANNELDEPTH depth;
			public int width;
			public int height;
			public int rowBytes;
			public int columnBytes;
			public int data1;
			public int data2;
			public int data3;
		}

		public Mutex m_Mut;

		/// <summary>
		/// the threads of the processing line
		/// </summary>
		public Thread m_ThisThread;
		/// <summary>
		/// control file channel
		/// </summary>
		public ATIOBJECT m_obj;

		/// <summary>
		/// Image being worked on by ProcessObject. Crop and resize replace it with a new bitmap,
		/// and it is disposed after saving, before the source file is deleted or moved.
		/// </summary>
		public Bitmap m_Bitmap;

		/// <summary>
		/// PDF being worked on by ProcessObject. ProcessDoc1 rewrites its pages in place, and it is
		/// closed after the save attempt whether that succeeds or not.
		/// </summary>
		public PDFDoc m_PDFDoc;
		/// <summary>
		/// true: apply watermark
		/// </summary>
		public bool m_bWM;
		/// <summary>
		/// When true, ProcessObject leaves the source file in the input folder after saving.
		/// </summary>
		public bool m_bControlFileChannel;
		public bool m_bSuspended;
		public bool m_bExit;
		/// <summary>
		/// Applies only after a successful save outside the control file channel: true deletes the
		/// source, false moves it to the temp folder.
		/// </summary>
		public bool m_bDelAfterUse;
		public int m_iChannel;
		/// <summary>
		/// Full source path. The output and temp paths are made by replacing every occurrence of
		/// m_InDir in it with m_OutDir or m_TempDir.
		/// </summary>
		public string m_Filename;
		public string m_InDir;
		public string m_OutDir;
		public string m_TempDir;
		/// <summary>
		/// Static, so all instances share it, and each constructor looks it up again. SaveAsJPEG
		/// encodes both the main image and the thumbnail with it, so a ProcessLine must have been
		/// constructed before any JPEG is saved.
		/// </summary>
		private static ImageCodecInfo m_ImageCodecInfo;

		/// <summary>
		/// Only ever set to null, here and in the constructor, and passed unchanged as the first
		/// argument of every CoreProcess.Process call.
		/// </summary>
		private unsafe void * m_pProcessorInstance = null;
		/// <summary>
		/// For BMP, TIF and PNG sources, true keeps the source format and extension and false
		/// writes a .jpg instead. JPEG sources are written as JPEG either way.
		/// </summary>
		public bool m_bAutoFormat;
		/// <summary>
		/// GDI+ JPEG quality for the main image on its 0 to 100 scale; the thumbnail is always
		/// encoded at 50.
		/// </summary>
		public int m_iQuality;
		public ProcessParam m_ProcessParam;
		public ManipulationParam m_ManiParam;
		/// <summary>
		/// These enhancement settings are overwritten from m_ProcessParam just before each Process
		/// call, so the constructor defaults only stand until the first image is processed.
		/// </summary>
		public int	iDeltaRed;
		public int 	iDeltaGreen;
		public int 	iDeltaBlue;
		public bool	bASS;
		public int	iCeiling;
		/// <summary>
		/// Passed as (iTarget-55)/5 with integer division: the default 65 gives 2, 57 gives 0 and
		/// 50 gives -1.
		/// </summary>
		public int	iTarget;
		public bool	tint_b;
		public int	tint_mthd_i;
		public float tint_scale_1;
		public bool	swrm_b;
		public int swrm_i;

		public bool	ctst_b;
		public int	ctst_mode_i;
		public int	ctst_scal_i;

		public int	bias_mode_i;
		public float bias_scal_1;

		public bool	virt_flsh_b;

		public int	strn_i;
		public int	blck_enhn_i;

		public bool flat_end__b;
		public float dual_curv_rato_1; 
		public bool bSharpen;
		/// <summary>
		/// Set to iSharpenScale * 0.1, so a scale of 10 gives a ratio of 1.0.
		/// </summary>
		public float imag_rato_1;
		public bool bLightDiffusion;
		public bool bDCF;
		public int iDCFMode;
		public bool bSkinTone;
		/// <summary>
		/// Passed as 0.1f * iSkinToneScale, so the default 10 gives 1.0.
		/// </summary>
		public int iSkinToneScale;
		public bool bRedEyeCorrection;
		public bool bNoiseRemoval;
		public int iPresetNumber;
		public int iNRStrengthOffset;
		public int iNRDetailOffset;

		/// <summary>
		/// Copied from m_ProcessParam in ProcessObject, but ProcessContents reads
		/// m_ProcessParam.iPDFOption directly. Option 0 enhances every 8-bit RGB image and 1 only
		/// JPEGs tagged as not yet enhanced. Options 2 and 3 enhance only images whose first row
		/// reaches a saturation above 0.1 or 0.2.
		/// </summary>
		public int	iPDFOption;
		/// <summary>
		/// Constructor
		/// </summary>
		public unsafe ProcessLine()
		{
			// GetEncoderInfo returns null when GDI+ has no encoder for this MIME type, and the
			// shared static field is replaced on every construction.
			m_ImageCodecInfo = GetEncoderInfo("image/jpeg");
			m_Mut = new Mutex();
			m_pProcessorInstance = null;
			m_bSuspended = false;
			m_bExit = false;
			m_bAutoFormat = true;
			m_iQuality = 75;
			tint_b = false;
			tint_mthd_i = 1;
			tint_scale_1 = 1;
			swrm_b = true;
			swrm_i = 2;
			ctst_b = true;
			ctst_mode_i = 0;
			ctst_scal_i = 60;
			bias_mode_i = 0;
			bias_scal_1 = 0.6f;
			virt_flsh_b = true;
			strn_i = 80;
			blck_enhn_i = 12;
			bSharpen = true;
			imag_rato_1 = 1.0f;
			bASS = true;
			iCeiling = 150;
			iTarget = 65;
			bLightDiffusion = false;
			bDCF = false;
			iDCFMode = 0;		//Default to global
			bSkinTone = false;
			iSkinToneScale = 10;
			bRedEyeCorrection = false;
			iPDFOption = 0;
			bNoiseRemoval = false;
			iPresetNumber = 0;
			iNRStrengthOffset = 0;
			iNRDetailOffset = 0;
			iDeltaRed = 0;
			iDeltaGreen = 0;
			iDeltaBlue = 0;
		}

		/// <summary>
		/// Releases nothing; ProcessObject disposes the bitmap and closes the PDF itself.
		/// </summary>
		public void Dispose() {
			
		}

		// Convert rotate and flip back to rotateflip enum
		private RotateFlipType GetRotateFlipEnum(int Rotate, int Flip)
		{
			// The result packs GDI+ RotateFlipType bits: the flip code goes to bits 1 and 2 and a
			// 90-degree turn to bit 0. The flip codes 0, 1, 2 and 3 shift to 0, 2, 4 and 6, which
			// are none, both axes, X and Y.
			int RotateFlipValue = Flip;     // Keep flip value
			bool Flipped = false;
			// A 180-degree turn equals flipping both axes, so it is folded into the flip code by
			// toggling the code's low bit. Example: Rotate 270 with Flip 0 becomes Rotate 90 with
			// flip code 1. That shifts to 2, plus 1 for the 90 degrees, giving 3, which is
			// Rotate270FlipNone.
			if (Rotate >= 180)		// Check for >= 180
			{
				Rotate -= 180;	// Keep rotate value
				Flipped = true;
			}
			if (Flipped)			// Switch rotateflip enum values
			{			
				if (RotateFlipValue % 2 != 0)
				{
					RotateFlipValue--;
				}
				else
				{
					RotateFlipValue++;	
				}
			}
			RotateFlipValue = RotateFlipValue<<1;	// Bitshift RotateFlipValue left once
			// Only a remaining angle of exactly 90 sets the rotation bit. Rotate 90 with Flip 2
			// gives 4 + 1 = 5, which is Rotate90FlipX.
			if (Rotate == 90)  //Add on value for rotate
				RotateFlipValue++;
			System.Diagnostics.Trace.WriteLine(((RotateFlipType)RotateFlipValue).ToString());
			return (RotateFlipType)RotateFlipValue;
		}

		/// <summary>
		/// Enhances one image or PDF, then saves it under OutDir and deletes or moves the source.
		/// It returns false when the object has no type or no payload, or when nothing could be
		/// saved; the source then stays where it is. Failures in enhancing, saving or moving are
		/// traced and appended to LogString.
		/// </summary>
		public unsafe bool ProcessObject(ATIOBJECT _obj, String filename, String InDir, String OutDir, String TempDir, bool bDelAfterUse, bool bControlFileChannel, bool bWaterMark, ProcessParam pparam, ManipulationParam mparam)
		{
			// These fields must be set before ProcessDoc1 runs, because ProcessContents reads
			// m_ProcessParam rather than taking it as an argument.
			m_Filename = filename;		// Need to get this back in there
			m_InDir = InDir;
			m_TempDir = TempDir;
			m_OutDir = OutDir;
			m_bDelAfterUse = bDelAfterUse;
			m_bControlFileChannel = bControlFileChannel;
			m_bWM = bWaterMark;
			m_ProcessParam = pparam;
			m_ManiParam = mparam;
			if (_obj.eType == ATIOBJECTTYPE.NONE)
			{
				return false;
			}
			if (_obj.eType == ATIOBJECTTYPE.IMAGE)
			{
				m_Bitmap = _obj.image;
				if (m_Bitmap == null)
				{
					return false;
				}

				String LogString = m_Filename+" ";

				try
				{
					// CoreProcess wraps m_Bitmap, and everything after Process keeps using
					// m_Bitmap, so the enhanced pixels are read from there. An exception anywhere
					// in this block skips rotation, crop and resize, but the save below still runs
					// on whatever m_Bitmap then holds.
					CoreProcess coreProcess = new CoreProcess(m_Bitmap);
					this.tint_b = m_ProcessParam.bTint;
					this.tint_mthd_i = m_ProcessParam.iTintMethod;
					this.tint_scale_1 = m_ProcessParam.fTintScale;

					this.iDeltaRed		= m_ProcessParam.iDeltaRed;
					this.iDeltaGreen	= m_ProcessParam.iDeltaGreen;
					this.iDeltaBlue		= m_ProcessParam.iDeltaBlue;

					this.m_bAutoFormat  = m_ProcessParam.bAutoFormat;
					this.m_iQuality		= m_ProcessParam.iQuality;

					this.swrm_b			= m_ProcessParam.bTCC;
					this.swrm_i			= m_ProcessParam.iTCC;

					this.ctst_b			= m_ProcessParam.bContrast;
					this.ctst_mode_i	= m_ProcessParam.iContrastMode;
					this.ctst_scal_i	= m_ProcessParam.iContrast;

					this.bias_mode_i	= m_ProcessParam.iBiasMode;
					this.bias_scal_1	= m_ProcessParam.fBiasScale;

					this.virt_flsh_b	= m_ProcessParam.bVF;
					this.bASS			= m_ProcessParam.bASS;
					this.iTarget		= m_ProcessParam.iTarget;
					this.iCeiling		= m_ProcessParam.iCeiling;

					this.blck_enhn_i	= m_ProcessParam.iBlackEnhancement;
					this.bSharpen		= m_ProcessParam.bSharpen;
					this.imag_rato_1	= m_ProcessParam.iSharpenScale * 0.1f;
					this.bLightDiffusion = m_ProcessParam.bLightDiffusion;
					
					this.bDCF			= m_ProcessParam.bDCF;
					this.iDCFMode		= m_ProcessParam.iDCFMode;
					this.bSkinTone		= m_ProcessParam.bSkinTone;
					this.iSkinToneScale	= m_ProcessParam.iSkinToneScale;
					this.bRedEyeCorrection	= m_ProcessParam.bRedEyeCorrection;

					this.iPDFOption		= m_ProcessParam.iPDFOption;

					this.bNoiseRemoval	= m_ProcessParam.bNoiseRemoval;
					this.iPresetNumber	= m_ProcessParam.iPresetNumber;
					this.iNRStrengthOffset = m_ProcessParam.iNRStrengthOffset;
					this.iNRDetailOffset = m_ProcessParam.iNRDetailOffset;

					Int32 * pstrength;
					// One native Int holding the strength. Process receives its address, and
					// afterwards the value is traced as the recommended strength, so it may come
					// back changed.
					pstrength = (Int32 *)LornetraMemory.Memory.Alloc(LornetraMemory.Memory.ElemType.Int, 1);
					*pstrength = m_ProcessParam.iStrength;

					Int32 iresult = coreProcess.Process( m_pProcessorInstance, 
						iDeltaRed, 
						iDeltaGreen, 
						iDeltaBlue, 
						tint_b, tint_mthd_i, tint_scale_1, blck_enhn_i, swrm_b, swrm_i, pstrength, ctst_b, ctst_mode_i, ctst_scal_i, 
						bias_mode_i, bias_scal_1, bSharpen, imag_rato_1, bASS, (iTarget-55)/5, iCeiling, bSkinTone, 0.1f * iSkinToneScale, 
						bLightDiffusion, bDCF, iDCFMode, bRedEyeCorrection, true, bNoiseRemoval, iPresetNumber, iNRStrengthOffset, iNRDetailOffset);
					// A nonzero result skips rotation, crop and resizing, but the image is still
					// saved below.
					if (iresult == 0)
					{
						Trace.WriteLine("PC recommends "+pstrength[0]);

						Trace.WriteLine("Check pt 3");
						if (m_ManiParam.iRotate != 0 || m_ManiParam.iFlip != 0)
						{
							m_Bitmap.RotateFlip(GetRotateFlipEnum(m_ManiParam.iRotate, m_ManiParam.iFlip));
						}
						
						// Cropping needs both width and height to be nonzero. CropBitmap8 returns
						// a new bitmap that replaces m_Bitmap.
						if (m_ManiParam.iCropw != 0 && m_ManiParam.iCroph != 0)
						{
							m_Bitmap = coreProcess.CropBitmap8(m_Bitmap, m_ManiParam.iCropx, m_ManiParam.iCropy, m_ManiParam.iCropw, m_ManiParam.iCroph);
						}

						Trace.WriteLine("Check pt 4");
						if (m_ProcessParam.bNeedResize)
						{
							// Downscaling happens only when both flags are set and the pixel count
							// exceeds iMaxSize; smaller images keep their size.
							if (m_ProcessParam.bProcessOrigSize)		// Post-processing resizing
							{
								Int32 sz = m_Bitmap.Width * m_Bitmap.Height;
								if (sz > m_ProcessParam.iMaxSize)
								{
									double dW, dH;
									// Keeps the aspect ratio while bringing the area down to about
									// iMaxSize. Example: 4000x3000 with iMaxSize 3,000,000 gives a
									// ratio of 1.333, a width of sqrt(4,000,000) = 2000 and a
									// height of 1500. Both sides are truncated to int, so the area
									// can come out slightly under the target.
									double iR = (double )m_Bitmap.Width/m_Bitmap.Height;
									dW = (float )Math.Sqrt((m_ProcessParam.iMaxSize*iR)); //rectangle tgt size of image
									dH = dW / iR;// width to height ratio of original image

									Size rect = new Size((int)dW, (int)dH); 
									Bitmap bmResized = new Bitmap(m_Bitmap, rect);
									Trace.WriteLine(" Postproc resize "+ rect.ToString());
									// The full-size bitmap is disposed as soon as the resized copy
									// exists.
									m_Bitmap.Dispose();
									m_Bitmap = bmResized;			
								}
							}

							
						}
					}
					LornetraMemory.Memory.Free(pstrength);

					coreProcess.Dispose();
				}
				catch (System.Exception excpt)
				{
					// no core process
					Trace.WriteLine("DallevikProc catch:"+excpt.ToString());
					LogString += excpt.ToString()+";";
				}
				Trace.WriteLine("Check pt 5");

				// Save the highest quality
				// to outdir. Remember to make the dir if not exist yet
				bool bSaveFailed = false;
				try
				{
					String ext = ".JPG";
					// Swaps the input folder text for the output folder, so in\sub\a.jpg with
					// InDir in and OutDir out gives out\sub\a.jpg.
					String newPath = m_Filename.Replace(m_InDir, m_OutDir);
					Trace.WriteLine("newPath:"+newPath);
					// The extension is upper-cased and matched exactly; a JPEG may end in .JPG or
					// .JPEG.
					String newExt = Path.GetExtension(newPath).ToUpper(); //extension with original filename case
					if (newExt.CompareTo(ext) == 0 || newExt.CompareTo(".JPEG") == 0)
					{
						// JPEGs are always re-encoded through SaveAsJPEG at m_iQuality with a
						// thumbnail at 50, whatever m_bAutoFormat says. SaveAsJPEG creates the
						// output folder when it is missing.
						SaveAsJPEG(ref m_Bitmap, m_iQuality,50,newPath); // save in the original format
					}
					else if (newExt.CompareTo(".BMP") == 0)
					{
						if (m_bAutoFormat) 
						{// output same format as input
							// Bitmap.Save does not create folders, so a missing output folder
							// throws here and is caught below as a failed save.
							m_Bitmap.Save(newPath); 
						}
						else
						{
							// SaveAsJPEG edits the property items of the bitmap it receives, and
							// it gets this copy, which is disposed right after.
							Bitmap bm = new Bitmap(m_Bitmap);
							// replace extension with the default
							String newJPGPath = Path.GetDirectoryName(newPath)+Path.DirectorySeparatorChar+Path.GetFileNameWithoutExtension(newPath)+".jpg";
							Trace.WriteLine("Change extension "+newJPGPath);
							SaveAsJPEG(ref bm, m_iQuality,50,newJPGPath); // save in the default format
							bm.Dispose();
						}
					}
					else if (newExt.CompareTo(".TIF") == 0)
					{
						if (m_bAutoFormat) 
						{// output same format as input
							m_Bitmap.Save(newPath); 
						}
						else
						{
							Bitmap bm = new Bitmap(m_Bitmap);
							// replace extension with the default
							String newJPGPath = Path.GetDirectoryName(newPath)+Path.DirectorySeparatorChar+Path.GetFileNameWithoutExtension(newPath)+".jpg";
							Trace.WriteLine("Change extension "+newJPGPath);
							SaveAsJPEG(ref bm, m_iQuality,50,newJPGPath); // save in the default format
							bm.Dispose();
						}
					}
					else if (newExt.CompareTo(".PNG") == 0)
					{
						if (m_bAutoFormat) 
						{// output same format as input
							m_Bitmap.Save(newPath); 
						}
						else
						{
							Bitmap bm = new Bitmap(m_Bitmap);
							// replace extension with the default
							String newJPGPath = Path.GetDirectoryName(newPath)+Path.DirectorySeparatorChar+Path.GetFileNameWithoutExtension(newPath)+".jpg";
							Trace.WriteLine("Change extension "+newJPGPath);
							SaveAsJPEG(ref bm, m_iQuality,50,newJPGPath); // save in the default format
							bm.Dispose();
						}
					}
					else
					{
						// Any other extension saves nothing. The failure flag keeps the source in
						// place and makes the method return false.
						Trace.WriteLine("Unexpected file extension "+newExt);
						bSaveFailed = true;
					}
				}
				catch (System.Exception excpt)
				{
					Trace.WriteLine(excpt.ToString());
					LogString += excpt.ToString()+";";
					bSaveFailed = true;
				}
				// End save

				// Release memory
				// remove the file in memory
				// move the file in/ to in_temp/
				// if control file channel, no need
				try
				{
					// Disposing before the delete or move below matters while the bitmap still
					// holds the source file open, because GDI+ keeps a file open for as long as a
					// bitmap loaded from it lives.
					m_Bitmap.Dispose();
				}
				catch(System.Exception excpt)
				{
					Trace.WriteLine(excpt.ToString());
				}

				//Flush Memory
				Trace.WriteLine("Check pt 6");
				// Under the control file channel, or when nothing was saved, the source file stays
				// where it is.
				if (!m_bControlFileChannel && !bSaveFailed)
				{
					if (m_bDelAfterUse)
					{
						try
						{
							Trace.WriteLine(" Attempt to delete "+m_Filename);
							// kill itself
							FileInfo fm = new FileInfo(m_Filename);
							// Assigning Archive replaces all attributes and so clears ReadOnly,
							// which would otherwise make File.Delete refuse the file.
							fm.Attributes = FileAttributes.Archive;
							File.Delete(m_Filename);
						}
						catch (IOException excpt)
						{
							Trace.WriteLine(excpt.ToString());
							LogString += excpt.ToString()+";";
						}
						catch (System.Exception excpt)
						{
							Trace.WriteLine(excpt.ToString());
							LogString += excpt.ToString()+";";
						}
					}
					else
					{
						// Uses the same folder swap as the output path. File.Move throws if the
						// temp folder is missing or the target already exists. A failed delete or
						// move is only logged and does not change the return value.
						String tmppath = m_Filename.Replace(m_InDir, m_TempDir);
						try
						{
							Trace.WriteLine(" Attempt to move "+m_Filename+" to "+tmppath);
							File.Move(m_Filename,tmppath);
						}
						catch (IOException excpt)
						{
							Trace.WriteLine(excpt.ToString());
							LogString += excpt.ToString()+";";
						}
						catch (System.Exception excpt)
						{
							Trace.WriteLine(excpt.ToString());
							LogString += excpt.ToString()+";";
						}
					}
				}

				// End release
				Trace.WriteLine("Check pt 7");
				if (bSaveFailed)
					return false;
			}// try to find image
			else if (_obj.eType == ATIOBJECTTYPE.PDF)
			{
				// Unlike the image branch, ProcessDoc1 runs outside any try here. It catches only
				// PDFNetException, so any other exception leaves ProcessObject without saving or
				// closing the document.
				m_PDFDoc = _obj.pdf;
				if (m_PDFDoc == null)
				{
					return false;
				}
				String LogString = m_Filename+" ";
				ProcessDoc1(m_PDFDoc);
				//Save prime...
				// we don't handle thumbnail channel
				bool bSaveFailed = false;
				try
				{
					String newPath = m_Filename.Replace(m_InDir, m_OutDir);
					Trace.WriteLine("newPath:"+newPath);
					// e_remove_unused leaves out objects that nothing references any more when the
					// file is written.
					m_PDFDoc.Save(newPath, pdftron.SDF.Doc.SaveOptions.e_remove_unused); // save in the original format
					m_PDFDoc.Close();
					Trace.WriteLine("Done. Result saved in " + newPath + "...");
				}
				catch (System.Exception excpt)
				{
					Trace.WriteLine(excpt.ToString());
					LogString += excpt.ToString()+";";
					bSaveFailed = true;
					// Closed on failure as well, so the document is released either way.
					m_PDFDoc.Close();
				}
				// End save

				// Remove flies... unless the result could not be saved
				if (!m_bControlFileChannel && !bSaveFailed)
				{
					if (m_bDelAfterUse)
					{
						try
						{
							// kill itself
							FileInfo fm = new FileInfo(m_Filename);
							fm.Attributes = FileAttributes.Archive;
							File.Delete(m_Filename);
						}
						catch (IOException excpt)
						{
							Trace.WriteLine(excpt.ToString());
							LogString += excpt.ToString()+";";
						}
						catch (System.Exception excpt)
						{
							Trace.WriteLine(excpt.ToString());
							LogString += excpt.ToString()+";";
						}
					}
					else
					{
						String tmppath = m_Filename.Replace(m_InDir, m_TempDir);
						try
						{
							File.Move(m_Filename,tmppath);
						}
						catch (IOException excpt)
						{
							Trace.WriteLine(excpt.ToString());
							LogString += excpt.ToString()+";";
						}
						catch (System.Exception excpt)
						{
							Trace.WriteLine(excpt.ToString());
							LogString += excpt.ToString()+";";
						}
					}
				}
				//End remove...
				if (bSaveFailed)
					return false;
			} // if pdf


			// Also reached for an object type other than NONE, IMAGE or PDF, which is neither
			// processed nor saved.
			return true;
		}


		// Return the length of the JPEG data up to its end marker, or 0 if not found
		private static int GetThumbnailSize(byte [] buffer, int length)
		{
			// Returns the offset just past the first 0xFF 0xD9 pair, the JPEG end-of-image marker,
			// so a marker at bytes 4000 and 4001 gives 4002. Stopping at length-1 keeps
			// buffer[i+1] in range. No marker, or a length below 2, gives 0.
			int i;
			for(i=0; i<length-1; i++)
			{
				if(buffer[i] == 0xFF && buffer[i+1] == 0xD9)
				{
					return i+2;
					}
			}
			return 0;
		} 
		/// <summary>
		/// returns the encoder info
		/// </summary>
		/// <param name="mimeType"></param>
		/// <returns></returns>
		private static ImageCodecInfo GetEncoderInfo(String mimeType)
		{
			// Compares the MIME string exactly, case included, against every installed GDI+
			// encoder. The first match wins, and null means none matched.
			int j;
			ImageCodecInfo[] encoders;
			encoders = ImageCodecInfo.GetImageEncoders();
			for(j = 0; j < encoders.Length; ++j)
			{
				if(encoders[j].MimeType == mimeType)
				{
					Trace.WriteLine("Encoder index "+j.ToString());
					return encoders[j];
				}
			}
			return null;
		}
		// Saves a JPEG with a regenerated thumbnail
		private static void SaveAsJPEG(ref Bitmap bm, long lMainQuality, long lTNQuality/*thumbnail quality*/, String filename)
		{
			// Both parameter sets use the Quality encoder: the main image gets lMainQuality and
			// the thumbnail lTNQuality.
			Encoder myEncoder = Encoder.Quality;
			Encoder tnEncoder = Encoder.Quality;

			EncoderParameters mainEncoderParameters = new EncoderParameters(1);
			EncoderParameters tnEncoderParameters = new EncoderParameters(1);
			EncoderParameter mainEncoderParameter = new EncoderParameter(myEncoder, lMainQuality);
			EncoderParameter tnEncoderParameter = new EncoderParameter(tnEncoder, lTNQuality);
			mainEncoderParameters.Param[0] = mainEncoderParameter;
			tnEncoderParameters.Param[0] = tnEncoderParameter;

			// make dir if not exist
			String dirName = Path.GetDirectoryName(filename);
			if (!Directory.Exists(dirName))
			{
				Trace.WriteLine("Missing path. Create "+dirName);
				Directory.CreateDirectory(dirName);
			}

			// make thumbnail
			try
			{
				// 0x501b is the GDI+ thumbnail-data tag. GetPropertyItem throws when the bitmap
				// has no such tag, which skips this whole step, so only images that already carry
				// a thumbnail get a new one.
				PropertyItem pitTN = bm.GetPropertyItem(0x501b);//store property
				int iWidthTN = 160;
				// Fits the thumbnail into 160x120 and keeps the aspect ratio. 4000x3000 gives
				// 160x120. 3000x4000 first gives a height of 213, which is capped to 120, and the
				// width becomes 3000*120/4000 = 90.
				int iHeightTN = bm.Height*iWidthTN/bm.Width;
				if (iHeightTN > 120)
				{
					iHeightTN = 120;
					iWidthTN = bm.Width * iHeightTN/bm.Height;
				}
				int iSize;
				// The stream wraps a fixed 64 KiB array and cannot grow. A thumbnail larger than
				// that throws and is caught below, which leaves the old thumbnail in place.
				byte [] buffer = new Byte[65536];
				MemoryStream s = new MemoryStream(buffer, true);

				Bitmap bmTN = new Bitmap(bm,iWidthTN,iHeightTN);
				bmTN.Save(s, m_ImageCodecInfo, tnEncoderParameters);
				bmTN.Dispose();


				// The encoded size is taken as the distance to the first end marker in the array.
				iSize = GetThumbnailSize(buffer,buffer.Length);

				Trace.WriteLine("thumbnail size "+iSize.ToString());
				// Without an end marker, the thumbnail tag is removed together with its offset and
				// length tags.
				if(iSize == 0) 
				{// JPEG thumbnail does not exist
					bm.RemovePropertyItem(0x501b);//TumbnailData
					bm.RemovePropertyItem(0x0201);//offset of JPEG SOI = 0x012A for new data
					bm.RemovePropertyItem(0x0202);//Number of bytes in JPEG stream = 0xa? for new data
				}
				else
				{
					// The existing item keeps its Id and Type, and only Value and Len are replaced
					// by the new bytes.
					pitTN.Value = new Byte[iSize];
					for(int k=0; k<iSize; k++)
					{
						pitTN.Value[k] = buffer[k];
					}
					pitTN.Len = iSize;
					bm.SetPropertyItem(pitTN);
				}
			}
			catch(System.Exception excpt)
			{
				Trace.WriteLine(excpt.ToString());
			}

			// PropertyItem has no public constructor, so the first existing item is rewritten as
			// the EXIF CustomRendered tag 0xA401: type 3 (SHORT), length 2, value 1.
			// ProcessContents reads this tag back. A bitmap with no property items throws on
			// apit[0] and is saved without the tag.
			try
			{
				// mark as custom rendered (enhanced)
				PropertyItem [] apit = bm.PropertyItems;
				short v = 1;
				apit[0].Id = 0xA401;
				apit[0].Len = 2;

				apit[0].Value = System.BitConverter.GetBytes(v);
				apit[0].Type = 3;

				bm.SetPropertyItem(apit[0]);
			}
			catch(System.Exception excpt)
			{
				Trace.WriteLine(excpt.ToString());
			}


			// Exceptions from the final save are not caught here and reach the caller.
			bm.Save(filename, m_ImageCodecInfo, mainEncoderParameters);
		}
		private bool AddJPEGTimestamp(ref Bitmap bm)
		{
			// Looks for the first ASCII DateTime tag (0x0132), draws its text in white 12-point
			// Arial 10 pixels in from the bottom-right corner, shows it in a message box and
			// returns true. Without such a tag nothing is drawn and it returns false.
			bool res = false;
			PropertyItem[] apit = bm.PropertyItems;
			foreach (PropertyItem pit in apit)
			{
				if (pit.Type == 2 && pit.Id == 0x0132) // Type is ASCII, and ID is "Datetime"
				{
					System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();
					// Graphics.FromImage throws for indexed pixel formats, so this needs a
					// non-indexed bitmap.
					Graphics  g = Graphics.FromImage(bm);
					System.Drawing.Font f = new System.Drawing.Font("Arial", 12);
					Brush wb = new SolidBrush(System.Drawing.Color.White);
					Brush tb = new SolidBrush(System.Drawing.Color.Transparent);
					String ss = enc.GetString(pit.Value);

					SizeF sz;
					sz = g.MeasureString(ss, f);

					// Places the text from its measured size: a 1000x800 image with text measuring
					// 150x20 puts it at (840, 770).
					int x = bm.Width - (int)sz.Width - 10;
					int y = bm.Height - (int)sz.Height - 10;

					g.FillRectangle(tb, x, y, (int)sz.Width, (int)sz.Height);// clear 
					g.DrawString(ss, f, wb, x, y);
					g.DrawImage(bm, new System.Drawing.Point(x,y));
					System.Windows.Forms.MessageBox.Show(pit.Id.ToString("x") + ":" + ss);
					g.Dispose();
					wb.Dispose();
					tb.Dispose();
					f.Dispose();
					res = true;
					break;
				}
			}
			return res;
		}
		private static int CopyTags(ref Bitmap bmTgt, ref Bitmap bmSrc)
		{
			// Counts every property item of bmTgt and shows each ASCII one (type 2) as id:text in
			// a message box. bmSrc is not read.
			PropertyItem[] pithis = bmTgt.PropertyItems;
			int nitems = 0;
			System.Text.ASCIIEncoding enc = new System.Text.ASCIIEncoding();

			foreach (PropertyItem pit in pithis)
			{
				if (pit.Type == 2)
				{
					String ss = enc.GetString(pit.Value);
					System.Windows.Forms.MessageBox.Show(pit.Id.ToString("x") + ":" + ss);
				}
				nitems++;
			}
			System.Diagnostics.Trace.WriteLine("#count "+nitems.ToString());
			return nitems;
		}
		/// <summary>
		/// </summary>
		/// <param name="bm"></param>
		/// <returns></returns>
		protected BitmapData LockBitmapData(ref Bitmap bm)
		{
			// Locks the whole bitmap read-write in its own pixel format. Each lock must be
			// released with ReleaseBitmapData before the bitmap is used or locked again, which is
			// why the PDF paths unlock before enhancing and lock afresh to read the result.
			GraphicsUnit u = GraphicsUnit.Pixel;
			RectangleF rectF = bm.GetBounds(ref u);
			Rectangle rect = new Rectangle((int)rectF.X, (int)rectF.Y, (int)rectF.Width, (int)rectF.Height);
			BitmapData bitmapData = bm.LockBits(rect, ImageLockMode.ReadWrite, bm.PixelFormat);
			return bitmapData;
		}
		/// <summary>
		/// </summary>
		/// <param name="bm"></param>
		protected void ReleaseBitmapData(ref Bitmap bm,  ref BitmapData bitmapData)
		{
			bm.UnlockBits(bitmapData);
		}
		/// <summary>
		/// Returns a copy of bitmap
		/// each channel is packed
		/// </summary>
		/// <param name="bm"></param>
		protected unsafe Bitmap DupBitmap(ref Bitmap bm)
		{
			PerfectlyClearImageTransfer srcChannel = new PerfectlyClearImageTransfer();
			PerfectlyClearImageTransfer dstChannel = new PerfectlyClearImageTransfer();

			Byte* pRow = (Byte *)0;
			GraphicsUnit u = GraphicsUnit.Pixel;
			RectangleF rectF = bm.GetBounds(ref u);
			Rectangle rect = new Rectangle((int)rectF.X, (int)rectF.Y, (int)rectF.Width, (int)rectF.Height);
			// Asking for Format24bppRgb makes GDI+ convert the source during the lock, so its
			// pixels are read as 3 bytes whatever its stored format.
			BitmapData bitmapDataSrc = bm.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

			Bitmap bmDup = new Bitmap(bitmapDataSrc.Width, bitmapDataSrc.Height, PixelFormat.Format24bppRgb);
			BitmapData bitmapDataDst = this.LockBitmapData(ref bmDup);
			int x, y;
			IntPtr ptr;
			ptr = bitmapDataSrc.Scan0;
			pRow = (Byte*)ptr.ToPointer();
			if (bitmapDataSrc.PixelFormat != PixelFormat.Format24bppRgb)
			{
				srcChannel.columnBytes = 4;
			}
			else
			{
				srcChannel.columnBytes = 3;
			}
			srcChannel.rowBytes = bitmapDataSrc.Stride;
			srcChannel.height = bitmapDataSrc.Height;
			srcChannel.width = bitmapDataSrc.Width;
			// GDI+ stores 24-bit pixels as blue, green, red, so data1 points at red (+2), data2 at
			// green (+1) and data3 at blue.
			srcChannel.data1 = (int)pRow + 2;
			srcChannel.data2 = (int)pRow + 1;
			srcChannel.data3 = (int)pRow;

			ptr = bitmapDataDst.Scan0;
			pRow = (Byte*)ptr.ToPointer();
			if (bitmapDataDst.PixelFormat != PixelFormat.Format24bppRgb)
			{
				dstChannel.columnBytes = 4;
			}
			else
			{
				dstChannel.columnBytes = 3;
			}
			dstChannel.rowBytes = bitmapDataDst.Stride;
			dstChannel.height = bitmapDataDst.Height;
			dstChannel.width = bitmapDataDst.Width;
			dstChannel.data1 = (int)pRow + 2;
			dstChannel.data2 = (int)pRow + 1;
			dstChannel.data3 = (int)pRow;
			// Each inner pass copies one pixel's three bytes at x*columnBytes. All pointers then
			// advance by their stride, which can include row padding beyond width*3.
			for (y=0; y<srcChannel.height; y++)
			{
				for (x=0; x<srcChannel.width; x++)
				{
					*((Byte*)(dstChannel.data1 + x*dstChannel.columnBytes)) = *((Byte * )(srcChannel.data1 + x*srcChannel.columnBytes));
					*((Byte*)(dstChannel.data2 + x*dstChannel.columnBytes)) = *((Byte * )(srcChannel.data2 + x*srcChannel.columnBytes));
					*((Byte*)(dstChannel.data3 + x*dstChannel.columnBytes)) = *((Byte * )(srcChannel.data3 + x*srcChannel.columnBytes));
				}
				//Done to next row in source and bm
				srcChannel.data1 += srcChannel.rowBytes;
				srcChannel.data2 += srcChannel.rowBytes;
				srcChannel.data3 += srcChannel.rowBytes;
				dstChannel.data1 += dstChannel.rowBytes;
				dstChannel.data2 += dstChannel.rowBytes;
				dstChannel.data3 += dstChannel.rowBytes;
			}
			// Both locks are released before returning; the caller still owns the original and
			// disposes it.
			this.ReleaseBitmapData(ref bmDup, ref bitmapDataDst);
			this.ReleaseBitmapData(ref bm, ref bitmapDataSrc);
			return bmDup;
		}
		protected unsafe Bitmap BW2RGB(ref Bitmap bm)
		{
			Byte* pRow = null;
			Byte* pRow24 = null;
			GraphicsUnit u = GraphicsUnit.Pixel;
			RectangleF rectF = bm.GetBounds(ref u);
			Rectangle rect = new Rectangle((int)rectF.X, (int)rectF.Y, (int)rectF.Width, (int)rectF.Height);
			// Reads the source as 8-bit indexed and writes each index byte into all three
			// channels, so index values become gray levels and the palette colors are not
			// consulted.
			BitmapData bitmapDataSrc = bm.LockBits(rect, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);

			Bitmap bmDup = new Bitmap(bitmapDataSrc.Width, bitmapDataSrc.Height, PixelFormat.Format24bppRgb);
			BitmapData bitmapDataDst = this.LockBitmapData(ref bmDup);
			int x, y;
			IntPtr ptr;
			ptr = bitmapDataSrc.Scan0;

			pRow = (Byte *)ptr.ToPointer();		// Keep as type byte
			pRow24 = (Byte *)bitmapDataDst.Scan0.ToPointer();		// Keep as type byte
			for(y=0;y<bitmapDataSrc.Height;y++)
			{
				for(x=0;x<bitmapDataSrc.Width;x++)
				{
					pRow24[x*3] = pRow[x];
					pRow24[x*3+1] = pRow[x];
					pRow24[x*3+2] = pRow[x];

				}
				// Each pointer advances by its own stride, because source rows of about width
				// bytes and destination rows of about 3*width bytes are padded separately.
				pRow += (bitmapDataSrc.Stride);
				pRow24 += (bitmapDataDst.Stride);
			}
			this.ReleaseBitmapData(ref bmDup, ref bitmapDataDst);
			this.ReleaseBitmapData(ref bm, ref bitmapDataSrc);
			return bmDup;

		}
		// Load and expand if Indexed format
		/// <summary>
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public Bitmap ReadImage(String filename)
		{
			Bitmap bm;
			Bitmap bmRet = null;
			Trace.WriteLine("ReadImage:"+filename);
			bm = new Bitmap(filename);
			if (bm != null)
			{
				Trace.WriteLine("Succeeded reading "+filename);
			}
			// YCCK images are copied through DupBitmap and 8-bit indexed ones through BW2RGB, both
			// into 24-bit RGB, and the loaded bitmap is then disposed, releasing the file. Any
			// other format is returned as loaded and keeps the file open until the caller disposes
			// it.
			if ((bm.Flags & (int)ImageFlags.ColorSpaceYcck) != 0)
			{// 32 bit mode
				bmRet = DupBitmap(ref bm);
				bm.Dispose();
				return bmRet;
			}
			else if (bm.PixelFormat == PixelFormat.Format8bppIndexed) // BW
			{
				bmRet = BW2RGB(ref bm);
				bm.Dispose();
				return bmRet;
			}
			return bm;
		}

		// Process all of the image contained in a page of the document
		private unsafe void ProcessDocument(PDFDoc doc)
		{
			try
			{
				// Rebuilds every page. A blank page of the same size is inserted, the source
				// page's elements are copied into it with 8-bit RGB images enhanced on the way,
				// and the page then found at the original number is removed. A PDFNetException
				// stops the loop and leaves the remaining pages as they were.
				doc.InitSecurityHandler();

				int page_num = doc.GetPagesCount();
				ElementWriter new_page_writer = new ElementWriter();
				ElementReader reader = new ElementReader();
				ElementBuilder builder = new ElementBuilder(); 
				for (int page_number = 1; page_number <= page_num; page_number++)
				{
					PageIterator itr = doc.PageFind(page_number);
					int element_num = 0;
					Trace.WriteLine("  Page " + page_number );
					
					// Start reading the page.
					reader.Begin(itr.Current());

					// Create matching page in the output document
					double page_width = itr.Current().GetPageWidth();
					double page_height = itr.Current().GetPageHeight();
					Page new_page = doc.PageCreate(new Rect(0, 0, page_width, page_height));

					// Insert the created page before the current page of the iterator
					doc.PageInsert(itr.Next(), new_page);
					new_page_writer.Begin(new_page);
					itr.Prev();


					
					// Read page contents										
					Element element;
    				
					while ((element = reader.Next()) != null)
					{
						++element_num;
						Trace.WriteLine("     Elem " + element_num);
						// The type information given here helps to determine
						// what properties are available for each element.
						if(element.GetType() == Element.Type.e_image)
						{
							int bpc = element.GetBitsPerComponent();
							int n = element.GetComponentNum();

							Trace.WriteLine("nComp "+n+"  bpc "+bpc);
							Trace.Write("        Image ");
							if (n == 3 && bpc == 8)
							{
								int w = element.GetImageWidth();
								int h = element.GetImageHeight();
								int sz = element.GetImageDataSize();
								// Images with no area, or whose decoded data is shorter than
								// width*height*3 bytes, are copied unchanged. The long cast keeps
								// the product from overflowing int.
								if (w <= 0 || h <= 0 || (long)w * h * 3 > sz)
								{
									new_page_writer.WriteElement(element);
									Trace.WriteLine(" not processed.");
									continue;
								}

								Bitmap bmChannel = new Bitmap(w, h, PixelFormat.Format24bppRgb);
								BitmapData bitmapDataChannel = this.LockBitmapData(ref bmChannel);
								Byte * pRow = (Byte*)bitmapDataChannel.Scan0.ToPointer();
								Byte * pRow24 = pRow;
								Byte [] buf = new Byte[sz];

								FilterReader fr = new FilterReader(element.GetImageData());
								fr.Read(buf);
								int iHead = 0;
								for (int y=0; y<h; y++)
								{
									// PDF samples are packed rows of R, G, B with no padding, so
									// row y starts at y*w*3. The bitmap side swaps to the GDI+
									// order B, G, R and advances by its stride.
									iHead = y*w*3;
									for (int x=0; x<w; x++)
									{
										pRow24[x*3+2] = buf[iHead+x*3];
										pRow24[x*3+1] = buf[iHead+x*3+1];
										pRow24[x*3] = buf[iHead+x*3+2];
									}
									pRow24 += bitmapDataChannel.Stride;
								}
								// The lock is released before CoreProcess takes the bitmap and
								// taken again afterwards to read the result.
								this.ReleaseBitmapData(ref bmChannel, ref bitmapDataChannel);
								// Aux to enhance image...
								// Now change this channel
								CoreProcess coreProcess;
								try
								{
									coreProcess = new CoreProcess(bmChannel);
									this.tint_b = m_ProcessParam.bTint;
									this.tint_mthd_i = m_ProcessParam.iTintMethod;
									this.tint_scale_1 = m_ProcessParam.fTintScale;

									this.iDeltaRed		= m_ProcessParam.iDeltaRed;
									this.iDeltaGreen	= m_ProcessParam.iDeltaGreen;
									this.iDeltaBlue		= m_ProcessParam.iDeltaBlue;

									this.m_bAutoFormat  = m_ProcessParam.bAutoFormat;
									this.m_iQuality		= m_ProcessParam.iQuality;

									this.swrm_b			= m_ProcessParam.bTCC;
									this.swrm_i			= m_ProcessParam.iTCC;

									this.blck_enhn_i	= m_ProcessParam.iBlackEnhancement;

									this.ctst_b			= m_ProcessParam.bContrast;
									this.ctst_mode_i	= m_ProcessParam.iContrastMode;
									this.ctst_scal_i	= m_ProcessParam.iContrast;

									this.bias_mode_i	= m_ProcessParam.iBiasMode;
									this.bias_scal_1	= m_ProcessParam.fBiasScale;

									this.virt_flsh_b	= m_ProcessParam.bVF;
									this.bASS			= m_ProcessParam.bASS;
									this.iTarget		= m_ProcessParam.iTarget;
									this.iCeiling		= m_ProcessParam.iCeiling;
									
									this.bSharpen		= m_ProcessParam.bSharpen;
									this.imag_rato_1	= m_ProcessParam.iSharpenScale * 0.1f;
									this.bLightDiffusion = m_ProcessParam.bLightDiffusion;

									this.bDCF			= m_ProcessParam.bDCF;
									this.iDCFMode		= m_ProcessParam.iDCFMode;
									this.bSkinTone		= m_ProcessParam.bSkinTone;
									this.iSkinToneScale	= m_ProcessParam.iSkinToneScale;
									this.bRedEyeCorrection	= m_ProcessParam.bRedEyeCorrection;

									this.bNoiseRemoval	= m_ProcessParam.bNoiseRemoval;
									this.iPresetNumber	= m_ProcessParam.iPresetNumber;
									this.iNRStrengthOffset = m_ProcessParam.iNRStrengthOffset;
									this.iNRDetailOffset = m_ProcessParam.iNRDetailOffset;

									Int32 * pstrength;
									// Same native strength cell as in ProcessObject; the value
									// written back is not read here.
									pstrength = (Int32 *)LornetraMemory.Memory.Alloc(LornetraMemory.Memory.ElemType.Int, 1);
									*pstrength = m_ProcessParam.iStrength;
									coreProcess.Process(m_pProcessorInstance, 
										iDeltaRed, 
										iDeltaGreen, 
										iDeltaBlue, 
										tint_b, tint_mthd_i, tint_scale_1, 
										blck_enhn_i, 
										swrm_b, swrm_i, pstrength, ctst_b, ctst_mode_i, ctst_scal_i, 
										bias_mode_i, bias_scal_1, bSharpen, imag_rato_1, bASS, 
										(iTarget-55)/5, iCeiling, bSkinTone, 0.1f * iSkinToneScale, 
										bLightDiffusion, bDCF, iDCFMode, bRedEyeCorrection, true, 
										bNoiseRemoval, iPresetNumber, iNRStrengthOffset, iNRDetailOffset);


									LornetraMemory.Memory.Free(pstrength);
									coreProcess.Dispose();
								}
								catch(System.Exception excpt)
								{
									// no core process
									Trace.WriteLine("DallevikProc catch:"+excpt.ToString());
								}

								// Copies the pixels back into buf with the channel order swapped
								// again. If Process threw, buf receives the unenhanced pixels.
								bitmapDataChannel = this.LockBitmapData(ref bmChannel);
								pRow = (Byte*)bitmapDataChannel.Scan0.ToPointer();
								pRow24 = pRow;
								for (int y=0; y<h; y++)
								{
									iHead = y*w*3;
									for (int x=0; x<w; x++)
									{
										buf[iHead+x*3] = pRow24[x*3+2];
										buf[iHead+x*3+1] = pRow24[x*3+1];
										buf[iHead+x*3+2] = pRow24[x*3];
									}
									pRow24 += bitmapDataChannel.Stride;
								}
								this.ReleaseBitmapData(ref bmChannel, ref bitmapDataChannel);
								// We've done the eight bit per channel RGB image 
								bmChannel.Dispose();
								// The image is re-created from the raw samples as DeviceRGB and
								// placed with the original element's CTM.
								pdftron.PDF.Image img = pdftron.PDF.Image.Create(doc, buf, w, h, 8, ColorSpace.CreateDeviceRGB());
								Element img2 = builder.CreateImage(img, element.GetCTM());
								new_page_writer.WritePlacedElement(img2);
								Trace.WriteLine(" processed.");
							}
							else
							{
								new_page_writer.WriteElement(element);
								Trace.WriteLine(" not processed.");
							}
						}
						else if(element.GetType() == Element.Type.e_form)
						{
							Trace.WriteLine("   Type " + element.GetType());
							// A form is replaced by a form built from the whole current page. Its
							// inner elements are only walked and traced.
							Element new_form = builder.CreateForm(itr.Current());
							new_page_writer.WritePlacedElement(new_form); // write the transformed form element
							reader.FormBegin();
							while ((element = reader.Next()) != null)
							{
								if (element.GetType() == Element.Type.e_image)
								{
									Trace.WriteLine("       embedded image");
								}
							}
							reader.End();
						}
						else
						{
							new_page_writer.WriteElement(element);
							Trace.WriteLine("   Type " + element.GetType());
						}
					}
					new_page_writer.End();
					reader.End();

					// The following line could be called several time 
					// and the desired output page is the odd pages. 
					// We have inserted the new page before the existing
					// page. Now with page remove to remove the original
					// copy of the page.
					doc.PageRemove(doc.PageFind(page_number));
				}			
			}
			catch(PDFNetException e)
			{
				Trace.WriteLine(e.Message);
			}
			
		}
		private void MinMax(int a, int b, int c, ref int min, ref int max)
		{
			// Orders a and b first, then widens the range with c. (3, 9, 5) gives min 3 and max 9;
			// (3, 9, 12) gives max 12.
			if (a > b)
			{
				max = a;
				min = b;
			}
			else
			{
				min = a;
				max = b;
			}
			if (c > max)
				max = c;
			if (c < min)
				min = c;
		}
		private float GetSaturation(int r, int g, int b)
		{
			float sat;
			int min =0;
			int max =0;
			MinMax(r, g, b, ref min, ref max);
			// HSV-style saturation 1 - min/max: (200, 100, 50) gives 0.75, any gray gives 0, and
			// black returns 0 instead of dividing by zero.
			if (max == 0)
				sat =  0;
			else
				sat = 1 - (1.0f * min / max);
			return sat;
		}
		private void CopyElementGS(Element eleTgt, Element eleSrc)
		{
			// Carries blend mode, fill opacity and transform from the source element's graphics
			// state to the new one. ProcessContents builds the new image without a matrix, so this
			// transform is what places it on the page.
			GState gs2 = eleSrc.GetGState();
			GState gs1 = eleTgt.GetGState();
			gs1.SetBlendMode(gs2.GetBlendMode());
			gs1.SetFillOpacity(gs2.GetOpacityFill());
			gs1.SetTransform(gs2.GetTransform());
		}
		public void ProcessDoc1(PDFDoc doc)
		{
			try
			{
				// InitSecurityHandler prepares an encrypted document for reading before any page
				// is touched. A PDFNetException stops at the current page, and ProcessObject still
				// saves the document as it then stands.
				doc.InitSecurityHandler();

				int page_num = doc.GetPagesCount();
				ElementWriter writer = new ElementWriter();
				ElementReader reader = new ElementReader();
				ElementBuilder builder = new ElementBuilder(); 
				for (int page_number = 1; page_number <= page_num; page_number++)
				{
					Trace.WriteLine("Page "+ page_number);
					PageIterator itr = doc.PageFind(page_number);
					Page page = itr.Current();
					Rect rc;
					rc = page.GetBox(Page.Box.e_art);
					Trace.WriteLine("rc "+rc.x1+" "+ rc.x2+" "+rc.y1+" "+rc.y2);
					rc = page.GetBox(Page.Box.e_bleed);
					Trace.WriteLine("rc "+rc.x1+" "+ rc.x2+" "+rc.y1+" "+rc.y2);
					rc = page.GetBox(Page.Box.e_crop);
					Trace.WriteLine("rc "+rc.x1+" "+ rc.x2+" "+rc.y1+" "+rc.y2);
					rc = page.GetBox(Page.Box.e_media);
					Trace.WriteLine("rc "+rc.x1+" "+ rc.x2+" "+rc.y1+" "+rc.y2);
					rc = page.GetBox(Page.Box.e_trim);
					Trace.WriteLine("rc "+rc.x1+" "+ rc.x2+" "+rc.y1+" "+rc.y2);

					// Start reading the page.
					reader.Begin(itr.Current());

					// Create matching page in the output document
					double page_width = itr.Current().GetPageWidth();
					double page_height = itr.Current().GetPageHeight();
					Page new_page = doc.PageCreate(new Rect(0, 0, page_width, page_height));

					// Insert the created page before the current page of the iterator
					doc.PageInsert(itr.Next(), new_page);
					writer.Begin(new_page);
					// reader walks the source page and writer fills the new page. Both are ended
					// right after ProcessContents, before the next page begins and before the
					// original is removed.
					ProcessContents(doc, builder, reader, writer, page_width, page_height);
					writer.End();
					reader.End();
					// The following line could be called several time 
					// and the desired output page is the odd pages. 
					// We have inserted the new page before the existing
					// page. Now with page remove to remove the original
					// copy of the page.
					doc.PageRemove(doc.PageFind(page_number));

				}			
			}
			catch(PDFNetException e)
			{
				Trace.WriteLine(e.Message);
			}			
		}
		// Recursively process the page contents
		private unsafe void ProcessContents(PDFDoc doc, ElementBuilder builder, ElementReader reader, ElementWriter writer, double w, double h)
		{
			// Read page contents										
			Element element;
    				
			// Recursively go through all elements
			while ((element = reader.Next()) != null)
			{
				// The type information given here helps to determine
				// what properties are available for each element.
				if(element.GetType() == Element.Type.e_form)
				{
					// A form XObject's content is written onto a scratch page that is never added
					// to the page list. CreateForm turns that page into a new form, which is
					// written in place of the original. The recursion lets images inside nested
					// forms be enhanced too.
					Page new_page;
					new_page = doc.PageCreate(new Rect(0, 0, w, h));
					ElementWriter myWriter = new ElementWriter();
					myWriter.Begin(new_page);

					// FormBegin must be matched by the reader.End below before the outer loop
					// reads on.
					reader.FormBegin(); // Start traversing display list for the  XObject.
					Trace.WriteLine(" e_form begin");
					this.ProcessContents(doc, builder, reader, myWriter, w, h); // Recursively recursing over the  XObject's display list.
					Trace.WriteLine(" e_form end");
					reader.End(); // Done with XObject.
					myWriter.End();

					Element form = builder.CreateForm(new_page);
					writer.WriteElement(form);
					continue;
				}
				else if(element.GetType() == Element.Type.e_image)
				{
					int bpc = element.GetBitsPerComponent();
					int n = element.GetComponentNum();

					Trace.WriteLine(" e_image  nComp "+n+"  bpc "+bpc);
					Trace.WriteLine("        Image ");
					if (n == 3 && bpc == 8)
					{
						Trace.WriteLine(" has 8 bit RGB images.");

						bool bProcess = false;
						bool bInd = false;
						bool bInd2 = false;
						bool bHasSMask = false;
						pdftron.PDF.Image smask = null;
						// The soft mask, if any, is kept so it can be attached to the re-created
						// image.
						pdftron.PDF.Image img = new pdftron.PDF.Image(element.GetXObject());
						if (img.GetSoftMask() != null)
						{
							bHasSMask = true;
							smask = new pdftron.PDF.Image(img.GetSoftMask());
						}
						// Reads the stored stream without decoding it. Bytes 0xFF 0xD8 at its
						// start mark a JPEG, which GDI+ then parses to look for the CustomRendered
						// tag that SaveAsJPEG writes.
						pdftron.Filters.Filter filter = img.GetSDFObj().GetRawStream(true);
						FilterReader reader2 = new FilterReader(filter);
						
						int sz = img.GetSDFObj().GetRawStreamLength();
						Byte[] buf = new Byte[sz];
						reader2.Read(buf);
						if (sz >= 2 && buf[0] == 0xFF && buf[1] == 0xD8)
						{
							MemoryStream ms = new MemoryStream(buf, 0, sz);
							Image imgtmp = null;
							try 
							{// is it marked as custom rendered?
								imgtmp = Image.FromStream(ms);
								PropertyItem pit = imgtmp.GetPropertyItem(0xA401);
								short rendered = BitConverter.ToInt16(pit.Value, 0);
								// bInd means the JPEG carries the tag. bInd2 means its value is 1,
								// that is, it is already enhanced. A missing tag, or a stream that
								// does not decode, throws, which leaves both false.
								bInd = true;
								bInd2 = (rendered == 1);// check to see if it has already been enhanced.
							}
							catch(System.Exception)
							{
								
							}
							if (imgtmp != null)
								imgtmp.Dispose();
						}
						// else no change, case 2
						// source image

						int imgW = element.GetImageWidth();
						int imgH = element.GetImageHeight();
						int sz2 = element.GetImageDataSize();
						Trace.WriteLine(" w "+imgW+"  h "+imgH+" size "+sz2);
						// An empty image, or decoded data shorter than width*height*3, is copied
						// through unchanged.
						if (imgW <= 0 || imgH <= 0 || (long)imgW * imgH * 3 > sz2)
						{
							writer.WriteElement(element);
							Trace.WriteLine(" not processed.");
							continue;
						}

						Bitmap bm = new Bitmap(imgW, imgH, PixelFormat.Format24bppRgb);
						BitmapData bitmapData = this.LockBitmapData(ref bm);
						Byte * pRow = (Byte*)bitmapData.Scan0.ToPointer();
						Byte * pRow24 = pRow;
						Byte [] buf2 = new Byte[sz2];

						FilterReader reader3 = new FilterReader(element.GetImageData());
						
						// GetImageData yields the decoded samples, unlike the raw stream read
						// above.
						int got = reader3.Read(buf2);
						Trace.WriteLine("got "+got);
						int iHead = 0;
						float maxSat = 0;
						for (int y=0; y<imgH; y++)
						{
							iHead = y*imgW*3;
							for (int x=0; x<imgW; x++)
							{
								pRow24[x*3+2] = buf2[iHead+x*3];
								pRow24[x*3+1] = buf2[iHead+x*3+1];
								pRow24[x*3] = buf2[iHead+x*3+2];
							}
							// Saturation is measured on the first row only, so options 2 and 3
							// judge the whole image by its top line.
							if (y == 0)
							{
								for (int x=0; x<imgW; x++)
								{
									float s = this.GetSaturation(
										buf2[iHead+x*3]
										, buf2[iHead+x*3+1]
										, buf2[iHead+x*3+2]);
									if (s > maxSat)
										maxSat = s;
								}
								Trace.WriteLine(" Max Sat "+maxSat);
							}
							pRow24 += bitmapData.Stride;
						}
						this.ReleaseBitmapData(ref bm, ref bitmapData);
						// Aux to enhance image...
						// Now change this channel
						switch (m_ProcessParam.iPDFOption)
						{
							// Option 1 enhances only JPEGs whose tag is present and not 1;
							// untagged JPEGs and other images stay unenhanced. Any option value
							// outside 0 to 3 leaves bProcess false.
							case 0:
								Trace.WriteLine("PDF option 0");
								bProcess = true;
								break;
							case 1:
								Trace.WriteLine("PDF option 1");
								if (bInd)
								{
									bProcess = !bInd2;
									Trace.WriteLine(bInd2?"Enhanced image":"Virgin image");
								}
								break;
							case 2:
								Trace.WriteLine("PDF option 2");
								bProcess = maxSat > 0.1f;
								break;
							case 3:
								Trace.WriteLine("PDF option 3");
								bProcess = maxSat > 0.2f;
								break;
						}
						if (bProcess)
						{
							Trace.WriteLine("Pfc processed.");
							CoreProcess coreProcess;
							try
							{
								// Process edits bm in place. An exception is only traced, and the
								// copy-back below then writes the unenhanced pixels.
								coreProcess = new CoreProcess(bm);
								this.tint_b = m_ProcessParam.bTint;
								this.tint_mthd_i = m_ProcessParam.iTintMethod;
								this.tint_scale_1 = m_ProcessParam.fTintScale;

								this.iDeltaRed	= m_ProcessParam.iDeltaRed;
								this.iDeltaGreen = m_ProcessParam.iDeltaGreen;
								this.iDeltaBlue	= m_ProcessParam.iDeltaBlue;

								this.m_bAutoFormat  = m_ProcessParam.bAutoFormat;
								this.m_iQuality		= m_ProcessParam.iQuality;

								this.swrm_b			= m_ProcessParam.bTCC;
								this.swrm_i			= m_ProcessParam.iTCC;

								this.blck_enhn_i	= m_ProcessParam.iBlackEnhancement;

								this.ctst_b			= m_ProcessParam.bContrast;
								this.ctst_mode_i	= m_ProcessParam.iContrastMode;
								this.ctst_scal_i	= m_ProcessParam.iContrast;

								this.bias_mode_i	= m_ProcessParam.iBiasMode;
								this.bias_scal_1	= m_ProcessParam.fBiasScale;

								this.virt_flsh_b	= m_ProcessParam.bVF;
								this.bASS			= m_ProcessParam.bASS;
								this.iTarget		= m_ProcessParam.iTarget;
								this.iCeiling		= m_ProcessParam.iCeiling;
									
								this.bSharpen		= m_ProcessParam.bSharpen;
								this.imag_rato_1	= m_ProcessParam.iSharpenScale * 0.1f;
								this.bLightDiffusion = m_ProcessParam.bLightDiffusion;

								this.bDCF			= m_ProcessParam.bDCF;
								this.iDCFMode		= m_ProcessParam.iDCFMode;
								this.bSkinTone		= m_ProcessParam.bSkinTone;
								this.iSkinToneScale	= m_ProcessParam.iSkinToneScale;
								this.bRedEyeCorrection	= m_ProcessParam.bRedEyeCorrection;

								this.bNoiseRemoval	= m_ProcessParam.bNoiseRemoval;
								this.iPresetNumber	= m_ProcessParam.iPresetNumber;
								this.iNRStrengthOffset = m_ProcessParam.iNRStrengthOffset;
								this.iNRDetailOffset = m_ProcessParam.iNRDetailOffset;

								Int32 * pstrength;
								pstrength = (Int32 *)LornetraMemory.Memory.Alloc(LornetraMemory.Memory.ElemType.Int, 1);
								*pstrength = m_ProcessParam.iStrength;
								coreProcess.Process(m_pProcessorInstance, 
									iDeltaRed, 
									iDeltaGreen, 
									iDeltaBlue, 
									tint_b, tint_mthd_i, tint_scale_1, 
									blck_enhn_i, 
									swrm_b, swrm_i, pstrength, ctst_b, ctst_mode_i, ctst_scal_i, 
									bias_mode_i, bias_scal_1, bSharpen, imag_rato_1, bASS, 
									(iTarget-55)/5, iCeiling, bSkinTone, 0.1f * iSkinToneScale, 
									bLightDiffusion, bDCF, iDCFMode, bRedEyeCorrection, true, 
									bNoiseRemoval, iPresetNumber, iNRStrengthOffset, iNRDetailOffset);


								LornetraMemory.Memory.Free(pstrength);
								coreProcess.Dispose();
							}
							catch(System.Exception excpt)
							{
								// no core process
								Trace.WriteLine("DallevikProc catch:"+excpt.ToString());
							}

							// Swaps each pixel back to R, G, B into buf2, the same buffer the
							// image is rebuilt from.
							bitmapData = this.LockBitmapData(ref bm);
							pRow = (Byte*)bitmapData.Scan0.ToPointer();
							pRow24 = pRow;
							for (int y=0; y<imgH; y++)
							{
								iHead = y*imgW*3;
								for (int x=0; x<imgW; x++)
								{
									buf2[iHead+x*3] = pRow24[x*3+2];
									buf2[iHead+x*3+1] = pRow24[x*3+1];
									buf2[iHead+x*3+2] = pRow24[x*3];
								}
								pRow24 += bitmapData.Stride;
							}
							this.ReleaseBitmapData(ref bm, ref bitmapData);
						}
						// We've done the eight bit per channel RGB image 
						bm.Dispose();
						//makeing image
						img = pdftron.PDF.Image.Create(doc, buf2, imgW, imgH, 8, ColorSpace.CreateDeviceRGB());
						// Every 8-bit RGB image that passes the size check is re-created from its
						// decoded samples, enhanced or not, so its original stream is replaced.
						// The saved soft mask is re-attached.
						if (bHasSMask)
							img.SetSoftMask(smask);
						Element img2 = builder.CreateImage(img);
						this.CopyElementGS(img2, element);
						writer.WritePlacedElement(img2);
					}
					else
					{
						writer.WriteElement(element);
						Trace.WriteLine(" not processed.");
					}
				}
				else
				{
					// Text, paths and all other element types are copied unchanged; their CTM is
					// only traced.
					Trace.WriteLine("Elem type "+element.GetType());
					Matrix2D ctm;
					ctm =element.GetCTM();
					Trace.WriteLine("  CTM "+ ctm.m_a+" "+ ctm.m_b+" "+ctm.m_c+" "+ctm.m_d+" "+ctm.m_h+" "+ctm.m_v);
					writer.WriteElement(element);
				}
									
			}
			
		}
	}
}
