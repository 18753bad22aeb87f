/*
 * Keeps two separate name-keyed registries of custom adjustment settings, one of colour entries
 * and one of black-and-white entries, and defines the two entry types as plain holders of
 * adjustment values with their defaults. Registering under a name replaces any entry of that name
 * and writes the name into the entry, so an entry's Name matches its key right after registration.
 * Lookups and removals tolerate a null name, returning null or doing nothing instead of letting
 * the dictionary throw. The entry classes hold no logic beyond property storage and field
 * initialisers, so those initialisers are the starting values of every fresh entry.
 */
using Dortanex.PhotoPro.Common;
using System;
using System.Collections.Generic;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    public class CustomAdjust
    {
        /// <summary>
        /// Keys use the dictionary's default string comparison, so names are case-sensitive:
        /// "Portrait" and "portrait" would be two separate entries.
        /// </summary>
        private Dictionary<String, CustomAdjustColorEntry> color = new Dictionary<string, CustomAdjustColorEntry>();
        private Dictionary<String, CustomAdjustBWEntry> bw = new Dictionary<string, CustomAdjustBWEntry>();

        /// <summary>
        /// Returns the live dictionary, not a copy; adding through it bypasses addColor, so the
        /// entry's Name is not synced with its key and a duplicate key makes Dictionary.Add throw.
        /// </summary>
        public Dictionary<String, CustomAdjustColorEntry> colorList
        {
            get { return color; }
        }

        // カスタム調整ノートリスト(カラー)取得
        public List<String> getColorNameList()
        {
            // Builds a new list on each call, so changing the list doesn't touch the registry;
            // order follows the dictionary's enumeration, which Dictionary does not guarantee. An
            // empty registry gives an empty list, never null.
            List<String> retList = new List<String>();

            foreach (KeyValuePair<String, CustomAdjustColorEntry> pair in color)
            {
                String name = pair.Key;
                retList.Add(name);
            }

            return retList;
        }

        // カスタム調整ノート登録(カラー)
        public void addColor(String name, CustomAdjustColorEntry entry)
        {
            // A null name or entry is ignored without error, so a caller can't tell a skipped
            // registration from a stored one.
            if (name == null || entry == null) { return; }
            // Removing first turns a duplicate name into a replacement; without it Dictionary.Add
            // would throw ArgumentException for a key already present.
            removeColor(name);
            color.Add(name, entry);
            // The key is written into the entry after storing it; if one entry object is
            // registered under two names, both keys point to it and its Name holds the later name.
            entry.Name = name;
        }

        // カスタム調整ノート削除(カラー)
        public void removeColor(String name)
        {
            // Dictionary.Remove throws ArgumentNullException on a null key, hence the guard;
            // removing a name that isn't registered is a no-op.
            if (name != null)
            {
                color.Remove(name);
            }
        }

        // カスタム調整ノート取得(カラー)
        public CustomAdjustColorEntry getColor(String name)
        {
            // Both checks keep the lookup from throwing: a null name gives null instead of
            // ArgumentNullException, an unknown name gives null instead of KeyNotFoundException,
            // so callers must null-check the result.
            if (name == null) return null;
            if (!color.ContainsKey(name)) { return null; }
            return color[name];
        }

        /// <summary>
        /// Same live-dictionary exposure as colorList, for the black-and-white registry.
        /// </summary>
        public Dictionary<String, CustomAdjustBWEntry> bwList
        {
            get { return bw; }
        }

        // カスタム調整ノート登録(白黒)
        public void addBW(String name, CustomAdjustBWEntry entry)
        {
            // Mirrors addColor: null inputs are ignored, an existing name is replaced rather than
            // making Add throw, and the entry's Name is then set to the key.
            if (name == null || entry == null) { return; }
            removeBW(name);
            bw.Add(name, entry);
            entry.Name = name;
        }

        // カスタム調整ノートリスト(白黒)取得
        public List<String> getBWNameList()
        {
            // Fresh snapshot of the black-and-white names in dictionary enumeration order; empty
            // when nothing is registered.
            List<String> retList = new List<String>();

            foreach (KeyValuePair<String, CustomAdjustBWEntry> pair in bw)
            {
                String name = pair.Key;
                retList.Add(name);
            }

            return retList;
        }

        // カスタム調整ノート削除(白黒)
        public void removeBW(String name)
        {
            // Guarded because Dictionary.Remove rejects a null key; an unknown name does nothing.
            if (name != null)
            {
                bw.Remove(name);
            }
        }

        // カスタム調整ノート取得(白黒)
        public CustomAdjustBWEntry getBW(String name)
        {
            // Returns null for a null or unregistered name rather than letting the indexer throw.
            if (name == null) return null;
            if (!bw.ContainsKey(name)) { return null; }
            return bw[name];
        }
    }

    // カスタム設定項目クラス
    //  カスタム調整で保有する各モードの調整値
    public class CustomAdjustBWEntry
    {
        /// <summary>
        /// Fields without initialisers start at 0 or false, so a new entry has zero blackness,
        /// contrast, exposure, highlight, sharpness, fill light, noise reduction and vignetting
        /// values, and State false.
        /// </summary>
        private float m_Blackness;
        private float m_Contrast;
        private float m_Exposure;
        private float m_Highlight;
        private float m_Sharpness;
        private float m_FillLight;

        private bool m_State;
        private float m_NoiseRedution_Luma;
        private float m_NoiseRedution_Banding;
        private float m_ResidualNoise;
        private float m_VignettingSW;
        private float m_VignettingMidPoint;
        private float m_VignettingAmount;
        private String m_Name = "";
        /// <summary>
        /// The three channel defaults add up to 0.330 + 0.330 + 0.340 = 1.000.
        /// </summary>
        private float m_ColorAdjustR = 0.330f;
        private float m_ColorAdjustG = 0.330f;
        private float m_ColorAdjustB = 0.340f;
        /// <summary>
        /// Size, Roughness and the three tone channels start at 1.0 rather than 0.
        /// </summary>
        private float m_Size = 1.0f;
        private float m_Roughness = 1.0f;
        private float m_ToneR = 1.0f;
        private float m_ToneG = 1.0f;
        private float m_ToneB = 1.0f;
        /// <summary>
        /// Kept as an int cast from the enum, so the property accepts any integer, including values
        /// outside EmAspectRatioMode.
        /// </summary>
        private int m_AspectRatioEnum = (int)EmAspectRatioMode.E_11_8;

        /// <summary>
        /// Together with MonoRange1, which starts at 0, the five range defaults are 0, 64, 128, 192
        /// and 255: steps of 64, with the last one at 255 instead of 256.
        /// </summary>
        public float MonoRange2
        { get; set; } = 64f;
        public float MonoRange3
        { get; set; } = 128f;
        public float MonoRange4
        { get; set; } = 192f;
        public float MonoRange5
        { get; set; } = 255f;

        // コンストラクタ
        public CustomAdjustBWEntry()
        {
            // 高速化補正チェックに初期値を入れておく
            HP_CorrectionBW = 0.0f;
        }

        // カスタム調整モード名称
        public String Name
        {
            set { m_Name = value; }
            get { return m_Name; }
        }
        // カスタム調整値 黒締め
        public float Blackness
        {
            set { m_Blackness = value; }
            get { return m_Blackness; }
        }
        // カスタム調整値 コントラスト
        public float Contrast
        {
            set { m_Contrast = value; }
            get { return m_Contrast; }
        }
        // カスタム調整値 露出
        public float Exposure
        {
            set { m_Exposure = value; }
            get { return m_Exposure; }
        }
        // カスタム調整値 ハイライト
        public float Highlight
        {
            set { m_Highlight = value; }
            get { return m_Highlight; }
        }
        // カスタム調整値 シャープ
        public float Sharpness
        {
            set { m_Sharpness = value; }
            get { return m_Sharpness; }
        }
        // カスタム調整値 フィルライト
        public float FillLight
        {
            set { m_FillLight = value; }
            get { return m_FillLight; }
        }
        // カスタム調整値 赤
        public float ColorAdjustR
        {
            set { m_ColorAdjustR = value; }
            get { return m_ColorAdjustR; }
        }
        // カスタム調整値 緑
        public float ColorAdjustG
        {
            set { m_ColorAdjustG = value; }
            get { return m_ColorAdjustG; }
        }
        // カスタム調整値 青
        public float ColorAdjustB
        {
            set { m_ColorAdjustB = value; }
            get { return m_ColorAdjustB; }
        }
        // カスタム調整モードの状態(推奨/非推奨)
        public Boolean State
        {
            set { m_State = value; }
            get { return m_State; }
        }
        // サイズの値設定及び取得
        public float Size
        {
            set { m_Size = value; }
            get { return m_Size; }
        }
        /// <summary>
        /// Like every property in these entry classes, Roughness stores whatever it is given; no
        /// value is clamped or validated.
        /// </summary>
        public float Roughness
        {
            set { m_Roughness = value; }
            get { return m_Roughness; }
        }
        /// <summary>
        /// LumaNoiseBW, BandingNoiseBW and ResidualNoiseBW are the public names for
        /// m_NoiseRedution_Luma, m_NoiseRedution_Banding and m_ResidualNoise.
        /// </summary>
        public float LumaNoiseBW
        {
            set { m_NoiseRedution_Luma = value; }
            get { return m_NoiseRedution_Luma; }
        }
        public float BandingNoiseBW
        {
            set { m_NoiseRedution_Banding = value; }
            get { return m_NoiseRedution_Banding; }
        }
        public float ResidualNoiseBW
        {
            set { m_ResidualNoise = value; }
            get { return m_ResidualNoise; }
        }
        /// <summary>
        /// VignettingSwitch is stored as a float, so callers set and test it as a number rather
        /// than a bool.
        /// </summary>
        public float VignettingSwitch
        {
            set { m_VignettingSW = value; }
            get { return m_VignettingSW; }
        }
        public float VignettingMidPoint
        {
            set { m_VignettingMidPoint = value; }
            get { return m_VignettingMidPoint; }
        }
        public float VignettingAmount
        {
            set { m_VignettingAmount = value; }
            get { return m_VignettingAmount; }
        }
        public float ToneR
        {
            set { m_ToneR = value; }
            get { return m_ToneR; }
        }
        public float ToneG
        {
            set { m_ToneG = value; }
            get { return m_ToneG; }
        }
        public float ToneB
        {
            set { m_ToneB = value; }
            get { return m_ToneB; }
        }
        /// <summary>
        /// Auto-properties without initialisers, such as TonePreset and ToneEffectSlider, start at
        /// 0.
        /// </summary>
        public float TonePreset
        { get; set; }
        public float ToneEffectSlider
        { get; set; }
        public int AspectRatioEnum
        {
            set { m_AspectRatioEnum = value; }
            get { return m_AspectRatioEnum; }
        }

        // 高速化補正チェック
        public float HP_CorrectionBW
        { get; set; }

        // HP曲線
        public float MonoShadowCurve
        { // シャドー
            get; set;
        }
        public float MonoDarkCurve
        { // ダーク
            get; set;
        }
        public float MonoLightCurve
        { // ライト
            get; set;
        }
        public float MonoHighlightCurve
        { // ハイライト
            get; set;
        }
        /// <summary>
        /// No initialiser, so MonoRange1 starts at 0, below the 64 of MonoRange2.
        /// </summary>
        public float MonoRange1
        { // レンジ１
            get; set;
        }
        /// <summary>
        /// A plain int preset number, not checked against any list of presets.
        /// </summary>
        public int MonoTornCurvPreset
        { // HP曲線のプリセット
            get; set;
        }

        public int MonoShadingCorrectSW
        { // シェーディング補正チェック
            get; set;
        }

        public float MonoShadingCorrectRed
        { // シェーディング補正R
            get; set;
        }
        public float MonoShadingCorrectBlue
        { // シェーディング補正B
            get; set;
        }

        public int MonoVignettingProfileSW
        { // ビネッティング補正Sw
            get; set;
        }
        public float MonoVignettingRadius
        { // ビネッティング補正半径
            get; set;
        }
        public float MonoVignettingAmount
        { // ビネッティング補正Amount
            get; set;
        }

        public int MonoDistortionProfileSW
        { // 歪曲収差補正Sw
            get; set;
        }
        public float MonoDistortionProfileControl
        { // 歪曲収差補正量
            get; set;
        }
        public int MonoDiffractionSW
        { // 回折補正Sw
            get; set;
        }
    }

    // カスタム設定項目クラス
    //  カスタム調整で保有する各モードの調整値
    public class CustomAdjustColorEntry
    {
        /// <summary>
        /// As in the black-and-white entry, uninitialised adjustment fields start at 0, so a new
        /// colour entry begins with no blackness, contrast, exposure, highlight, saturation,
        /// sharpness or fill light.
        /// </summary>
        private float m_Blackness;
        private float m_Contrast;
        private float m_Exposure;
        private float m_Highlight;
        private float m_Saturation;
        private float m_Sharpness;
        private float m_FillLight;

        /// <summary>
        /// Unlike the zero-valued adjustments above, white balance, colour temperature, colour mode
        /// and highlight correction start at non-zero values, so a fresh entry already carries
        /// these settings.
        /// </summary>
        private int m_WhiteBalance = 6;
        private float m_ColorTemp = 5000f;
        private int m_ColorMode = 3;
        private int m_DuoTonePreset;
        private float m_HilightCorrection = 1.0f;

        private float m_NoiseReductionChroma;
        private float m_NoiseReductionLuma;
        private float m_NoiseReductionBanding;
        private float m_ResidualNoise;

        private int m_ColorAberrationSW;
        /// <summary>
        /// The aberration and defringe values default to 0.5, while their on/off switches default
        /// to 0.
        /// </summary>
        private float m_ColorAberrationProfile = 0.5f;
        private float m_ColorAberrationRed = 0.5f;
        private float m_ColorAberrationBlue = 0.5f;
        private int m_DefringeSW;
        private float m_DefringeGreenHue = 0.5f;
        private float m_DefringeGreenRange = 0.5f;
        private float m_DefringeGreenFuzziness = 0.5f;
        private float m_DefringeMagentaHue = 0.5f;
        private float m_DefringeMagentaRange = 0.5f;
        private float m_DefringeMagentaFuzziness = 0.5f;

        private String m_Name = "";
        /// <summary>
        /// The colour entry's channel defaults differ from the black-and-white entry's and don't
        /// sum to 1.
        /// </summary>
        private float m_ColorAdjustR = 0.912011f;
        private float m_ColorAdjustG = 1.0f;
        private float m_ColorAdjustB = 0.851138f;
        private int m_AspectRatioEnum = (int)EmAspectRatioMode.E_11_8;

        /// <summary>
        /// The colour entry uses lowercase range1 to range5 for the same 0, 64, 128, 192, 255
        /// defaults that the black-and-white entry keeps in MonoRange1 to MonoRange5.
        /// </summary>
        public float range2
        { get; set; } = 64f;
        public float range3
        { get; set; } = 128f;
        public float range4
        { get; set; } = 192f;
        public float range5
        { get; set; } = 255f;

        // コンストラクタ
        public CustomAdjustColorEntry()
        {
            // 高速化補正チェックに初期値を入れておく
            HP_Correction = 0.0f;
        }
        // カスタム調整モード名称
        public String Name
        {
            set { m_Name = value; }
            get { return m_Name; }
        }
        // カスタム調整値 黒締め
        public float Blackness
        {
            set { m_Blackness = value; }
            get { return m_Blackness; }
        }
        // カスタム調整値 コントラスト
        public float Contrast
        {
            set { m_Contrast = value; }
            get { return m_Contrast; }
        }
        // カスタム調整値 露出
        public float Exposure
        {
            set { m_Exposure = value; }
            get { return m_Exposure; }
        }
        // カスタム調整値 ハイライト
        public float Highlight
        {
            set { m_Highlight = value; }
            get { return m_Highlight; }
        }
        // カスタム調整値 彩度
        public float Saturation
        {
            set { m_Saturation = value; }
            get { return m_Saturation; }
        }
        // カスタム調整値 シャープ
        public float Sharpness
        {
            set { m_Sharpness = value; }
            get { return m_Sharpness; }
        }
        // カスタム調整値 フィルライト
        public float FillLight
        {
            set { m_FillLight = value; }
            get { return m_FillLight; }
        }
        // カスタム調整値 赤
        public float ColorAdjustR
        {
            set { m_ColorAdjustR = value; }
            get { return m_ColorAdjustR; }
        }
        // カスタム調整値 緑
        public float ColorAdjustG
        {
            set { m_ColorAdjustG = value; }
            get { return m_ColorAdjustG; }
        }
        // カスタム調整値 青
        public float ColorAdjustB
        {
            set { m_ColorAdjustB = value; }
            get { return m_ColorAdjustB; }
        }
        // カスタム調整値 WB
        public int WhiteBalance
        {
            set { m_WhiteBalance = value; }
            get { return m_WhiteBalance; }
        }
        // カスタム調整値 色温度
        public float ColorTemp
        {
            set { m_ColorTemp = value; }
            get { return m_ColorTemp; }
        }
        // カスタム調整値 カラーモード
        public int ColorMode
        {
            set { m_ColorMode = value; }
            get { return m_ColorMode; }
        }
        /// <summary>
        /// An auto-property with no backing field that starts at 0; ColorAberrationControl,
        /// HP_Correction and GCRemovalColor behave the same way.
        /// </summary>
        public float ColorModeEffetSlider
        { get; set; }

        // プリセット
        public int DuoTonePreset
        {
            set { m_DuoTonePreset = value; }
            get { return m_DuoTonePreset; }
        }

        // カスタム調整値 ハイライト補正
        public float HilightCorrection
        {
            set { m_HilightCorrection = value; }
            get { return m_HilightCorrection; }
        }
        // カスタム調整値 クロマノイズ低減
        public float ChromaNoise
        {
            set { m_NoiseReductionChroma = value; }
            get { return m_NoiseReductionChroma; }
        }
        // カスタム調整値 ルミノイズ低減
        public float LumaNoise
        {
            set { m_NoiseReductionLuma = value; }
            get { return m_NoiseReductionLuma; }
        }
        // カスタム調整値 バンディング
        public float BandingNoise
        {
            set { m_NoiseReductionBanding = value; }
            get { return m_NoiseReductionBanding; }
        }
        // カスタム調整値 残存ノイズ低減
        public float ResidualNoise
        {
            set { m_ResidualNoise = value; }
            get { return m_ResidualNoise; }
        }

        // カスタム調整値 色収差切替
        public int ColorAberrationSW
        {
            set { m_ColorAberrationSW = value; }
            get { return m_ColorAberrationSW; }
        }
        // カスタム調整 CAレンズデータ適用率
        public float ColorAberrationProfile
        {
            set { m_ColorAberrationProfile = value; }
            get { return m_ColorAberrationProfile; }
        }
        // カスタム調整 CA補正赤
        public float ColorAberrationRed
        {
            set { m_ColorAberrationRed = value; }
            get { return m_ColorAberrationRed; }
        }
        // カスタム調整 CA補正青
        public float ColorAberrationBlue
        {
            set { m_ColorAberrationBlue = value; }
            get { return m_ColorAberrationBlue; }
        }
        // カスタム調整レンズデータ適用率(色収差)
        public float ColorAberrationControl
        { get; set; }

        /// <summary>
        /// The defringe switch is an int; the green and magenta hue, range and fuzziness values
        /// each start at 0.5.
        /// </summary>
        public int DefringeSW
        {
            set { m_DefringeSW = value; }
            get { return m_DefringeSW; }
        }
        public float DefringeGreenHue
        {
            set { m_DefringeGreenHue = value; }
            get { return m_DefringeGreenHue; }
        }
        public float DefringeGreenRange
        {
            set { m_DefringeGreenRange = value; }
            get { return m_DefringeGreenRange; }
        }
        public float DefringeGreenFuzziness
        {
            set { m_DefringeGreenFuzziness = value; }
            get { return m_DefringeGreenFuzziness; }
        }
        public float DefringeMagentaHue
        {
            set { m_DefringeMagentaHue = value; }
            get { return m_DefringeMagentaHue; }
        }
        public float DefringeMagentaRange
        {
            set { m_DefringeMagentaRange = value; }
            get { return m_DefringeMagentaRange; }
        }
        public float DefringeMagentaFuzziness
        {
            set { m_DefringeMagentaFuzziness = value; }
            get { return m_DefringeMagentaFuzziness; }
        }
        public int AspectRatioEnum
        {
            set { m_AspectRatioEnum = value; }
            get { return m_AspectRatioEnum; }
        }

        // 高速化補正チェック
        public float HP_Correction
        { get; set; }
        // GC除去色相
        public float GCRemovalColor
        { get; set; }
        // HP曲線
        public float ShadowCurve
        { // シャドー
            get; set;
        }
        public float DarkCurve
        { // ダーク
            get; set;
        }
        public float LightCurve
        { // ライト
            get; set;
        }
        public float HighlightCurve
        { // ハイライト
            get; set;
        }
        /// <summary>
        /// No initialiser, so range1 starts at 0.
        /// </summary>
        public float range1
        { // レンジ１
            get; set;
        }
        // HP曲線のプリセット
        public int ColorTornCurvPreset
        { get; set; }

        // シェーディング補正
        // シェーディング補正チェック
        public int ColorShadingCorrectSW
        { get; set; }
        // シェーディング補正R
        public float ColorShadingCorrectRed
        { get; set; }
        // シェーディング補正B
        public float ColorShadingCorrectBlue
        { get; set; }

        // ビネッティング補正
        // ビネッティング補正Sw
        public int ColorVignettingProfileSW
        { get; set; }
        // ビネッティング補正半径
        public float ColorVignettingRadius
        { get; set; }
        // ビネッティング補正Amount
        public float ColorVignettingAmount
        { get; set; }

        // 歪曲収差補正
        // 歪曲収差補正Sw
        public int ColorDistortionProfileSW
        { get; set; }
        // 歪曲収差補正量
        public float ColorDistortionProfileControl
        { get; set; }
        // 回折補正Sw
        public int ColorDiffractionSW
        { get; set; }
    }
}
