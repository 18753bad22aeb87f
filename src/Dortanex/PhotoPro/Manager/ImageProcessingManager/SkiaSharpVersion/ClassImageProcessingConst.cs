using System;
using Dortanex.PhotoPro.Common;
using PreferenceManager;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 定数を定義するクラス
    /// </summary>
    public class ClassImageProcessingConst
    {
        /// <summary>
        /// IPDLLの認証文字列.
        /// </summary>
        public const string sCertificationCharacter = "SFiogvmeaon";

        /// <summary>
        /// IPDLLの認証文字列サイズ.
        /// </summary>
        public static int iCertificationCharacterSize = 128;
        
        /// <summary>
        /// Surface DLL名.
        /// </summary>
        public const string sDllFileNameSurface = "SurfaceManager.dll";
        
        /// <summary>
        /// Surface DLL名非例外.
        /// </summary>
        public const string sDllFileNameSurfaceNotException = "SurfaceManager.dll Not Found";

        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF7_SD9 = "DORTANEX SD9";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF7N_SD10 = "DORTANEX SD10";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF13B_SD14 = "DORTANEX SD14";

        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF13M4_DP1 = "DORTANEX DP1";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF13M4_DP1s = "DORTANEX DP1S";

        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF13M5A_SD15 = "DORTANEX SD15";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF13M5A_DP1x = "DORTANEX DP1X";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF13M5A_DP2x = "DORTANEX DP2X";

        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF13M5_DP2 = "DORTANEX DP2";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF13M5_DP2s = "DORTANEX DP2S";

        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF20M5_SD1 = "DORTANEX SD1";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelF20M5_SD1Merrill = "DORTANEX SD1 Merrill";

        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelDP20M6_DP1Merrill = "DORTANEX DP1 Merrill";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelDP20M6_DP2Merrill = "DORTANEX DP2 Merrill";
        /// <summary>
        /// カメラモデルの文字列.
        /// </summary>
        public const string sCammodelDP20M6_DP3Merrill = "DORTANEX DP3 Merrill";

        /// <summary>
        /// カメラモデルの文字列.
        ///   ※ processVersionチェック用に使用
        /// </summary>
        public const string sCammodelF23_TBD = "F23_TBD";


        // World渡しCode32Byte
        /// <summary>
        /// World渡しCode32Byte用　byte変換モード.
        /// </summary>
        public static int iGetEncodingCode = 0;

        /// <summary>
        /// iSetByteArrayの開始値.
        /// </summary>
        public static int iByteArrayCopyStartIndex = 0;
        /// <summary>
        /// iSetByteArrayの終了値.
        /// </summary>
        public static int iByteArrayCopyEndIndex = 11;



        // processVersionチェック
        /// <summary>
        /// processVersion F7.
        /// </summary>
        public static UInt64 ulProcessVersionF7 = 0x0000000000000000;
        /// <summary>
        /// processVersion F7N.
        /// </summary>
        public static UInt64 ulProcessVersionF7N = 0x0000000100000000;
        /// <summary>
        /// processVersion F13B.
        /// </summary>
        public static UInt64 ulProcessVersionF13B = 0x0001000000000000;
        /// <summary>
        /// processVersion F13M4.
        /// </summary>
        public static UInt64 ulProcessVersionF13M4 = 0x0001000100000000;
        /// <summary>
        /// processVersion F13M4S.
        /// </summary>
        public static UInt64 ulProcessVersionF13M4S = 0x0001000100010000;
        /// <summary>
        /// processVersion F13M5.
        /// </summary>
        public static UInt64 ulProcessVersionF13M5 = 0x0001000200000000;
        /// <summary>
        /// processVersion F13M5S.
        /// </summary>
        public static UInt64 ulProcessVersionF13M5S = 0x0001000200010000;
        /// <summary>
        /// processVersion F13M5A.
        /// </summary>
        public static UInt64 ulProcessVersionF13M5A = 0x0001000300000000;
        /// <summary>
        /// processVersion F13M5X1.
        /// </summary>
        public static UInt64 ulProcessVersionF13M5X1 = 0x0001000300010000;
        /// <summary>
        /// processVersion F13M5X2.
        /// </summary>
        public static UInt64 ulProcessVersionF13M5X2 = 0x0001000300020000;
        /// <summary>
        /// processVersion F20M5.
        /// </summary>
        public static UInt64 ulProcessVersionF20M5 = 0x0002000000000000;
        /// <summary>
        /// processVersion F20M5_2.
        /// </summary>
        public static UInt64 ulProcessVersionF20M5_2 = 0x0002000000010000;
        /// <summary>
        /// processVersion F20M5_3.
        /// </summary>
        public static UInt64 ulProcessVersionF20M5_3 = 0x0002000000020000;

        /// <summary>
        /// processVersion DP20M6.
        /// </summary>
        public static UInt64 ulProcessVersionDP20M6 = 0x0002000100000000;
        /// <summary>
        /// processVersion DP20M6_2.
        /// </summary>
        public static UInt64 ulProcessVersionDP20M6_2 = 0x0002000100010000;

        /// <summary>
        /// processVersion F23M7.
        /// </summary>
        public static UInt64 ulProcessVersionF23M7 = 0x0003000000000000;
        /// <summary>
        /// processVersion Tiger.
        /// </summary>
        public static UInt64 ulProcessVersionTiger = 0x0004000000000000;
        /// <summary>
        /// processVersion KN410.
        /// </summary>
        public static UInt64 ulProcessVersionKN410 = 0x0006000000000000;
        /// <summary>
        /// processVersion KN46.
        /// </summary>
        public static UInt64 ulProcessVersionKN46 = 0x0008000000000000;

        /// <summary>
        /// processVersion TIFF16.
        /// </summary>
        public static UInt64 ulProcessVersionTIFF16 = 0xFFFE000000000000;
        /// <summary>
        /// processVersion JPEGTIFF8.
        /// </summary>
        public static UInt64 ulProcessVersionJPEGTIFF8 = 0xFFFF000000000000;

        /// <summary>
        /// processVersion ILLEGAL.
        /// </summary>
        public static UInt64 ulProcessVersionILLEGAL = 0xFFFFFFFFFFFFFFFF;


        /// <summary>
        /// メジャーバージョンチェック用MASK.
        /// </summary>
        public static UInt64 ulMajorVersionMask = 0xFFFF000000000000;
        /// <summary>
        /// メジャーマイナーバージョンチェック用MASK.
        /// </summary>
        public static UInt64 ulMajorMinorVersionMask = 0xFFFFFFFF00000000;
        /// <summary>
        /// メジャーバージョンF7.
        /// </summary>
        public static UInt64 ulMajorVersionF7 = ulProcessVersionF7 & ulMajorVersionMask;
        /// <summary>
        /// メジャーバージョンF13.
        /// </summary>
        public static UInt64 ulMajorVersionF13 = ulProcessVersionF13B & ulMajorVersionMask;

        /// <summary>
        /// メジャーバージョンF20DP20.
        /// </summary>
        public static UInt64 ulMajorVersionF20DP20 = ulProcessVersionF20M5 & ulMajorVersionMask;

        /// <summary>
        /// メジャーバージョンF23.
        /// </summary>
        public static UInt64 ulMajorVersionF23 = ulProcessVersionF23M7 & ulMajorVersionMask;

        
        /// <summary>
        /// ビットフィールドのビット位置（Presents1用）.
        /// </summary>
        public static int ulFieldPresents0SBit = 0 * 32 + 0;
        /// <summary>
        /// ビットフィールドのビット位置（Presents1用）.
        /// </summary>
        public static int ulFieldPresents0EBit = 0 * 32 + 31;
        /// <summary>
        /// ビットフィールドのビット位置（Presents2用）.
        /// </summary>
        public static int ulFieldPresents1SBit = 1 * 32 + 0;
        /// <summary>
        /// ビットフィールドのビット位置（Presents2用）.
        /// </summary>
        public static int ulFieldPresents1EBit = 1 * 32 + 31;
        /// <summary>
        /// ビットフィールドのビット位置（Presents3用）.
        /// </summary>
        public static int ulFieldPresents2SBit = 2 * 32 + 0;
        /// <summary>
        /// ビットフィールドのビット位置（Presents3用）.
        /// </summary>
        public static int ulFieldPresents2EBit = 2 * 32 + 31;
        /// <summary>
        /// ビットフィールドのビット位置（Presents4用）.
        /// </summary>
        public static int ulFieldPresents3SBit = 3 * 32 + 0;
        /// <summary>
        /// ビットフィールドのビット位置（Presents4用）.
        /// </summary>
        public static int ulFieldPresents3EBit = 3 * 32 + 31;
        /// <summary>
        /// ビットフィールドのビット位置（Presents5用）.
        /// </summary>
        public static int ulFieldPresents4SBit = 4 * 32 + 0;
        /// <summary>
        /// ビットフィールドのビット位置（Presents5用）.
        /// </summary>
        public static int ulFieldPresents4EBit = 4 * 32 + 31;
        /// <summary>
        /// ビットフィールドのビット位置（Presents6用）.
        /// </summary>
        public static int ulFieldPresents5SBit = 5 * 32 + 0;
        /// <summary>
        /// ビットフィールドのビット位置（Presents6用）.
        /// </summary>
        public static int ulFieldPresents5EBit = 5 * 32 + 31;

        /// <summary>
        /// 必要なサーフェイスサイズ.
        /// </summary>
        public static int NEED_TO_USE_SURFACE_SIZE = 15000000;
        /// <summary>
        /// クイック必要なサーフェイスサイズ.
        /// </summary>
        public static int NEED_TO_USE_SURFACE_SIZE_QUICK = 1536*2048;

        /// <summary>
        /// Bitmapのヘッダサイズ.
        /// </summary>
        public static int iBMPHeaderOffset = 54;
        /// <summary>
        /// SD1のファームバージョンチェック用閾値（PL以外のみ使用する）.
        /// </summary>
        public static float fSD1_FWVersion_1stGen = 0.47f;
        /// <summary>
        /// SD1のファームバージョンチェック用閾値（PL以外のみ使用する）.
        /// </summary>
        public static float fSD1_FWVersion_2ndGen = 1.03f;
        /// <summary>
        /// SD1のファームバージョンチェック用閾値（PL以外のみ使用する）.
        /// </summary>
        public static float fSD1_FWVersion_3rdGen = 1.04f;
        /// <summary>
        /// DP2mのファームバージョンチェック用閾値（PL以外のみ使用する）.
        /// </summary>
        public static float fDP2m_FWVersion_1stGen = 1.00f;
        /// <summary>
        /// DP2mのファームバージョンチェック用閾値（PL以外のみ使用する）.
        /// </summary>
        public static float fDP2m_FWVersion_2ndGen = 1.01f;

    }
}
