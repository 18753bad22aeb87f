using System;

namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// DNG 圧縮形式のタイプ
    /// </summary>
    public enum enDNGRawCompression
    {
        /// <summary>非圧縮</summary>
        E_NON = 1,
        /// <summary>ロスレスJPEG</summary>
        E_LOSSLESS_JPEG = 7,

        TAG_VALUE_LOSSLESSJPEG = E_LOSSLESS_JPEG,
    }


    /// <summary>
    /// モノクロ処理
    /// </summary>
    public enum enMonochromeTorningPreset : UInt16
    {
        /// <summary>不明</summary>
        E_MONOTONING_UNKNOWN = 0,
        /// <summary>レッド</summary>
        E_MONOTONING_RED = 1,
        /// <summary>ウォームトーン</summary>
        E_MONOTONING_WARMTONE = 2,
        /// <summary>セピア</summary>
        E_MONOTONING_SEPIA = 3,
        /// <summary>グリーン</summary>
        E_MONOTONING_GREEN = 4,
        /// <summary>ブルーグリーン</summary>
        E_MONOTONING_BLUEGREEN = 5,
        /// <summary>ブルー</summary>
        E_MONOTONING_BLUE = 6,
        /// <summary>コールドトーン</summary>
        E_MONOTONING_COLDTONE = 7,
        /// <summary>ブルーパープル</summary>
        E_MONOTONING_BLUEPURPLE = 8,
        /// <summary>パープル</summary>
        E_MONOTONING_PURPLE = 9,
        /// <summary>BW</summary>
        E_MONOTONING_BW = 10,
        /// <summary>カスタム</summary>
        E_MONOTONING_CUSTOM = 11,

        MONOCHROME_TORNING_PRESET_NONE = E_MONOTONING_UNKNOWN,
        None = E_MONOTONING_UNKNOWN,
        NORMAL = E_MONOTONING_BW,
        MONOCHROME_TORNING_PRESET_WHITE_PAPER = E_MONOTONING_BW,
    }

    /// <summary>
    /// トーンカーブ
    /// </summary>
    public enum enTornCurveEditorPreset : UInt16
    {
        /// <summary>不明</summary>
        E_TONECURVE_UNKNOWN = 0,
        /// <summary>標準(Linear)</summary>
        E_TONECURVE_LINEAR = 1,
        /// <summary>カメラ撮影時</summary>
        E_TONECURVE_ASSHOT = 2,
        /// <summary>ハイキー</summary>
        E_TONECURVE_HIGHKEY = 3,
        /// <summary>ローキー</summary>
        E_TONECURVE_LOWKEY = 4,
        /// <summary>コントラスト強</summary>
        E_TONECURVE_HIGHCONTRAST = 5,
        /// <summary>コントラスト弱</summary>
        E_TONECURVE_LOWCONTRAST = 6,
        /// <summary>S字</summary>
        E_TONECURVE_S_SHAPE = 7,
        /// <summary>反S字</summary>
        E_TONECURVE_REVS_SHAPE = 8,

        NONE = E_TONECURVE_UNKNOWN,
        STANDARD = E_TONECURVE_LINEAR,
        PRESET_STANDARD = E_TONECURVE_LINEAR,
    }

}
