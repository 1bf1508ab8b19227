using System;
using System.Collections;
using System.Xml;
/***************************************************************
	
	AthenaControlFile.cs : light wrapper around System.Xml classes that handle
	athena control files

*****************************************************************/
 
namespace MellaTix
{
	public  class AthenaControlFile
	{
		private ControlFile	m_ControlFile;
		private string		m_XmlFile;
		
		public static string GetVersion()
		{
			string szVersion = "1.0.00";
#if DEBUG
			szVersion += 'D';
#endif
			return szVersion;
		}
		//--- c'tor
		public AthenaControlFile(string filename)
			{
			m_XmlFile = filename;
			XmlNodeReader reader = null;
			try
				{
				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
				document.Load(m_XmlFile);
				reader = new XmlNodeReader(document);
				m_ControlFile = ReadControlFile(reader);
				}
			finally
				{
				if(reader != null) reader.Close();
				}
			}

		public string filename
			{ get { return m_XmlFile; } }
		public ControlFile content
			{ get { return m_ControlFile; } }
			
		//--- parsing structures
		private bool ReadTintBlock(XmlNodeReader reader, ref TintBlock block)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.TINTFLAG;
					else if (reader.Name.Equals("Method")) iIndex = ParameterIndex.TINTMETHOD;
					else if (reader.Name.Equals("Scale")) iIndex = ParameterIndex.TINTSCALE;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.TINTFLAG:
						block.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.TINTMETHOD:
						block.iMethod = int.Parse(reader.Value);
						break;
					case ParameterIndex.TINTSCALE:
						block.iScale = int.Parse(reader.Value);
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Tint")) fReading = false;
					break;
				}
			}
			return true;
		}
		//--- standard block reader
		private bool ReadAssBlock(XmlNodeReader reader, ref AssBlock block)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.ASSFLAG;
					else if (reader.Name.Equals("Auto")) iIndex = ParameterIndex.ASSAUTO;
					else if (reader.Name.Equals("Aggressiveness")) iIndex = ParameterIndex.ASSTARGET;
					else if (reader.Name.Equals("Governor")) iIndex = ParameterIndex.ASSCEILING;
					else if (reader.Name.Equals("Strength")) iIndex = ParameterIndex.ASSSTRENGTH;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.ASSFLAG:
						block.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.ASSAUTO:
						block.bAuto = reader.Value.Equals("True");
						break;
					case ParameterIndex.ASSTARGET:
						block.iTarget = int.Parse(reader.Value);
						break;
					case ParameterIndex.ASSCEILING:
						block.iCeiling = int.Parse(reader.Value);
						break;
					case ParameterIndex.ASSSTRENGTH:
						block.iStrength = int.Parse(reader.Value);
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Autostrength")) fReading = false;
					break;
				}
			}
			return true;
		}

		private bool ReadVibrancyBlock(XmlNodeReader reader, ref VibrancyBlock block)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.VIBRANCYFLAG;
					else if (reader.Name.Equals("Index")) iIndex = ParameterIndex.VIBRANCYINDEX;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.VIBRANCYFLAG:
						block.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.VIBRANCYINDEX:
						block.iIndex = int.Parse(reader.Value);
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Vibrancy")) fReading = false;
					break;
				}
			}
			return true;
		}

		private bool ReadContrastBlock(XmlNodeReader reader, ref ContrastBlock block)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.CONTRASTFLAG;
					else if (reader.Name.Equals("Index")) iIndex = ParameterIndex.CONTRASTINDEX;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.CONTRASTFLAG:
						block.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.CONTRASTINDEX:
						block.iIndex = int.Parse(reader.Value);
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Contrast")) fReading = false;
					break;
				}
			}
			return true;
		}

		private bool ReadSharpenBlock(XmlNodeReader reader, ref SharpenBlock block)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.SHARPENFLAG;
					else if (reader.Name.Equals("Scale")) iIndex = ParameterIndex.SHARPENSCALE;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.SHARPENFLAG:
						block.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.SHARPENSCALE:
						block.iScale = int.Parse(reader.Value);
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Sharpening")) fReading = false;
					break;
				}
			}
			return true;
		}

		private bool ReadSkinToneBlock(XmlNodeReader reader, ref SkinToneBlock block)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.SKINTONEFLAG;
					else if (reader.Name.Equals("Scale")) iIndex = ParameterIndex.SKINTONESCALE;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.SKINTONEFLAG:
						block.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.SKINTONESCALE:
						block.iScale = int.Parse(reader.Value);
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("SkinTone")) fReading = false;
					break;
				}
			}
			return true;
		}
		private bool ReadLightDiffusionBlock(XmlNodeReader reader, ref LightDiffBlock ldblock)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.LIGHTDIFFUSIONFLAG;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.LIGHTDIFFUSIONFLAG:
						ldblock.bEnabled = reader.Value.Equals("True");
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("LightDiffusion")) fReading = false;
					break;
				}
			}
			return true;
		}


		private bool ReadDCFBlock(XmlNodeReader reader, ref DCFBlock dcfblock)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.DCFFLAG;
					else if (reader.Name.Equals("Mode")) iIndex = ParameterIndex.DCFMODE;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.DCFFLAG:
						dcfblock.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.DCFMODE:
						dcfblock.iMode = reader.Value.Equals("DCF_STANDARD") ? 0 : 1;
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("DCF")) fReading = false;
					break;
				}
			}
			return true;
		}


		private bool ReadNoiseRemovalBlock(XmlNodeReader reader, ref NoiseRemovalBlock nrblock)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.NRFLAG;
					else if (reader.Name.Equals("Preset")) iIndex = ParameterIndex.NRPRESET;
					else if (reader.Name.Equals("Luma")) iIndex = ParameterIndex.NRLUMA;
					else if (reader.Name.Equals("Chroma")) iIndex = ParameterIndex.NRCHROMA;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.NRFLAG:
						nrblock.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.NRPRESET:
						nrblock.iPreset = int.Parse(reader.Value);
						break;
					case ParameterIndex.NRLUMA:
						nrblock.iLuma = int.Parse(reader.Value);
						break;
					case ParameterIndex.NRCHROMA:
						nrblock.iChroma = int.Parse(reader.Value);
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("NoiseRemoval")) fReading = false;
					break;
				}
			}
			return true;
		}

		private bool ReadRedEyeBlock(XmlNodeReader reader, ref RedEyeBlock reblock)
		{
			ParameterIndex iIndex = ParameterIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Enabled")) iIndex = ParameterIndex.REDEYEFLAG;
					else if (reader.Name.Equals("Mode")) iIndex = ParameterIndex.REDEYEMODE;
					else
						iIndex = ParameterIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ParameterIndex.REDEYEFLAG:
						reblock.bEnabled = reader.Value.Equals("True");
						break;
					case ParameterIndex.REDEYEMODE:
						reblock.iMode = reader.Value.Equals("Auto") ? 0 : 1;
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("RedEye")) fReading = false;
					break;
				}
			}
			return true;
		}

		//--- manipulation blocks and structures state machines
		private bool ReadCropBlock(XmlNodeReader reader, ref ManipulationBlock mblock)
		{
			ManipulationIndex iIndex = ManipulationIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("X")) iIndex = ManipulationIndex.CROPX;
					else if (reader.Name.Equals("Y")) iIndex = ManipulationIndex.CROPY;
					else if (reader.Name.Equals("Width")) iIndex = ManipulationIndex.CROPW;
					else if (reader.Name.Equals("Height")) iIndex = ManipulationIndex.CROPH;
					else
						iIndex = ManipulationIndex.NONE;
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ManipulationIndex.CROPX:
						mblock.crop.x = int.Parse(reader.Value);
						break;
					case ManipulationIndex.CROPY:
						mblock.crop.y = int.Parse(reader.Value);
						break;
					case ManipulationIndex.CROPW:
						mblock.crop.w = int.Parse(reader.Value);
						break;
					case ManipulationIndex.CROPH:
						mblock.crop.h = int.Parse(reader.Value);
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Crop")) fReading = false;
					break;
				}
			}
			return true;
		}
		
		//--- parameter blocks handler
		private bool ReadParameterBlock(XmlNodeReader reader, ref ParameterBlock pblock)
		{
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Tint")) ReadTintBlock(reader, ref pblock.tint);
					else if (reader.Name.Equals("Vibrancy")) ReadVibrancyBlock(reader, ref pblock.vibrancy);
					else if (reader.Name.Equals("Autostrength")) ReadAssBlock(reader, ref pblock.ass);
					else if (reader.Name.Equals("Contrast")) ReadContrastBlock(reader, ref pblock.contrast);
					else if (reader.Name.Equals("Sharpening")) ReadSharpenBlock(reader, ref pblock.sharpen);
					else if (reader.Name.Equals("SkinTone")) ReadSkinToneBlock(reader, ref pblock.skintone);
					else if (reader.Name.Equals("LightDiffusion")) ReadLightDiffusionBlock(reader, ref pblock.lightdiff);
					else if (reader.Name.Equals("DCF")) ReadDCFBlock(reader, ref pblock.dcf);
					else if (reader.Name.Equals("RedEye")) ReadRedEyeBlock(reader, ref pblock.redeye);
					else if (reader.Name.Equals("NoiseRemoval")) ReadNoiseRemovalBlock(reader, ref pblock.noise);
					break;

				case XmlNodeType.Text:
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Parameters")) fReading = false;
					break;
				}
			}
			return true;
		}
		
		//--- manipulation blocks and structures handler
		private bool ReadManipulationBlock(XmlNodeReader reader, ref ManipulationBlock mblock)
		{
			ManipulationIndex iIndex = ManipulationIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Rotate")) iIndex = ManipulationIndex.ROTATE;
					else if (reader.Name.Equals("Flip")) iIndex = ManipulationIndex.FLIP;
					else if (reader.Name.Equals("Crop")) ReadCropBlock(reader, ref mblock);
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ManipulationIndex.ROTATE:
						if (reader.Value.Equals("RotateNone")) mblock.rotate = 0;
						else if (reader.Value.Equals("RotateRight")) mblock.rotate = 90;
						else if (reader.Value.Equals("RotateHalfway")) mblock.rotate = 180;
						else if (reader.Value.Equals("RotateLeft")) mblock.rotate = 270;
						else mblock.rotate = 0;
						break;
					
					case ManipulationIndex.FLIP:
						if (reader.Value.Equals("FlipNone")) mblock.flip = 0;
						else if (reader.Value.Equals("FlipXY")) mblock.flip = 1;
						else if (reader.Value.Equals("FlipX")) mblock.flip = 2;
						else if (reader.Value.Equals("FlipY")) mblock.flip = 3;
						else mblock.flip = 0;
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Manipulations")) fReading = false;
					break;
				}
			}
			return true;
		}

		
		
		//--- top-level thumbnail/picture block handler
		PictureBlock ReadPictureBlock(XmlNodeReader reader)
		{
			PictureIndex iIndex = PictureIndex.NONE;
			bool fReading = !reader.IsEmptyElement;
			PictureBlock block = new PictureBlock();
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Source")) iIndex = PictureIndex.PICSOURCE;
					else if (reader.Name.Equals("ApplySettings")) iIndex = PictureIndex.PICAPPLYSETTINGS;
					//--- new innermost blocks
					else if (reader.Name.Equals("Manipulations")) ReadManipulationBlock(reader, ref block.mani);
					else if (reader.Name.Equals("Parameters")) ReadParameterBlock(reader, ref block.param);
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case PictureIndex.PICSOURCE:
						block.source = reader.Value;
						break;
					case PictureIndex.PICAPPLYSETTINGS:
						block.bApplySettings = reader.Value.Equals("True");
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("Picture")) fReading = false;
					break;
				}
			}
			return block;
		}
		
		//--- top-level picture block list reader
		public bool ReadPictureList(XmlNodeReader reader, ref ControlFile cfile)
		{
			bool fReading = !reader.IsEmptyElement;
			cfile.PictureList = new ArrayList();
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Picture"))
					{
						PictureBlock block = ReadPictureBlock(reader);
						cfile.PictureList.Add(block);
					}
					break;

				case XmlNodeType.Text:
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("PictureList")) fReading = false;
					break;
				}
			}
			return true;
		}
		
		//--- top-level control file state machine
		public ControlFile ReadControlFile(XmlNodeReader reader)
		{
			ControlFileIndex iIndex = ControlFileIndex.NONE;
			bool fReading = true;
			ControlFile cfile = new ControlFile();
			cfile.PictureList = new ArrayList();
			while (fReading && reader.Read())
			{
				switch (reader.NodeType)
				{
				case XmlNodeType.Element:
					if (reader.Name.Equals("Version")) iIndex = ControlFileIndex.VERSION;
					else if (reader.Name.Equals("PictureList")) ReadPictureList(reader, ref cfile);
					break;

				case XmlNodeType.Text:
					switch (iIndex)
					{
					case ControlFileIndex.VERSION:
						cfile.version = reader.Value;
						break;
					}
					break;

				case XmlNodeType.EndElement:
					if (reader.Name.Equals("BatchProcess")) fReading = false;
					break;
				}
			}
			return cfile;
		}
	}
}
