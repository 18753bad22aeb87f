/*
 * Helpers for one part of the main process. Adjustment parameters are reconciled before
 * processing: output size is clamped to the source, presence flags are kept in step with pointer
 * fields, and a sensor model is chosen per file type. Error objects and interface return codes are
 * mapped to integer status codes. Image data moves between a WPF BitmapSource, native memory and
 * GDI+ bitmaps, and the display's ICC profile is queried through GDI to decide whether colour
 * conversion is needed. Capability data for a review window and the binning preference are also
 * looked up here.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Dortanex.PhotoPro.Main.MainProcess;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;

using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;
using PROP = Dortanex.PhotoPro.Common.DortanexPhotoProProperty;
using System.Threading;
using System.Diagnostics;
using System.IO;
using SFC = Dortanex.PhotoPro.Common.SpharoCommonData;

using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using RemoteTranceObject;

using System.Windows.Media.Converters;
using System.Runtime.InteropServices.ComTypes;

using System.Linq;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    	public partial class MainProcess
	{
		/// <summary>
		/// Only shrinks, never enlarges, and only for fields flagged present. For the four ERotate
		/// values listed, the requested width is bounded by the source height; for any other value
		/// it is bounded by the source width. Example: width 6000, height 4000, eM90, usWidth 5000
		/// gives usWidth 4000. The ushort cast cannot overflow, because it runs only when the
		/// dimension is below the current ushort value.
		/// </summary>
		public void calcOutputWidthAndHeight(int width, int height, ref ClassAdjustmentParameters clsAdjustmentParameters)
		{
			if (SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eOutputWidth))
			{
				if (clsAdjustmentParameters.eRotate == ERotate.eM90 ||
					clsAdjustmentParameters.eRotate == ERotate.e0Fv ||
					clsAdjustmentParameters.eRotate == ERotate.e0Fh ||
					clsAdjustmentParameters.eRotate == ERotate.e0FvFh)
				{
					if (height < clsAdjustmentParameters.usWidth)
					{
						clsAdjustmentParameters.usWidth = (ushort)height;
					}
				}
				else
				{
					if (width < clsAdjustmentParameters.usWidth)
					{
						clsAdjustmentParameters.usWidth = (ushort)width;
					}
				}
			}
			// Mirrors the width block: for the same four ERotate values the height is bounded by
			// the source width.
			if (SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eOutputHeight))
			{
				if (clsAdjustmentParameters.eRotate == ERotate.eM90 ||
					clsAdjustmentParameters.eRotate == ERotate.e0Fv ||
					clsAdjustmentParameters.eRotate == ERotate.e0Fh ||
					clsAdjustmentParameters.eRotate == ERotate.e0FvFh)
				{
					if (width < clsAdjustmentParameters.usHeight)
					{
						clsAdjustmentParameters.usHeight = (ushort)width;
					}
				}
				else
				{
					if (height < clsAdjustmentParameters.usHeight)
					{
						clsAdjustmentParameters.usHeight = (ushort)height;
					}
				}
			}
		}

		/// <summary>
		/// Always returns OK. Presence flags are first cleared for pointers that are zero, then set
		/// for non-zero pointers that differ from the m_pLast* values, so the flags match the
		/// pointers actually held. The sensor model is then derived from the machine ID or a TIFF
		/// tag.
		/// </summary>
		private EmMainReturn checkPointerOfAdjustParam(ImageFileInfo fileInfo, ref ClassAdjustmentParameters clsAdjustmentParameters, ref FuncImagePram param)
		{
			// 知らぬ間にポインター情報が更新されていた場合は、未使用項目に戻す。
			EmMainReturn eRet = EmMainReturn.OK;
			// Camera and lens pointers are only checked for X3F and JPEG, while the unique-ID
			// pointer below is checked for every file type.
			if (fileInfo.FileType == EmFileType.X3F ||
				fileInfo.FileType == EmFileType.JPEG)
			{
				// カメラ情報構造体
				if (clsAdjustmentParameters.pCamfileData == IntPtr.Zero &&
					SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePCfileData))
				{
					SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePCfileData);
				}
			}
			if (clsAdjustmentParameters.pImageUniqueID == IntPtr.Zero &&
				SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eImageUniqueID))
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eImageUniqueID);
			}
			if (fileInfo.FileType == EmFileType.X3F ||
				fileInfo.FileType == EmFileType.JPEG)
			{
				// レンズ情報構造体
				if (clsAdjustmentParameters.pLensProfileData == IntPtr.Zero &&
					SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePLensProfileData))
				{
					SetAdjustmentParameters.ReSetFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePLensProfileData);
				}
			}
			// A pointer equal to m_pLastCamFile is not flagged again, so only a newly supplied
			// camera-file pointer marks the field present.
			if (fileInfo.FileType == EmFileType.X3F ||
				fileInfo.FileType == EmFileType.JPEG)
			{
				// borrow from SetAdjustParam value.
				// カメラ情報構造体
				if (clsAdjustmentParameters.pCamfileData != IntPtr.Zero &&
					clsAdjustmentParameters.pCamfileData != m_pLastCamFile &&
					!SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePCfileData))
				{
					SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.ePCfileData);
				}
			}
			if (fileInfo.FileType == EmFileType.X3F ||
				fileInfo.FileType == EmFileType.JPEG)
			{
				// borrow from SetAdjustParam value.
				// レンズ情報構造体
				if (clsAdjustmentParameters.pLensProfileData != IntPtr.Zero &&
					clsAdjustmentParameters.pLensProfileData != m_pLastLensData &&
					!SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.ePLensProfileData))
				{
					SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.ePLensProfileData);
				}
			}

			// borrow from SetAdjustParam value.
			// 画像情報のユニークIDGet用引数
			if (clsAdjustmentParameters.pImageUniqueID != IntPtr.Zero &&
				clsAdjustmentParameters.pImageUniqueID != m_pLastImageUniqueID &&
				!SetAdjustmentParameters.IsFieldPresents(clsAdjustmentParameters, EAdjustmentParameters.eImageUniqueID))
			{
				SetAdjustmentParameters.SetFieldPresents(clsAdjustmentParameters, (int)EAdjustmentParameters.eImageUniqueID);
			}

			// 独自に機種IDを設定する
			if (fileInfo.FileType == EmFileType.X3F ||
				fileInfo.FileType == EmFileType.JPEG)
			{
				// DataFormat is cast against DefinitionMachineId values. An ID not listed in the
				// switch leaves eSensorModel as it was.
				switch (fileInfo.DataFormat)
				{
					// 機種IDに変わる機器IDの取得にファイルをオープンして読むのが無駄なため、
					// setFileAssociationで機器IDをセットしてる。ここでは、機器IDを使って機種IDをセットする
					case (int)DefinitionMachineId.SD1:
					case (int)DefinitionMachineId.SD14:
						clsAdjustmentParameters.eSensorModel = ESensorModel.DpSensor;
						break;
					case (int)DefinitionMachineId.SD1M:
					case (int)DefinitionMachineId.SD14M:
						clsAdjustmentParameters.eSensorModel = ESensorModel.FFSensorSD;
						break;
					case (int)DefinitionMachineId.DP1M:
					case (int)DefinitionMachineId.SDQ:
					case (int)DefinitionMachineId.SDQH:
					case (int)DefinitionMachineId.FP:
					case (int)DefinitionMachineId.DP1M2:
					case (int)DefinitionMachineId.DP2M:
					case (int)DefinitionMachineId.DP3M:
					case (int)DefinitionMachineId.TRUE:
						clsAdjustmentParameters.eSensorModel = ESensorModel.SDSensorDP1M;
						break;
					default:
						break;
				}
			}
			if (fileInfo.FileType == EmFileType.TIFF ||
				fileInfo.FileType == EmFileType.TIFF_SDQ ||
				fileInfo.FileType == EmFileType.TIFF_SDQH)
			{
				// SDSensorSPORTS is the fallback for every TIFF variant. Only the first of the
				// four tag values is examined, and only DP3M or DP0Q replace the fallback.
				clsAdjustmentParameters.eSensorModel = ESensorModel.SDSensorSPORTS;
				UInt16[] Param = new UInt16[4];
				fileInfo.getTagValue(EmTagID.DefinitionTag_SDS, ref Param);
				switch (Param[0])
				{
					case (ushort)DefinitionMachineId.DP3M:
						clsAdjustmentParameters.eSensorModel = ESensorModel.SDSensorDP3M;
						break;
					case (ushort)DefinitionMachineId.DP0Q:
						clsAdjustmentParameters.eSensorModel = ESensorModel.SDSensorDP0Q;
						break;
					// エラー回避のためと、デフォルト値設定のため。
					default:
						break;
				}
			}
			return eRet;
		}

		public int getExErrReturnStatus(Exception ex)
		{
			int returnVal = 0;
			// Every switch branch assigns returnVal, so this -1 is never returned.
			returnVal = -1;

			// The cast throws InvalidCastException when ex is not a DortanexPhotoProException.
			// Error messages with no entry below map to 22.
			switch (((DortanexPhotoProException)ex).eErrMsgId)
			{
				case E_ErrMsgID.NotFindFileFormatDefitionFileErr:			// ファイル形式定義ファイルが見つからない
					returnVal = 23;
					break;
				case E_ErrMsgID.NotOpenFileFormatDefitionFileErr:			//ファイル形式定義ファイルが開けない
					returnVal = 24;
					break;
				case E_ErrMsgID.NotReadFileFormatDefitionFileErr:
					returnVal = 25;
					break;
				default:
					returnVal = 22;
					break;
			}
			return returnVal;
		}

		/// <summary>
		/// Converts a request-processing interface code to a status number. Codes -17, -18 and -19
		/// give 23, 24 and 25, the same numbers getExErrReturnStatus uses for the format-definition
		/// file errors. Any code not listed, including 0, gives 18.
		/// </summary>
		private int getReqProErrReturnStatus(EIFReturnCode eifCode)
		{
			int returnVal = 0;
			returnVal = -1;

			switch ((int)eifCode)
			{
				case -20:
					returnVal = 36; break;
				case -19:
					returnVal = 25; break;
				case -18:
					returnVal = 24; break;
				case -17:
					returnVal = 23; break;
				case -13:
					returnVal = 17; break;
				case -11:
					returnVal = 16; break;
				case -4:
					returnVal = 15; break;
				case -2:
					returnVal = 14; break;
				case -1:
					returnVal = 13; break;
				case 1:
					returnVal = 12; break;
				default:
					returnVal = 18; break;
			}
			return returnVal;
		}

		/// <summary>
		/// Recognises only -13 (17) and -1 (13), the same results getReqProErrReturnStatus gives
		/// for those codes. Every other code gives 18.
		/// </summary>
		private int getSurfaceErrReturnStatus(EIFSurfaceReturnCode eifCode)
        {
			int returnVal = 0;
			returnVal = -1;

			switch ((int)eifCode)
			{
				case -13:
					returnVal = 17; break;
				case -1:
					returnVal = 13; break;
				default:
					returnVal = 18; break;
			}
			return returnVal;
        }
		/// <summary>
		/// Copies the pixels of a WPF BitmapSource into a new GDI+ Bitmap without changing pixel
		/// values. Bgr32 becomes 32bpp RGB, and any other format is copied as 24bpp. The caller
		/// owns and must dispose the returned bitmap.
		/// </summary>
		public static Bitmap ConvertColorSpace(BitmapSource src)
		{

			int iWidth = (int)src.Width;
			int iHeight = (int)src.Height;
			int iByteNum = 0;
			if (src.Format == PixelFormats.Bgr32)
			{
				iByteNum = (iWidth * 4);
			}
			else
			{
				// A 24bpp row is padded to a multiple of 4 bytes, matching GDI+ stride alignment
				// so one bulk copy lines up row for row. Example: width 101 gives 303 bytes,
				// rounded up to 304.
				iByteNum = (iWidth * 3);
				if (iByteNum % 4 != 0)
				{
					iByteNum += 4 - (iByteNum) % 4;
				}
			}
			Byte[] iByteBuff = new Byte[(iByteNum * iHeight)];
			src.CopyPixels(iByteBuff, iByteNum, 0);

			Bitmap wBitmap = new Bitmap(iWidth, iHeight, src.Format == PixelFormats.Bgr32 ? System.Drawing.Imaging.PixelFormat.Format32bppRgb : System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			System.Drawing.Imaging.BitmapData wBitmapData = null;
			try
			{
				wBitmapData = wBitmap.LockBits(new Rectangle(0, 0, iWidth, iHeight),
						System.Drawing.Imaging.ImageLockMode.WriteOnly, src.Format == PixelFormats.Bgr32 ? System.Drawing.Imaging.PixelFormat.Format32bppRgb : System.Drawing.Imaging.PixelFormat.Format24bppRgb);

				Marshal.Copy(iByteBuff, 0, wBitmapData.Scan0, iByteBuff.Length);
			}
			catch
			{
				// Disposing and nulling the bitmap keeps the finally block from unlocking a
				// disposed bitmap; the exception is then rethrown.
				wBitmap.Dispose();
				wBitmap = null;
				throw;
			}
			finally
			{
                if (wBitmap != null && wBitmapData != null)
				{
					wBitmap.UnlockBits(wBitmapData);
					wBitmapData = null;
				}
				iByteBuff = null;
				// Runs on both success and failure, after the managed pixel buffer has been
				// released.
				DortanexPhotoProUtility.garbageCollect();
			}

			return wBitmap;

		}

		/// <summary>
		/// Reads the ICM profile file path of the display device context as an ANSI string. Returns
		/// null when GetICMProfile returns 0. The size argument is passed as a pointer to unmanaged
		/// memory initialised to MAX_PATH.
		/// </summary>
		private string getProfilePath()
		{
			string profilePath = null;
			IntPtr DisplayIC = CreateDC("Display", null, null, IntPtr.Zero);
			IntPtr ptrStr = Marshal.AllocHGlobal(MAX_PATH);
			UInt32 nStrSize = (UInt32)MAX_PATH;
			IntPtr ptrSize = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt32)));
			Marshal.StructureToPtr(nStrSize, ptrSize, false);

			int iRet = GetICMProfile(DisplayIC, ptrSize, ptrStr);
			if (iRet != 0)
			{
				profilePath = Marshal.PtrToStringAnsi(ptrStr);
			}

			//メモリを解放
			Marshal.FreeHGlobal(ptrStr);
			Marshal.FreeHGlobal(ptrSize);
			// Both HGLOBAL buffers and the display DC are released before returning, whether or
			// not a path was found.
			DeleteDC(DisplayIC);

			return profilePath;
		}

		/// <summary>
		/// 色変換を行う必要があるかの判定
		/// </summary>
		/// <returns>
		/// true = 色変換を行う
		/// false = 色変換を行わない
		/// </returns>
		private bool isNeedConvertColor()
		{
			// プロファイルパスを取得
			string profilePath = getProfilePath();

			// プロファイルファイル名が"sRGB Color Space Profile.icm"かどうかで判定
			string profileName = Path.GetFileName(profilePath);
			// The comparison is exact and case-sensitive on the file name only, so any other
			// profile name makes the method return true.
			if (profileName.Equals("sRGB Color Space Profile.icm")) return false;
			return true;
		}

		/// <summary>
		/// Used as the byte size of the unmanaged ANSI path buffer in getProfilePath.
		/// </summary>
		private const int MAX_PATH = 260;

		/// <summary>
		/// Clears the presence flag of each field still holding its PROP invalid sentinel, so only
		/// values actually obtained remain flagged. It never sets a flag.
		/// </summary>
		private void resetFieldPresentsFromPROP(ref ClassAdjustmentParameters clsAdjustParam)
		{
			//汎用画像からexif情報を取得してPROPパラメータでは取得できない情報が存在する場合は初期化する。
			if (clsAdjustParam.usBracket == PROP.USHORT_INVALID)
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.eBracket);
			}
			if (clsAdjustParam.usBurst == PROP.USHORT_INVALID)
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.eBurst);
			}
			if (clsAdjustParam.eWB_Desc == EWhiteBalancePreset.INVALID)
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.eWB_Desc);
			}
			if (clsAdjustParam.eCM_Desc == EColorMode.Invalid)
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.eCM_Desc);
			}
			if (clsAdjustParam.srExpnet.slNum == PROP.INT_INVALID)
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.eExpnet);
			}
			if (clsAdjustParam.srExptime.slNum == PROP.INT_INVALID)
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.eSHttr);
			}
			if (clsAdjustParam.eFocus == E_FOCUS_MODE.Invalid)
			{
				SetAdjustmentParameters.ReSetFieldPresents(clsAdjustParam, EAdjustmentParameters.eFocus);
			}
		}

		/// <summary>
		/// src(IntPtr)のデータを10KBずつdestへコピー
		/// </summary>
		/// <param name="src">コピー元データ</param>
		/// <param name="dest">コピー先</param>
		/// <param name="iDataSize">コピーするサイズ</param>
		/// <returns>結果　true:成功 false:失敗</returns>
		private bool SplitCopy(IntPtr src, ref byte[] dest, int iDataSize)
		{
			// Copies in 10240-byte chunks. Example: iDataSize 25000 copies 10240, 10240, then
			// 4520. A size of zero or less copies nothing and returns true.
			bool wResult = true;

			try
			{
				int wOffset = 0;
				while (wOffset < iDataSize)
				{
					int wCopySize = 0;
					if (iDataSize < wOffset + 10240)
					{
						wCopySize = iDataSize - wOffset;

					}
					else
					{
						wCopySize = 10240;
					}
					Marshal.Copy(src + wOffset, dest, wOffset, wCopySize);

					wOffset += wCopySize;
				}
			}
			catch
			{
				// Any exception, such as dest being shorter than iDataSize, returns false, and
				// dest may then be partly filled.
				wResult = false;
			}

			return wResult;
		}

		/// <summary>
		/// src(IntPtr)のデータをbmpへコピー
		/// </summary>
		/// <param name="src">コピー元データ</param>
		/// <param name="bmp">コピー先のbmp</param>
		/// <returns>結果　true:コピーした false:データがほぼ空のためコピーしない</returns>
		private bool createBitmapFromIntPtr(IntPtr src, ref Bitmap bmp, int iStartSize, int iHeight)
		{
			Rectangle rec = new Rectangle(0, 0, bmp.Width, Math.Abs(bmp.Height));
			System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(rec,
					System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
			int iRGB = 0;
			byte[] byteBuffTmp = new byte[4];
			// Samples 4 bytes every Stride/10 bytes over the whole image and sums them. Example:
			// stride 3000 and height 2000 give 20000 samples, and a total below 50 means almost
			// every sampled byte is zero.
			for (int i = 0; i < bmpData.Stride * bmpData.Height; i += bmpData.Stride / 10)
			{
				Marshal.Copy(src + i + iStartSize, byteBuffTmp, 0, byteBuffTmp.Length);
				iRGB += byteBuffTmp[0];
				iRGB += byteBuffTmp[1];
				iRGB += byteBuffTmp[2];
				iRGB += byteBuffTmp[3];
			}
			byteBuffTmp = null;
			Console.WriteLine("★★★iRGB[" + iRGB.ToString() + "]");
			if (iRGB < 50)
			{
				Console.WriteLine("★★★NoCopy");
				// The bitmap is unlocked without writing, so its previous contents stay as they
				// were.
				bmp.UnlockBits(bmpData);
				bmpData = null;
				return false;

			}

			byte[] byteBuff = new byte[bmpData.Stride];
			if (0 < iHeight)
			{
				for (int i = 0; i < bmpData.Height; i++)
				{
					// Source row (Height - 1 - i) goes to bitmap row i, turning bottom-up data
					// into the bitmap's top-down order.
					Marshal.Copy(src + (bmp.Height - i - 1) * bmpData.Stride + iStartSize, byteBuff, 0, bmpData.Stride);
					Marshal.Copy(byteBuff, 0, bmpData.Scan0 + i * bmpData.Stride, bmpData.Stride);
				}
			}
			else
			{
				for (int i = 0; i < bmpData.Height; i++)
				{
					Marshal.Copy(src + i * bmpData.Stride + iStartSize, byteBuff, 0, bmpData.Stride);
					Marshal.Copy(byteBuff, 0, bmpData.Scan0 + i * bmpData.Stride, bmpData.Stride);
				}
			}
			byteBuff = null;
			bmp.UnlockBits(bmpData);
			bmpData = null;
			return true;
		}

		/// <summary>
		/// bmpとsrc(IntPtr)の引数になったデータの比較
		/// </summary>
		/// <param name="src">比較するデータ</param>
		/// <param name="bmp">比較対象のbmp</param>
		/// <returns>比較結果　true:違いあり false:srcとbmpのデータが全く同じ</returns>
		private bool diffBitmapVsIntPtr(IntPtr src, ref Bitmap bmp, int iStartSize, int iHeight)
		{
			Rectangle rec = new Rectangle(0, 0, bmp.Width, bmp.Height);
			System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(rec,
					System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

			byte[] srcBuff = new byte[bmpData.Stride];
			byte[] bmpBuff = new byte[bmpData.Stride];

			for (int i = 0; i < bmpData.Height; i++)
			{
				if (0 < iHeight)
				{
					Marshal.Copy(src + (bmp.Height - i - 1) * bmpData.Stride + iStartSize, srcBuff, 0, bmpData.Stride);
				}
				else
				{
					Marshal.Copy(src + i * bmpData.Stride + iStartSize, srcBuff, 0, bmpData.Stride);
				}
				Marshal.Copy(bmpData.Scan0 + i * bmpData.Stride, bmpBuff, 0, bmpData.Stride);

				for (int k = 0; k < bmpData.Stride; k++)
				{
					if (srcBuff[k] != bmpBuff[k])
					{
						//1ビットでも違ってたらRAWフィルタ画像再作成
						bmpBuff = null;
						srcBuff = null;
						// Returns at the first differing byte, unlocking the bitmap first so it
						// remains usable.
						bmp.UnlockBits(bmpData);
						bmpData = null;
						Console.WriteLine("★★★Not Match i[" + i.ToString() + "] xx[" + k.ToString() + "]");
						return true;
					}
				}
			}
			bmpBuff = null;
			srcBuff = null;
			bmp.UnlockBits(bmpData);
			bmpData = null;
			Console.WriteLine("★★★Match");
			return false;
		}
		/// <summary>
		/// Window IDs are 1-based and index reviewWindowInfoItemArray after subtracting one.
		/// </summary>
		private ClassDllCapabilityData getCapabilityClassFromWindowID(ushort usWindowID)
		{
			int index = usWindowID - 1;
			// ImagefileInfoの取得
			ImageFileInfo fileInfo = reviewWindowInfoManagement.reviewWindowInfoItemArray[index].imageFileInfo;

			// ImagefileInfoがnullのケースは、正常時にはありえない。
			if (fileInfo == null)
			{
				return null;
			}

			// X3FファイルのVersionとKey情報を取得
			string sX3fVer= "";
			UInt64 iX3FFile = 0;
			UInt32 iBitMapFormat = 0;
			// Fills the X3F version string, file key and bitmap format through ref. These, with
			// the camera firmware version and image limit status, select the entry from
			// clsDllCapabilityDataList.
			checkX3FFileVersion(fileInfo, ref sX3fVer, ref iX3FFile, ref iBitMapFormat);

			return SelectDllCapabilityData.selectDllCapabilityData(clsDllCapabilityDataList
													, iBitMapFormat
													, sX3fVer
													, iX3FFile
													, getCamFWVersion(fileInfo)
													, fileInfo.getImageLimitStatus());
		}
		/// <summary>
		/// A stored Preference/Binning value of 0 gives Enable; any other value gives Disable.
		/// </summary>
		public static EBinningSettingParameters eBinningSetting()
		{
			int iRet = PreferenceManager.getSPhotoproXMLFileIntValue("Preference/Binning");
			if (iRet == 0)
			{
				return EBinningSettingParameters.Enable;
			}
			else
			{
				return EBinningSettingParameters.Disable;
			}

		}
	}

}
