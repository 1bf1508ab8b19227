/*
 * Plain stand-in for the image-correction engine PfcCoreLab, which cannot be had here. The five
 * calls of CoreProcess return success and leave the pixels as they are; the program's own code
 * does the rest (colour deltas, rotation, crop, resize, saving).
 */
typedef struct
{
    int depth, width, height, rowBytes, columnBytes;
    void *data1, *data2, *data3;
} PerfectlyClearImageTransfer;

int _PerfectlyClearComprehensive(PerfectlyClearImageTransfer *pIT, int bAbnormalTintRemoval, int iTintMethod,
    float fTintScale, int iBlackEnhancement, int bVibrancy, int iVibrancy, int *pStrength, int bContrast,
    int iContrastMode, int iContrast, int iBiasCurve, float fBiasScale, int bSharpen, float fImageRatio,
    int bUseAutomaticStrengthSelection, int iAggressiveness, int iMaxStrength, int bSkinTone, float fSkinTone,
    int bLightDiffusion, int bDCF, int iDCFMode, int bNoiseRemoval, int iPreset, int iStrengthOffset,
    int iDetailOffset, int iSensitivity, int iISO, void *pCameraModel)
{
    return 0;
}

/* No optional features (bit 8 would enable red-eye correction). */
int GetFeatureCode(void)
{
    return 0;
}

void InitPCLibComprehensive(void *p)
{
}

void ReleasePCLibComprehensive(void)
{
}

int RedEye20Correction(void *data, int width, int height, int columnBytes, int rowBytes, int bFlashFired,
    int iFocalLength, int iSubjectDistance, int iISO, char *pModelName)
{
    return 0;
}
