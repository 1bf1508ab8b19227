/*
 * Defines the data model of a control file: a version plus a picture list, where each picture
 * holds a source, an apply-settings flag, crop/rotate/flip manipulation and a block of filter
 * parameters. The enums name the fields at each level, and each ends with NONE, whose value equals
 * the number of entries before it.
 */
namespace MellaTix
{
    public enum ControlFileIndex { VERSION = 0, PICTURELIST = 1, NONE = 2 };
    public enum PictureIndex { PICSOURCE = 0, PICAPPLYSETTINGS = 1, NONE = 2 };
    public enum ManipulationIndex { CROPX = 0, CROPY = 1, CROPW = 2, CROPH = 3, ROTATE = 4, FLIP = 5, NONE = 6 };
    /// <summary>
    /// Only TINTFLAG has an explicit value and the rest count up by one, so REDEYEMODE is 24 and
    /// NONE is 25.
    /// </summary>
    public enum ParameterIndex { TINTFLAG = 0, TINTMETHOD, TINTSCALE, VIBRANCYFLAG, VIBRANCYINDEX, ASSFLAG, ASSAUTO, ASSTARGET, ASSCEILING, ASSSTRENGTH, CONTRASTFLAG, CONTRASTINDEX, SHARPENFLAG, SHARPENSCALE, SKINTONEFLAG, SKINTONESCALE, LIGHTDIFFUSIONFLAG, DCFFLAG, DCFMODE, NRFLAG, NRPRESET, NRLUMA, NRCHROMA, REDEYEFLAG, REDEYEMODE, NONE };
    public struct CropBlock { public int x; public int y; public int w; public int h; };
    /// <summary>
    /// These are structs, so assigning a ManipulationBlock copies its nested crop values too.
    /// </summary>
    public struct ManipulationBlock { public CropBlock crop; public int rotate; public int flip; };
    public struct TintBlock { public bool bEnabled; public int iMethod; public int iScale; };
    public struct VibrancyBlock { public bool bEnabled; public int iIndex; };
    public struct SharpenBlock { public bool bEnabled; public int iScale; };
    public struct SkinToneBlock { public bool bEnabled; public int iScale; };
    public struct LightDiffBlock { public bool bEnabled; };
    public struct DCFBlock { public bool bEnabled; public int iMode; };
    public struct NoiseRemovalBlock { public bool bEnabled; public int iPreset; public int iLuma; public int iChroma; };
    public struct RedEyeBlock { public bool bEnabled; public int iMode; };

    /// <summary>
    /// A default PictureBlock has a null source, false bApplySettings and zero in every nested
    /// number.
    /// </summary>
    public struct PictureBlock
    {
        public string source;
        public bool bApplySettings;
        public ManipulationBlock mani;
        public ParameterBlock param;
    };

    /// <summary>
    /// The fields follow the same group order as ParameterIndex, from tint through red-eye.
    /// </summary>
    public struct ParameterBlock
    {
        public TintBlock tint;
        public VibrancyBlock vibrancy;
        public AssBlock ass;
        public ContrastBlock contrast;
        public SharpenBlock sharpen;
        public SkinToneBlock skintone;
        public LightDiffBlock lightdiff;
        public DCFBlock dcf;
        public NoiseRemovalBlock noise;
        public RedEyeBlock redeye;
    };
}
