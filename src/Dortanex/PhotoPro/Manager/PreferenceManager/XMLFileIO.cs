/*
 * Keeps a two-level XML settings file in step with an OrderedDictionary whose keys have the form
 * "Section/Name", for example "Thumb/ThumbSize", and whose values are strings. The tag_ constants
 * supply section and entry names, and the value_ constants, with a few values computed at run
 * time, supply the defaults that readValue loads into the dictionary before it lays the file's
 * entries over them. initialize must store the file path first, because readValue, writeValue and
 * cerateXMLFile all work on that stored path. writeValue updates matching elements in an existing
 * file and adds elements for keys the file lacks, and it hands over to cerateXMLFile to build the
 * whole file from the dictionary when the file is missing or cannot be loaded. readTagValue works
 * on a path passed to it and never touches the stored one.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Xml;
using System.Diagnostics;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.PreferenceManager
{
    /// <summary>
    /// サブセクションを格納したXMLファイルを扱うクラスです。
    /// </summary>
    public class XMLFileIO
    {
        /// <summary>
        /// 要素：ルート要素
        /// </summary>
        private const string tag_Photopro = "Photopro";

        /// <summary>
        /// 要素：サムネイル表示ウィンドウ
        /// </summary>
        public const string tag_Thumb = "Thumb";

        /// <summary>
        /// 属性：左
        /// </summary>
        public const string tag_ThumbWindowLeft = "WindowLeft";

        /// <summary>
        /// 属性：上
        /// </summary>
        public const string tag_ThumbWindowTop = "WindowTop";

        /// <summary>
        /// 属性：右
        /// </summary>
        public const string tag_ThumbWindowRight = "WindowRight";

        /// <summary>
        /// 属性：下
        /// </summary>
        public const string tag_ThumbWindowBottom = "WindowBottom";

        /// <summary>
        /// 属性：情報パレット展開状態
        /// </summary>
        public const string tag_OpenInfoPalette = "OpenInfoPalette";

        /// <summary>
        /// 属性：最大化フラグ
        /// </summary>
        public const string tag_MaxSize = "MaxSize";

        /// <summary>
        /// 属性：フォルダ一覧エリアの幅
        /// </summary>
        public const string tag_FolderWidth = "FolderWidth";

        /// <summary>
        /// 属是：サムネイルエリアの幅
        /// </summary>
        public const string tag_ThumbWidth = "ThumbWidth";

        /// <summary>
        /// 属性：起動フォルダ
        /// </summary>
        public const string tag_ThumbDir = "ThumbDir";

        /// <summary>
        /// 属性：起動時フォルダ
        /// </summary>
        public const string tag_ThumbFolderDir = "ThumbFolderDir_";

        /// <summary>
        /// 属性：サムネイルサイズ
        /// </summary>
        public const string tag_ThumbSize = "ThumbSize";

        /// <summary>
        /// 属性：ファイル情報付きサムネイル表示
        /// </summary>
        public const string tag_ThumbWithInfo = "ThumbWithInfo";

        /// <summary>
        /// Entry name under the Thumb section; readValue seeds the key "Thumb/DispThumbStatus" with
        /// value_DispThumbStatus, which is "0".
        /// </summary>
        public const string tag_DispThumbStatus = "DispThumbStatus";

        /// <summary>
        /// 属性：サムネイルの表示モード
        /// </summary>
        public const string tag_QuickCheckMode = "QuickCheckMode";

        /// <summary>
        /// 属性：フォーマットフィルタ
        /// </summary>
        public const string tag_FormatFilter = "FormatFilter";

        /// <summary>
        /// 属性：状態フィルタ
        /// </summary>
        public const string tag_StateFilter = "StateFilter";

        /// <summary>
        /// 属性：ソート
        /// </summary>
        public const string tag_SortMode = "SortMode";

        /// <summary>
        /// 属性：昇順/降順
        /// </summary>
        public const string tag_SortInvert = "SortInvert";

        /// <summary>
        /// 属性：チェックフィルター
        /// </summary>
        public const string tag_FilterMark = "FilterMark";

        /// <summary>
        /// 属性：モノクロフィルター
        /// </summary>
        public const string tag_FilterMono = "FilterMono";

        /// <summary>
        /// 属性：ロックフィルター
        /// </summary>
        public const string tag_FilterLock = "FilterLock";

        /// <summary>
        /// 属性：レートフィルター
        /// </summary>
        public const string tag_FilterRate = "FilterRate";

        /// <summary>
        /// 属性：ラベルフィルター
        /// </summary>
        public const string tag_FilterLabel = "FilterLabel";

        /// <summary>
        /// 属性：File Formatのフィルター
        /// </summary>
        public const string tag_FilterFile = "FilterFile";

        /// <summary>
        /// 要素：拡大表示ウィンドウ
        /// </summary>
        public const string tag_XeWindow = "XeWindow";

        /// <summary>
        /// The XeWindow entry names reuse the same strings as the Thumb ones ("WindowLeft" here).
        /// The keys stay apart because readValue puts the section in front, giving
        /// "XeWindow/WindowLeft" next to "Thumb/WindowLeft" in the same dictionary.
        /// </summary>
        public const string tag_XeWindowLeft = "WindowLeft";

        /// <summary>
        /// Forms the key "XeWindow/WindowTop", whose default is value_XeWindowTop, the text "0".
        /// </summary>
        public const string tag_XeWindowTop = "WindowTop";

        /// <summary>
        /// Forms the key "XeWindow/WindowRight", whose default "920" is the same figure the Thumb
        /// section uses for its right edge.
        /// </summary>
        public const string tag_XeWindowRight = "WindowRight";

        /// <summary>
        /// Forms the key "XeWindow/WindowBottom" with default "600"; with left and top both "0",
        /// the default edges of this section match those of the Thumb section, 920 across and 600
        /// down.
        /// </summary>
        public const string tag_XeWindowBottom = "WindowBottom";

        /// <summary>
        /// Same text as tag_MaxSize and tag_ReviewMaxSize; readValue joins it to the XeWindow
        /// section and gives it value_XeWindowMaxSize ("0").
        /// </summary>
        public const string tag_XeWindowMaxSize = "MaxSize";

        /// <summary>
        /// Holds "ThumbSize", the same text as tag_ThumbSize, so this entry is stored as
        /// "XeWindow/ThumbSize" with default "5", separate from "Thumb/ThumbSize".
        /// </summary>
        public const string tag_XeWindowSize = "ThumbSize";

        /// <summary>
        /// Holds "ThumbWithInfo"; its key is "XeWindow/ThumbWithInfo" and its default is "0".
        /// </summary>
        public const string tag_XeWindowWithInfo = "ThumbWithInfo";

        /// <summary>
        /// No row of readValue's default table uses this name, so after a read it is in the
        /// dictionary only if the file held an element of that name inside some section.
        /// </summary>
        public const string tag_OSVersion = "OSVersion";

        /// <summary>
        /// 要素：レビューウィンドウ
        /// </summary>
        public const string tag_Review = "Review";

        /// <summary>
        /// 属性：左
        /// </summary>
        public const string tag_ReviewWindowLeft = "WindowLeft";

        /// <summary>
        /// 属性：上
        /// </summary>
        public const string tag_ReviewWindowTop = "WindowTop";

        /// <summary>
        /// 属性：右
        /// </summary>
        public const string tag_ReviewWindowRight = "WindowRight";

        /// <summary>
        /// 属性：下
        /// </summary>
        public const string tag_ReviewWindowBottom = "WindowBottom";

        /// <summary>
        /// 属性：調整パレット展開状態
        /// </summary>
        public const string tag_OpenAdjustPalette1 = "OpenAdjustPalette1";

        /// <summary>
        /// 属性：調整パレット展開状態
        /// </summary>
        public const string tag_OpenAdjustPalette2 = "OpenAdjustPalette2";

        /// <summary>
        /// 属性：ディスプレイガイドパレット展開状態
        /// </summary>
        public const string tag_OpenDispGuidePalette = "OpenDispGuidePalette";

        /// <summary>
        /// 属性：最大化フラグ
        /// </summary>
        public const string tag_ReviewMaxSize = "MaxSize";

        /// <summary>
        /// 属性：ズーム倍率
        /// </summary>
        public const string tag_ZoomIndex = "ZoomIndex";

        /// <summary>
        /// 属性：ルーペ表示モード
        /// </summary>
        public const string tag_LoupeMode = "LoupeMode";

        /// <summary>
        /// 属性：ルーペ倍率誤差
        /// </summary>
        public const string tag_LoupeScale = "LoupeScale";

        /// <summary>
        /// 属性：ルーペ範囲
        /// </summary>
        public const string tag_LoupeArea = "LoupeArea";

        /// <summary>
        /// 属性：定規表示モード
        /// </summary>
        public const string tag_RulerMode = "RulerMode";

        /// <summary>
        /// 属性：グレーポイント表示モード
        /// </summary>
        public const string tag_GrayPointMode = "GrayPointMode";

        /// <summary>
        /// 属性：警試モード（退避）
        /// </summary>
        public const string tag_DispWarn = "DispWarn";

        /// <summary>
        /// 属性：WarningLvle（シャドー）
        /// </summary>
        public const string tag_Shadow = "Shadow";

        /// <summary>
        /// 属性：WarningLvle（ハイライト）
        /// </summary>
        public const string tag_HighLight = "HighLight";

        /// <summary>
        /// 属性：ヒストグラム表示選択
        /// </summary>
        public const string tag_HistType = "HistType";

        /// <summary>
        /// 属性：露出点スポイトの表示
        /// </summary>
        public const string tag_ExposurePickerMode = "ExposurePickerMode";

        /// <summary>
        /// 要素：情報ウィンドウ
        /// </summary>
        public const string tag_Info = "Info";

        /// <summary>
        /// 属性：左
        /// </summary>
        public const string tag_InfoWindowLeft = "WindowLeft";

        /// <summary>
        /// 属性：上
        /// </summary>
        public const string tag_InfoWindowTop = "WindowTop";

        /// <summary>
        /// 属性：右
        /// </summary>
        public const string tag_InfoWindowRight = "WindowRight";

        /// <summary>
        /// 属性：下
        /// </summary>
        public const string tag_InfoWindowBottom = "WindowBottom";

        /// <summary>
        /// 要素：調整ウィンドウ
        /// </summary>
        public const string tag_Adjust = "Adjust";

        /// <summary>
        /// 属性：調整パレット左ウィンドウの左座標
        /// </summary>
        public const string tag_AdjustPalette1Left = "Palette1Left";

        /// <summary>
        /// 属性：調整パレット左ウィンドウの上座標
        /// </summary>
        public const string tag_AdjustPalette1Top = "Palette1Top";

        /// <summary>
        /// 属性：調整パレット左ウィンドウの右座標
        /// </summary>
        public const string tag_AdjustPalette1Right = "Palette1Right";

        /// <summary>
        /// 属性：調整パレット左ウィンドウの下座標
        /// </summary>
        public const string tag_AdjustPalette1Bottom = "Palette1Bottom";

        /// <summary>
        /// 属性：調整パレット右ウィンドウの左座標
        /// </summary>
        public const string tag_AdjustPalette2Left = "Palette2Left";

        /// <summary>
        /// 属性：調整パレット右ウィンドウの上座標
        /// </summary>
        public const string tag_AdjustPalette2Top = "Palette2Top";

        /// <summary>
        /// 属性：調整パレット右ウィンドウの右座標
        /// </summary>
        public const string tag_AdjustPalette2Right = "Palette2Right";

        /// <summary>
        /// 属性：調整パレット右ウィンドウの下座標
        /// </summary>
        public const string tag_AdjustPalette2Bottom = "Palette2Bottom";

        /// <summary>
        /// 属性：パレット展開状態
        /// </summary>
        public const string tag_PaletteState = "PaletteState";

        /// <summary>
        /// 属性：パレット展開状態(モノクロm)
        /// </summary>
        public const string tag_PaletteState_BW = "PaletteState_BW";

        /// <summary>
        /// 属性：グラフ表示状態
        /// </summary>
        public const string tag_ShowGraph = "ShowGraph";

        /// <summary>
        /// 属性：パレット展開状態(左パレット)
        /// </summary>
        public const string tag_AdjustPalette1 = "Palette1";

        /// <summary>
        /// 属性：パレット配置(左パレット)
        /// </summary>
        public const string tag_AdjustPalette1Pos = "Palette1Pos";

        /// <summary>
        /// 属性：パレット展開状態(右パレット)
        /// </summary>
        public const string tag_AdjustPalette2 = "Palette2";

        /// <summary>
        /// 属性：パレット配置(右パレット)
        /// </summary>
        public const string tag_AdjustPalette2Pos = "Palette2Pos";

        /// <summary>
        /// 属性：パレット展開状態
        /// </summary>
        public const string tag_Guide = "Guide";

        /// <summary>
        /// 属性：パレット配置
        /// </summary>
        public const string tag_GuidePos = "GuidePos";

        /// <summary>
        /// 要素：ディスプレイガイドウィンドウ
        /// </summary>
        public const string tag_DispGuid = "DispGuid";

        /// <summary>
        /// 属性：左
        /// </summary>
        public const string tag_DispGuidWindowLeft = "WindowLeft";

        /// <summary>
        /// 属性：上
        /// </summary>
        public const string tag_DispGuidWindowTop = "WindowTop";

        /// <summary>
        /// 属性：右
        /// </summary>
        public const string tag_DispGuidWindowRight = "WindowRight";

        /// <summary>
        /// 属性：下
        /// </summary>
        public const string tag_DispGuidWindowBottom = "WindowBottom";

        /// <summary>
        /// 属性：ディスプレイガイドのパレット展開状態
        /// </summary>
        public const string tag_DispGuidPaletteState = "PaletteState";

        /// <summary>
        /// 属性：グラフのコンボボックスの選択
        /// </summary>
        public const string tag_HistCmbIdx = "HistCmbIdx";

        /// <summary>
        /// 属性：フィルタ
        /// </summary>
        public const string tag_X3F_Filter = "Filter";

        /// <summary>
        /// 属性：フィルタタイプ
        /// </summary>
        public const string tag_X3F_FilterMode = "X3F_FilterMode";

        /// <summary>
        /// 属性：明るさ
        /// </summary>
        public const string tag_X3F_Brightness = "X3F_Brightness";

        /// <summary>
        /// 属性：コントラスト
        /// </summary>
        public const string tag_X3F_Contrast = "X3F_Contrast";

        /// <summary>
        /// 属性：シャドー
        /// </summary>
        public const string tag_X3F_Shadow = "X3F_Shadow";

        /// <summary>
        /// 属性：ハイライト
        /// </summary>
        public const string tag_X3F_Hilight = "X3F_Hilight";

        /// <summary>
        /// 属性：彩度
        /// </summary>
        public const string tag_X3F_Saturation = "X3F_Saturation";

        /// <summary>
        /// 属性：シャープネス
        /// </summary>
        public const string tag_X3F_Sharpness = "X3F_Sharpness";

        /// <summary>
        /// 属性：フィルライト
        /// </summary>
        public const string tag_X3F_FillLight = "X3F_FillLight";

        /// <summary>
        /// 属性：RGBチャンネルバランス(R)
        /// </summary>
        public const string tag_X3F_ColorR = "X3F_ColorR";

        /// <summary>
        /// 属性：RGBチャンネルバランス(G)
        /// </summary>
        public const string tag_X3F_ColorG = "X3F_ColorG";

        /// <summary>
        /// 属性：RGBチャンネルバランス(B)
        /// </summary>
        public const string tag_X3F_ColorB = "X3F_ColorB";

        /// <summary>
        /// Entries of the development group live under the section named by tag_X3F_Filter, whose
        /// text is "Filter", not "X3F_Filter"; this key is therefore "Filter/X3F_Name_Num", with
        /// default "0".
        /// </summary>
        public const string tag_X3F_Name_Num = "X3F_Name_Num";

        /// <summary>
        /// Key "Filter/X3F_Name". Its default is not a constant: readValue passes the text
        /// setStringTxt returns for StringTextEnums.ModWorldNul, which is an empty string when that
        /// lookup finds nothing.
        /// </summary>
        public const string tag_X3F_Name = "X3F_Name";

        /// <summary>
        /// 属性：明るさBW
        /// </summary>
        public const string tag_X3F_BrightnessBW = "X3F_BrightnessBW";

        /// <summary>
        /// 属性：コントラストBW
        /// </summary>
        public const string tag_X3F_ContrastBW = "X3F_ContrastBW";

        /// <summary>
        /// 属性：シャドーBW
        /// </summary>
        public const string tag_X3F_ShadowBW = "X3F_ShadowBW";

        /// <summary>
        /// 属性：ハイライトBW
        /// </summary>
        public const string tag_X3F_HilightBW = "X3F_HilightBW";

        /// <summary>
        /// 属性：シャープネスBW
        /// </summary>
        public const string tag_X3F_SharpnessBW = "X3F_SharpnessBW";

        /// <summary>
        /// 属性：フィルライトBW
        /// </summary>
        public const string tag_X3F_FillLightBW = "X3F_FillLightBW";

        /// <summary>
        /// 属性：RGBチャンネルバランスBW(R)
        /// </summary>
        public const string tag_X3F_ColorBW_R = "X3F_ColorBW_R";

        /// <summary>
        /// 属性：RGBチャンネルバランスBW(G)
        /// </summary>
        public const string tag_X3F_ColorBW_G = "X3F_ColorBW_G";

        /// <summary>
        /// 属性：RGBチャンネルバランスBW(B)
        /// </summary>
        public const string tag_X3F_ColorBW_B = "X3F_ColorBW_B";

        /// <summary>
        /// 属性：フィルムグレイン表示状態
        /// </summary>
        public const string tag_X3F_GrainState = "X3F_GrainState";

        /// <summary>
        /// 属性：フィルムグレイン粒子
        /// </summary>
        public const string tag_X3F_GrainSize = "X3F_GrainSize";

        /// <summary>
        /// 属性：フィルムグレイン粗さ
        /// </summary>
        public const string tag_X3F_GrainRoughness = "X3F_GrainRoughness";

        /// <summary>
        /// 属性：BWで使われていたタグ
        /// </summary>
        public const string tag_X3F_NameBW_Num = "X3F_NameBW_Num";

        /// <summary>
        /// 属性：BWで使われていたタグ
        /// </summary>
        public const string tag_X3F_NameBW = "X3F_NameBW";

        /// <summary>
        /// Forms the key "Filter/X3F_Hpc", which readValue seeds with value_X3F_Hpc ("0").
        /// </summary>
        public const string tag_X3F_Hpc = "X3F_Hpc";

        /// <summary>
        /// Forms the key "Filter/X3F_HpcBW", which readValue seeds with value_X3F_HpcBW ("0").
        /// </summary>
        public const string tag_X3F_HpcBW = "X3F_HpcBW";

        /// <summary>
        /// 属性：フィルタタイプ
        /// </summary>
        public const string tag_JT_FilterMode = "JT_FilterMode";

        /// <summary>
        /// 属性：明るさ
        /// </summary>
        public const string tag_JT_Brightness = "JT_Brightness";

        /// <summary>
        /// 属性：コントラスト
        /// </summary>
        public const string tag_JT_Contrast = "JT_Contrast";

        /// <summary>
        /// 属性：シャドー
        /// </summary>
        public const string tag_JT_Shadow = "JT_Shadow";

        /// <summary>
        /// 属性：ハイライト
        /// </summary>
        public const string tag_JT_Hilight = "JT_Hilight";

        /// <summary>
        /// 属性：彩度
        /// </summary>
        public const string tag_JT_Saturation = "JT_Saturation";

        /// <summary>
        /// 属性：シャープネス
        /// </summary>
        public const string tag_JT_Sharpness = "JT_Sharpness";

        /// <summary>
        /// 属性：RGBチャンネルバランス(R)
        /// </summary>
        public const string tag_JT_ColorR = "JT_ColorR";

        /// <summary>
        /// 属性：RGBチャンネルバランス(G)
        /// </summary>
        public const string tag_JT_ColorG = "JT_ColorG";

        /// <summary>
        /// 属性：RGBチャンネルバランス(B)
        /// </summary>
        public const string tag_JT_ColorB = "JT_ColorB";

        /// <summary>
        /// 属性：ハイライト補正
        /// </summary>
        public const string tag_X3F_HilightCorrection = "X3F_Hilight_Correct";

        /// <summary>
        /// 属性：ホワイトバランス
        /// </summary>
        public const string tag_X3F_WhiteBalancePreset = "X3F_WhiteBalancePreset";

        /// <summary>
        /// 属性：ホワイトバランスの色温度
        /// </summary>
        public const string tag_X3F_WhiteBalanceTemp = "X3F_WhiteBalanceTemp";

        /// <summary>
        /// 属性：色彩選択
        /// </summary>
        public const string tag_X3F_ColorMode = "X3F_ColorMode";

        /// <summary>
        /// 属性：クロマノイズ除去
        /// </summary>
        public const string tag_X3F_ChromaNoiseColor = "X3F_ChromaNoiseColor";

        /// <summary>
        /// 属性：色彩　ルミナンスノイズ除去
        /// </summary>
        public const string tag_X3F_LumaNoiseColor = "X3F_LumaNoiseColor";

        /// <summary>
        /// 属性：色彩　シマノイズ除去
        /// </summary>
        public const string tag_X3F_BandingNoiseColor = "X3F_BandingNoiseColor";

        /// <summary>
        /// 属性：モノクロ　ルミナンスノイズ除去
        /// </summary>
        public const string tag_X3F_LumaNoiseMonochrome = "X3F_LumaNoiseMonochrome";

        /// <summary>
        /// 属性：モノクロ　シマノイズ除去
        /// </summary>
        public const string tag_X3F_BandingNoiseMonochrome = "X3F_BandingNoiseMonochrome";

        /// <summary>
        /// 属性：色彩　クロマ低減
        /// </summary>
        public const string tag_X3F_ResidualNoiseColor = "X3F_ResidualNoiseColor";

        /// <summary>
        /// 属性：モノクロ　クロマ低減
        /// </summary>
        public const string tag_X3F_ResidualNoiseMonochrome = "X3F_ResidualNoiseMonochrome";

        /// <summary>
        /// 属性：ゴースト低減
        /// </summary>
        public const string tag_X3F_GhostColorRemovalColor = "X3F_GhostColorRemovalColor";

        /// <summary>
        /// 属性：色収差補正
        /// </summary>
        public const string tag_X3F_ColorAberrationSwitch = "X3F_ColorAberrationSwitch";

        /// <summary>
        /// 属性：色収差プロファイル
        /// </summary>
        public const string tag_X3F_ColorAberrationProfile = "X3F_ColorAberrationProfile";

        /// <summary>
        /// 属性：色収差補正
        /// </summary>
        public const string tag_X3F_ColorAberrationRed = "X3F_ColorAberrationRed";

        /// <summary>
        /// 属性：色収差補正
        /// </summary>
        public const string tag_X3F_ColorAberrationBlue = "X3F_ColorAberrationBlue";

        /// <summary>
        /// 属性：色収差カラー除去
        /// </summary>
        public const string tag_X3F_DefringeSwitch = "X3F_DefringeSwitch";

        /// <summary>
        /// 属性：色収差カラー除去
        /// </summary>
        public const string tag_X3F_DefringeGreenHue = "X3F_DefringeGreenHue";

        /// <summary>
        /// 属性：色収差カラー除去
        /// </summary>
        public const string tag_X3F_DefringeGreenRange = "X3F_DefringeGreenRange";

        /// <summary>
        /// 属性：色収差カラー除去
        /// </summary>
        public const string tag_X3F_DefringeGreenFuzziness = "X3F_DefringeGreenFuzziness";

        /// <summary>
        /// 属性：色収差カラー除去
        /// </summary>
        public const string tag_X3F_DefringeMagentaHue = "X3F_DefringeMagentaHue";

        /// <summary>
        /// 属性：色収差カラー除去
        /// </summary>
        public const string tag_X3F_DefringeMagentaRange = "X3F_DefringeMagentaRange";

        /// <summary>
        /// 属性：色収差カラー除去
        /// </summary>
        public const string tag_X3F_DefringeMagentaFuzziness = "X3F_DefringeMagentaFuzziness";

        /// <summary>
        /// 属性：周辺光量
        /// </summary>
        public const string tag_X3F_VignettingEffectSwitch = "X3F_VignettingEffectSwitch";

        /// <summary>
        /// 属性：周辺光量
        /// </summary>
        public const string tag_X3F_VignettingEffectMidpoint = "X3F_VignettingEffectMidpoint";

        /// <summary>
        /// 属性：周辺光量
        /// </summary>
        public const string tag_X3F_VignettingEffectAmount = "X3F_VignettingEffectAmount";

        /// <summary>
        /// 属性：トーンチャンネル
        /// </summary>
        public const string tag_X3F_MonochromeToneRed = "X3F_MonochromeToneRed";

        /// <summary>
        /// 属性：トーンチャンネル
        /// </summary>
        public const string tag_X3F_MonochromeToneGreen = "X3F_MonochromeToneGreen";

        /// <summary>
        /// 属性：トーンチャンネル
        /// </summary>
        public const string tag_X3F_MonochromeToneBlue = "X3F_MonochromeToneBlue";

        /// <summary>
        /// 属性：アスペクト比
        /// </summary>
        public const string tag_X3F_AspectRatio = "X3F_AspectRatio";

        /// <summary>
        /// 属性：取り込み設定
        /// </summary>
        public const string tag_X3F_RawDataformat = "X3F_RawDataFormat";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCuve_Shadow = "X3F_ToneCurveShadow";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCuve_Dark = "X3F_ToneCurveDark";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCuve_Light = "X3F_ToneCurveLight";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCuve_Highlight = "X3F_ToneCurveHighlight";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCurveRange1 = "ToneCurveEditorRangeSlider1st";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCurveRange2 = "ToneCurveEditorRangeSlider2nd";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCurveRange3 = "ToneCurveEditorRangeSlider3rd";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCurveRange4 = "ToneCurveEditorRangeSlider4th";

        /// <summary>
        /// 属性：トーンカーブエディタのパラメータ
        /// </summary>
        public const string tag_X3F_ToneCurveRange5 = "ToneCurveEditorRangeSlider5th";

        /// <summary>
        /// 要素：スライドショーウィンドウ
        /// </summary>
        public const string tag_SlideShow = "SlideShow";

        /// <summary>
        /// 属性：種類
        /// </summary>
        public const string tag_Type = "Type";

        /// <summary>
        /// 属性：表示時間
        /// </summary>
        public const string tag_Duration = "Duration";

        /// <summary>
        /// 属性：ループ
        /// </summary>
        public const string tag_Loop = "Loop";

        /// <summary>
        /// 要素：保存ダイアログ
        /// </summary>
        public const string tag_SaveDlg = "SaveDlg";

        /// <summary>
        /// 属性：設定名
        /// </summary>
        public const string tag_SettingName = "SettingName";

        /// <summary>
        /// 属性：モノクロ時の設定名
        /// </summary>
        public const string tag_SettingBWName = "SettingBWName";

        /// <summary>
        /// 属性：保存時の補正画像表示
        /// </summary>
        public const string tag_SettingRB = "SettingRB";

        /// <summary>
        /// 属性：DORTANEX RAW形式で保存チェック状態
        /// </summary>
        public const string tag_ChkX3F = "ChkX3F";

        /// <summary>
        /// 属性：出力画像サイズ
        /// </summary>
        public const string tag_OutputImagesize = "OutputImagesize";

        /// <summary>
        /// 属性：色空間
        /// </summary>
        public const string tag_ColorSpace = "ColorSpace";

        /// <summary>
        /// 属性：フォーマット
        /// </summary>
        public const string tag_FileFormat = "FileFormat";

        /// <summary>
        /// 属性：ＪＰＥＧ品質
        /// </summary>
        public const string tag_JPEG = "JPEG";

        /// <summary>
        /// 属性：前回指定したフォーマット
        /// </summary>
        public const string tag_LastDirPath = "LastDirPath";

        /// <summary>
        /// 印刷設定保存XMLタグ
        /// </summary>
        public const string tag_PrintSetting = "PrintSetting";

        /// <summary>
        /// 属性：回転印刷
        /// </summary>
        public const string tag_AutoRotate = "AutoRotate";

        /// <summary>
        /// 属性：自動で印刷範囲に調整
        /// </summary>
        public const string tag_AutoCrop = "AutoCrop";

        /// <summary>
        /// 属性：画像フォルダー印刷
        /// </summary>
        public const string tag_PictCopy = "PictCopy";

        /// <summary>
        /// 属性：部数
        /// </summary>
        public const string tag_PictCopyNumber = "PictCopyNumber";

        /// <summary>
        /// 属性：情報情報
        /// </summary>
        public const string tag_PrintSettingInfo = "Info";

        /// <summary>
        /// 属性：ヘッダー/フッター
        /// </summary>
        public const string tag_Header = "Header";

        /// <summary>
        /// 属性：印刷サイズ情報
        /// </summary>
        public const string tag_PrintSize = "PrintSize";

        /// <summary>
        /// 属性：X3F印刷現像設定
        /// </summary>
        public const string tag_X3FSetting = "X3FSetting";

        /// <summary>
        /// 属性：X3F印刷現像設定名
        /// </summary>
        public const string tag_X3FSettingName = "X3FSettingName";

        /// <summary>
        /// 属性：X3F印刷現像モノクロ設定名
        /// </summary>
        public const string tag_X3FSettingBWName = "X3FSettingBWName";

        /// <summary>
        /// 印刷設定タグ
        /// </summary>
        public const string tag_InfoPrintSetting = "InfoPrintSetting";

        /// <summary>
        /// 属性：基本情報
        /// </summary>
        public const string tag_Basic = "Basic";

        /// <summary>
        /// キャプチャ情報
        /// </summary>
        public const string tag_Capture = "Capture";

        /// <summary>
        /// 属性：位置
        /// </summary>
        public const string tag_Pos = "Pos";

        /// <summary>
        /// 属性：カラー
        /// </summary>
        public const string tag_Color = "Color";

        /// <summary>
        /// 属性：フォント
        /// </summary>
        public const string tag_Font = "Font";

        /// <summary>
        /// ﾍｯﾀﾞｰ/ﾌｯﾀｰの印刷設定
        /// </summary>
        public const string tag_HeadFootPrintSetting = "HeadFootPrintSetting";

        /// <summary>
        /// ヘッダー見出し
        /// </summary>
        public const string tag_HeadFoot = "HeadFoot";

        /// <summary>
        /// 属性：位置
        /// </summary>
        public const string tag_HeadFootPrintSettingPos = "Pos";

        /// <summary>
        /// 属性：カラー
        /// </summary>
        public const string tag_HeadFootPrintSettingColor = "Color";

        /// <summary>
        /// 属性：フォント
        /// </summary>
        public const string tag_HeadFootPrintSettingFont = "Font";

        /// <summary>
        /// 環境設定
        /// </summary>
        public const string tag_Preference = "Preference";

        /// <summary>
        /// 属性：起動時のスプラッシュ
        /// </summary>
        public const string tag_Splash = "Splash";

        /// <summary>
        /// 属性：全警告メッセージ表示
        /// </summary>
        public const string tag_AllWarning = "AllWarning";

        /// <summary>
        /// 属性：動画アプリ設定
        /// </summary>
        public const string tag_AnimationApp = "AnimationApp";

        /// <summary>
        /// 属性：アプリ名
        /// </summary>
        public const string tag_SelAppName = "SelAppName";

        /// <summary>
        /// 属性：X3Fの色空間
        /// </summary>
        public const string tag_X3FColorSpace = "X3FColorSpace";

        /// <summary>
        /// 属性：MarkSaveの保存場所
        /// </summary>
        public const string tag_SavePlace = "SavePlace";

        /// <summary>
        /// 属性：表示環境
        /// </summary>
        public const string tag_DisplayAdjust = "DisplayAdjust";

        /// <summary>
        /// 属性：X3I編集オプションの表示環境
        /// </summary>
        public const string tag_DisplayAdjustX3I = "DisplayAdjustX3I";

        /// <summary>
        /// 属性：ツールバーサイズ
        /// </summary>
        public const string tag_CharIconSize = "CharIconSize";

        /// <summary>
        /// 属性：フルレゾリューション
        /// </summary>
        public const string tag_FullResolutionMode = "FullResolutionMode";

        /// <summary>
        /// 属性：フルレゾリューションモード
        /// </summary>
        public const string tag_MerrillFullRes = "MerrillFullRes";

        /// <summary>
        /// 属性：プレリミナリ
        /// </summary>
        public const string tag_Preliminary = "Preliminary";

        /// <summary>
        /// readValue's default table has no rows for these three names, so a read puts them into
        /// the dictionary only when the file has such elements, and then under the name of
        /// whichever section holds them.
        /// </summary>
        public const string tag_Preliminary_HDD = "Preliminary_HDD";
        /// <summary>
        /// Like tag_Preliminary_HDD, no default row refers to this name.
        /// </summary>
        public const string tag_Preliminary_PRI = "Preliminary_PRI";
        /// <summary>
        /// The constant name ends in SEL but its text is "Preliminary_SELECT"; the file and the
        /// dictionary keys use the text.
        /// </summary>
        public const string tag_Preliminary_SEL = "Preliminary_SELECT";

        /// <summary>
        /// 属性：レビューウィンドウの表示色
        /// </summary>
        public const string tag_ReviewBackground = "ReviewBackground";

        /// <summary>
        /// 属性：戻るボタンの操作
        /// </summary>
        public const string tag_ResetMode = "ResetMode";

        /// <summary>
        /// 属性：コピーライト情報
        /// </summary>
        public const string tag_CopyrightSave = "CopyrightSave";

        /// <summary>
        /// 属性：メモリ優先モード
        /// </summary>
        public const string tag_RichMemory = "RichMemory";

        /// <summary>
        /// 属性：GPU
        /// </summary>
        public const string tag_GPU = "GPU";

        /// <summary>
        /// 属性：GPUName
        /// </summary>
        public const string tag_GPUName = "GPUName";

        /// <summary>
        /// 属性：GPUIndex
        /// </summary>
        public const string tag_GPUIndex = "GPUIndex";

        /// <summary>
        /// Forms the key "Preference/X3IEdit", seeded with value_X3IEdit ("0").
        /// </summary>
        public const string tag_X3IEdit = "X3IEdit";

        /// <summary>
        /// Forms the key "Preference/SCPLinkage", seeded with value_SCPLinkage ("0").
        /// </summary>
        public const string tag_SCPLinkage = "SCPLinkage";

        /// <summary>
        /// No row of readValue's default table uses this name, so a read gives it no default value.
        /// </summary>
        public const string tag_Binning = "Binning";

        /// <summary>
        /// 警告メッセージ
        /// </summary>
        public const string tag_Warning = "Warning";

        /// <summary>
        /// 属性：JPEG変換時のアラート
        /// </summary>
        public const string tag_JPEGAlert = "JPEGAlert";

        /// <summary>
        /// 属性：X3F変換時のアラート
        /// </summary>
        public const string tag_X3FSaveAlert = "X3FSaveAlert";

        /// <summary>
        /// 属性：SGRを出力しなかった時のアラート
        /// </summary>
        public const string tag_X3FNotSaveAlert = "X3FNotSaveAlert";

        /// <summary>
        /// 属性：ファイル削除時のアラート
        /// </summary>
        public const string tag_FileDeleteAlert = "FileDeleteAlert";

        /// <summary>
        /// 属性：フォルダ削除時のアラート
        /// </summary>
        public const string tag_FolderDeleteAlert = "FolderDeleteAlert";

        /// <summary>
        /// 属性：バージョンアップ確認時のアラート
        /// </summary>
        public const string tag_UpdateAlert = "UpdateAlert";

        /// <summary>
        /// 属性：ファイルロック時のアラート
        /// </summary>
        public const string tag_FileDeleteAlertWithLock = "FileDeleteAlertWithLock";

        /// <summary>
        /// 属性：ファイル名重複時のアラート
        /// </summary>
        public const string tag_FileOverWriteAlert = "FileOverWriteAlert";

        /// <summary>
        /// 属性：メモリ優先モード警告
        /// </summary>
        public const string tag_RichMemoryAlert = "RichMemoryAlert";

        /// <summary>
        /// SPPA印刷で写真グループフォルダを選択中に保存動作したときのアラート
        /// </summary>
        public const string tag_SppaSelectGroup = "SppaSelectGroup";

        /// <summary>
        /// アプリ終了時
        /// </summary>
        public const string tag_BeforeAppFinished = "BeforeAppFinished";

        /// <summary>
        /// 属性：コンポーズ時のフラグ重複チェック
        /// </summary>
        public const string tag_ComposeFlagOverWriteAlert = "ComposeFlagOverWriteAlert";

        /// <summary>
        /// 要素：アプリバージョン番号
        /// </summary>
        public const string tag_AppVersion = "AppVersion";

        /// <summary>
        /// 属性：前回のアップデート文字列
        /// </summary>
        public const string tag_WhatsNew = "WhatsNew";

        /// <summary>
        /// 属性：アップデートのバージョン番号
        /// </summary>
        public const string tag_UpdateString = "UpdateString";

        /// <summary>
        /// 属性：アップデートフォルダのURL
        /// </summary>
        public const string tag_UpdateURL = "UpdateURL";

        /// <summary>
        /// 属性：アップデートの詳細情報
        /// </summary>
        public const string tag_UpdateDetail = "UpdateDetail";

        /// <summary>
        /// 属性：アップデートファイルのハッシュ値
        /// </summary>
        public const string tag_HpVersion = "hpVersion";

        /// <summary>
        /// レンズ情報更新
        /// </summary>
        public const string tag_LensUpdate = "LensUpdate";

        /// <summary>
        /// The text is "SPPUpdate", spelled with other capitals than the constant name; XML element
        /// names and the string keys of the OrderedDictionary are both case-sensitive, so the text
        /// is what must match the file.
        /// </summary>
        public const string tag_SppUpdate = "SPPUpdate";

        /// <summary>
        /// 属性：レンズ情報自動更新
        /// </summary>
        public const string tag_LensAutoUpdate = "LensAutoUpdate";

        /// <summary>
        /// 要素：ログ情報要素
        /// </summary>
        private const string tag_Log = "Log";

        /// <summary>
        /// Already holds the Log section, so the default table uses it as the whole key with no
        /// section added; writeValue and cerateXMLFile split it on '/' into a Log element that
        /// holds a Mode element.
        /// </summary>
        public const string tag_LogMode = "Log/Mode";
        /// <summary>
        /// A readonly instance field, not a const, because a ToString call is not a constant
        /// expression; its text is the default of the "Log/Mode" key.
        /// </summary>
        public readonly string value_LogMode = DortanexPhotoProUtility.LogMode.Testmode.ToString();
        /// <summary>
        /// Joined with a level name it spells the development log keys that the default table
        /// writes out in full: "Log/DevelopmentOutput" plus tag_LogLevelCritical gives
        /// "Log/DevelopmentOutputCritical".
        /// </summary>
        public const string tag_LogDevelopmentOutput = "Log/DevelopmentOutput";

        /// <summary>
        /// The operation-log twin of tag_LogDevelopmentOutput: "Log/OperationOutput" plus "Debug"
        /// gives the table key "Log/OperationOutputDebug".
        /// </summary>
        public const string tag_LogOperationOutput = "Log/OperationOutput";

        /// <summary>
        /// Level suffix; the two fields after it give the defaults of the operation and development
        /// keys for this level.
        /// </summary>
        public const string tag_LogLevelCritical = "Critical";
        /// <summary>
        /// Boolean.TrueString is a static readonly field, not a constant, so these level defaults
        /// must be readonly fields too; its text "True" becomes the default of
        /// "Log/OperationOutputCritical".
        /// </summary>
        public readonly string value_OperationLogLevelCritical = Boolean.TrueString;
        /// <summary>
        /// Default "True" for the key "Log/DevelopmentOutputCritical".
        /// </summary>
        public readonly string value_DevelopmentLogLevelCritical = Boolean.TrueString;

        /// <summary>
        /// Of the eleven levels declared here, Debug is the only one whose operation and
        /// development defaults differ.
        /// </summary>
        public const string tag_LogLevelDebug = "Debug";
        /// <summary>
        /// Boolean.FalseString gives "False" as the default of "Log/OperationOutputDebug".
        /// </summary>
        public readonly string value_OperationLogLevelDebug = Boolean.FalseString;
        /// <summary>
        /// Default "True" for "Log/DevelopmentOutputDebug", the one place where the development
        /// side differs from the operation side.
        /// </summary>
        public readonly string value_DevelopmentLogLevelDebug = Boolean.TrueString;

        /// <summary>
        /// Error level suffix; both of its defaults are "True".
        /// </summary>
        public const string tag_LogLevelError = "Error";
        /// <summary>
        /// Seeds "Log/OperationOutputError" with "True".
        /// </summary>
        public readonly string value_OperationLogLevelError = Boolean.TrueString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputError" with "True".
        /// </summary>
        public readonly string value_DevelopmentLogLevelError = Boolean.TrueString;

        /// <summary>
        /// Information level suffix; both of its defaults are "False".
        /// </summary>
        public const string tag_LogLevelInformation = "Information";
        /// <summary>
        /// Seeds "Log/OperationOutputInformation" with "False".
        /// </summary>
        public readonly string value_OperationLogLevelInformation = Boolean.FalseString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputInformation" with "False".
        /// </summary>
        public readonly string value_DevelopmentLogLevelInformation = Boolean.FalseString;

        /// <summary>
        /// Resume level suffix; both of its defaults are "False".
        /// </summary>
        public const string tag_LogLevelResume = "Resume";
        /// <summary>
        /// Seeds "Log/OperationOutputResume" with "False".
        /// </summary>
        public readonly string value_OperationLogLevelResume = Boolean.FalseString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputResume" with "False".
        /// </summary>
        public readonly string value_DevelopmentLogLevelResume = Boolean.FalseString;

        /// <summary>
        /// Start level suffix; both of its defaults are "False".
        /// </summary>
        public const string tag_LogLevelStart = "Start";
        /// <summary>
        /// Seeds "Log/OperationOutputStart" with "False".
        /// </summary>
        public readonly string value_OperationLogLevelStart = Boolean.FalseString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputStart" with "False".
        /// </summary>
        public readonly string value_DevelopmentLogLevelStart = Boolean.FalseString;

        /// <summary>
        /// Stop level suffix; both of its defaults are "False".
        /// </summary>
        public const string tag_LogLevelStop = "Stop";
        /// <summary>
        /// Seeds "Log/OperationOutputStop" with "False".
        /// </summary>
        public readonly string value_OperationLogLevelStop = Boolean.FalseString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputStop" with "False".
        /// </summary>
        public readonly string value_DevelopmentLogLevelStop = Boolean.FalseString;

        /// <summary>
        /// Suspend level suffix; both of its defaults are "False".
        /// </summary>
        public const string tag_LogLevelSuspend = "Suspend";
        /// <summary>
        /// Seeds "Log/OperationOutputSuspend" with "False".
        /// </summary>
        public readonly string value_OperationLogLevelSuspend = Boolean.FalseString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputSuspend" with "False".
        /// </summary>
        public readonly string value_DevelopmentLogLevelSuspend = Boolean.FalseString;

        /// <summary>
        /// Trace level suffix; both of its defaults are "True".
        /// </summary>
        public const string tag_LogLevelTrace = "Trace";
        /// <summary>
        /// Seeds "Log/OperationOutputTrace" with "True".
        /// </summary>
        public readonly string value_OperationLogLevelTrace = Boolean.TrueString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputTrace" with "True".
        /// </summary>
        public readonly string value_DevelopmentLogLevelTrace = Boolean.TrueString;

        /// <summary>
        /// Same text as tag_Warning, the section that holds the alert entries; here it is only a
        /// suffix inside the Log section, so "Log/OperationOutputWarning" cannot clash with any
        /// "Warning/..." key.
        /// </summary>
        public const string tag_LogLevelWarning = "Warning";
        /// <summary>
        /// Seeds "Log/OperationOutputWarning" with "False".
        /// </summary>
        public readonly string value_OperationLogLevelWarning = Boolean.FalseString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputWarning" with "False".
        /// </summary>
        public readonly string value_DevelopmentLogLevelWarning = Boolean.FalseString;

        /// <summary>
        /// Initialize level suffix; both of its defaults are "True".
        /// </summary>
        public const string tag_LogLevelInitialize = "Initialize";
        /// <summary>
        /// Seeds "Log/OperationOutputInitialize" with "True".
        /// </summary>
        public readonly string value_OperationLogLevelInitialize = Boolean.TrueString;
        /// <summary>
        /// Seeds "Log/DevelopmentOutputInitialize" with "True".
        /// </summary>
        public readonly string value_DevelopmentLogLevelInitialize = Boolean.TrueString;

        /// <summary>
        /// X3Fモノクロトーンカーブのハイライトコントロースポイント
        /// </summary>
        public const string tag_X3FToneCurveEditorHighlight = "X3FToneCurveEditorHighlight";

        /// <summary>
        /// X3Fモノクロトーンカーブのライトコントロースポイント
        /// </summary>
        public const string tag_X3FToneCurveEditorLight = "X3FToneCurveEditorLight";
        /// <summary>
        /// X3Fモノクロトーンカーブのダークコントロースポイント
        /// </summary>
        public const string tag_X3FToneCurveEditorDark = "X3FToneCurveEditorDark";

        /// <summary>
        /// X3Fモノクロトーンカーブのシャドウコントロースポイント
        /// </summary>
        public const string tag_X3FToneCurveEditorShadow = "X3FToneCurveEditorShadow";

        /// <summary>
        /// X3Fモノクロトーンカーブの1stレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider1st = "X3FToneCurveEditorRangeSlider1st";

        /// <summary>
        /// X3Fモノクロトーンカーブの2ndレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider2nd = "X3FToneCurveEditorRangeSlider2nd";

        /// <summary>
        /// X3Fモノクロトーンカーブの3rdレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider3rd = "X3FToneCurveEditorRangeSlider3rd";

        /// <summary>
        /// X3Fモノクロトーンカーブの4thレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider4th = "X3FToneCurveEditorRangeSlider4th";
        /// <summary>
        /// X3Fモノクロトーンカーブの5thレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider5th = "X3FToneCurveEditorRangeSlider5th";

        /// <summary>
        /// X3Fモノクロトーンカーブのユーザ登録名
        /// </summary>
        public const string tag_X3FToneurveEditorString = "X3FToneurveEditorStringMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブのハイライトコントロースポイント
        /// </summary>
        public const string tag_X3FToneCurveEditorHighlightMonochrome = "X3FToneCurveEditorHighlightMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブのライトコントロースポイント
        /// </summary>
        public const string tag_X3FToneCurveEditorLightMonochrome = "X3FToneCurveEditorLightMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブのダークコントロースポイント
        /// </summary>
        public const string tag_X3FToneCurveEditorDarkMonochrome = "X3FToneCurveEditorDarkMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブのシャドウコントロースポイント
        /// </summary>
        public const string tag_X3FToneCurveEditorShadowMonochrome = "X3FToneCurveEditorShadowMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブの1stレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider1stMonochrome = "X3FToneCurveEditorRangeSlider1stMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブの2ndレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider2ndMonochrome = "X3FToneCurveEditorRangeSlider2ndMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブの3rdレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider3rdMonochrome = "X3FToneCurveEditorRangeSlider3rdMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブの4thレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider4thMonochrome = "X3FToneCurveEditorRangeSlider4thMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブの5thレンジスライダー
        /// </summary>
        public const string tag_X3FToneCurveEditorRangeSlider5thMonochrome = "X3FToneCurveEditorRangeSlider5thMonochrome";

        /// <summary>
        /// X3Fモノクロトーンカーブのユーザ登録名
        /// </summary>
        public const string tag_X3FToneurveEditorStringMonochrome = "X3FToneurveEditorStringMonochrome";

        /// <summary>
        /// X3Fカラートーンカーブのユーザ登録名
        /// </summary>
        public const string tag_X3FToneurveEditorStringColor = "X3FToneurveEditorStringColor";

        /// <summary>
        /// X3Fシェーディング補正（カラーモード）のスイッチ
        /// </summary>
        public const string tag_X3FShadingCorrectionSwitchColor = "X3FShadingCorrectionSwitchColor";

        /// <summary>
        /// X3Fシェーディング補正（カラーモード）の赤のスライダー
        /// </summary>
        public const string tag_X3FShadingCorrectionRedColor = "X3FShadingCorrectionRedColor";

        /// <summary>
        /// X3Fシェーディング補正（カラーモード）の青のスライダー
        /// </summary>
        public const string tag_X3FShadingCorrectionBlueColor = "X3FShadingCorrectionBlueColor";

        /// <summary>
        /// X3Fシェーディング補正（モノクロモード）のスイッチ
        /// </summary>
        public const string tag_X3FShadingCorrectionSwitchMonochrome = "X3FShadingCorrectionSwitchMonochrome";

        /// <summary>
        /// X3Fシェーディング補正（モノクロモード）の赤のスライダー
        /// </summary>
        public const string tag_X3FShadingCorrectionRedMonochrome = "X3FShadingCorrectionRedMonochrome";

        /// <summary>
        /// X3Fシェーディング補正（モノクロモード）の青のスライダー
        /// </summary>
        public const string tag_X3FShadingCorrectionBlueMonochrome = "X3FShadingCorrectionBlueMonochrome";

        /// <summary>
        /// X3Fカラーモードの効度スライダー
        /// </summary>
        public const string tag_X3FColorModeEffectSlider = "X3FColorModeEffectSlider";

        /// <summary>
        /// X3Fモノクロトーンのプリセット情報
        /// </summary>
        public const string tag_X3FMonochromeTonePreset = "X3FMonochromeTonePreset";

        /// <summary>
        /// X3Fモノクロトーンの効度スライダー
        /// </summary>
        public const string tag_X3FMonochromeToneEffectSlider = "X3FMonochromeToneEffectSlider";

        /// <summary>
        /// X3F周辺光量のスイッチ（カラーモード）
        /// </summary>
        public const string tag_X3FVignettingProfileSwitchColor = "X3FVignettingProfileSwitchColor";

        /// <summary>
        /// X3F周辺光量の半径（カラーモード）
        /// </summary>
        public const string tag_X3FVignettingManualRadiusColor = "X3FVignettingManualRadiusColor";

        /// <summary>
        /// X3F周辺光量の光量（カラーモード）
        /// </summary>
        public const string tag_X3FVignettingManualAmountColor = "X3FVignettingManualAmountColor";

        /// <summary>
        /// X3F周辺光量のスイッチ（モノクロモード）
        /// </summary>
        public const string tag_X3FVignettingProfileSwitchMonochrome = "X3FVignettingProfileSwitchMonochrome";

        /// <summary>
        /// X3F周辺光量の半径（モノクロモード）
        /// </summary>
        public const string tag_X3FVignettingManualRadiusMonochrome = "X3FVignettingManualRadiusMonochrome";

        /// <summary>
        /// X3F周辺光量の光量（モノクロモード）
        /// </summary>
        public const string tag_X3FVignettingManualAmountMonochrome = "X3FVignettingManualAmountMonochrome";

        /// <summary>
        /// X3F歪曲収差調整のスイッチ（カラーモード）
        /// </summary>
        public const string tag_X3FDistortionProfileSwitchColor = "X3FDistortionProfileSwitchColor";

        /// <summary>
        /// X3F歪曲収差調整コントロール（カラーモード）
        /// </summary>
        public const string tag_X3FDistortionProfileControlColor = "X3FDistortionProfileControlColor";

        /// <summary>
        /// X3F歪曲収差調整のスイッチ（モノクロモード）
        /// </summary>
        public const string tag_X3FDistortionProfileSwitchMonochrome = "X3FDistortionProfileSwitchMonochrome";

        /// <summary>
        /// X3F歪曲収差調整コントロール（モノクロモード）
        /// </summary>
        public const string tag_X3FDistortionProfileControlMonochrome = "X3FDistortionProfileControlMonochrome";

        /// <summary>
        /// X3F回折補正のスイッチ（カラーモード）
        /// </summary>
        public const string tag_X3FDiffractionSwitchColor = "X3FDiffractionSwitchColor";

        /// <summary>
        /// X3F回折補正のスイッチ（モノクロモード）
        /// </summary>
        public const string tag_X3FDiffractionSwitchMonochrome = "X3FDiffractionSwitchMonochrome";

        /// <summary>
        /// X3F色収差調整
        /// </summary>
        public const string tag_X3FColorAberrationControl = "X3FColorAberrationControl";

        /// <summary>
        /// X3Fデュアルトーン設定
        /// </summary>
        public const string tag_X3F_DuoTonePreset = "X3F_DuoTonePreset";

        /// <summary>
        /// 値：サムネイルウィンドウ左
        /// </summary>
        public const string value_ThumbWindowLeft = "0";

        /// <summary>
        /// 値：サムネイルウィンドウ上
        /// </summary>
        public const string value_ThumbWindowTop = "0";

        /// <summary>
        /// 値：サムネイルウィンドウ右
        /// </summary>
        public const string value_ThumbWindowRight = "920";

        /// <summary>
        /// 値：サムネイルウィンドウ下
        /// </summary>
        public const string value_ThumbWindowBottom = "600";

        /// <summary>
        /// 値：情報パレット展開状態
        /// </summary>
        public const string value_OpenInfoPalette = "0";

        /// <summary>
        /// 値：最大化フラグ
        /// </summary>
        public const string value_MaxSize = "0";

        /// <summary>
        /// 値:フォルダ一覧エリアの幅
        /// </summary>
        public const string value_FolderWidth = "250";

        /// <summary>
        /// 値:サムネイルエリアの幅
        /// </summary>
        public const string value_ThumbWidth = "648";

        /// <summary>
        /// 値:起動フォルダ
        /// </summary>
        public const string value_ThumbDir = "";

        /// <summary>
        /// 値：サムネイルサイズ
        /// </summary>
        public const string value_ThumbSize = "5";

        /// <summary>
        /// 値：ファイル情報付きサムネイル表示
        /// </summary>
        public const string value_ThumbWithInfo = "0";

        /// <summary>
        /// Default "0" for the key "Thumb/DispThumbStatus".
        /// </summary>
        public const string value_DispThumbStatus = "0";

        /// <summary>
        /// 値：サムネイルの表示モード
        /// </summary>
        public const string value_QuickCheckMode = "0";

        /// <summary>
        /// 値：フォーマットフィルタ
        /// </summary>
        public const string value_FormatFilter = "0";

        /// <summary>
        /// 値：状態フィルタ
        /// </summary>
        public const string value_StateFilter = "0";

        /// <summary>
        /// 値：ソート
        /// </summary>
        public const string value_SortMode = "0";

        /// <summary>
        /// 値：昇順/降順
        /// </summary>
        public const string value_SortInvert = "0";

        /// <summary>
        /// 値：サムネイルウィンドウ左
        /// </summary>
        public const string value_ReviewWindowLeft = "0";

        /// <summary>
        /// 値：サムネイルウィンドウ上
        /// </summary>
        public const string value_ReviewWindowTop = "0";

        /// <summary>
        /// 値：サムネイルウィンドウ右
        /// </summary>
        public const string value_Review_WindowRight = "0";

        /// <summary>
        /// 値：サムネイルウィンドウ下
        /// </summary>
        public const string value_ReviewWindowBottom = "0";

        /// <summary>
        /// 値：調整パレット展開状態
        /// </summary>
        public const string value_OpenAdjustPalette = "0";

        /// <summary>
        /// 値：ディスプレイガイドパレット展開状態
        /// </summary>
        public const string value_OpenDispGuidePalette = "0";

        /// <summary>
        /// 値：最大化フラグ
        /// </summary>
        public const string value_ReviewMaxSize = "0";

        /// <summary>
        /// 値：ズーム倍率
        /// </summary>
        public const string value_ZoomIndex = "-1";

        /// <summary>
        /// 値：ルーペ表示モード
        /// </summary>
        public const string value_LoupeMode = "0";

        /// <summary>
        /// 値：ルーペ倍率
        /// </summary>
        public const string value_LoupeScale = "1";

        /// <summary>
        /// 値：ルーペ範囲
        /// </summary>
        public const string value_LoupeArea = "160";

        /// <summary>
        /// 値：定規表示モード
        /// </summary>
        public const string value_RulerMode = "0";

        /// <summary>
        /// 値：グレーポイント表示モード
        /// </summary>
        public const string value_GrayPointMode = "0";

        /// <summary>
        /// Path of the settings file that readValue and writeValue load and save and that
        /// cerateXMLFile creates; it is null until initialize succeeds. While it is null,
        /// File.Exists returns false, so readValue ends with defaults only and writeValue goes
        /// straight to cerateXMLFile.
        /// </summary>
        private string m_path;

        /// <summary>
        /// 値：情報ウィンドウ左
        /// </summary>
        public const string value_XeWindowLeft = "0";

        /// <summary>
        /// 値：情報ウィンドウ上
        /// </summary>
        public const string value_XeWindowTop = "0";

        /// <summary>
        /// 値：情報ウィンドウ右
        /// </summary>
        public const string value_XeWindowRight = "920";

        /// <summary>
        /// 値：情報ウィンドウ下
        /// </summary>
        public const string value_XeWindowBottom = "600";

        /// <summary>
        /// 値：最大化フラグ
        /// </summary>
        public const string value_XeWindowMaxSize = "0";

        /// <summary>
        /// 値：サムネイルサイズ
        /// </summary>
        public const string value_XeWindowSize = "5";

        /// <summary>
        /// 値：ファイル情報付きサムネイル表示
        /// </summary>
        public const string value_XeWindowWithInfo = "0";

        /// <summary>
        /// 値：調整ウィンドウ左
        /// </summary>
        public const string value_InfoWindowLeft = "100";

        /// <summary>
        /// 値：調整ウィンドウ右
        /// </summary>
        public const string value_InfoWindowRight = "502";

        /// <summary>
        /// 値：調整ウィンドウ上
        /// </summary>
        public const string value_InfoWindowTop = "100";

        /// <summary>
        /// 値：調整ウィンドウ下
        /// </summary>
        public const string value_InfoWindowBottom = "678";

        /// <summary>
        /// 値：調整パレット左ウィンドウの左座標
        /// </summary>
        public const string value_AdjustWindowLeft1 = "0";

        /// <summary>
        /// 値：調整パレット右ウィンドウの左座標
        /// </summary>
        public const string value_AdjustWindowLeft2 = "268";

        /// <summary>
        /// 値：調整パレットウィンドウの上座標
        /// </summary>
        public const string value_AdjustWindowTop = "0";

        /// <summary>
        /// 値：調整パレットウィンドウの右座標
        /// </summary>
        public const string value_AdjustWindowRight = "250";

        /// <summary>
        /// 値：調整パレットウィンドウの下座標
        /// </summary>
        public const string value_AdjustWindowBottom = "720";

        /// <summary>
        /// 値：パレット展開状態
        /// </summary>
        public const string value_PaletteState = "32767";

        /// <summary>
        /// 値：パレット展開状態(モノクロ時)
        /// </summary>
        public const string value_PaletteState_BW = "32767";

        /// <summary>
        /// 値：グラフ表示状態
        /// </summary>
        public const string value_ShowGraph = "0";

        /// <summary>
        /// 値：パレット展開状態(左パレット)
        /// </summary>
        public const string value_AdjustPalette1 = "0";

        /// <summary>
        /// 値：パレット配置(左パレット)
        /// </summary>
        public const string value_AdjustPalette1Pos = "1";

        /// <summary>
        /// 値：パレット展開状態(右パレット)
        /// </summary>
        public const string value_AdjustPalette2 = "0";

        /// <summary>
        /// 値：パレット配置(右パレット)
        /// </summary>
        public const string value_AdjustPalette2Pos = "1";

        /// <summary>
        /// 値：パレット展開状態
        /// </summary>
        public const string value_Guide = "0";

        /// <summary>
        /// 値：パレット配置
        /// </summary>
        public const string value_GuidePos = "1";

        /// <summary>
        /// 値：ディスプレイガイドウィンドウ
        /// </summary>
        public const string value_DispGuid = "0";

        /// <summary>
        /// 値：警試モード
        /// </summary>
        public const string value_DispWarn = "0";

        /// <summary>
        /// 値：WarningLevle(シャドー)
        /// </summary>
        public const string value_Shadow = "0";

        /// <summary>
        /// 値：WarningLevle(ハイライト)
        /// </summary>
        public const string value_HighLight = "255";

        /// <summary>
        /// 値：ヒストグラム表示選択
        /// </summary>
        public const string value_HistType = "0";

        /// <summary>
        /// Default "0" for the key "Review/ExposurePickerMode".
        /// </summary>
        public const string value_ExposurePickerMode = "0";

        /// <summary>
        /// 値：ディスプレイガイドウィンドウ左
        /// </summary>
        public const string value_DispGuidWindowLeft = "100";

        /// <summary>
        /// 値：ディスプレイガイドウィンドウ上
        /// </summary>
        public const string value_DispGuidWindowTop = "100";

        /// <summary>
        /// 値：ディスプレイガイドウィンドウ右
        /// </summary>
        public const string value_DispGuidWindowRight = "250";

        /// <summary>
        /// 値：ディスプレイガイドウィンドウ下
        /// </summary>
        public const string value_DispGuidWindowBottom = "820";

        /// <summary>
        /// 値：ディスプレイガイドのパレット展開状態
        /// </summary>
        public const string value_DispGuidPaletteState = "7";

        /// <summary>
        /// 値：グラフのコンボボックスの選択
        /// </summary>
        public const string value_HistCmbIdx = "0";

        /// <summary>
        /// 値：フィルタタイプ
        /// </summary>
        public const string value_X3F_FilterMode = "1";

        /// <summary>
        /// 値：明るさ
        /// </summary>
        public const string value_X3F_Brightness = "0";

        /// <summary>
        /// 値：コントラスト
        /// </summary>
        public const string value_X3F_Contrast = "0";

        /// <summary>
        /// 値：シャドー
        /// </summary>
        public const string value_X3F_Shadow = "0";

        /// <summary>
        /// 値：ハイライト
        /// </summary>
        public const string value_X3F_Hilight = "0";

        /// <summary>
        /// 値：彩度
        /// </summary>
        public const string value_X3F_Saturation = "0";

        /// <summary>
        /// 値：シャープネス
        /// </summary>
        public const string value_X3F_Sharpness = "0";

        /// <summary>
        /// 値：フィルライト
        /// </summary>
        public const string value_X3F_FillLight = "0";

        /// <summary>
        /// 値：RGBチャンネルバランス(R)
        /// </summary>
        public const string value_X3F_ColorR = "1";

        /// <summary>
        /// 値：RGBチャンネルバランス(G)
        /// </summary>
        public const string value_X3F_ColorG = "1";

        /// <summary>
        /// 値：RGBチャンネルバランス(B)
        /// </summary>
        public const string value_X3F_ColorB = "1";

        /// <summary>
        /// 値：ホワイトバランス
        /// </summary>
        public const string value_X3F_WhiteBalancePreset = "1";

        /// <summary>
        /// 値：ホワイトバランスの色温度
        /// </summary>
        public const string value_X3F_WhiteBalanceTemp = "5000";

        /// <summary>
        /// Default "0" for "Filter/X3F_Name_Num"; the paired entry "Filter/X3F_Name" takes its
        /// default from setStringTxt, not from a constant.
        /// </summary>
        public const string value_X3F_Name_Num = "0";

        /// <summary>
        /// 値：明るさBW
        /// </summary>
        public const string value_X3F_BrightnessBW = "0";

        /// <summary>
        /// 値：コントラストBW
        /// </summary>
        public const string value_X3F_ContrastBW = "0";

        /// <summary>
        /// 値：シャドーBW
        /// </summary>
        public const string value_X3F_ShadowBW = "0";

        /// <summary>
        /// 値：ハイライトBW
        /// </summary>
        public const string value_X3F_HilightBW = "0";

        /// <summary>
        /// 値：シャープネスBW
        /// </summary>
        public const string value_X3F_SharpnessBW = "0";

        /// <summary>
        /// 値：フィルライトBW
        /// </summary>
        public const string value_X3F_FillLightBW = "0";

        /// <summary>
        /// 値：RGBチャンネルバランスBW(R)
        /// </summary>
        public const string value_X3F_ColorBW_R = "0.33";

        /// <summary>
        /// 値：RGBチャンネルバランスBW(G)
        /// </summary>
        public const string value_X3F_ColorBW_G = "0.33";

        /// <summary>
        /// 値：RGBチャンネルバランスBW(B)
        /// </summary>
        public const string value_X3F_ColorBW_B = "0.34";

        /// <summary>
        /// 値：フィルムグレイン表示状態
        /// </summary>
        public const string value_X3F_GrainState = "0";

        /// <summary>
        /// 値：フィルムグレイン粒子
        /// </summary>
        public const string value_X3F_GrainSize = "0.5";

        /// <summary>
        /// 値：フィルムグレイン粗さ
        /// </summary>
        public const string value_X3F_GrainRoughness = "0.5";

        /// <summary>
        /// Default "0" for "Filter/X3F_NameBW_Num"; "Filter/X3F_NameBW" gets the same setStringTxt
        /// text as "Filter/X3F_Name".
        /// </summary>
        public const string value_X3F_NameBW_Num = "0";

        /// <summary>
        /// Default "0" for "Filter/X3F_Hpc".
        /// </summary>
        public const string value_X3F_Hpc = "0";

        /// <summary>
        /// Default "0" for "Filter/X3F_HpcBW".
        /// </summary>
        public const string value_X3F_HpcBW = "0";

        /// <summary>
        /// Default "1" for "Filter/X3F_GhostColorRemovalColor", the last row of the first
        /// development block in readValue's table.
        /// </summary>
        public const string value_X3F_GhostColorRemovalColor = "1";

        /// <summary>
        /// 値：フィルタタイプ
        /// </summary>
        public const string value_JT_FilterMode = "1";

        /// <summary>
        /// 値：明るさ
        /// </summary>
        public const string value_JT_Brightness = "0";

        /// <summary>
        /// 値：コントラスト
        /// </summary>
        public const string value_JT_Contrast = "0";

        /// <summary>
        /// 値：シャドー
        /// </summary>
        public const string value_JT_Shadow = "0";

        /// <summary>
        /// 値：ハイライト
        /// </summary>
        public const string value_JT_Hilight = "0";

        /// <summary>
        /// 値：彩度
        /// </summary>
        public const string value_JT_Saturation = "0";

        /// <summary>
        /// 値：シャープネス
        /// </summary>
        public const string value_JT_Sharpness = "0";

        /// <summary>
        /// 値：RGBチャンネルバランス(R)
        /// </summary>
        public const string value_JT_ColorR = "1.000000";

        /// <summary>
        /// 値：RGBチャンネルバランス(G)
        /// </summary>
        public const string value_JT_ColorG = "1.000000";

        /// <summary>
        /// 値：RGBチャンネルバランス(B)
        /// </summary>
        public const string value_JT_ColorB = "1.000000";

        /// <summary>
        /// 値：ハイライト補正
        /// </summary>
        public const string value_X3F_HilightCorrection = "1.000000";

        /// <summary>
        /// 属性：色彩選択
        /// </summary>
        public const string value_X3F_ColorMode = "1";

        /// <summary>
        /// 属性：クロマノイズ除去
        /// </summary>
        public const string value_X3F_ChromaNoiseColor = "0.5";
        /// <summary>
        /// 属性：色彩　ルミナンスノイズ除去
        /// </summary>
        public const string value_X3F_LumaNoiseColor = "0.5";
        /// <summary>
        /// 属性：色彩　シマノイズ除去
        /// </summary>
        public const string value_X3F_BandingNoiseColor = "0.5";
        /// <summary>
        /// 属性：モノクロ　ルミナンスノイズ除去
        /// </summary>
        public const string value_X3F_LumaNoiseMonochrome = "0.5";
        /// <summary>
        /// 属性：モノクロ　シマノイズ除去
        /// </summary>
        public const string value_X3F_BandingNoiseMonochrome = "0.5";

        /// <summary>
        /// 属性：色彩　クロマ低減
        /// </summary>
        public const string value_X3F_ResidualNoiseColor = "0.5";
        /// <summary>
        /// 属性：モノクロ　クロマ低減
        /// </summary>
        public const string value_X3F_ResidualNoiseMonochrome = "0.5";

        /// <summary>
        /// 属性：色収差補正
        /// </summary>
        public const string value_X3F_ColorAberrationSwitch = "0";

        /// <summary>
        /// 属性：色収差タグ
        /// </summary>
        public const string value_X3F_ColorAberrationProfile = "1";

        /// <summary>
        /// 属性：色収差補正
        /// </summary>
        public const string value_X3F_ColorAberrationRed = "0";

        /// <summary>
        /// 属性：色収差補正
        /// </summary>
        public const string value_X3F_ColorAberrationBlue = "0";

        /// <summary>
        /// 属性：色収差スイッチ
        /// </summary>
        public const string value_X3F_DefringeSwitch = "0";

        /// <summary>
        /// 属性：色収差初期値
        /// </summary>
        public const string value_X3F_DefringeGreenHue = "33";

        /// <summary>
        /// 属性：色収差
        /// </summary>
        public const string value_X3F_DefringeGreenRange = "0.5";

        /// <summary>
        /// 属性：色収差
        /// </summary>
        public const string value_X3F_DefringeGreenFuzziness = "0.5";

        /// <summary>
        /// 属性：色収差
        /// </summary>
        public const string value_X3F_DefringeMagentaHue = "33";

        /// <summary>
        /// 属性：色収差フリンジ除去
        /// </summary>
        public const string value_X3F_DefringeMagentaRange = "0.5";

        /// <summary>
        /// 属性：色収差フリンジ除去
        /// </summary>
        public const string value_X3F_DefringeMagentaFuzziness = "0.5";

        /// <summary>
        /// 属性：フィルムグレインスイッチ
        /// </summary>
        public const string value_X3F_FilmGrainSwitch = "0";

        /// <summary>
        /// 属性：周辺光量補正効果
        /// </summary>
        public const string value_X3F_VignettingEffectSwitch = "0";

        /// <summary>
        /// 属性：周辺光量補正効果
        /// </summary>
        public const string value_X3F_VignettingEffectMidpoint = "0.5";

        /// <summary>
        /// 属性：周辺光量補正効果
        /// </summary>
        public const string value_X3F_VignettingEffectAmount = "0.5";

        /// <summary>
        /// 属性：トーンチャンネル
        /// </summary>
        public const string value_X3F_MonochromeToneRed = "1";

        /// <summary>
        /// 属性：トーンチャンネル
        /// </summary>
        public const string value_X3F_MonochromeToneGreen = "1";

        /// <summary>
        /// 属性：トーンチャンネル
        /// </summary>
        public const string value_X3F_MonochromeToneBlue = "1";

        /// <summary>
        /// 属性：アスペクト比
        /// </summary>
        public const string value_X3F_AspectRatio = "3";

        /// <summary>
        /// 属性：取り込み設定
        /// </summary>
        public const string value_X3F_RawDataformat = "0";

        /// <summary>
        /// 値：種類
        /// </summary>
        public const string value_Type = "0";

        /// <summary>
        /// 値：表示時間
        /// </summary>
        public const string value_Duration = "5";

        /// <summary>
        /// 値：ループ
        /// </summary>
        public const string value_Loop = "0";

        /// <summary>
        /// 値：設定名
        /// </summary>
        public const string value_SettingName = "";

        /// <summary>
        /// 値：モノクロ時の設定名
        /// </summary>
        public const string value_SettingBWName = "";

        /// <summary>
        /// 値：保存時の補正画像表示
        /// </summary>
        public const string value_SettingRB = "0";

        /// <summary>
        /// 値：DORTANEX RAW形式で保存チェック状態
        /// </summary>
        public const string value_ChkX3F = "0";

        /// <summary>
        /// 値：出力画像サイズ
        /// </summary>
        public const string value_OutputImagesize = "0";

        /// <summary>
        /// 値：色空間
        /// </summary>
        public const string value_ColorSpace = "0";

        /// <summary>
        /// 値：フォーマットの種類
        /// </summary>
        public const string value_FileFormat = "0";

        /// <summary>
        /// 値：ＪＰＥＧ品質
        /// </summary>
        public const string value_JPEG = "10";

        /// <summary>
        /// Empty default for "SaveDlg/LastDirPath"; an empty value is written as an element with no
        /// text, and reading such an element gives back an empty string.
        /// </summary>
        public const string value_LastDirPath = "";
        /// <summary>
        /// Default "0" for "PrintSetting/AutoRotate".
        /// </summary>
        public const string value_AutoRotate = "0";
        /// <summary>
        /// Default "0" for "PrintSetting/AutoCrop".
        /// </summary>
        public const string value_AutoCrop = "0";
        /// <summary>
        /// Default "0" for "PrintSetting/PictCopy".
        /// </summary>
        public const string value_PictCopy = "0";
        /// <summary>
        /// Default "1" for "PrintSetting/PictCopyNumber", the one print entry that starts above
        /// zero.
        /// </summary>
        public const string value_PictCopyNumber = "1";
        /// <summary>
        /// Default for "PrintSetting/Info"; tag_PrintSettingInfo holds "Info", the same text as the
        /// Info window section, yet inside PrintSetting it is only an entry name.
        /// </summary>
        public const string value_PrintSettingInfo = "0";
        /// <summary>
        /// Default "0" for "PrintSetting/Header".
        /// </summary>
        public const string value_Header = "0";
        /// <summary>
        /// Empty default for "PrintSetting/PrintSize".
        /// </summary>
        public const string value_PrintSize = "";
        /// <summary>
        /// Default "0" for "PrintSetting/X3FSetting".
        /// </summary>
        public const string value_X3FSetting = "0";
        /// <summary>
        /// Empty default for "PrintSetting/X3FSettingName".
        /// </summary>
        public const string value_X3FSettingName = "";
        /// <summary>
        /// Empty default for "PrintSetting/X3FSettingBWName".
        /// </summary>
        public const string value_X3FSettingBWName = "";
        /// <summary>
        /// Default "0" for "InfoPrintSetting/Basic".
        /// </summary>
        public const string value_Basic = "0";
        /// <summary>
        /// Default "0" for "InfoPrintSetting/Capture".
        /// </summary>
        public const string value_Capture = "0";
        /// <summary>
        /// Default "0" for "InfoPrintSetting/Pos"; the HeadFootPrintSetting section uses the same
        /// entry name "Pos" with a different default.
        /// </summary>
        public const string value_Pos = "0";
        /// <summary>
        /// Default "0" for "InfoPrintSetting/Color".
        /// </summary>
        public const string value_Color = "0";
        /// <summary>
        /// Empty default for "InfoPrintSetting/Font".
        /// </summary>
        public const string value_Font = "";
        /// <summary>
        /// Empty default for "HeadFootPrintSetting/HeadFoot".
        /// </summary>
        public const string value_HeadFoot = "";
        /// <summary>
        /// Default "5" for "HeadFootPrintSetting/Pos"; the section prefix keeps it apart from
        /// "InfoPrintSetting/Pos", whose default is "0".
        /// </summary>
        public const string value_HeadFootPrintSettingPos = "5";
        /// <summary>
        /// Default "0" for "HeadFootPrintSetting/Color".
        /// </summary>
        public const string value_HeadFootPrintSettingColor = "0";
        /// <summary>
        /// Empty default for "HeadFootPrintSetting/Font".
        /// </summary>
        public const string value_HeadFootPrintSettingFont = "";
        /// <summary>
        /// Default "1" for "Preference/Splash".
        /// </summary>
        public const string value_Splash = "1";
        /// <summary>
        /// Default "1" for "Preference/AllWarning".
        /// </summary>
        public const string value_AllWarning = "1";
        /// <summary>
        /// Default "0" for "Preference/AnimationApp".
        /// </summary>
        public const string value_AnimationApp = "0";
        /// <summary>
        /// Empty default for "Preference/SelAppName".
        /// </summary>
        public const string value_SelAppName = "";
        /// <summary>
        /// Default "0" for "Preference/X3FColorSpace".
        /// </summary>
        public const string value_X3FColorSpace = "0";
        /// <summary>
        /// Default "0" for "Preference/SavePlace".
        /// </summary>
        public const string value_SavePlace = "0";
        /// <summary>
        /// Default "3" for "Preference/DisplayAdjust".
        /// </summary>
        public const string value_DisplayAdjust = "3";
        /// <summary>
        /// Default "2" for "Preference/DisplayAdjustX3I".
        /// </summary>
        public const string value_DisplayAdjustX3I = "2";
        /// <summary>
        /// Default "0" for "Preference/CharIconSize".
        /// </summary>
        public const string value_CharIconSize = "0";
        /// <summary>
        /// Default "0" for "Preference/FullResolutionMode".
        /// </summary>
        public const string value_FullResolutionMode = "0";
        /// <summary>
        /// Its name does not follow its key: readValue pairs it with tag_MerrillFullRes, giving
        /// "Preference/MerrillFullRes" the default "0".
        /// </summary>
        public const string value_FullResolutionMode2 = "0";
        /// <summary>
        /// Also named apart from its key: readValue pairs it with tag_Preliminary, giving
        /// "Preference/Preliminary" the default "0".
        /// </summary>
        public const string value_FullResolutionPre = "0";
        /// <summary>
        /// Default "3" for "Preference/ReviewBackground".
        /// </summary>
        public const string value_ReviewBackground = "3";
        /// <summary>
        /// Default "0" for "Preference/ResetMode".
        /// </summary>
        public const string value_ResetMode = "0";
        public const string value_CopyrightSave = "1";
        /// <summary>
        /// Default "0" for "Preference/RichMemory".
        /// </summary>
        public const string value_RichMemory = "0";
        /// <summary>
        /// Default "1" for "Preference/GPU".
        /// </summary>
        public const string value_GPU = "1";
        /// <summary>
        /// Empty default for "Preference/GPUName".
        /// </summary>
        public const string value_GPUName = "";
        /// <summary>
        /// Default "-1" for "Preference/GPUIndex", the one negative figure in the Preference
        /// section.
        /// </summary>
        public const string value_GPUIndex = "-1";
        /// <summary>
        /// Default "0" for "Preference/X3IEdit".
        /// </summary>
        public const string value_X3IEdit = "0";
        /// <summary>
        /// Default "0" for "Preference/SCPLinkage".
        /// </summary>
        public const string value_SCPLinkage = "0";

        /// <summary>
        /// 値：JPEG変換時のアラート
        /// </summary>
        public const string value_JPEGAlert = "1";

        /// <summary>
        /// X3F変換時のアラート
        /// </summary>
        public const string value_X3FSaveAlert = "1";

        /// <summary>
        /// 属性：SGRを出力しなかった時のアラート
        /// </summary>
        public const string value_X3FNotSaveAlert = "1";

        /// <summary>
        /// ファイル削除時のアラート
        /// </summary>
        public const string value_FileDeleteAlert = "1";

        /// <summary>
        /// フォルダ削除時のアラート
        /// </summary>
        public const string value_FolderDeleteAlert = "1";

        /// <summary>
        /// バージョンアップ確認時のアラート
        /// </summary>
        public const string value_UpdateAlert = "1";

        /// <summary>
        /// ファイルロック時のアラート
        /// </summary>
        public const string value_FileDeleteAlertWithLock = "1";

        /// <summary>
        /// ファイル名重複時のアラート
        /// </summary>
        public const string value_FileOverWriteAlert = "1";

        /// <summary>
        /// メモリ優先モード警告
        /// </summary>
        public const string value_RichMemoryAlert = "1";

        /// <summary>
        /// 属性：コンポーズ時のフラグ重複チェック
        /// </summary>
        public const string value_ComposeFlagOverWriteAlert = "1";

        /// <summary>
        /// Seeds two keys, "SaveDlg/SppaSelectGroup" and "PrintSetting/SppaSelectGroup", not a key
        /// in the Warning section where the other alert defaults sit, and with "0" where those
        /// start at "1".
        /// </summary>
        public const string value_SppaSelectGroup = "0";

        /// <summary>
        /// Default "0" for "Preference/BeforeAppFinished"; the entry sits in the Preference
        /// section, not in Warning.
        /// </summary>
        public const string value_BeforeAppFinished = "0";

        /// <summary>
        ///  X3Fモノクロトーンカーブのハイライトコントロースポイント
        /// </summary>
        public const string value_X3FToneCurveEditorHighlightMonochrome = "0";

        /// <summary>
        ///  X3Fモノクロトーンカーブのライトコントロースポイント
        /// </summary>
        public const string value_X3FToneCurveEditorLightMonochrome = "0";

        /// <summary>
        ///  X3Fモノクロトーンカーブのダークコントロースポイント
        /// </summary>
        public const string value_X3FToneCurveEditorDarkMonochrome = "0";

        /// <summary>
        /// X3Fモノクロトーンカーブのシャドウコントロースポイント
        /// </summary>
        public const string value_X3FToneCurveEditorShadowMonochrome = "0";

        /// <summary>
        /// X3Fモノクロトーンカーブの1stレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider1stMonochrome = "0";

        /// <summary>
        /// X3Fモノクロトーンカーブの2ndレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider2ndMonochrome = "64";

        /// <summary>
        /// X3Fモノクロトーンカーブの3rdレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider3rdMonochrome = "128";

        /// <summary>
        /// X3Fモノクロトーンカーブの4thレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider4thMonochrome = "192";

        /// <summary>
        /// X3Fモノクロトーンカーブの5thレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider5thMonochrome = "255";

        /// <summary>
        /// X3Fモノクロトーンカーブのユーザ登録名
        /// </summary>
        public const string value_X3FToneurveEditorStringMonochrome = "0";

        /// <summary>
        ///  X3Fモノクロトーンカーブのハイライトコントロースポイント
        /// </summary>
        public const string value_X3FToneCurveEditorHighlight = "0";
        /// <summary>
        ///  X3Fモノクロトーンカーブのライトコントロースポイント
        /// </summary>
        public const string value_X3FToneCurveEditorLight = "0";
        /// <summary>
        ///  X3Fモノクロトーンカーブのダークコントロースポイント
        /// </summary>
        public const string value_X3FToneCurveEditorDark = "0";

        /// <summary>
        /// X3Fモノクロトーンカーブのシャドウコントロースポイント
        /// </summary>
        public const string value_X3FToneCurveEditorShadow = "0";

        /// <summary>
        /// X3Fモノクロトーンカーブの1stレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider1st = "0";

        /// <summary>
        /// X3Fモノクロトーンカーブの2ndレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider2nd = "64";

        /// <summary>
        /// X3Fモノクロトーンカーブの3rdレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider3rd = "128";

        /// <summary>
        /// X3Fモノクロトーンカーブの4thレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider4th = "192";

        /// <summary>
        /// X3Fモノクロトーンカーブの5thレンジスライダー
        /// </summary>
        public const string value_X3FToneCurveEditorRangeSlider5th = "255";

        /// <summary>
        /// X3Fモノクロトーンカーブのユーザ登録名
        /// </summary>
        public const string value_X3FToneurveEditorStringColor = "0";

        /// <summary>
        /// X3Fシェーディング補正（カラーモード）のスイッチ
        /// </summary>
        public const string value_X3FShadingCorrectionSwitchColor = "0";

        /// <summary>
        /// X3Fシェーディング補正（カラーモード）の赤のスライダー
        /// </summary>
        public const string value_X3FShadingCorrectionRedColor = "0";

        /// <summary>
        /// X3Fシェーディング補正（カラーモード）の青のスライダー
        /// </summary>
        public const string value_X3FShadingCorrectionBlueColor = "0";

        /// <summary>
        /// X3Fシェーディング補正（モノクロモード）のスイッチ
        /// </summary>
        public const string value_X3FShadingCorrectionSwitchMonochrome = "0";

        /// <summary>
        /// X3Fシェーディング補正（モノクロモード）の赤のスライダー
        /// </summary>
        public const string value_X3FShadingCorrectionRedMonochrome = "0";

        /// <summary>
        /// X3Fシェーディング補正（モノクロモード）の青のスライダー
        /// </summary>
        public const string value_X3FShadingCorrectionBlueMonochrome = "0";

        /// <summary>
        /// X3Fカラーモードの効度スライダー
        /// </summary>
        public const string value_X3FColorModeEffectSlider = "0";

        /// <summary>
        /// X3Fモノクロトーンのプリセット情報
        /// </summary>
        public const string Value_X3FMonochromeTonePreset = "0";

        /// <summary>
        /// X3Fモノクロトーンの効度スライダー
        /// </summary>
        public const string value_X3FMonochromeToneEffectSlider = "0";

        /// <summary>
        /// X3F周辺光量のスイッチ（カラーモード）
        /// </summary>
        public const string value_X3FVignettingProfileSwitchColor = "0";

        /// <summary>
        /// X3F周辺光量の半径（カラーモード）
        /// </summary>
        public const string value_X3FVignettingManualRadiusColor = "0";

        /// <summary>
        /// X3F周辺光量の光量（カラーモード）
        /// </summary>
        public const string value_X3FVignettingManualAmountColor = "0";

        /// <summary>
        /// X3F周辺光量のスイッチ（モノクロモード）
        /// </summary>
        public const string value_X3FVignettingProfileSwitchMonochrome = "0";

        /// <summary>
        /// X3F周辺光量の半径（モノクロモード）
        /// </summary>
        public const string value_X3FVignettingManualRadiusMonochrome = "0";

        /// <summary>
        /// X3F周辺光量の光量（モノクロモード）
        /// </summary>
        public const string value_X3FVignettingManualAmountMonochrome = "0";

        /// <summary>
        /// X3F歪曲収差調整のスイッチ（カラーモード）
        /// </summary>
        public const string value_X3FDistortionProfileSwitchColor = "0";

        /// <summary>
        /// X3F歪曲収差調整コントロール（カラーモード）
        /// </summary>
        public const string value_X3FDistortionProfileControlColor = "0";

        /// <summary>
        /// X3F歪曲収差調整のスイッチ（モノクロモード）
        /// </summary>
        public const string value_X3FDistortionProfileSwitchMonochrome = "0";

        /// <summary>
        /// X3F歪曲収差調整コントロール（モノクロモード）
        /// </summary>
        public const string value_X3FDistortionProfileControlMonochrome = "0";

        /// <summary>
        /// X3F回折補正のスイッチ（カラーモード）
        /// </summary>
        public const string value_X3FDiffractionSwitchColor = "0";

        /// <summary>
        /// X3F回折補正のスイッチ（モノクロモード）
        /// </summary>
        public const string value_X3FDiffractionSwitchMonochrome = "0";

        /// <summary>
        /// X3F色収差調整
        /// </summary>
        public const string value_X3FColorAberrationControl = "0";

        /// <summary>
        /// X3Fデュアルトーン設定
        /// </summary>
        public const string value_X3F_DuoTonePreset = "0";

        /// <summary>
        /// 初期化
        /// </summary>
        public XMLFileIO()
        {
            // initialize has to run before readValue or writeValue; until then the path stays
            // null.
            m_path = null;
        }

        ///------------------------------------------------------
        /// <summary>
        /// データファイルのパスをセットする
        /// </summary>
        /// <param name="path">
        /// データファイルのパス
        /// </param>
        /// <returns>
        /// true：正常終端
        /// false：異常終端
        /// </returns>
        ///------------------------------------------------------
        public bool initialize(string path)
        {
            // パス存在チェック
            if (string.IsNullOrEmpty(path))
            {
                // A null or empty path is refused and m_path is left as it was, so a failed call
                // after a successful one keeps the earlier path.
                return false;
            }

            // データファイルのパスを保持する
            m_path = path;

            // The file is not checked for existence here; readValue and writeValue each deal with
            // a missing file on their own.
            return true;
        }

        /// <summary>
        /// Gives the current user's Pictures folder through Environment.GetFolderPath; readValue
        /// takes it as the default of "Thumb/ThumbDir".
        /// </summary>
        public static string GetPicturesDirectory()
        {
            // SpecialFolder.MyPictures is resolved for the user the process runs as, on each call.
            string result = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
            return result;
        }

        /// <summary>
        /// デフォルト値をセットしてXMLファイルを読み込みます。
        /// </summary>
        /// <param name="xmlFileData"> プログラムで使用するデータの格納先 </param>
        /// <returns>true：成功
        /// false：失敗
        /// </returns>
        public bool readValue(OrderedDictionary xmlFileData)
        {
            // Looked up on every read, so the "Thumb/ThumbDir" default follows whatever folder the
            // current user has at that moment.
            string picDir = GetPicturesDirectory();

            // デフォルト値取得
            string modWorldNul = setStringTxt(StringTextEnums.ModWorldNul.ToString());

            // デフォルト値セット
            string[,] defaultData = new string[,]{
                // サムネイルウィンドウ
                {tag_Thumb + "/"  + tag_ThumbWindowLeft, value_ThumbWindowLeft},
                {tag_Thumb + "/" + tag_ThumbWindowTop, value_ThumbWindowTop},
                {tag_Thumb + "/" + tag_ThumbWindowRight, value_ThumbWindowRight},
                {tag_Thumb + "/" + tag_ThumbWindowBottom, value_ThumbWindowBottom},
                {tag_Thumb + "/" + tag_OpenInfoPalette, value_OpenInfoPalette},
                {tag_Thumb + "/" + tag_MaxSize, value_MaxSize},
                {tag_Thumb + "/" + tag_FolderWidth, value_FolderWidth},
                {tag_Thumb + "/" + tag_ThumbWidth, value_ThumbWidth},
                {tag_Thumb + "/" + tag_ThumbDir, picDir},
                {tag_Thumb + "/" + tag_ThumbSize, value_ThumbSize},
                {tag_Thumb + "/" + tag_ThumbWithInfo, value_ThumbWithInfo},
                {tag_Thumb + "/" + tag_DispThumbStatus, value_DispThumbStatus},
                {tag_Thumb + "/" + tag_QuickCheckMode, value_QuickCheckMode},
                {tag_Thumb + "/" + tag_FormatFilter, value_FormatFilter},
                {tag_Thumb + "/" + tag_StateFilter, value_StateFilter},
                {tag_Thumb + "/" + tag_SortMode, value_SortMode},
                {tag_Thumb + "/" + tag_SortInvert, value_SortInvert},

                // レビューウィンドウ
                {tag_Review + "/" + tag_ReviewWindowLeft, value_ReviewWindowLeft},
                {tag_Review + "/" + tag_ReviewWindowTop, value_ReviewWindowTop},
                {tag_Review + "/" + tag_ReviewWindowRight, value_Review_WindowRight},
                {tag_Review + "/" + tag_ReviewWindowBottom, value_ReviewWindowBottom},
                {tag_Review + "/" + tag_OpenAdjustPalette1, value_OpenAdjustPalette},
                {tag_Review + "/" + tag_OpenAdjustPalette2, value_OpenAdjustPalette},
                {tag_Review + "/" + tag_OpenDispGuidePalette, value_OpenDispGuidePalette},
                {tag_Review + "/" + tag_ReviewMaxSize, value_ReviewMaxSize},
                {tag_Review + "/" + tag_ZoomIndex, value_ZoomIndex},
                {tag_Review + "/" + tag_LoupeMode, value_LoupeMode},
                {tag_Review + "/" + tag_LoupeScale, value_LoupeScale},
                {tag_Review + "/" + tag_LoupeArea, value_LoupeArea},
                {tag_Review + "/" + tag_RulerMode, value_LoupeMode},
                {tag_Review + "/" + tag_GrayPointMode, value_LoupeMode},
                {tag_Review + "/" + tag_DispWarn, value_DispWarn},
                {tag_Review + "/" + tag_Shadow, value_Shadow},
                {tag_Review + "/" + tag_HighLight, value_HighLight},
                {tag_Review + "/" + tag_HistType, value_HistType},
                {tag_Review + "/" + tag_ExposurePickerMode, value_ExposurePickerMode},

                // 拡大表示ウィンドウ
                {tag_XeWindow + "/" + tag_XeWindowLeft, value_XeWindowLeft},
                {tag_XeWindow + "/" + tag_XeWindowTop, value_XeWindowTop},
                {tag_XeWindow + "/" + tag_XeWindowRight, value_XeWindowRight},
                {tag_XeWindow + "/" + tag_XeWindowBottom, value_XeWindowBottom},
                {tag_XeWindow + "/" + tag_XeWindowMaxSize, value_XeWindowMaxSize},
                {tag_XeWindow + "/" + tag_XeWindowSize, value_XeWindowSize},
                {tag_XeWindow + "/" + tag_XeWindowWithInfo, value_XeWindowWithInfo},

                // 情報ウィンドウ
                {tag_Info + "/" + tag_InfoWindowLeft, value_InfoWindowLeft},
                {tag_Info + "/" + tag_InfoWindowTop, value_InfoWindowTop},
                {tag_Info + "/" + tag_InfoWindowRight, value_InfoWindowRight},
                {tag_Info + "/" + tag_InfoWindowBottom, value_InfoWindowBottom},

                // 調整ウィンドウ
                {tag_Adjust + "/" + tag_AdjustPalette1Left, value_AdjustWindowLeft1},
                {tag_Adjust + "/" + tag_AdjustPalette1Top, value_AdjustWindowTop},
                {tag_Adjust + "/" + tag_AdjustPalette1Right, value_AdjustWindowRight},
                {tag_Adjust + "/" + tag_AdjustPalette1Bottom, value_AdjustWindowBottom},
                {tag_Adjust + "/" + tag_AdjustPalette2Left, value_AdjustWindowLeft2},
                {tag_Adjust + "/" + tag_AdjustPalette2Top, value_AdjustWindowTop},
                {tag_Adjust + "/" + tag_AdjustPalette2Right, value_AdjustWindowRight},
                {tag_Adjust + "/" + tag_AdjustPalette2Bottom, value_AdjustWindowBottom},
                {tag_Adjust + "/" + tag_PaletteState, value_PaletteState},
                {tag_Adjust + "/" + tag_PaletteState_BW, value_PaletteState_BW},
                {tag_Adjust + "/" + tag_ShowGraph, value_ShowGraph},
                {tag_Adjust + "/" + tag_AdjustPalette1, value_AdjustPalette1},
                {tag_Adjust + "/" + tag_AdjustPalette1Pos, value_AdjustPalette1Pos},
                {tag_Adjust + "/" + tag_AdjustPalette2, value_AdjustPalette2},
                {tag_Adjust + "/" + tag_AdjustPalette2Pos, value_AdjustPalette2Pos},
                {tag_Adjust + "/" + tag_Guide, value_Guide},
                {tag_Adjust + "/" + tag_GuidePos, value_GuidePos},

                // ディスプレイガイドウィンドウ
                {tag_DispGuid + "/" + tag_DispGuidWindowLeft, value_DispGuidWindowLeft},
                {tag_DispGuid + "/" + tag_DispGuidWindowTop, value_DispGuidWindowTop},
                {tag_DispGuid + "/" + tag_DispGuidWindowRight, value_DispGuidWindowRight},
                {tag_DispGuid + "/" + tag_DispGuidWindowBottom, value_DispGuidWindowBottom},
                {tag_DispGuid + "/" + tag_DispGuidPaletteState, value_DispGuidPaletteState},
                {tag_DispGuid + "/" + tag_HistCmbIdx, value_HistCmbIdx},

                //	現像設定
                {tag_X3F_Filter + "/" + tag_X3F_FilterMode, value_X3F_FilterMode},
                {tag_X3F_Filter + "/" + tag_X3F_Brightness, value_X3F_Brightness},
                {tag_X3F_Filter + "/" + tag_X3F_Contrast, value_X3F_Contrast},
                {tag_X3F_Filter + "/" + tag_X3F_Shadow, value_X3F_Shadow},
                {tag_X3F_Filter + "/" + tag_X3F_Hilight, value_X3F_Hilight},
                {tag_X3F_Filter + "/" + tag_X3F_Saturation, value_X3F_Saturation},
                {tag_X3F_Filter + "/" + tag_X3F_Sharpness, value_X3F_Sharpness},
                {tag_X3F_Filter + "/" + tag_X3F_FillLight, value_X3F_FillLight},
                {tag_X3F_Filter + "/" + tag_X3F_ColorR, value_X3F_ColorR},
                {tag_X3F_Filter + "/" + tag_X3F_ColorG, value_X3F_ColorG},
                {tag_X3F_Filter + "/" + tag_X3F_ColorB, value_X3F_ColorB},
                {tag_X3F_Filter + "/" + tag_X3F_WhiteBalancePreset, value_X3F_WhiteBalancePreset},
                {tag_X3F_Filter + "/" + tag_X3F_WhiteBalanceTemp, value_X3F_WhiteBalanceTemp},
                {tag_X3F_Filter + "/" + tag_X3F_Name_Num, value_X3F_Name_Num},
                {tag_X3F_Filter + "/" + tag_X3F_Name, modWorldNul},
                {tag_X3F_Filter + "/" + tag_X3F_BrightnessBW, value_X3F_BrightnessBW},
                {tag_X3F_Filter + "/" + tag_X3F_ContrastBW, value_X3F_ContrastBW},
                {tag_X3F_Filter + "/" + tag_X3F_ShadowBW, value_X3F_ShadowBW},
                {tag_X3F_Filter + "/" + tag_X3F_HilightBW, value_X3F_HilightBW},
                {tag_X3F_Filter + "/" + tag_X3F_SharpnessBW, value_X3F_SharpnessBW},
                {tag_X3F_Filter + "/" + tag_X3F_FillLightBW, value_X3F_FillLightBW},
                {tag_X3F_Filter + "/" + tag_X3F_ColorBW_R, value_X3F_ColorBW_R},
                {tag_X3F_Filter + "/" + tag_X3F_ColorBW_G, value_X3F_ColorBW_G},
                {tag_X3F_Filter + "/" + tag_X3F_ColorBW_B, value_X3F_ColorBW_B},
                {tag_X3F_Filter + "/" + tag_X3F_GrainState, value_X3F_GrainState},
                {tag_X3F_Filter + "/" + tag_X3F_GrainSize, value_X3F_GrainSize},
                {tag_X3F_Filter + "/" + tag_X3F_GrainRoughness, value_X3F_GrainRoughness},
                {tag_X3F_Filter + "/" + tag_X3F_NameBW_Num, value_X3F_NameBW_Num},
                {tag_X3F_Filter + "/" + tag_X3F_NameBW, modWorldNul},
                {tag_X3F_Filter + "/" + tag_X3F_Hpc, value_X3F_Hpc},
                {tag_X3F_Filter + "/" + tag_X3F_HpcBW, value_X3F_HpcBW},
                {tag_X3F_Filter + "/" + tag_X3F_GhostColorRemovalColor, value_X3F_GhostColorRemovalColor},

                // ラスタ現像設定
                {tag_X3F_Filter + "/" + tag_JT_FilterMode, value_JT_FilterMode},
                {tag_X3F_Filter + "/" + tag_JT_Brightness, value_JT_Brightness},
                {tag_X3F_Filter + "/" + tag_JT_Contrast, value_JT_Contrast},
                {tag_X3F_Filter + "/" + tag_JT_Shadow, value_JT_Shadow},
                {tag_X3F_Filter + "/" + tag_JT_Hilight, value_JT_Hilight},
                {tag_X3F_Filter + "/" + tag_JT_Saturation, value_JT_Saturation},
                {tag_X3F_Filter + "/" + tag_JT_Sharpness, value_JT_Sharpness},
                {tag_X3F_Filter + "/" + tag_JT_ColorR, value_JT_ColorR},
                {tag_X3F_Filter + "/" + tag_JT_ColorG, value_JT_ColorG},
                {tag_X3F_Filter + "/" + tag_JT_ColorB, value_JT_ColorB},
                {tag_X3F_Filter + "/" + tag_X3F_HilightCorrection, value_X3F_HilightCorrection},

                // 色彩選択	追加20121115
                {tag_X3F_Filter + "/" + tag_X3F_ColorMode, value_X3F_ColorMode},

                // クロマノイズ除去	追加20130329
                {tag_X3F_Filter + "/" + tag_X3F_ChromaNoiseColor, value_X3F_ChromaNoiseColor},

                // ルミナンスノイズ除去・シマノイズ除去	追加20130329
                {tag_X3F_Filter + "/" + tag_X3F_LumaNoiseColor, value_X3F_LumaNoiseColor},
                {tag_X3F_Filter + "/" + tag_X3F_BandingNoiseColor, value_X3F_BandingNoiseColor},
                {tag_X3F_Filter + "/" + tag_X3F_LumaNoiseMonochrome, value_X3F_LumaNoiseMonochrome},
                {tag_X3F_Filter + "/" + tag_X3F_BandingNoiseMonochrome, value_X3F_BandingNoiseMonochrome},

                // クロマ低減	追加20130329
                {tag_X3F_Filter + "/" + tag_X3F_ResidualNoiseColor, value_X3F_ResidualNoiseColor},
                {tag_X3F_Filter + "/" + tag_X3F_ResidualNoiseMonochrome, value_X3F_ResidualNoiseMonochrome},


                // 色収差補正	追加20121115
                {tag_X3F_Filter + "/" + tag_X3F_ColorAberrationSwitch, value_X3F_ColorAberrationSwitch},
                {tag_X3F_Filter + "/" + tag_X3F_ColorAberrationProfile, value_X3F_ColorAberrationProfile},
                {tag_X3F_Filter + "/" + tag_X3F_ColorAberrationRed, value_X3F_ColorAberrationRed},
                {tag_X3F_Filter + "/" + tag_X3F_ColorAberrationBlue, value_X3F_ColorAberrationBlue},

                // 色収差カラー除去	追加20130329
                {tag_X3F_Filter + "/" + tag_X3F_DefringeSwitch, value_X3F_DefringeSwitch},
                {tag_X3F_Filter + "/" + tag_X3F_DefringeGreenHue, value_X3F_DefringeGreenHue},
                {tag_X3F_Filter + "/" + tag_X3F_DefringeGreenRange, value_X3F_DefringeGreenRange},
                {tag_X3F_Filter + "/" + tag_X3F_DefringeGreenFuzziness, value_X3F_DefringeGreenFuzziness},
                {tag_X3F_Filter + "/" + tag_X3F_DefringeMagentaHue, value_X3F_DefringeMagentaHue},
                {tag_X3F_Filter + "/" + tag_X3F_DefringeMagentaRange, value_X3F_DefringeMagentaRange},
                {tag_X3F_Filter + "/" + tag_X3F_DefringeMagentaFuzziness, value_X3F_DefringeMagentaFuzziness},

                // 周辺光量補正	追加20130329
                {tag_X3F_Filter + "/" + tag_X3F_VignettingEffectSwitch, value_X3F_VignettingEffectSwitch},
                {tag_X3F_Filter + "/" + tag_X3F_VignettingEffectMidpoint, value_X3F_VignettingEffectMidpoint},
                {tag_X3F_Filter + "/" + tag_X3F_VignettingEffectAmount, value_X3F_VignettingEffectAmount},

                // モノクロトーン	追加20121115
                {tag_X3F_Filter + "/" + tag_X3F_MonochromeToneRed, value_X3F_MonochromeToneRed},
                {tag_X3F_Filter + "/" + tag_X3F_MonochromeToneGreen, value_X3F_MonochromeToneGreen},
                {tag_X3F_Filter + "/" + tag_X3F_MonochromeToneBlue, value_X3F_MonochromeToneBlue},
                {tag_X3F_Filter + "/" + tag_X3F_AspectRatio, value_X3F_AspectRatio},
                {tag_X3F_Filter + "/" + tag_X3F_RawDataformat, value_X3F_RawDataformat},

                //モノクロトーンカーブ設定	追加20130102
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorHighlightMonochrome, value_X3FToneCurveEditorHighlightMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorLightMonochrome, value_X3FToneCurveEditorLightMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorDarkMonochrome, value_X3FToneCurveEditorDarkMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorShadowMonochrome, value_X3FToneCurveEditorShadowMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorRangeSlider1stMonochrome, value_X3FToneCurveEditorRangeSlider1stMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorRangeSlider2ndMonochrome, value_X3FToneCurveEditorRangeSlider2ndMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorRangeSlider3rdMonochrome, value_X3FToneCurveEditorRangeSlider3rdMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorRangeSlider4thMonochrome, value_X3FToneCurveEditorRangeSlider4thMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneCurveEditorRangeSlider5thMonochrome, value_X3FToneCurveEditorRangeSlider5thMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FToneurveEditorStringMonochrome, value_X3FToneurveEditorStringMonochrome},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCuve_Highlight,  value_X3FToneCurveEditorHighlight},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCuve_Light,  value_X3FToneCurveEditorLight},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCuve_Dark,  value_X3FToneCurveEditorDark},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCuve_Shadow,  value_X3FToneCurveEditorShadow},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCurveRange1,  value_X3FToneCurveEditorRangeSlider1st},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCurveRange2,  value_X3FToneCurveEditorRangeSlider2nd},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCurveRange3,  value_X3FToneCurveEditorRangeSlider3rd},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCurveRange4,  value_X3FToneCurveEditorRangeSlider4th},
                {tag_X3F_Filter + "/" + tag_X3F_ToneCurveRange5,  value_X3FToneCurveEditorRangeSlider5th},
                {tag_X3F_Filter + "/" + tag_X3FToneurveEditorStringColor, value_X3FToneurveEditorStringColor},

                // シェーディング補正	追加20121115
                {tag_X3F_Filter + "/" + tag_X3FShadingCorrectionSwitchColor, value_X3FShadingCorrectionSwitchColor},
                {tag_X3F_Filter + "/" + tag_X3FShadingCorrectionRedColor, value_X3FShadingCorrectionRedColor},
                {tag_X3F_Filter + "/" + tag_X3FShadingCorrectionBlueColor, value_X3FShadingCorrectionBlueColor},
                {tag_X3F_Filter + "/" + tag_X3FShadingCorrectionSwitchMonochrome, value_X3FShadingCorrectionSwitchMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FShadingCorrectionRedMonochrome, value_X3FShadingCorrectionRedMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FShadingCorrectionBlueMonochrome, value_X3FShadingCorrectionBlueMonochrome},

                {tag_X3F_Filter + "/" + tag_X3FColorModeEffectSlider, value_X3FColorModeEffectSlider},
                {tag_X3F_Filter + "/" + tag_X3FMonochromeTonePreset, Value_X3FMonochromeTonePreset},
                {tag_X3F_Filter + "/" + tag_X3FMonochromeToneEffectSlider, value_X3FMonochromeToneEffectSlider},
                {tag_X3F_Filter + "/" + tag_X3FVignettingProfileSwitchColor, value_X3FVignettingProfileSwitchColor},
                {tag_X3F_Filter + "/" + tag_X3FVignettingManualRadiusColor, value_X3FVignettingManualRadiusColor},
                {tag_X3F_Filter + "/" + tag_X3FVignettingManualAmountColor, value_X3FVignettingManualAmountColor},
                {tag_X3F_Filter + "/" + tag_X3FVignettingProfileSwitchMonochrome, value_X3FVignettingProfileSwitchMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FVignettingManualRadiusMonochrome, value_X3FVignettingManualRadiusMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FVignettingManualAmountMonochrome, value_X3FVignettingManualAmountMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FDistortionProfileSwitchColor, value_X3FDistortionProfileSwitchColor},
                {tag_X3F_Filter + "/" + tag_X3FDistortionProfileControlColor, value_X3FDistortionProfileControlColor},
                {tag_X3F_Filter + "/" + tag_X3FDistortionProfileSwitchMonochrome, value_X3FDistortionProfileSwitchMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FDistortionProfileControlMonochrome, value_X3FDistortionProfileControlMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FDiffractionSwitchColor, value_X3FDiffractionSwitchColor},
                {tag_X3F_Filter + "/" + tag_X3FDiffractionSwitchMonochrome, value_X3FDiffractionSwitchMonochrome},
                {tag_X3F_Filter + "/" + tag_X3FColorAberrationControl, value_X3FColorAberrationControl},
                {tag_X3F_Filter + "/" + tag_X3F_DuoTonePreset, value_X3F_DuoTonePreset},

                // スライドショー
                {tag_SlideShow + "/" + tag_Type, value_Type},
                {tag_SlideShow + "/" + tag_Duration, value_Duration},
                {tag_SlideShow + "/" + tag_Loop, value_Loop},

                // 保存ダイアログ
                {tag_SaveDlg + "/" + tag_SettingName, value_SettingName},
                {tag_SaveDlg + "/" + tag_SettingBWName, value_SettingBWName},
                {tag_SaveDlg + "/" + tag_SettingRB, value_SettingRB},
                {tag_SaveDlg + "/" + tag_ChkX3F, value_ChkX3F},
                {tag_SaveDlg + "/" + tag_OutputImagesize, value_OutputImagesize},
                {tag_SaveDlg + "/" + tag_ColorSpace, value_ColorSpace},
                {tag_SaveDlg + "/" + tag_FileFormat, value_FileFormat},
                {tag_SaveDlg + "/" + tag_JPEG, value_JPEG},
                {tag_SaveDlg + "/" + tag_LastDirPath, value_LastDirPath},

                // 印刷設定
                {tag_PrintSetting + "/" + tag_AutoRotate, value_AutoRotate},
                {tag_PrintSetting + "/" + tag_AutoCrop, value_AutoCrop},
                {tag_PrintSetting + "/" + tag_PictCopy, value_PictCopy},
                {tag_PrintSetting + "/" + tag_PictCopyNumber, value_PictCopyNumber},
                {tag_PrintSetting + "/" + tag_PrintSettingInfo, value_PrintSettingInfo},
                {tag_PrintSetting + "/" + tag_Header, value_Header},
                {tag_PrintSetting + "/" + tag_PrintSize, value_PrintSize},
                {tag_PrintSetting + "/" + tag_X3FSetting, value_X3FSetting},
                {tag_PrintSetting + "/" + tag_X3FSettingName, value_X3FSettingName},
                {tag_PrintSetting + "/" + tag_X3FSettingBWName, value_X3FSettingBWName},

                // 情報の印刷設定	//  追加20130227
                {tag_InfoPrintSetting + "/" + tag_Basic, value_Basic},
                {tag_InfoPrintSetting + "/" + tag_Capture, value_Capture},
                {tag_InfoPrintSetting + "/" + tag_Pos, value_Pos},
                {tag_InfoPrintSetting + "/" + tag_Color, value_Color},
                {tag_InfoPrintSetting + "/" + tag_Font, value_Font},

                // ﾍｯﾀﾞｰ/ﾌｯﾀｰの印刷設定	//  追加20130227
                {tag_HeadFootPrintSetting + "/" + tag_HeadFoot, value_HeadFoot},
                {tag_HeadFootPrintSetting + "/" + tag_HeadFootPrintSettingPos, value_HeadFootPrintSettingPos},
                {tag_HeadFootPrintSetting + "/" + tag_HeadFootPrintSettingColor, value_HeadFootPrintSettingColor},
                {tag_HeadFootPrintSetting + "/" + tag_HeadFootPrintSettingFont, value_HeadFootPrintSettingFont},

                // 環境設定
                {tag_Preference + "/" + tag_Splash, value_Splash},
                {tag_Preference + "/" + tag_AllWarning, value_AllWarning},
                {tag_Preference + "/" + tag_AnimationApp, value_AnimationApp},
                {tag_Preference + "/" + tag_SelAppName, value_SelAppName},
                {tag_Preference + "/" + tag_X3FColorSpace, value_X3FColorSpace},
                {tag_Preference + "/" + tag_SavePlace, value_SavePlace},
                {tag_Preference + "/" + tag_DisplayAdjust, value_DisplayAdjust},
                {tag_Preference + "/" + tag_DisplayAdjustX3I, value_DisplayAdjustX3I},
                {tag_Preference + "/" + tag_CharIconSize, value_CharIconSize},
                {tag_Preference + "/" + tag_FullResolutionMode, value_FullResolutionMode},
                {tag_Preference + "/" + tag_MerrillFullRes, value_FullResolutionMode2},
                {tag_Preference + "/" + tag_Preliminary, value_FullResolutionPre},
                {tag_Preference + "/" + tag_ReviewBackground, value_ReviewBackground},
                {tag_Preference + "/" + tag_ResetMode, value_ResetMode},
                {tag_Preference + "/" + tag_CopyrightSave, value_CopyrightSave},
                {tag_Preference + "/" + tag_RichMemory, value_RichMemory},
                {tag_Preference + "/" + tag_BeforeAppFinished, value_BeforeAppFinished},
                {tag_Preference + "/" + tag_GPU, value_GPU},
                {tag_Preference + "/" + tag_GPUName, value_GPUName},
                {tag_Preference + "/" + tag_GPUIndex, value_GPUIndex},
                {tag_Preference + "/" + tag_X3IEdit, value_X3IEdit},
                {tag_Preference + "/" + tag_SCPLinkage, value_SCPLinkage},

                // 警告
                {tag_Warning + "/" + tag_JPEGAlert, value_JPEGAlert},
                {tag_Warning + "/" + tag_X3FSaveAlert, value_X3FSaveAlert},
                {tag_Warning + "/" + tag_X3FNotSaveAlert, value_X3FNotSaveAlert},
                {tag_Warning + "/" + tag_FileDeleteAlert, value_FileDeleteAlert},
                {tag_Warning + "/" + tag_FolderDeleteAlert, value_FolderDeleteAlert},
                {tag_Warning + "/" + tag_UpdateAlert, value_UpdateAlert},
                {tag_Warning + "/" + tag_FileDeleteAlertWithLock, value_FileDeleteAlertWithLock},
                {tag_Warning + "/" + tag_FileOverWriteAlert, value_FileOverWriteAlert},
                {tag_Warning + "/" + tag_RichMemoryAlert, value_RichMemoryAlert},
                {tag_SaveDlg + "/" + tag_SppaSelectGroup, value_SppaSelectGroup},
                {tag_PrintSetting + "/" + tag_SppaSelectGroup, value_SppaSelectGroup},
                {tag_Warning + "/" + tag_ComposeFlagOverWriteAlert, value_ComposeFlagOverWriteAlert},
                {tag_LogMode, value_LogMode},
                {tag_Log + "/DevelopmentOutputCritical", value_DevelopmentLogLevelCritical},
                {tag_Log + "/DevelopmentOutputDebug", value_DevelopmentLogLevelDebug},
                {tag_Log + "/DevelopmentOutputError", value_DevelopmentLogLevelError},
                {tag_Log + "/DevelopmentOutputInformation", value_DevelopmentLogLevelInformation},
                {tag_Log + "/DevelopmentOutputResume", value_DevelopmentLogLevelResume},
                {tag_Log + "/DevelopmentOutputStart", value_DevelopmentLogLevelStart},
                {tag_Log + "/DevelopmentOutputStop", value_DevelopmentLogLevelStop},
                {tag_Log + "/DevelopmentOutputSuspend", value_DevelopmentLogLevelSuspend},
                {tag_Log + "/DevelopmentOutputTrace", value_DevelopmentLogLevelTrace},
                {tag_Log + "/DevelopmentOutputWarning", value_DevelopmentLogLevelWarning},
                {tag_Log + "/DevelopmentOutputInitialize", value_DevelopmentLogLevelInitialize},
                {tag_Log + "/OperationOutputCritical", value_OperationLogLevelCritical},
                {tag_Log + "/OperationOutputDebug", value_OperationLogLevelDebug},
                {tag_Log + "/OperationOutputError", value_OperationLogLevelError},
                {tag_Log + "/OperationOutputInformation", value_OperationLogLevelInformation},
                {tag_Log + "/OperationOutputResume", value_OperationLogLevelResume},
                {tag_Log + "/OperationOutputStart", value_OperationLogLevelStart},
                {tag_Log + "/OperationOutputStop", value_OperationLogLevelStop},
                {tag_Log + "/OperationOutputSuspend", value_OperationLogLevelSuspend},
                {tag_Log + "/OperationOutputTrace", value_OperationLogLevelTrace},
                {tag_Log + "/OperationOutputWarning", value_OperationLogLevelWarning},
                {tag_Log + "/OperationOutputInitialize", value_OperationLogLevelInitialize}

            };
            // Seeds every table row with Add before the file is opened, so the dictionary must not
            // already hold any of these keys: Add throws ArgumentException on a duplicate key, and
            // since this call sits outside the try block that exception reaches the caller. After
            // it, for example, "Thumb/ThumbSize" maps to "5" and "Review/HighLight" maps to "255".
            setDefaultValue(defaultData, xmlFileData);
            // A missing file, including the case of a null m_path, is not treated as an error
            // beyond the false result; the dictionary keeps the defaults just seeded.
            if (System.IO.File.Exists(m_path) == false)
            {
                // Each false return leaves the table defaults in place with no file values mixed
                // in, so the caller can go on using the dictionary.
                return false;
            }

            // 設定ファイルを読み込む
            try
            {
                // PreserveWhitespace stays false, so the indentation between elements is not
                // loaded as nodes; that matters because the loops below cast every child to
                // XmlElement, and files written by cerateXMLFile are indented with tabs.
                XmlDocument xmlDoc = new XmlDocument();
                // Load is wrapped apart from the copy loop so that a file that cannot be parsed
                // ends the read before any value is copied.
                try
                {
                    // I/O errors and malformed XML both surface here as exceptions.
                    xmlDoc.Load(m_path);
                }
                catch
                {
                    // Nothing from the file has reached the dictionary yet, so it still holds
                    // exactly the seeded defaults.
                    return false;
                }

                // *.xml が壊れていたら、書き込む前にエラー発生したいので、書込み処理はこの下に書く

                string sectionName = null;
                // The foreach casts each child of the root to XmlElement; a comment or any other
                // non-element node throws InvalidCastException, which the outer catch turns into a
                // full reset to defaults. The name of the root element is not checked.
                foreach (XmlElement element in xmlDoc.DocumentElement)
                {
                    // A section with no children, such as <Thumb/>, is skipped, so its defaults
                    // stay as seeded.
                    if (element != null && element.HasChildNodes)
                    {
                        // Only two levels are read; the section name plus '/' becomes the prefix
                        // of every key found inside it.
                        sectionName = element.Name + "/";

                        // Each child of a section becomes one entry; a section that holds bare
                        // text where elements are expected fails the cast here and triggers the
                        // reset.
                        foreach (XmlElement node in element)
                        {
                            // For <Thumb><ThumbSize>7</ThumbSize></Thumb> the key is
                            // "Thumb/ThumbSize", which matches a seeded row, so "7" replaces the
                            // default "5".
                            string tagData = sectionName + node.Name;
                            // Contains and the indexer compare string keys case-sensitively, so an
                            // element spelled "thumbsize" would be added as a new key and leave
                            // the default in place.
                            if (xmlFileData.Contains(tagData))
                            {
                                // A file value replaces the default. InnerText joins the text of
                                // all descendants, so any markup nested below an entry is
                                // flattened into one string; if a section repeats an entry name,
                                // the later element wins.
                                xmlFileData[tagData] = node.InnerText;
                            }
                            else
                            {
                                // Entries with no default are appended after the seeded ones
                                // instead of being dropped, so passing the same dictionary to
                                // writeValue later writes them back to the file.
                                xmlFileData.Add(tagData, node.InnerText);
                            }
                        }
                    }
                }
            }
            catch (Exception )
            {
                // Any failure during the copy undoes the partial overlay. Clear has to come first
                // because setDefaultValue uses Add and would throw on the keys already present; it
                // also removes keys the caller had put in before the call, which the other false
                // paths keep.
                xmlFileData.Clear();
                // Reseeds from the same table, so the dictionary ends as it would after a missing
                // file.
                setDefaultValue(defaultData, xmlFileData);
                // The exception is swallowed here; the caller only sees false.
                return false;
            }

            // true means the file loaded and all of its section entries were copied over the
            // defaults.
            return true;
        }


        /// <summary>
        ///  デフォルト値をセットする
        /// </summary>
        private bool setDefaultValue(string[,] defaultData, OrderedDictionary xmlFileData)
        {
            // Rows are added in table order, and OrderedDictionary keeps that order; cerateXMLFile
            // later creates sections in the order their first key is met, so the Thumb section
            // comes first in a newly built file.
            for (int i = 0; i < defaultData.GetLength(0); i++)
            {
                // Column 0 of each row is the key and column 1 its default text.
                xmlFileData.Add(defaultData[i, 0], defaultData[i, 1]);
            }
            // Returns true on every path that gets this far; readValue does not look at the
            // result.
            return true;
        }


        /// <summary>
        /// XMLに値を書き込む
        /// </summary>
        /// <param name="xmlFileData"> プログラムで使用するデータ </param>
        /// <returns>true：成功
        /// false：失敗
        /// </returns>
        public bool writeValue(OrderedDictionary xmlFileData)
        {
            // Makes the file at m_path hold an element for every dictionary key with that key's
            // value; exceptions raised inside are passed on to the caller, not turned into a false
            // result.
            try
            {
                // With no file at m_path, or a null m_path, the whole file is built from the
                // dictionary instead of being updated.
                if (System.IO.File.Exists(m_path) == false)
                {
                    // cerateXMLFile writes every entry, so after this call the new file holds the
                    // full dictionary.
                    cerateXMLFile(xmlFileData);
                    // false here comes after the new file has been written; a failure while
                    // writing would have thrown from cerateXMLFile instead.
                    return false;
                }


                // The document is loaded fresh on each call, so changes made to the file since the
                // last write are kept unless a key overwrites them.
                XmlDocument xmlDoc = new XmlDocument();
                // PreserveWhitespace keeps the existing indentation and line breaks when the file
                // is saved back; elements added below are appended with no whitespace of their
                // own, so they sit on the same line as their neighbours.
                xmlDoc.PreserveWhitespace = true;

                try
                {
                    // A load failure here means the file exists but cannot be parsed or read.
                    xmlDoc.Load(m_path);
                }
                catch
                {
                    // The unreadable file is replaced by one built from the dictionary alone, so
                    // anything it held that the dictionary lacks is lost.
                    cerateXMLFile(xmlFileData);
                    // Same false result as for a missing file, again after a complete file has
                    // been written.
                    return false;
                }

                // Keys are resolved relative to the document element, whatever its name.
                XmlNode root = xmlDoc.DocumentElement;
                // Every entry is written, defaults included, so after one successful call the file
                // has an element for each key.
                foreach (DictionaryEntry xmlFileSet in xmlFileData)
                {
                    // Keys and values are cast to string; a non-string key or value throws
                    // InvalidCastException, which the catch passes on.
                    string data = (string)xmlFileSet.Key;
                    // The parts are used only when the element has to be created; the lookup on
                    // the next line uses the whole key.
                    string[] tagList = data.Split('/');

                    // The key is used as a relative XPath, so "Thumb/ThumbSize" selects the
                    // ThumbSize child of the Thumb element; a key that is not valid XPath throws
                    // and is passed on. When several elements match, the first in document order
                    // is used.
                    XmlNode node = root.SelectSingleNode(data);
                    // An existing element is updated in place, keeping its position and the
                    // whitespace around it.
                    if (node != null)
                    {
                        // Setting InnerText replaces all child nodes of that element with a single
                        // text node.
                        node.InnerText = (string)xmlFileSet.Value;
                    }
                    else
                    {
                        // firstNode holds the deepest element found or created so far along the
                        // key's path, starting at the root.
                        XmlNode firstNode = root;
                        // Starts as null; in C#, null += "Thumb" gives "Thumb", so the first step
                        // needs no special case.
                        string wpath = null;

                        // Trace for "Preference/GPU" when Preference exists but GPU does not: the
                        // first pass finds Preference and moves firstNode to it, the second pass
                        // selects "Preference/GPU", finds nothing and appends a new GPU element to
                        // Preference.
                        foreach (string tag in tagList)
                        {
                            // 宣言分
                            wpath += tag;
                            // Each prefix is looked up from the root, so wpath grows by one part
                            // per pass: "Preference", then "Preference/GPU".
                            XmlNode nextNode = root.SelectSingleNode(wpath);

                            // A part is created only where its prefix path is absent, so sections
                            // already in the file are reused rather than duplicated.
                            if (nextNode == null)
                            {
                                // 指定ノードが存在しないときだけ作る
                                XmlElement node_ = xmlDoc.CreateElement(tag);
                                // The new element is attached under the last element reached, so a
                                // whole missing chain, section and entry, is built in one pass.
                                firstNode.AppendChild(node_);
                                // The new element becomes the parent for the next part.
                                firstNode = (XmlNode)node_;
                            }
                            else
                            {
                                // Nodeが存在するときは、次の処理へ。
                                firstNode = nextNode;
                            }

                            // The separator is added after every part; the one after the last part
                            // is never used.
                            wpath += "/";
                        }

                        // Selects again by the full key to reach the element the loop ended on and
                        // sets its text to the value.
                        root.SelectSingleNode(data).InnerText = (string)xmlFileSet.Value;
                    }
                }

                // The whole document, old content and new elements together, is written back to
                // m_path in one save.
                xmlDoc.Save(m_path);
            }
            catch (Exception e)
            {
                // Exceptions from lookups, casts or the save reach the caller.
                throw e;
            }
            // true only after the existing file has been updated and saved.
            return true;
        }

        /// <summary>
        /// プログラムで使用するデータをXMLファイルに書き込む
        /// </summary>
        /// <param name="xmlFileData"> プログラムで使用するデータ </param>
        /// <returns>true：成功
        /// false：失敗
        /// </returns>
        private bool cerateXMLFile(OrderedDictionary xmlFileData)
        {
            // Builds a complete document from the dictionary and writes it to m_path, replacing
            // any file already there; its own failures are passed on as exceptions.
            try
            {
                //	Xmlファイルヘッダーの作成
                XmlTextWriter w = new XmlTextWriter(m_path, null);
                // Indented output puts each element on its own line, with the section elements one
                // level in from the root.
                w.Formatting = Formatting.Indented;
                // A tab with an indentation of 1 makes each level exactly one tab deep: no tab
                // before the root, one before <Thumb>, two before <ThumbSize>.
                w.IndentChar = '\t';
                w.Indentation = 1;
                
                // The document is built in memory and written through the writer only at the end.
                XmlDocument xmlDoc = new XmlDocument();
                //　xmlバージョンとエンコーディングの記述
                XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", null, null);
                //　xmlファイルへ書き込み
                xmlDoc.AppendChild(xmldecl);
                //　ルート要素の作成
                XmlElement root = xmlDoc.CreateElement(tag_Photopro);
                //　ルート要素をXml要素の最上位に追加
                xmlDoc.AppendChild(root);

                // Entries are visited in dictionary order, so sections appear in the order their
                // first key is met.
                foreach (DictionaryEntry xmlFileSet in xmlFileData)
                {
                    // For "Log/Mode" the parts are "Log" and "Mode"; for "Thumb/ThumbSize",
                    // "Thumb" and "ThumbSize".
                    string[] tagList = ((string)xmlFileSet.Key).Split('/');
                    // After the first part is handled, node holds the section element of the
                    // current key.
                    XmlElement node = null;
                    // The index decides the role of each part: 0 is the section, the last one
                    // receives the value.
                    for (int i = 0; i < tagList.Length; i++)
                    {
                        // The first part names a section directly under the root. An existing
                        // section is reused, so keys that share a prefix but sit far apart in
                        // readValue's table, such as the SaveDlg rows, end up in one element.
                        if (i == 0)
                        {
                            // セクションタグ 				
                            XmlNode parent = root.SelectSingleNode(tagList[i]);
                            // A section is created the first time one of its keys is met.
                            if (parent == null)
                            {
                                //	最初の"/"で区切った部分の要素を作る
                                XmlElement sectionNode = xmlDoc.CreateElement(tagList[i]);
                                ////　現在のターゲット要素に新しい要素を追加
                                root.AppendChild(sectionNode);
                                // The new section becomes the parent for the rest of this key.
                                node = sectionNode;
                            }
                            else
                            {
                                // The existing section is reused as the parent.
                                node = (XmlElement)parent;
                            }
                        }
                        else
                        {
                            // node is set only in the first pass, so every later part is looked up
                            // and created directly under the section element; keys produced by
                            // readValue have two parts, so the second part is the leaf.
                            XmlNode sex = node.SelectSingleNode(tagList[i]);
                            // When `sex` already exists nothing is written for it; in a two-part
                            // key drawn from an OrderedDictionary the leaf is new each time,
                            // because keys in such a dictionary are unique.
                            if (sex == null)
                            {
                                //	"/"以降の部分の要素を作る
                                XmlElement tagNode = xmlDoc.CreateElement(tagList[i]);
                                ////　現在のターゲット要素に新しい要素を追加
                                node.AppendChild(tagNode);

                                // Only the last part receives the value; for "Log/Mode" that is
                                // the Mode element, which by default gets the value_LogMode text.
                                if (i + 1 == tagList.Length)
                                {
                                    // The dictionary value is cast to string, so a non-string
                                    // value throws and the exception is passed on.
                                    tagNode.InnerText = (string)xmlFileSet.Value;
                                }
                            }
                        }

                    }
                }

                // Saving through the writer applies the tab indentation; the declaration carries
                // only the version because no encoding was given to it.
                xmlDoc.Save(w);
                // Close flushes the output and releases the file.
                w.Close();
            }
            catch (Exception e)
            {
                // Any exception is passed on, so the method returns only true.
                throw e;
            }
            // true after the file has been written and closed.
            return true;
        }


        /// <summary>
        /// Resolves display text in two steps: StringTextUtility.GetStringText maps the given
        /// member name to a key, and PreferenceManager.getStringTxtData returns the data held for
        /// that key. A null at any step gives an empty string, so readValue always receives a
        /// non-null default for "Filter/X3F_Name" and "Filter/X3F_NameBW".
        /// </summary>
        private string setStringTxt(string member)
        {
            // Starts empty so that each failed lookup falls through to the same result.
            string result = "";
            // The first step; a null here skips the second lookup.
            string txt_Member = StringTextUtility.GetStringText(member);
            if (txt_Member != null)
            {
                // The second step, a lookup through PreferenceManager with the key from the first
                // step.
                StringTxtData txtData = PreferenceManager.getStringTxtData(txt_Member);
                if (txtData != null)
                {
                    if (txtData.Text != null)
                    {
                        // Only a non-null Text is copied; a found entry with no text still gives
                        // an empty string.
                        result = txtData.Text;
                    }
                }
            }
            // Either the looked-up text or the empty string.
            return result;
        }

        // 指定のパスで値を読み込む
        public string readTagValue(string path, string tag)
        {
            // Reads from the path passed in, not from m_path, so it works without initialize; a
            // file that cannot be loaded gives this empty string.
            string result = string.Empty;
            // A fresh XmlDocument with whitespace not preserved, so the siblings compared below
            // are elements, not indentation.
            XmlDocument xmlDoc = new XmlDocument();
            // Only Load is guarded; the scan below runs outside any try.
            try
            {
                // I/O and parse errors are caught by the bare catch.
                xmlDoc.Load(path);
            }
            catch
            {
                // Returns the empty string set above.
                return result;
            }

            // Scans two levels, the root's children and then their children; every child must be
            // an element, because the foreach casts each one and a failing cast is not caught
            // here.
            foreach (XmlElement element in xmlDoc.DocumentElement)
            {
                // Sections without children are skipped.
                if (element.HasChildNodes)
                {
                    // Each entry of the section is tested in document order.
                    foreach (XmlElement node in element)
                    {
                        // The match is on an element's text, not on its name: the element whose
                        // text equals tag serves as a label for the element right after it.
                        string tagData = node.InnerText;
                        // Exact, case-sensitive comparison of the whole text.
                        if (tagData == tag)
                        {
                            // For <Sec><Key>Name</Key><Val>42</Val></Sec>, readTagValue(path,
                            // "Name") returns "42"; the matched element must have a following
                            // sibling for this to yield a value.
                            result = node.NextSibling.InnerText;
                            // break leaves only the inner loop; the scan goes on through later
                            // sections, so a later match overwrites the result and the last one in
                            // the file wins.
                            break;
                        }
                    }
                }
            }

            // Empty string when no element's text matched tag.
            return result;
        }
    }

}
