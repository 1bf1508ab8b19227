/*
 * Parses an XML batch control file with AthenaControlFile and checks how its elements map onto
 * PictureBlock fields. Rotation directions become degrees, and flip and mode names become numbers,
 * while crop, tint, strength, contrast and noise values are kept as given. The file lists three
 * pictures to show that a full block, an empty Parameters element and a self-closed Crop are each
 * read without spilling into the next picture.
 */
using System.IO;
using MellaTix;
using Xunit;

namespace Athena2.Tests
{
	public class ControlFileTests
	{
		[Fact]
		public void ReadsPicturesWithTheirSettings()
		{
			string file = Path.Combine(Ui.TempDir(), "batch.xml");
			// The version "1.2" is expected back as the same string.
			File.WriteAllText(file,
				"<BatchProcess><Version>1.2</Version><PictureList>" +
				"<Picture><Source>C:\\in\\a.jpg</Source><ApplySettings>True</ApplySettings>" +
				"<Manipulations><Rotate>RotateLeft</Rotate><Flip>FlipX</Flip><Crop><X>1</X><Y>2</Y><Width>30</Width><Height>40</Height></Crop></Manipulations>" +
				"<Parameters><Tint><Enabled>True</Enabled><Method>3</Method><Scale>7</Scale></Tint>" +
				"<Autostrength><Enabled>True</Enabled><Auto>False</Auto><Aggressiveness>60</Aggressiveness><Governor>120</Governor><Strength>85</Strength></Autostrength>" +
				"<Contrast><Enabled>True</Enabled><Index>90</Index></Contrast><DCF><Enabled>True</Enabled><Mode>DCF_VIVID</Mode></DCF>" +
				"<RedEye><Enabled>True</Enabled><Mode>Auto</Mode></RedEye><NoiseRemoval><Enabled>True</Enabled><Preset>2</Preset><Luma>5</Luma><Chroma>6</Chroma></NoiseRemoval></Parameters></Picture>" +
				"<Picture><Source>C:\\in\\b.jpg</Source><ApplySettings>False</ApplySettings><Parameters/></Picture>" +
				"<Picture><Source>C:\\in\\c.jpg</Source><Manipulations><Crop/><Rotate>RotateRight</Rotate></Manipulations></Picture>" +
				"</PictureList></BatchProcess>");

			ControlFile cf = new AthenaControlFile(file).content;

			Assert.Equal("1.2", cf.version);
			Assert.Equal(3, cf.PictureList.Count);
			PictureBlock a = (PictureBlock)cf.PictureList[0];
			Assert.Equal("C:\\in\\a.jpg", a.source);
			Assert.True(a.bApplySettings);
			// RotateLeft is read as 270 degrees, and RotateRight as 90 for picture c below.
			Assert.Equal(270, a.mani.rotate);
			// FlipX is read as 2; below, DCF_VIVID becomes 1 and RedEye Auto becomes 0.
			Assert.Equal(2, a.mani.flip);
			Assert.Equal(new[] { 1, 2, 30, 40 }, new[] { a.mani.crop.x, a.mani.crop.y, a.mani.crop.w, a.mani.crop.h });
			Assert.True(a.param.tint.bEnabled);
			Assert.Equal(3, a.param.tint.iMethod);
			Assert.False(a.param.ass.bAuto);
			// Aggressiveness, Governor and Strength land in iTarget, iCeiling and iStrength, in
			// that order.
			Assert.Equal(new[] { 60, 120, 85 }, new[] { a.param.ass.iTarget, a.param.ass.iCeiling, a.param.ass.iStrength });
			Assert.Equal(90, a.param.contrast.iIndex);
			Assert.Equal(1, a.param.dcf.iMode);
			Assert.Equal(0, a.param.redeye.iMode);
			Assert.Equal(new[] { 2, 5, 6 }, new[] { a.param.noise.iPreset, a.param.noise.iLuma, a.param.noise.iChroma });
			PictureBlock b = (PictureBlock)cf.PictureList[1];
			Assert.Equal("C:\\in\\b.jpg", b.source);
			Assert.False(b.bApplySettings);
			// Self-closed blocks end where they stand: the next picture and block are read as their own.
			PictureBlock c = (PictureBlock)cf.PictureList[2];
			Assert.Equal("C:\\in\\c.jpg", c.source);
			Assert.Equal(90, c.mani.rotate);
		}
	}
}
