/*
 * Declares data-only types with no methods: a settings struct made of on/off flags and numeric
 * levels, a struct of crop, rotate and flip values, and a container that pairs a type tag with a
 * Bitmap or a PDFDoc. Because these are structs, assigning one copies its fields, but the Bitmap
 * and PDFDoc fields are references, so copies still share the same image or document.
 */
using System.Drawing;

using pdftron.PDF;

namespace PerfectlyClearProcess
{
	/// <summary>Parameters used for process.</summary>
	public struct ProcessParam
	{
		/// <summary>
		/// A default-constructed ProcessParam has every flag false and every number zero.
		/// </summary>
		public bool   bAutoFormat;
		public int    iQuality;
		public bool   bProcessOrigSize;
		public bool   bNeedResize;
		public int    iMaxSize;
		public int    iDeltaRed;
		public int    iDeltaGreen;
		public int    iDeltaBlue;
		public bool   bTint;
		public int    iTintMethod;
		public float  fTintScale;
		public bool   bTCC;
		public int    iBlackEnhancement;
		public bool   bVF;
		public bool   bASS;
		public bool   bSharpen;
		public int    iSharpenScale;
		public bool   bContrast;
		public int    iContrastMode;
		public int    iBiasMode;
		public float  fBiasScale;
		public int    iTCC;
		public int    iStrength;
		public int    iCeiling;
		public int    iTarget;
		public int    iContrast;
		public bool   bLightDiffusion;
		public bool   bDCF;
		public int    iDCFMode;
		public bool   bSkinTone;
		public int    iSkinToneScale;
		public bool   bRedEyeCorrection;
		public int    iPDFOption;
		public bool   bNoiseRemoval;
		public int    iPresetNumber;
		public int    iNRStrengthOffset;
		public int    iNRDetailOffset;
	}

	/// <summary>Parameters used for image manipulation.</summary>
	public struct ManipulationParam
	{
		public int iCropx;
		public int iCropy;
		public int iCropw;
		public int iCroph;
		public int iRotate;
		public int iFlip;
	}

	/// <summary>PDF or Image object type.</summary>
	public enum ATIOBJECTTYPE
	{
		IMAGE,
		PDF,
		NONE
	}

	/// <summary>PDF or Image object.</summary>
	public struct ATIOBJECT
	{
		/// <summary>
		/// The tag says which of image or pdf to read.
		/// </summary>
		public ATIOBJECTTYPE eType;
		public Bitmap        image;
		public PDFDoc        pdf;
	}
}
