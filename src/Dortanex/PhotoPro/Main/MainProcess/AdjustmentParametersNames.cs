using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    // Names that the adjustment-parameter files use for values of the Common enums; each member
    // takes its value from the Common enum it stands for.

    /// <summary>編集モード (SetAdjustmentParametersXml)</summary>
    public enum eProcessMode : ushort
    {
        COLOR = EProcessMode.E_PROCESS_MODE_COLOR,
        MONOCHRO = EProcessMode.E_PROCESS_MODE_MONO,
    }

    /// <summary>編集モード: ファイルマークのモノクロビットから (SetAdjustmentParametersFileIO)</summary>
    public enum ProcessMode : ushort
    {
        PROCESS_KIASOBI = EProcessMode.E_PROCESS_MODE_COLOR,
        PROCESS_MASUMI = EProcessMode.E_PROCESS_MODE_MONO,
    }

    /// <summary>Exif の編集モード: Exif.EM はカラー、Exif.EME (マーク 0x2) はモノクロ</summary>
    public enum EmProcessMode : ushort
    {
        EmProcessExif_Mode_EM = EProcessMode.E_PROCESS_MODE_COLOR,
        EmProcessExif_Mode_EM_EME = EProcessMode.E_PROCESS_MODE_MONO,
    }

    /// <summary>フィルム粒子スイッチ</summary>
    public enum eFilmGrainSwitch : ushort
    {
        GRAIN_OFF = 0,
        GRAIN_ON = 1,
    }

    /// <summary>色収差補正の強さ: プロファイル番号 0 は手動、それ以外はプロファイル</summary>
    public enum DefectCorrectionGain : ushort
    {
        DEFECTCORRECTIONGAIN_NORMAL = EColorAberrationSwitch.E_ABERRATION_MANUAL,
        DEFECTCORRECTIONGAIN_STRONG = EColorAberrationSwitch.E_ABERRATION_PROFILE,
    }

    /// <summary>モノクロトーンのプリセット</summary>
    public enum MonoTone : ushort
    {
        MONOTONE_PRESET_CUSTOM = enMonochromeTorningPreset.E_MONOTONING_CUSTOM,
    }

    /// <summary>センサーモデル (SD15 は SD14 と同じ F13 センサー)</summary>
    public enum EmSensorModel : ushort
    {
        EmSensorModel_SD15 = ESensorModel.E_SENSOR_F13,
    }

    /// <summary>カスタム設定のアスペクト比 (E_ASPECT_RATIO_SETTING の値)。既定は標準の 3:2</summary>
    public enum EmAspectRatioMode
    {
        E_11_8 = E_ASPECT_RATIO_SETTING.ASPECT_RATIO_SETTING_DEFAULT,
    }

    /// <summary>SPPA クロップピクセルオフセットの先頭値が示すクロップ種別</summary>
    public enum CROP_TYPE : byte
    {
        TYPE_SPEC99_WMONO = 99,
    }

    /// <summary>UniqueCameraModel タグの先頭ワードが示すカメラ機種 (0 はタグ無し)</summary>
    public enum ECameraModel : ushort
    {
        CAMERA_MODEL_DP2_Quattro = 1,
        CAMERA_MODEL_SDQ_Compact = 2,
    }
}
