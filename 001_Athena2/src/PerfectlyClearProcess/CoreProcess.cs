/*
 * Wraps a native image-correction library around one GDI+ bitmap held by reference. Process locks
 * the bitmap's pixels, can add a per-channel offset, can run native red-eye correction, and then
 * passes the same pixel buffer to the native comprehensive correction call, so every change lands
 * in the caller's bitmap. Before it touches pixels, Process calls GetMetaData, which fills the
 * shared flash, ISO and camera-model fields from the bitmap's property items; those fields then
 * steer red-eye and go to the native call. Static InitLibrary and ReleaseLibrary forward to the
 * native init and release exports, and Process calls neither. The crop helpers copy a clamped
 * rectangle row by row into a new bitmap of the same format, and every lock taken through
 * LockBitmapData is undone through ReleaseBitmapData.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LornetraMemory;

namespace PerfectlyClearProcess
{
	/// <summary>
	/// Holds one bitmap and the metadata read from it; Process works on that bitmap, while the crop
	/// methods work only on the bitmaps passed to them.
	/// </summary>
	public class CoreProcess
	{
		/// <summary>
		/// Native entry point that sees the image only through the pointers in pIT. Arguments are
		/// passed by position, so their order and types must match the export exactly, and Process
		/// returns its int result unchanged.
		/// </summary>
		[DllImport("PfcCoreLab.dll", CharSet=CharSet.Ansi)]
		private static extern unsafe int _PerfectlyClearComprehensive(CoreProcess.PerfectlyClearImageTransfer* pIT, bool bAbnormalTintRemoval, int iTintMethod, float fTintScale, int iBlackEnhancement, bool bVibrancy, int iVibrancy, int* pStrength, bool bContrast, int iContrastMode, int iContrast, int iBiasCurve, float fBiasScale, bool bSharpen, float fImageRatio, bool bUseAutomaticStrengthSelection, int iAggressiveness, int iMaxStrength, bool bSkinTone, float fSkinTone, bool bLightDiffusion, bool bDCF, int iDCFMode, bool bNoiseRemoval, int iPreset, int iStrengthOffset, int iDetailOffset, int iSensitivity, int iISO, void* pCameraModel);
		/// <summary>
		/// Returns a bit set; Process tests only the bit with value 8, to decide whether red-eye
		/// correction may run.
		/// </summary>
		[DllImport("PfcCoreLab.dll", CharSet=CharSet.Ansi)]
		protected static extern int GetFeatureCode();
		/// <summary>
		/// Takes a pointer to a zero-terminated byte string, which InitLibrary builds with
		/// GetCharBuffer and pins for the call.
		/// </summary>
		[DllImport("PfcCoreLab.dll", CharSet=CharSet.Ansi)]
		protected static extern unsafe void InitPCLibComprehensive(void* p);
		[DllImport("PfcCoreLab.dll", CharSet=CharSet.Ansi)]
		protected static extern void ReleasePCLibComprehensive();
		/// <summary>
		/// Works directly on the interleaved buffer, with columnBytes as the pixel size and
		/// rowBytes as the stride; Process passes null for pModelName.
		/// </summary>
		[DllImport("PfcCoreLab.dll", CharSet=CharSet.Ansi)]
		protected static extern unsafe int RedEye20Correction(void* data, int width, int height, int columnBytes, int rowBytes, int bFlashFired, int iFocalLength, int iSubjectDistance, int iISO, char* pModelName);
		/// <summary>
		/// The caller's bitmap, kept by reference; Process writes its results into this bitmap's
		/// pixels.
		/// </summary>
		private Bitmap m_Bitmap;
		public int m_dRed;
		public int m_dGreen;
		public int m_dBlue;
		/// <summary>
		/// -1 when GetMetaData finds no usable ISO entry; passed as-is to the comprehensive native
		/// call.
		/// </summary>
		public int m_iISO;
		/// <summary>
		/// Set by GetMetaData, then forced to true by Process when EXIF flash info is not to be
		/// used; the forced value stays in the field after the call.
		/// </summary>
		public bool m_bFlashFired;
		/// <summary>
		/// Empty when no model entry is found, which makes Process pass a null model pointer; it is
		/// null until GetMetaData first runs.
		/// </summary>
		public string m_CameraModel;
		/// <summary>
		/// Stores the reference without copying, so the caller must keep the bitmap alive and
		/// undisposed while this instance uses it.
		/// </summary>
		public CoreProcess(Bitmap bm)
		{
			this.m_Bitmap = bm;
		}
		/// <summary>
		/// Releases nothing; the bitmap stays the caller's to dispose.
		/// </summary>
		public void Dispose()
		{
		}
		/// <summary>
		/// The byte buffer is pinned only while the native init call runs, so the native side gets
		/// a valid pointer during the call and nothing stays pinned afterwards.
		/// </summary>
		public static unsafe void InitLibrary(string code)
		{
			byte[] pBuffer = CoreProcess.GetCharBuffer(code);
			fixed (byte* p = pBuffer)
			{
				CoreProcess.InitPCLibComprehensive(p);
			}
		}
		/// <summary>
		/// Forwards to the native release export; no managed state changes.
		/// </summary>
		public static void ReleaseLibrary()
		{
			CoreProcess.ReleasePCLibComprehensive();
		}
		/// <summary>
		/// Builds a zero-terminated byte copy of s, one byte per char, so "ab" becomes {97, 98, 0}.
		/// A null s throws on s.Length.
		/// </summary>
		private static byte[] GetCharBuffer(string s)
		{
			int nLength = s.Length;
			byte[] buffer = new byte[nLength + 1];
			int i;
			for (i = 0; i < nLength; i++)
			{
				// The cast keeps only the low 8 bits, so a char above 255 is stored as its low
				// byte.
				buffer[i] = (byte)s[i];
			}
			buffer[nLength] = 0;
			return buffer;
		}
		/// <summary>
		/// Locks the whole bitmap for reading and writing in its own pixel format, with bounds
		/// measured in pixels and truncated to whole numbers. The Scan0 and Stride it returns are
		/// valid only until the matching ReleaseBitmapData call, which every path must make.
		/// </summary>
		protected BitmapData LockBitmapData(ref Bitmap bm)
		{
			GraphicsUnit units = GraphicsUnit.Pixel;
			RectangleF bounds = bm.GetBounds(ref units);
			var rect = new Rectangle((int)bounds.X, (int)bounds.Y, (int)bounds.Width, (int)bounds.Height);
			BitmapData bitmapData = bm.LockBits(rect, ImageLockMode.ReadWrite, bm.PixelFormat);
			return bitmapData;
		}
		/// <summary>
		/// Undoes a lock from LockBitmapData through UnlockBits; neither ref parameter is
		/// reassigned.
		/// </summary>
		protected void ReleaseBitmapData(ref Bitmap bm, ref BitmapData bitmapData)
		{
			bm.UnlockBits(bitmapData);
		}
        /// <summary>
        /// Returns -3 without processing for any format other than 24-bit RGB and 32-bit ARGB, -1
        /// when the comprehensive native call throws a managed exception, and otherwise that call's
        /// result. The steps run in a fixed order on the same locked buffer: metadata, channel
        /// offsets, red-eye, then comprehensive correction, so each step sees the output of the one
        /// before.
        /// </summary>
        public unsafe int Process (void* pProcessorInstance, int iDelRed, int iDelGreen, int iDelBlue
            , bool bAbnormalTintRemoval, int iTintMethod, float fTintScale
            , int iBlackEnhancement
            , bool bVibrancy, int iVibrancy, int* pStrength
            , bool bContrast, int iContrastMode, int iContrast, int iBiasMode, float fBiasScale
            , bool bSharpen, float fImageRatio
            , bool bUseAutomaticStrengthSelection, int iAggressiveness, int iMaxStrength
            , bool bSkinTone, float fSkinTone
            , bool bLightDiffusion, bool bDCF, int iDCFMode, bool bRedEyeCorrection, bool bUseExifFlashInfo
            , bool bNoiseRemoval, int iPresetNumber, int iNRStrengthOffset, int iNRDetailOffset)
        {
            // Also resets and reloads m_iISO and m_CameraModel; m_CameraModel must be non-null
            // before its Length check further down.
            this.GetMetaData();// needed to properly set m_bFlashFired
		    CoreProcess.PerfectlyClearImageTransfer imageTransferStructure = default(CoreProcess.PerfectlyClearImageTransfer);
			BitmapData bitmapData = this.LockBitmapData(ref this.m_Bitmap);
            // The lock is released before the early return, or the bitmap would stay locked for
            // later callers.
            if (bitmapData.PixelFormat != PixelFormat.Format24bppRgb && bitmapData.PixelFormat != PixelFormat.Format32bppArgb)
            {
                this.ReleaseBitmapData(ref this.m_Bitmap, ref bitmapData);
                return -3;
            }
            // pImageData stays on the first byte for the native calls, while pRow walks the rows
            // in the offset loop.
            byte * pImageData = (byte *)bitmapData.Scan0.ToPointer();
            byte * pRow = pImageData;
			int nReturnVal = 0;

            // processing for black balance
            if (iDelBlue != 0 || iDelGreen != 0 || iDelRed != 0)
            {
                // GDI+ stores these formats with blue first, then green and red (then alpha at 32
                // bits), so offsets 0, 1 and 2 get the blue, green and red deltas and alpha is
                // left alone.
                int pixelBytes = bitmapData.PixelFormat == PixelFormat.Format24bppRgb ? 3 : 4;
                int temp;
                // Rows advance by Stride rather than by Width times the pixel size because rows
                // can be padded; only the first Width pixels of each row are changed.
                for (int row = 0; row < bitmapData.Height; row++)
                {
                    for (int i = 0; i < bitmapData.Width; i++)
                    {
                        // Each channel is widened to int so the sum can be clamped to 0..255
                        // before it is stored: 250 + 10 = 260 is stored as 255, and 3 + (-5) = -2
                        // as 0.
                        temp = *(pRow + i * pixelBytes);
                        temp += iDelBlue;
                        if (temp < 0)
                        {
                            temp = 0;
                        }
                        else if (temp > 255)
                        {
                            temp = 255;
                        }
                        *(pRow + i * pixelBytes) = (byte)temp;
                        temp = pRow[i * pixelBytes + 1];
                        temp += iDelGreen;
                        if (temp < 0)
                        {
                            temp = 0;
                        }
                        else if (temp > 255)
                        {
                            temp = 255;
                        }
                        pRow[i * pixelBytes + 1] = (byte)temp;
                        temp = pRow[i * pixelBytes + 2];
                        temp += iDelRed;
                        if (temp < 0)
                        {
                            temp = 0;
                        }
                        else if (temp > 255)
                        {
                            temp = 255;
                        }
                        pRow[i * pixelBytes + 2] = (byte)temp;
                    }
                    pRow += bitmapData.Stride;
                }
            }

            // Traces the metadata result and the feature bits before the override below, so the
            // log shows the EXIF flash value rather than the forced one.
            Trace.WriteLine(m_bFlashFired ? "Flash fired" : "Flash NOT fired");
            Trace.WriteLine(GetFeatureCode());

            if (!bUseExifFlashInfo)// lets the user override the exif flash value for red eye correction
                m_bFlashFired = true;

            // Red-eye runs only when it is requested, the flash counts as fired, and the feature
            // bits include 8; otherwise only a trace line is written.
            if (bRedEyeCorrection && m_bFlashFired && (GetFeatureCode() & 8) != 0)
            {
                // The pixel size is 3 or 4 to match the two formats accepted above.
                int columnBytes = 3;
                if (bitmapData.PixelFormat == PixelFormat.Format32bppArgb)
                    columnBytes = 4;
                // Its int result is ignored. Focal length, subject distance and ISO go in as 0 and
                // the model as null; m_iISO and m_CameraModel reach only the later comprehensive
                // call.
                RedEye20Correction(pImageData, bitmapData.Width, bitmapData.Height, columnBytes, bitmapData.Stride, m_bFlashFired ? 1 : 0, 0, 0, 0, null);
            }
            else
            {
                Trace.WriteLine("Red eye NOT processed");
            }
			
            Trace.WriteLine("Check pt 1");
            // The transfer structure describes the interleaved buffer without copying it. Each
            // channel pointer starts at that channel's byte in the first pixel, and columnBytes
            // and rowBytes give the byte distance to the next pixel and the next row.
            imageTransferStructure.depth = CoreProcess.CHANNELDEPTH.CHANNEL_8BIT;
            imageTransferStructure.columnBytes = bitmapData.PixelFormat == PixelFormat.Format24bppRgb ? 3 : 4;
            imageTransferStructure.rowBytes = bitmapData.Stride;
            imageTransferStructure.height = bitmapData.Height;
            imageTransferStructure.width = bitmapData.Width;
            // Red sits at offset 2 and green at offset 1 because of the blue-first byte order used
            // in the offset loop.
            imageTransferStructure.data1 = (void*)((IntPtr)pImageData + 2);// Red
            imageTransferStructure.data2 = (void*)((IntPtr)pImageData + 1);// Green
            imageTransferStructure.data3 = pImageData;              // Blue
            byte[] model = null;
            // m_CameraModel cannot be null here, because GetMetaData set it at the top of Process.
            if (m_CameraModel.Length == 0)
                model = null;
            else
                model = GetCharBuffer(m_CameraModel);
            Trace.WriteLine("Check pt 1.5");
            // Fixing a null array yields a null pointer, so an empty model reaches the native call
            // as null instead of as a buffer holding only the terminator. &imageTransferStructure
            // is the address of a stack local and stays valid for the same span.
            fixed (byte * p = model)
            {
                // A managed exception from the call, for example when the DLL or entry point
                // cannot be loaded, becomes -1 instead of propagating, so the unlock below still
                // runs.
                try
                {
                // The sensitivity slot gets -1, the ISO slot gets m_iISO (also -1 without usable
                // ISO data), and the last slot gets the pinned model or null.
                nReturnVal = _PerfectlyClearComprehensive(&imageTransferStructure, bAbnormalTintRemoval, iTintMethod, fTintScale
                    , iBlackEnhancement, bVibrancy, iVibrancy, pStrength, bContrast, iContrastMode, iContrast, iBiasMode, fBiasScale
                    , bSharpen, fImageRatio, bUseAutomaticStrengthSelection, iAggressiveness, iMaxStrength, bSkinTone, fSkinTone
                    , bLightDiffusion, bDCF, iDCFMode
                    ,bNoiseRemoval, iPresetNumber, iNRStrengthOffset, iNRDetailOffset
                    , -1// there is no sensitivity value to put here
                    ,m_iISO,p
                );
                }
                catch (Exception)
                {
                    nReturnVal = -1;
                }
            }
            Trace.WriteLine("Check pt 2");

			// Reached on every path that does not throw, so the bitmap is unlocked before the
			// result is returned.
			this.ReleaseBitmapData(ref this.m_Bitmap, ref bitmapData);
			return nReturnVal;
		}
		/// <summary>
		/// Reads the first two bytes as a short in the machine's byte order, so {144, 1} gives 400
		/// on a little-endian machine. GetMetaData checks that an item is two bytes long before
		/// calling this.
		/// </summary>
		public unsafe short GetShort(byte[] arr)
		{
			short ss;
			fixed (byte * p = arr)
			{
				ss = *(short *)p;
			}
			return ss;
		}
		/// <summary>
		/// Builds a string from the bytes up to the first zero byte, or from the whole array when
		/// it has none; null, an empty array or a leading zero give "". For {65, 66, 0, 67} the
		/// length is 2 and the result is "AB".
		/// </summary>
		public unsafe string GetString(byte[] arr)
		{
			string ss;
			if (arr == null)
			    return "";
			int nLength = Array.IndexOf(arr, (byte)0);
			if (nLength < 0)
			    nLength = arr.Length;
			if (nLength == 0)
			    return "";
			fixed (byte * p = arr)
			{
			    ss = new string((sbyte *)p, 0, nLength);
			}
			return ss;
		}
        /// <summary>
        /// Resets the three metadata fields first, so values from an earlier read never carry over.
        /// Each property item is then read in its own try block, so a missing or bad item leaves
        /// only its own default. The method always returns true, so callers learn of missing data
        /// only from the defaults and the trace.
        /// </summary>
        public bool GetMetaData()
        {
            m_bFlashFired = false;
            m_iISO = -1;
            m_CameraModel = "";

            try
            {
                // GetPropertyItem throws when the bitmap has no item with this id; the catch then
                // leaves m_iISO at -1.
                PropertyItem ISOItem = m_Bitmap.GetPropertyItem(34855);
                // Only a single value of type 3 and length 2 is accepted; any other shape keeps
                // the default.
                if (ISOItem.Type == 3/*short type*/ && ISOItem.Len == 2/*2 bytes long*/)
                {
                    m_iISO = GetShort(ISOItem.Value);
                    Trace.WriteLine(ISOItem.Type + "  " + ISOItem.Len + " " + m_iISO);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("No ISO info." + e.ToString());
            }

            try
            {
                // Same pattern as the ISO read: a missing item throws into the catch, and
                // m_bFlashFired stays false.
                PropertyItem itemFlash = m_Bitmap.GetPropertyItem(37385);
                if (itemFlash.Type == 3/*short type*/ && itemFlash.Len == 2/*2 bytes long*/)
                {
                    int value = GetShort(itemFlash.Value);
                    Trace.WriteLine(itemFlash.Type + "  " + itemFlash.Len + " " + value);
                    // Values in the first group set the flag. Values in the second group, and any
                    // value not listed, leave it false as reset above, so the second group only
                    // makes that outcome explicit. Every first-group value is odd and every
                    // second-group value is even.
                    switch (value)
                    {
                        case 1:
                        case 5:
                        case 7:
                        case 9:
                        case 13:
                        case 15:
                        case 25:
                        case 29:
                        case 31:
                        case 65:
                        case 69:
                        case 71:
                        case 73:
                        case 77:
                        case 79:
                        case 89:
                        case 93:
                        case 95:
                            m_bFlashFired = true;
                            break;
                        case 0:
                        case 10:
                        case 12:
                        case 14:
                        case 16:
                        case 30:
                            m_bFlashFired = false;
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("No flash info." + e.ToString());
            }
            try
            {
                // Type 2 items are read as zero-terminated byte strings with no length check,
                // since GetString stops at the first zero byte or at the end of the array.
                PropertyItem itemModel = m_Bitmap.GetPropertyItem(272);
                if (itemModel.Type == 2/*char*/)
                {
                    m_CameraModel = GetString(itemModel.Value);
                    Trace.WriteLine(itemModel.Type + "  " + itemModel.Len + " " + m_CameraModel);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("No equip model info." + e.ToString());
            }
            return true;
        }
		/// <summary>
		/// Copies a rectangle of BMOrig into a new bitmap of the same pixel format and returns it;
		/// the caller owns the result. Width and Height are clamped so the rectangle ends at the
		/// image edge: on an image 100 pixels wide, XOrig 80 with Width 50 copies 20 columns.
		/// </summary>
		public unsafe Bitmap CropBitmap8(Bitmap BMOrig, int XOrig, int YOrig, int Width, int Height)
		{
		    // Throws before any bitmap is created or locked, so a bad origin, a non-positive size
		    // or a format below 24 bits per pixel leaves BMOrig unlocked.
		    CheckCropArea(BMOrig, XOrig, YOrig, Width, Height, 24);
		    if (Width > BMOrig.Width - XOrig)
		        Width = BMOrig.Width - XOrig;
		    if (Height > BMOrig.Height - YOrig)
		        Height = BMOrig.Height - YOrig;
		    int newW = Width;
		    int newH = Height;
		    // Both bitmaps stay locked together during the copy: BMOrig is read row by row and
		    // BMNew is written.
		    Bitmap BMNew = new Bitmap(newW, newH, BMOrig.PixelFormat);
		    BitmapData bmOrig = LockBitmapData(ref BMOrig);
		    BitmapData bmNew = LockBitmapData(ref BMNew);
		    byte* pOrig = null;
		    byte* pNew = null;
		    byte * pOrg2;
		    pOrig = (byte*)bmOrig.Scan0.ToPointer();
		    pNew = (byte*)bmNew.Scan0.ToPointer();

		    // The start address is row YOrig times the stride, plus XOrig pixels of the format's
		    // size: 3 bytes each at 24 bpp, 4 at 32 bpp.
		    int iPixelBytes = Image.GetPixelFormatSize(BMOrig.PixelFormat) / 8;
		    // With 24 bits per pixel and a stride of 300, YOrig 2 and XOrig 5 start at byte 2 *
		    // 300 + 5 * 3 = 615.
		    pOrg2 = (pOrig + YOrig * bmOrig.Stride) + XOrig * iPixelBytes;
		    int _y;
		    // Each row copies only the pixel bytes, and each pointer moves by its own bitmap's
		    // stride, because the two strides differ when the widths differ.
		    for (_y = 0; _y < Height; _y++)
		    {
		        Memory.MemCopy(pNew, pOrg2, Width * iPixelBytes);
		        pOrg2 += bmOrig.Stride;
		        pNew += bmNew.Stride;
		    }
		    ReleaseBitmapData(ref BMOrig, ref bmOrig);
		    ReleaseBitmapData(ref BMNew, ref bmNew);
		    return BMNew;
		}
		/// <summary>
		/// Checks only the origin, the sign of the size and the bits per pixel; sizes that run past
		/// the edge pass here and are clamped by the callers. CropBitmap8 passes 24 as the minimum
		/// and CropBitmap16 passes 48.
		/// </summary>
		private static void CheckCropArea(Bitmap BMOrig, int XOrig, int YOrig, int Width, int Height, int minBitsPerPixel)
		{
		    if (XOrig < 0 || XOrig >= BMOrig.Width)
		        throw new ArgumentOutOfRangeException("XOrig");
		    if (YOrig < 0 || YOrig >= BMOrig.Height)
		        throw new ArgumentOutOfRangeException("YOrig");
		    if (Width <= 0)
		        throw new ArgumentOutOfRangeException("Width");
		    if (Height <= 0)
		        throw new ArgumentOutOfRangeException("Height");
		    if (Image.GetPixelFormatSize(BMOrig.PixelFormat) < minBitsPerPixel)
		        throw new ArgumentException("Unsupported pixel format.", "BMOrig");
		}
		/// <summary>
		/// Same flow as CropBitmap8, but with a fixed 6 bytes per pixel. The pointers are typed as
		/// ushort but are moved through byte casts, so the stride and offsets stay in bytes.
		/// </summary>
		protected unsafe Bitmap CropBitmap16(Bitmap BMOrig, int XOrig, int YOrig, int Width, int Height)
		{
		    CheckCropArea(BMOrig, XOrig, YOrig, Width, Height, 48);
		    if (Width > BMOrig.Width - XOrig)
		        Width = BMOrig.Width - XOrig;
		    if (Height > BMOrig.Height - YOrig)
		        Height = BMOrig.Height - YOrig;
		    int newW = Width;
		    int newH = Height;
		    Bitmap BMNew = new Bitmap(newW, newH, BMOrig.PixelFormat);
		    BitmapData bmOrig = LockBitmapData(ref BMOrig);
		    BitmapData bmNew = LockBitmapData(ref BMNew);
		    ushort* pOrig = null;
		    ushort * pNew = null;
		    ushort * pOrg2;
		    pOrig = (ushort*)bmOrig.Scan0.ToPointer();
		    pNew = (ushort*)bmNew.Scan0.ToPointer();

		    // Start offset in bytes: YOrig rows of stride plus XOrig pixels of 6 bytes each, so
		    // YOrig 1, stride 600 and XOrig 10 give 660.
		    pOrg2 = (ushort *)((((byte*)pOrig + YOrig * bmOrig.Stride)) + XOrig * 6);
		    int _y;
		    for (_y = 0; _y < Height; _y++)
		    {
		        // Copies Width * 6 bytes per row, so 20 pixels move 120 bytes.
		        Memory.MemCopy(pNew, pOrg2, Width * 6);
		        pOrg2 = (ushort *)(((byte*)pOrg2) + bmOrig.Stride);
		        pNew = (ushort *)(((byte*)pNew) + bmNew.Stride);
		    }
		    ReleaseBitmapData(ref BMOrig, ref bmOrig);

		    ReleaseBitmapData(ref BMNew, ref bmNew);
		    return BMNew;
		}
		private int[] WaterMarkCoord = new int[]{
					            151,
					            151,
					            25,
					            123,
					            28,
					            119,
					            30,
					            117,
					            43,
					            104,
					            54,
					            94,
					            60,
					            87,
					            61,
					            87,
					            61,
					            86,
					            62,
					            85,
					            63,
					            84,
					            73,
					            75,
					            84,
					            63,
					            94,
					            53,
					            106,
					            41,
					            25,
					            124,
					            26,
					            123,
					            29,
					            120,
					            31,
					            118,
					            44,
					            105,
					            54,
					            94,
					            62,
					            87,
					            73,
					            75,
					            85,
					            63,
					            107,
					            42,
					            25,
					            125,
					            27,
					            123,
					            29,
					            121,
					            30,
					            120,
					            30,
					            120,
					            32,
					            118,
					            33,
					            117,
					            34,
					            116,
					            37,
					            113,
					            37,
					            113,
					            38,
					            112,
					            40,
					            110,
					            41,
					            109,
					            42,
					            108,
					            42,
					            108,
					            44,
					            106,
					            44,
					            106,
					            45,
					            105,
					            47,
					            103,
					            48,
					            102,
					            49,
					            101,
					            51,
					            99,
					            52,
					            98,
					            53,
					            97,
					            55,
					            95,
					            56,
					            94,
					            57,
					            93,
					            63,
					            87,
					            66,
					            84,
					            67,
					            83,
					            68,
					            82,
					            71,
					            79,
					            71,
					            79,
					            72,
					            78,
					            74,
					            76,
					            75,
					            75,
					            75,
					            75,
					            77,
					            73,
					            78,
					            72,
					            79,
					            71,
					            79,
					            71,
					            82,
					            68,
					            83,
					            67,
					            84,
					            66,
					            86,
					            64,
					            88,
					            62,
					            89,
					            61,
					            89,
					            61,
					            92,
					            58,
					            93,
					            57,
					            94,
					            56,
					            96,
					            54,
					            98,
					            52,
					            99,
					            51,
					            99,
					            51,
					            102,
					            48,
					            103,
					            47,
					            103,
					            47,
					            108,
					            42,
					            109,
					            41,
					            110,
					            40,
					            111,
					            39,
					            111,
					            39,
					            114,
					            36,
					            115,
					            35,
					            116,
					            34,
					            26,
					            125,
					            27,
					            124,
					            30,
					            121,
					            32,
					            119,
					            33,
					            118,
					            35,
					            116,
					            37,
					            115,
					            39,
					            112,
					            41,
					            111,
					            44,
					            108,
					            45,
					            106,
					            47,
					            104,
					            50,
					            101,
					            51,
					            100,
					            54,
					            97,
					            56,
					            96,
					            56,
					            95,
					            59,
					            93,
					            63,
					            88,
					            66,
					            85,
					            69,
					            82,
					            71,
					            81,
					            73,
					            78,
					            75,
					            77,
					            75,
					            76,
					            77,
					            75,
					            78,
					            73,
					            81,
					            71,
					            82,
					            69,
					            85,
					            66,
					            87,
					            65,
					            88,
					            63,
					            91,
					            61,
					            92,
					            59,
					            94,
					            57,
					            95,
					            56,
					            96,
					            55,
					            98,
					            54,
					            101,
					            51,
					            102,
					            49,
					            105,
					            47,
					            108,
					            43,
					            110,
					            42,
					            113,
					            39,
					            114,
					            37,
					            117,
					            34,
					            26,
					            127,
					            29,
					            124,
					            31,
					            122,
					            33,
					            120,
					            36,
					            117,
					            37,
					            116,
					            38,
					            115,
					            39,
					            114,
					            39,
					            113,
					            40,
					            113,
					            42,
					            111,
					            44,
					            108,
					            46,
					            107,
					            48,
					            105,
					            49,
					            104,
					            49,
					            103,
					            50,
					            103,
					            51,
					            102,
					            52,
					            101,
					            56,
					            96,
					            59,
					            94,
					            64,
					            89,
					            67,
					            86,
					            68,
					            85,
					            68,
					            84,
					            69,
					            84,
					            70,
					            83,
					            71,
					            82,
					            75,
					            77,
					            77,
					            75,
					            79,
					            74,
					            82,
					            71,
					            83,
					            70,
					            86,
					            67,
					            87,
					            66,
					            89,
					            64,
					            91,
					            61,
					            93,
					            60,
					            96,
					            57,
					            97,
					            56,
					            99,
					            54,
					            99,
					            54,
					            100,
					            53,
					            101,
					            52,
					            101,
					            51,
					            103,
					            49,
					            104,
					            49,
					            109,
					            44,
					            111,
					            42,
					            113,
					            39,
					            115,
					            38,
					            27,
					            128,
					            27,
					            127,
					            28,
					            126,
					            29,
					            125,
					            30,
					            125,
					            32,
					            123,
					            34,
					            120,
					            37,
					            118,
					            38,
					            116,
					            42,
					            112,
					            45,
					            109,
					            47,
					            108,
					            49,
					            106,
					            53,
					            101,
					            57,
					            97,
					            60,
					            94,
					            65,
					            89,
					            68,
					            87,
					            72,
					            82,
					            75,
					            78,
					            78,
					            75,
					            79,
					            75,
					            82,
					            72,
					            84,
					            71,
					            87,
					            68,
					            88,
					            66,
					            89,
					            65,
					            92,
					            62,
					            94,
					            61,
					            96,
					            58,
					            98,
					            56,
					            99,
					            55,
					            106,
					            49,
					            110,
					            44,
					            111,
					            43,
					            114,
					            40,
					            116,
					            39,
					            27,
					            129,
					            31,
					            125,
					            32,
					            123,
					            34,
					            121,
					            37,
					            118,
					            39,
					            117,
					            42,
					            114,
					            43,
					            113,
					            46,
					            110,
					            47,
					            108,
					            49,
					            106,
					            52,
					            103,
					            54,
					            102,
					            56,
					            99,
					            58,
					            98,
					            61,
					            95,
					            66,
					            90,
					            68,
					            87,
					            71,
					            84,
					            73,
					            83,
					            75,
					            80,
					            76,
					            79,
					            79,
					            76,
					            80,
					            75,
					            83,
					            73,
					            84,
					            71,
					            87,
					            68,
					            89,
					            67,
					            90,
					            66,
					            93,
					            63,
					            94,
					            61,
					            96,
					            59,
					            97,
					            59,
					            99,
					            57,
					            100,
					            56,
					            103,
					            53,
					            104,
					            51,
					            107,
					            49,
					            111,
					            45,
					            112,
					            44,
					            115,
					            41,
					            116,
					            39,
					            119,
					            37,
					            27,
					            130,
					            32,
					            125,
					            33,
					            124,
					            34,
					            123,
					            35,
					            122,
					            38,
					            119,
					            40,
					            117,
					            41,
					            116,
					            42,
					            116,
					            44,
					            113,
					            47,
					            111,
					            48,
					            109,
					            49,
					            108,
					            51,
					            106,
					            51,
					            106,
					            52,
					            105,
					            55,
					            102,
					            56,
					            101,
					            56,
					            101,
					            59,
					            99,
					            61,
					            96,
					            66,
					            91,
					            70,
					            87,
					            71,
					            87,
					            71,
					            86,
					            74,
					            83,
					            75,
					            82,
					            75,
					            82,
					            77,
					            79,
					            79,
					            77,
					            81,
					            75,
					            84,
					            73,
					            86,
					            71,
					            87,
					            71,
					            87,
					            70,
					            89,
					            68,
					            91,
					            66,
					            92,
					            65,
					            93,
					            64,
					            96,
					            61,
					            96,
					            61,
					            98,
					            59,
					            99,
					            58,
					            101,
					            56,
					            102,
					            55,
					            103,
					            54,
					            106,
					            51,
					            106,
					            51,
					            107,
					            50,
					            111,
					            46,
					            113,
					            44,
					            116,
					            42,
					            118,
					            39,
					            118,
					            39,
					            119,
					            38,
					            122,
					            35,
					            99,
					            60,
					            96,
					            63,
					            97,
					            63,
					            98,
					            62,
					            99,
					            61,
					            -1
					        };
		/// <summary>
		/// Holds the values 0 and 1 in declaration order; Process always sets the 8-bit value.
		/// </summary>
		public enum CHANNELDEPTH
		{
			CHANNEL_8BIT,
			CHANNEL_16BIT
		}
		/// <summary>
		/// Passed to the native call by address, so the field order, the field sizes and the
		/// pointer fields must keep this layout.
		/// </summary>
		protected struct PerfectlyClearImageTransfer
		{
			public CoreProcess.CHANNELDEPTH depth;
			public int width;
			public int height;
			public int rowBytes;
			public int columnBytes;
			/// <summary>
			/// Process points data1, data2 and data3 at the red, green and blue bytes of the first
			/// pixel.
			/// </summary>
			public unsafe void* data1;
			public unsafe void* data2;
			public unsafe void* data3;
		}
		public struct RE_IMAGE
		{
			public uint StructSize;
			public uint Width;
			public uint Height;
			public uint Stride;
			public uint Format;
			public uint ptrData;
			public uint ptrAttribs;
			public uint A;
			public uint B;
			public uint ptrStatus;
		}
	}
}
