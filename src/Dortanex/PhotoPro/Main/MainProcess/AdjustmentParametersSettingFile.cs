/*
 * Loads and saves named sets of image-adjustment values as one XML file, with color sets and
 * black-and-white sets kept apart. The file sits under the user's Library/Application Support
 * folder, in a subfolder named after the running process. initialize builds that path into a
 * static field shared by every instance. It then reads each Custom/Adj/Color/Setting and
 * Custom/Adj/BW/Setting element, maps each child element onto a field of a fresh entry object and
 * hands the entries to a CustomAdjust container. writeSettingXml walks the container's color and
 * BW lists and writes the same element names in the same nesting, so a saved file reads back in. A
 * public overload parses any given file into a caller-supplied container, and writing to the
 * default path needs initialize to have run first.
 */
using System;
using System.IO;
using System.Xml;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// 調整項目のカスタム値を設定するファイルの管理クラス
    /// </summary>
    class AdjustmentParametersSettingFile
    {
        // パス名
        private const string LIBRALY_DIRECTORY    = "/Library";
        /// <summary>
        /// The directory constants begin with a slash because checkUserDirectory joins them to the
        /// profile folder by plain string concatenation rather than Path.Combine, so the slash is
        /// the only separator between them.
        /// </summary>
        private const string APP_SUPPORT_DIRECTORY = "/Application Support";
        /// <summary>
        /// The file name also begins with a slash because it is appended with + after Path.Combine
        /// has added the process-name folder; without the slash the name would run into the folder
        /// name.
        /// </summary>
        private const string SPHOTOPRO_XML_FILE   = "/X3F_Setting.xml";
        /// <summary>
        /// Static, so one path is shared by every instance and any instance's initialize overwrites
        /// it. It stays null until checkUserDirectory runs, and both the parameterless loader and
        /// writeSettingXml called without an argument depend on it being set.
        /// </summary>
        private static string m_xmlPath = null;
        /// <summary>
        /// Container that receives the entries loaded from the default file and supplies the color
        /// and BW lists that writeSettingXml saves. Unlike the path, each instance has its own
        /// container.
        /// </summary>
        CustomAdjust m_customAdjust = new CustomAdjust();

        /// <summary>
        /// 調整項目で使用するカスタム値格納プロパティ
        /// </summary>
        public CustomAdjust customAdjust
        {
            // Assigning a new container changes which object later default loads fill and which
            // object writeSettingXml saves, because loading writes to this field and saving reads
            // it through the getter.
            set 
            { 
                m_customAdjust = value; 
            }
            get 
            { 
                return m_customAdjust; 
            }
        }

        /// <summary>
        /// 初期化処理
        /// </summary>
        public bool initialize()
        {
            // Logs before any work, so the log records the attempt even when path building throws.
            DortanexPhotoProUtility.InitLog("start initialize", false);
            // Order matters here: checkUserDirectory must set m_xmlPath before
            // getAdjustmentParameters reads it, or the loader would test a null path and load
            // nothing.
            try
            {
                checkUserDirectory();
                // This overload handles a missing file and every load or parse failure itself, so
                // initialize still returns true when no file exists or the file is malformed. Only
                // exceptions raised while building the path can reach the caller.
                getAdjustmentParameters();
            }
            catch
            {
                // A bare throw rethrows the same exception with its original stack trace, so the
                // caller sees exactly what failed.
                throw;
            }

            return true;
        }

        // ユーザフォルダのチェック
        private static void checkUserDirectory()
        {
            // Example: with profile folder "/Users/u" and process name "App", the first argument
            // is "/Users/u/Library/Application Support". Path.Combine adds the platform separator
            // before "App", and the final concatenation gives "/Users/u/Library/Application
            // Support/App/X3F_Setting.xml".
            m_xmlPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + LIBRALY_DIRECTORY + APP_SUPPORT_DIRECTORY,
                                     DortanexPhotoProUtility.ExeProcessname.sExeProcessName) + SPHOTOPRO_XML_FILE;
            try
            {
                // checkFile only reports whether the file exists. It creates nothing and does not
                // throw, so a missing file is not an error at this point.
                checkFile(m_xmlPath);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// ファイル存在確認処理
        /// </summary>
        /// <param name="destFilePath">ファイルパス</param>
        /// <returns>true:成功 false:失敗</returns>
        private static bool checkFile(string destFilePath)
        {
            // File.Exists returns false instead of throwing for a null, empty or unreadable path,
            // so false covers those cases as well as a truly absent file.
            if (!File.Exists(destFilePath))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// マスター画像調整値取得処理
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        private bool getAdjustmentParameters()
        {
            // With no file present, nothing is added and the container keeps whatever it already
            // held, so defaults set elsewhere survive.
            if (!File.Exists(m_xmlPath))
            {
                return false;
            }
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                // Load throws on malformed XML or on a read failure, and the catch below turns
                // either into false. Entries that getColor has already added stay in the container
                // if getBW fails afterwards.
                xmlDoc.Load(m_xmlPath);
                getColor(xmlDoc);
                // Color is read before BW. Neither call is given a container here, so both fall
                // back to m_customAdjust.
                getBW(xmlDoc);
            }
            catch
            {
                // Every exception type is absorbed here and reported only as false.
                return false;
            }
            return true;
        }

        // ファイルから取り出すパラメータの取得の共通化
        public bool getAdjustmentParameters(string filePath, ref CustomAdjust customAdjust)
        {
            // パラメータファイルからパラメータ取得
            XmlDocument xmlDoc = new XmlDocument();
            // This path has no existence check and no catch: a missing file or malformed XML
            // throws straight out to the caller. A true result therefore means only that the load
            // and both parsing passes completed.
            xmlDoc.Load(filePath);
            // Passes the caller's container down. If the caller passes null, getColor and getBW
            // use m_customAdjust instead, just as the default loader does.
            getColor(xmlDoc, customAdjust);
            getBW(xmlDoc, customAdjust);
            
            return true;
        }

        /// <summary>
        /// カラー画像調整項目の取得
        /// </summary>
        /// <param name="xmlDoc">xmlファイル情報</param>
        private void getColor(XmlDocument xmlDoc, CustomAdjust customAdjust = null)
        {
            // The XPath is evaluated from the document node, so it matches only when the root
            // element is named Custom. Any other root yields an empty list and adds no color
            // entries, without an error.
            XmlNodeList ColorSettings = xmlDoc.SelectNodes("Custom/Adj/Color/Setting");
            float fValue = 0.0f;
            int   iValue = 0;

            // Each Setting element produces one new entry object. Two Settings with the same Name
            // therefore give two separate objects, and how the key collision is resolved is left
            // to addColor.
            foreach (var Setting in ColorSettings)
            {
                // ChildNodes holds every node type. Comment or text nodes get names such as
                // "#comment" or "#text", match no case below, and leave the item unchanged.
                XmlNodeList childList = ((XmlNode)Setting).ChildNodes;
                CustomAdjustColorEntry item = new CustomAdjustColorEntry();

                foreach (XmlNode colorAdj in childList)
                {
                    // LocalName drops any namespace prefix, so a prefixed element still reaches
                    // its case in the switch.
                    string elementName = colorAdj.LocalName;
                    string elementValue = colorAdj.InnerText;

                    //float型変数に初期値代入
                    fValue = 0.0f;
                    //int型変数に初期値代入
                    iValue = 0;

                    // Dispatch is by exact, case-sensitive element name, and unknown names are
                    // ignored. The order of children in the file therefore doesn't matter, and
                    // extra elements are harmless. fValue and iValue are zeroed just above for
                    // each child, so a number a parse does not set falls back to 0 instead of the
                    // previous element's value.
                    switch (elementName)
                    {
                        case "Name":
                            // The name is trimmed, so text "  Portrait  " is stored and later used
                            // as the key "Portrait".
                            item.Name = elementValue.Trim();
                            break;
                        case "Blackness":
                            // floatParse receives the trimmed text and fValue by ref, and whatever
                            // it leaves in fValue is stored. Every float field below follows this
                            // same pattern.
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Blackness = fValue;
                            break;
                        case "Contrast":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Contrast = fValue;
                            break;
                        case "Exposure":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Exposure = fValue;
                            break;
                        case "Highlight":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Highlight = fValue;
                            break;
                        case "Saturation":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Saturation = fValue;
                            break;
                        case "Sharpness":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Sharpness = fValue;
                            break;
                        case "FillLight":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.FillLight = fValue;
                            break;
                        case "ColorAdjustR":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAdjustR = fValue;
                            break;
                        case "ColorAdjustG":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAdjustG = fValue;
                            break;
                        case "ColorAdjustB":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAdjustB = fValue;
                            break;
                        case "WhiteBalance":
                            // Int32.TryParse sets iValue to 0 when parsing fails. "5500" gives
                            // 5500, while "abc" or "55.5" gives 0 with no error, and every int
                            // field below behaves the same way.
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.WhiteBalance = iValue;
                            break;
                        case "ColorTemp":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.ColorTemp = iValue;
                            break;
                        case "ColorMode":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.ColorMode = iValue;
                            break;
                        // This element name must stay identical to the one written in outColor,
                        // character for character, or saved values will silently not read back.
                        case "HiglhightCorrection":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.HilightCorrection = fValue;
                            break;
                        case "NoiseReductionChroma":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ChromaNoise = fValue;
                            break;
                        case "NoiseReductionLuma":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.LumaNoise = fValue;
                            break;
                        case "NoiseReductionBanding":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.BandingNoise = fValue;
                            break;
                        case "ColorAberrationSwitch":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.ColorAberrationSW = iValue;
                            break;
                        case "ColorAberrationProfile":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAberrationProfile = fValue;
                            break;
                        case "ColorAberrationRed":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAberrationRed = fValue;
                            break;
                        case "ColorAberrationBlue":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAberrationBlue = fValue;
                            break;
                        case "DefringeSwitch":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.DefringeSW = iValue;
                            break;
                        case "DefringeGreenHue":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.DefringeGreenHue = fValue;
                            break;
                        case "DefringeGreenRange":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.DefringeGreenRange = fValue;
                            break;
                        case "DefringeGreenFuzziness":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.DefringeGreenFuzziness = fValue;
                            break;
                        case "DefringeMagentaHue":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.DefringeMagentaHue = fValue;
                            break;
                        case "DefringeMagentaRange":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.DefringeMagentaRange = fValue;
                            break;
                        case "DefringeMagentaFuzziness":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.DefringeMagentaFuzziness = fValue;
                            break;
                        // Read as an int. The BW section uses the same element name, but getBW
                        // handles it separately because it sits under a different parent.
                        case "AspectRatioEnum":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.AspectRatioEnum = iValue;
                            break;
                        case "HighlightPixelCollection":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.HP_Correction = fValue;
                            break;
                        case "NoiseResidual":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ResidualNoise = fValue;
                            break;
                        case "ToneCurveEditorHighlight":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.HighlightCurve = fValue;
                            break;
                        case "ToneCurveEditorLight":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.LightCurve = fValue;
                            break;
                        case "ToneCurveEditorDark":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.DarkCurve = fValue;
                            break;
                        case "ToneCurveEditorShadow":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ShadowCurve = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider1st":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.range1 = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider2nd":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.range2 = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider3rd":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.range3 = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider4th":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.range4 = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider5th":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.range5 = fValue;
                            break;
                        // The color tone-curve preset is parsed as an int, whereas the monochrome
                        // preset in getBW is parsed as a float.
                        case "ToneCurveEditorStringColor":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.ColorTornCurvPreset = iValue;
                            break;
                        case "ShadingCorrectionSwitchColor":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.ColorShadingCorrectSW = iValue;
                            break;
                        case "ShadingCorrectionRedColor":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorShadingCorrectRed = fValue;
                            break;
                        case "ShadingCorrectionBlueColor":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorShadingCorrectBlue = fValue;
                            break;
                        case "ColorModeEffectSlider":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorModeEffetSlider = fValue;
                            break;
                        case "VignettingProfileSwitchColor":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.ColorVignettingProfileSW = iValue;
                            break;
                        case "VignettingManualRadiusColor":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorVignettingRadius = fValue;
                            break;
                        case "VignettingManualAmountColor":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorVignettingAmount = fValue;
                            break;
                        case "DistortionProfileSwitchColor":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.ColorDistortionProfileSW = iValue;
                            break;
                        case "DistortionProfileControlColor":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorDistortionProfileControl = fValue;
                            break;
                        case "DiffractionSwitchColor":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.ColorDiffractionSW = iValue;
                            break;
                        case "ColorAberrationControl":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAberrationControl = fValue;
                            break;
                        // Last color case. A child whose name matches none of the cases falls
                        // through with the item unchanged.
                        case "DuoTonePreset":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.DuoTonePreset = iValue;
                            break;
                    }
                    // This check sits inside the child loop, so addColor runs once for every child
                    // node, each time with the same item object. The key is whatever Name the item
                    // holds at that moment, so calls made before the Name child is reached use an
                    // earlier Name value. Because it is one object, every stored reference ends up
                    // showing the item's final field values.
                    if (customAdjust != null)
                    {
                        // Caller-supplied container, which only the public overload provides.
                        customAdjust.addColor(item.Name, item);
                    }
                    else
                    {
                        // Default container when no argument was given, which is the initialize
                        // path.
                        m_customAdjust.addColor(item.Name, item);
                    }
                }

            }
        }

        /// <summary>
        /// モノクロ画像項目の値取得
        /// </summary>
        /// <param name="xmlDoc">xmlファイル情報</param>
        private void getBW(XmlDocument xmlDoc, CustomAdjust customAdjust = null)
        {
            // Follows the same pattern as getColor for the BW section. Most element names here
            // carry a _BW or Monochrome suffix, while AspectRatioEnum shares its name with the
            // color section.
            XmlNodeList BWSettings = xmlDoc.SelectNodes("Custom/Adj/BW/Setting");
            float fValue = 0.0f;
            int iValue   = 0;

            foreach (var Setting in BWSettings)
            {
                XmlNodeList childList = ((XmlNode)Setting).ChildNodes;
                // One fresh BW entry per Setting element, so entries never share fields across
                // Settings.
                CustomAdjustBWEntry item = new CustomAdjustBWEntry();

                foreach (XmlNode bwAdj in childList)
                {
                    //float型変数に初期値代入
                    fValue = 0.0f;
                    //int型変数に初期値代入
                    iValue = 0;

                    string elementName = bwAdj.LocalName;
                    string elementValue = bwAdj.InnerText;

                    // Same exact, case-sensitive dispatch as in getColor, with fValue and iValue
                    // zeroed for each child just above. Unknown names are skipped.
                    switch (elementName)
                    {
                        case "Name_BW":
                            item.Name = elementValue.Trim();
                            break;
                        case "Blackness_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Blackness = fValue;
                            break;
                        case "Contrast_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Contrast = fValue;
                            break;
                        case "Exposure_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Exposure = fValue;
                            break;
                        case "Highlight_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Highlight = fValue;
                            break;
                        case "Sharpness_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Sharpness = fValue;
                            break;
                        case "FillLight_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.FillLight = fValue;
                            break;
                        case "ColorMixerR":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAdjustR = fValue;
                            break;
                        case "ColorMixerG":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAdjustG = fValue;
                            break;
                        case "ColorMixerB":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ColorAdjustB = fValue;
                            break;
                        case "FilmGrainSwitch":
                            // The comparison is exact and case-sensitive after trimming. Only
                            // "OFF" turns film grain off, while "off", "0", empty text or anything
                            // else turns it on. outBW writes exactly "ON" or "OFF", so a saved
                            // value reads back the same.
                            if (elementValue.Trim() == "OFF")
                            {
                                item.State = false;
                            }
                            else
                            {
                                item.State = true;
                            }
                            break;
                        case "FilmGrainSize":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Size = fValue;
                            break;
                        case "FilmGrainRoughness":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.Roughness = fValue;
                            break;
                        case "NoiseReductionLuma_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.LumaNoiseBW = fValue;
                            break;
                        case "NoiseReductionBanding_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.BandingNoiseBW = fValue;
                            break;
                        // This switch is parsed as a float and stored in a float field, unlike the
                        // int-parsed profile switches further down. outBW writes it back with the
                        // float's ToString.
                        case "VignettingSwitch":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.VignettingSwitch = fValue;
                            break;
                        case "VignettingMidPoint":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.VignettingMidPoint = fValue;
                            break;
                        case "VignettingAmount":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.VignettingAmount = fValue;
                            break;
                        case "MonoToneR":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ToneR = fValue;
                            break;
                        case "MonoToneG":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ToneG = fValue;
                            break;
                        case "MonoToneB":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ToneB = fValue;
                            break;
                        case "AspectRatioEnum":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.AspectRatioEnum = iValue;
                            break;
                        case "HighlightPixelCollectionBW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.HP_CorrectionBW = fValue;
                            break;
                        case "NoiseResidual_BW":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ResidualNoiseBW = fValue;
                            break;
                        case "ToneCurveEditorHighlightMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoHighlightCurve = fValue;
                            break;
                        case "ToneCurveEditorLightMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoLightCurve = fValue;
                            break;
                        case "ToneCurveEditorDarkMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoDarkCurve = fValue;
                            break;
                        case "ToneCurveEditorShadowMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoShadowCurve = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider1stMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoRange1 = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider2ndMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoRange2 = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider3rdMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoRange3 = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider4thMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoRange4 = fValue;
                            break;
                        case "ToneCurveEditorRangeSlider5thMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoRange5 = fValue;
                            break;
                        case "ToneCurveEditorStringMonochrome":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.MonoTornCurvPreset = iValue;
                            break;
                        case "ShadingCorrectionSwitchMonochrome":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.MonoShadingCorrectSW = iValue;
                            break;
                        case "ShadingCorrectionRedMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoShadingCorrectRed = fValue;
                            break;
                        case "ShadingCorrectionBlueMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoShadingCorrectBlue = fValue;
                            break;
                        // The monochrome tone preset is parsed as a float, unlike the int color
                        // preset in getColor.
                        case "MonochromeTonePreset":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.TonePreset = fValue;
                            break;
                        case "MonochromeToneEffectSlider":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.ToneEffectSlider = fValue;
                            break;
                        case "VignettingProfileSwitchMonochrome":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.MonoVignettingProfileSW = iValue;
                            break;
                        case "VignettingManualRadiusMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoVignettingRadius = fValue;
                            break;
                        case "VignettingManualAmountMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoVignettingAmount = fValue;
                            break;
                        case "DistortionProfileSwitchMonochrome":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.MonoDistortionProfileSW = iValue;
                            break;
                        case "DistortionProfileControlMonochrome":
                            DortanexPhotoProUtility.floatParse(elementValue.Trim(), ref fValue);
                            item.MonoDistortionProfileControl = fValue;
                            break;
                        case "DiffractionSwitchMonochrome":
                            Int32.TryParse(elementValue.Trim(), out iValue);
                            item.MonoDiffractionSW = iValue;
                            break;
                    }
                    // As in getColor, this runs once per child node, passing the same item under
                    // whatever Name it holds so far.
                    if (customAdjust != null)
                    {
                        customAdjust.addBW(item.Name, item);
                    }
                    else
                    {
                        m_customAdjust.addBW(item.Name, item);
                    }
                }
            }
        }

        /// <summary>
        /// コンフィグファイル出力処理
        /// </summary>
        /// <param name="filePath">保存したいファイルパス</param>
        public void writeSettingXml(String filePath = null)
        {
            // A null argument selects m_xmlPath, which only initialize sets, while any other path
            // writes there instead. The null encoding argument makes the writer produce UTF-8.
            // XmlTextWriter creates the file or overwrites an existing one.
            XmlTextWriter writer = new XmlTextWriter((filePath == null) ? m_xmlPath : filePath, null);
            // Indentation changes only the layout. Reading is unaffected, because XmlDocument.Load
            // drops insignificant whitespace by default.
            writer.Formatting = System.Xml.Formatting.Indented;
            writer.WriteStartDocument();
            // The nesting Custom/Adj/Color and Custom/Adj/BW must match the XPath expressions in
            // getColor and getBW. Renaming any level here would make the saved file load as empty.
            writer.WriteStartElement("Custom");
            writer.WriteStartElement("Adj");
            writer.WriteStartElement("Color");

            outColor(writer);
            // Color is closed before BW opens, so the two sections become siblings under Adj, as
            // the readers expect.
            writer.WriteEndElement();
            writer.WriteStartElement("BW");
            outBW(writer);
            writer.WriteEndElement();
            // These two calls close Adj and then Custom. WriteEndDocument then ends the document.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndDocument();
            // Flush and then Close push buffered output to disk and release the file. Until Close
            // runs, the file on disk may be incomplete.
            writer.Flush();
            writer.Close();
        }
       
        private void outColor(XmlTextWriter writer)
        {
            // Iterates the color list through the customAdjust property, so it saves whichever
            // container is currently assigned. An empty list produces an empty Color element,
            // which reads back as no entries.
            foreach (var it in customAdjust.colorList)
            {
                string key = it.Key;
                CustomAdjustColorEntry value = it.Value;

                writer.WriteStartElement("Setting");
                // The Name is written from the entry itself rather than from the list key, and
                // getColor reads it back from this element.
                writer.WriteElementString("Name", value.Name);
                // ToString uses the current culture, so 0.5 may be written as "0.5" or "0,5"
                // depending on the machine. Reading it back relies on floatParse accepting that
                // same form.
                writer.WriteElementString("Blackness", value.Blackness.ToString());
                writer.WriteElementString("Contrast", value.Contrast.ToString());
                writer.WriteElementString("Exposure", value.Exposure.ToString());
                writer.WriteElementString("Highlight", value.Highlight.ToString());
                writer.WriteElementString("Saturation", value.Saturation.ToString());
                writer.WriteElementString("Sharpness", value.Sharpness.ToString());
                writer.WriteElementString("FillLight", value.FillLight.ToString());
                writer.WriteElementString("ColorAdjustR", value.ColorAdjustR.ToString());
                writer.WriteElementString("ColorAdjustG", value.ColorAdjustG.ToString());
                writer.WriteElementString("ColorAdjustB", value.ColorAdjustB.ToString());
                writer.WriteElementString("WhiteBalance", value.WhiteBalance.ToString());
                writer.WriteElementString("ColorTemp", value.ColorTemp.ToString());
                writer.WriteElementString("ColorMode", value.ColorMode.ToString());
                // Written under the same element name that getColor matches, so this value
                // round-trips.
                writer.WriteElementString("HiglhightCorrection", value.HilightCorrection.ToString());
                writer.WriteElementString("NoiseReductionChroma", value.ChromaNoise.ToString());
                writer.WriteElementString("NoiseReductionLuma", value.LumaNoise.ToString());
                writer.WriteElementString("NoiseReductionBanding", value.BandingNoise.ToString());
                writer.WriteElementString("NoiseResidual", value.ResidualNoise.ToString());
                writer.WriteElementString("ColorAberrationSwitch", value.ColorAberrationSW.ToString());
                writer.WriteElementString("ColorAberrationProfile", value.ColorAberrationProfile.ToString());
                writer.WriteElementString("ColorAberrationRed", value.ColorAberrationRed.ToString());
                writer.WriteElementString("ColorAberrationBlue", value.ColorAberrationBlue.ToString());
                writer.WriteElementString("DefringeSwitch", value.DefringeSW.ToString());
                writer.WriteElementString("DefringeGreenHue", value.DefringeGreenHue.ToString());
                writer.WriteElementString("DefringeGreenRange", value.DefringeGreenRange.ToString());
                writer.WriteElementString("DefringeGreenFuzziness", value.DefringeGreenFuzziness.ToString());
                writer.WriteElementString("DefringeMagentaHue", value.DefringeMagentaHue.ToString());
                writer.WriteElementString("DefringeMagentaRange", value.DefringeMagentaRange.ToString());
                writer.WriteElementString("DefringeMagentaFuzziness", value.DefringeMagentaFuzziness.ToString());
                writer.WriteElementString("AspectRatioEnum", value.AspectRatioEnum.ToString());
                writer.WriteElementString("HighlightPixelCollection", value.HP_Correction.ToString());
                writer.WriteElementString("ToneCurveEditorHighlight", value.HighlightCurve.ToString());
                writer.WriteElementString("ToneCurveEditorLight",value.LightCurve.ToString());
                // Shadow is written before Dark, unlike the order in getColor. This is harmless
                // because reading dispatches by name.
                writer.WriteElementString("ToneCurveEditorShadow",value.ShadowCurve.ToString());
                writer.WriteElementString("ToneCurveEditorDark", value.DarkCurve.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider1st", value.range1.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider2nd", value.range2.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider3rd", value.range3.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider4th", value.range4.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider5th", value.range5.ToString());
                writer.WriteElementString("ToneCurveEditorStringColor", value.ColorTornCurvPreset.ToString());
                writer.WriteElementString("ShadingCorrectionSwitchColor", value.ColorShadingCorrectSW.ToString());
                writer.WriteElementString("ShadingCorrectionRedColor", value.ColorShadingCorrectRed.ToString());
                writer.WriteElementString("ShadingCorrectionBlueColor", value.ColorShadingCorrectBlue.ToString());
                writer.WriteElementString("ColorModeEffectSlider", value.ColorModeEffetSlider.ToString());
                writer.WriteElementString("VignettingProfileSwitchColor", value.ColorVignettingProfileSW.ToString());
                writer.WriteElementString("VignettingManualRadiusColor", value.ColorVignettingRadius.ToString());
                writer.WriteElementString("VignettingManualAmountColor", value.ColorVignettingAmount.ToString());
                writer.WriteElementString("DistortionProfileSwitchColor", value.ColorDistortionProfileSW.ToString());
                writer.WriteElementString("DistortionProfileControlColor", value.ColorDistortionProfileControl.ToString());
                writer.WriteElementString("DiffractionSwitchColor", value.ColorDiffractionSW.ToString());
                writer.WriteElementString("ColorAberrationControl", value.ColorAberrationControl.ToString());
                writer.WriteElementString("DuoTonePreset", value.DuoTonePreset.ToString());
                writer.WriteEndElement();
            }
        }

        private void outBW(XmlTextWriter writer)
        {
            // Same pattern as outColor, applied to the BW list of the current container.
            foreach (var it in customAdjust.bwList)
            {
                string key = it.Key;
                CustomAdjustBWEntry value = it.Value;

                writer.WriteStartElement("Setting");
                writer.WriteElementString("Name_BW", value.Name);
                writer.WriteElementString("Blackness_BW", value.Blackness.ToString());
                writer.WriteElementString("Contrast_BW", value.Contrast.ToString());
                writer.WriteElementString("Exposure_BW", value.Exposure.ToString());
                writer.WriteElementString("Highlight_BW", value.Highlight.ToString());
                writer.WriteElementString("Sharpness_BW", value.Sharpness.ToString());
                writer.WriteElementString("FillLight_BW", value.FillLight.ToString());
                writer.WriteElementString("ColorMixerR", value.ColorAdjustR.ToString());
                writer.WriteElementString("ColorMixerG", value.ColorAdjustG.ToString());
                writer.WriteElementString("ColorMixerB", value.ColorAdjustB.ToString());
                // The boolean is written as "ON" or "OFF" to match the exact "OFF" test in getBW.
                // A false State gives "OFF", and anything else gives "ON".
                String filmGrainSW = "ON";
                if (value.State == false)
                {
                    filmGrainSW = "OFF";
                }
                writer.WriteElementString("FilmGrainSwitch", filmGrainSW);
                writer.WriteElementString("FilmGrainSize", value.Size.ToString());
                writer.WriteElementString("FilmGrainRoughness", value.Roughness.ToString());
                writer.WriteElementString("NoiseReductionLuma_BW", value.LumaNoiseBW.ToString());
                writer.WriteElementString("NoiseReductionBanding_BW", value.BandingNoiseBW.ToString());
                writer.WriteElementString("NoiseResidual_BW", value.ResidualNoiseBW.ToString());
                writer.WriteElementString("VignettingSwitch", value.VignettingSwitch.ToString());
                writer.WriteElementString("VignettingMidPoint", value.VignettingMidPoint.ToString());
                writer.WriteElementString("VignettingAmount", value.VignettingAmount.ToString());
                writer.WriteElementString("MonoToneR", value.ToneR.ToString());
                writer.WriteElementString("MonoToneG", value.ToneG.ToString());
                writer.WriteElementString("MonoToneB", value.ToneB.ToString());
                // Same element name as in the color section. It is read back separately because it
                // sits under the BW parent.
                writer.WriteElementString("AspectRatioEnum", value.AspectRatioEnum.ToString());
                writer.WriteElementString("HighlightPixelCollectionBW", value.HP_CorrectionBW.ToString());
                writer.WriteElementString("ToneCurveEditorHighlightMonochrome",value.MonoHighlightCurve.ToString());
                writer.WriteElementString("ToneCurveEditorLightMonochrome", value.MonoLightCurve.ToString());
                writer.WriteElementString("ToneCurveEditorDarkMonochrome",value.MonoDarkCurve.ToString());
                writer.WriteElementString("ToneCurveEditorShadowMonochrome",value.MonoShadowCurve.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider1stMonochrome", value.MonoRange1.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider2ndMonochrome", value.MonoRange2.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider3rdMonochrome", value.MonoRange3.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider4thMonochrome", value.MonoRange4.ToString());
                writer.WriteElementString("ToneCurveEditorRangeSlider5thMonochrome", value.MonoRange5.ToString());
                writer.WriteElementString("ToneCurveEditorStringMonochrome", value.MonoTornCurvPreset.ToString());
                writer.WriteElementString("ShadingCorrectionSwitchMonochrome", value.MonoShadingCorrectSW.ToString());
                writer.WriteElementString("ShadingCorrectionRedMonochrome", value.MonoShadingCorrectRed.ToString());
                writer.WriteElementString("ShadingCorrectionBlueMonochrome", value.MonoShadingCorrectBlue.ToString());
                // The tone preset is written from a float, matching the float parse in getBW.
                writer.WriteElementString("MonochromeTonePreset", value.TonePreset.ToString());
                writer.WriteElementString("MonochromeToneEffectSlider", value.ToneEffectSlider.ToString());
                writer.WriteElementString("VignettingProfileSwitchMonochrome", value.MonoVignettingProfileSW.ToString());
                writer.WriteElementString("VignettingManualRadiusMonochrome", value.MonoVignettingRadius.ToString());
                writer.WriteElementString("VignettingManualAmountMonochrome", value.MonoVignettingAmount.ToString());
                writer.WriteElementString("DistortionProfileSwitchMonochrome", value.MonoDistortionProfileSW.ToString());
                writer.WriteElementString("DistortionProfileControlMonochrome", value.MonoDistortionProfileControl.ToString());
                writer.WriteElementString("DiffractionSwitchMonochrome", value.MonoDiffractionSW.ToString());
                writer.WriteEndElement();
            }
        }
    }
}
