/*
 * Chooses which image-processing DLL capability entry to use for a RAW file from a list of
 * candidates, keyed on X3F file version, camera model, process version and firmware version. The
 * public selector calls the private search helper once, or twice when the limit flag is off, and
 * in that second case merges the two results into one capability object. The helper either
 * searches with the caller's process version directly or, for a few older file versions, first
 * derives one from model and firmware through the public process-version mapper. Every search
 * returns the first qualifying list entry in list order, or null when none qualifies.
 */
using System;

using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// SelectDllCapabilityDataクラス
    /// </summary>
    public class SelectDllCapabilityData
    {
        /// <summary>
        ///  コンストラクタ
        /// </summary>
        public SelectDllCapabilityData()
        { }

        /// <summary>
        // デストラクタ
        /// </summary>
        ~SelectDllCapabilityData()
        { }

        /// <summary>
        /// 画像処理DLLの選択を行う。
        /// </summary>
        /// <param name="clsDllCapabilityDataList">画像処理DLLの機能の一覧</param>
        /// <param name="uiX3FileVersion">X3Fのファイルバージョン</param>
        /// <param name="sCammodel">カメラモデル</param>
        /// <param name="ulProcessVersion">プロセスバージョン</param>
        /// <param name="sFirmVersion">ファームウェアバージョン</param>
        /// <param name="bLimit">TIFFへの出力に使用するDLLの機能の制限フラグ</param>
        public static ClassDllCapabilityData selectDllCapabilityData(System.Collections.Generic.List<ClassDllCapabilityData> clsDllCapabilityDataList, UInt32 uiX3FileVersion, string sCammodel, UInt64 ulProcessVersion, string sFirmVersion, bool bLimit)
        {
            // With bLimit set, the result is exactly what the helper returns for the caller's
            // arguments, null included; otherwise two lookups are made and combined.
            ClassDllCapabilityData clsSelDllCapabilityData = null;
            if (bLimit)
            {
                // TIFFへの出力に使用するDLLの機能の制限フラグがONの場合

                // 画像処理DLLを選択し返却する
                clsSelDllCapabilityData = selectDllCapabilityDataSub(clsDllCapabilityDataList, uiX3FileVersion, sCammodel, ulProcessVersion, sFirmVersion);
            }
            else
            {
                // エラー対応No.36201 TIFF、JPEG13bitデータの自動圧縮機能対応
                ClassDllCapabilityData clsTiff16DllCapabilityData = null;
                // Created before either lookup so that Copy has a target; it becomes the result
                // only when both lookups succeed.
                ClassDllCapabilityData clsJne13bitDllCapabilityData = new ClassDllCapabilityData();

                // 画像処理DLLを選択し返却する ※X3Fバリ，旧カメラ現像用
                clsSelDllCapabilityData = selectDllCapabilityDataSub(clsDllCapabilityDataList, 0, "", 18446181123756130304ul, "1.02");

                // 画像処理DLLを選択し返却する
                clsTiff16DllCapabilityData = selectDllCapabilityDataSub(clsDllCapabilityDataList, uiX3FileVersion, sCammodel, ulProcessVersion, sFirmVersion);
                // The first lookup passes file version 0 with a fixed process version and firmware
                // string, so only the helper's file-version-0 branch can match it; the second uses
                // the caller's own values. If either lookup fails, the whole selection returns
                // null rather than half a result.
                if (clsSelDllCapabilityData == null || clsTiff16DllCapabilityData == null)
                {
                    return null;
                }

                // The merged object starts from the fixed-version selection. The assignments below
                // then take handle, process version, width, height, rotation and process mode from
                // the caller-version selection, so every other field keeps what Copy set from the
                // first selection.
                clsSelDllCapabilityData.Copy(ref clsJne13bitDllCapabilityData);

                // 32bit換算での画像処理DLLのハンドルを,回転角数を設定する
                clsJne13bitDllCapabilityData.hdlDortanexDll = clsTiff16DllCapabilityData.hdlDortanexDll;
                clsJne13bitDllCapabilityData.ulProcessVersion = clsTiff16DllCapabilityData.ulProcessVersion;
                clsJne13bitDllCapabilityData.usWidth = clsTiff16DllCapabilityData.usWidth;
                clsJne13bitDllCapabilityData.usHeight = clsTiff16DllCapabilityData.usHeight;
                clsJne13bitDllCapabilityData.usRotate = clsTiff16DllCapabilityData.usRotate;

                // カメラ毎VRGLファイルをTIFF16に適用出来ない為、JPEG用の処理モードに変更する
                clsJne13bitDllCapabilityData.usProcessMode = clsTiff16DllCapabilityData.usProcessMode;
                clsSelDllCapabilityData = clsJne13bitDllCapabilityData;
            }
            // In the non-limited mode this returns the combined instance built above.
            return clsSelDllCapabilityData;
        }

        /// <summary>
        /// 画像処理DLLの選択を行う。
        /// </summary>
        /// <param name="clsDllCapabilityDataList">画像処理DLLの機能の一覧</param>
        /// <param name="uiX3FileVersion">X3Fのファイルバージョン</param>
        /// <param name="sCammodel">カメラモデル</param>
        /// <param name="ulProcessVersion">プロセスバージョン</param>
        /// <param name="sFirmVersion">ファームウェアバージョン</param>
        /// <returns>選択した画像処理DLLの機能</returns>
        private static ClassDllCapabilityData selectDllCapabilityDataSub(System.Collections.Generic.List<ClassDllCapabilityData> clsDllCapabilityDataList, UInt32 uiX3FileVersion, string sCammodel, UInt64 ulProcessVersion, string sFirmVersion)
        {
            // Three schemes are chosen by file version: four literal legacy values, any value from
            // 262144 up, and exactly 0. Within each scheme the list is scanned in order and the
            // first entry meeting that scheme's conditions is returned, so when several entries
            // qualify, list order decides which one wins. An empty list yields null in every
            // scheme.
            UInt64 ulSelectedProcessVersion = 0;

            // This is the only branch where sCammodel and sFirmVersion are read and the
            // ulProcessVersion argument is ignored: the version searched for comes from
            // selectusProcessVersion instead.
            if (uiX3FileVersion == 131074u ||
                uiX3FileVersion == 131075u ||
                uiX3FileVersion == 196608u ||
                uiX3FileVersion == 196609u)
            {
                // 旧カメラの場合
                selectusProcessVersion(uiX3FileVersion, sCammodel, sFirmVersion, ref ulSelectedProcessVersion);
                // ILLEGAL means the mapper did not recognise the model for that file version; the
                // search is skipped and the method falls through to null.
                if (ulSelectedProcessVersion != ClassImageProcessingConst.ulProcessVersionILLEGAL)
                {
                    UInt64 ulBegin = 0;
                    // ulEnd is not an upper bound: a candidate qualifies only if its major bits
                    // equal ulEnd exactly and its whole value is at least the derived version.
                    // Derived versions whose major part equals the F20DP20 constant search the
                    // group whose major bits equal 562949953421312 instead of the default group.
                    UInt64 ulEnd = 281474976710656ul;
                    UInt64 ulMajorVersion = (ulSelectedProcessVersion & ClassImageProcessingConst.ulMajorVersionMask);
                    if (ulMajorVersion == ClassImageProcessingConst.ulMajorVersionF20DP20)
                    {
                        // DP1で範囲が被ってしまう機種用の対応
                        ulBegin = ulMajorVersion;
                        ulEnd = 562949953421312ul;
                    }

                    // First qualifying entry wins, not the one closest to the derived version.
                    foreach (ClassDllCapabilityData clsDllCapabilityData in clsDllCapabilityDataList)
                    {
                        UInt64 ulCompareMajorProcessVersion = clsDllCapabilityData.ulProcessVersion;

                        // Example: with the default group, an entry whose major bits equal ulEnd
                        // but whose whole value is below the derived version is passed over, and
                        // the scan continues to later entries in the same group.
                        if (ulBegin <= ulSelectedProcessVersion && ulSelectedProcessVersion <= ulCompareMajorProcessVersion &&
                            ulEnd == (ulCompareMajorProcessVersion & ClassImageProcessingConst.ulMajorVersionMask))
                        {
                            // 該当機種用の画像処理DLL・対応メジャーバージョンに収まる場合は該当機能を返却
                            return clsDllCapabilityData;
                        }
                    }
                }
            }
            else if (262144u <= uiX3FileVersion)
            {
                // v4.0 以降（SD1 Merrill 以降のカメラ用）
                // プロセスバージョンでの処理内容分岐
                if (ulProcessVersion >= ClassImageProcessingConst.ulProcessVersionF23M7 && ulProcessVersion < ClassImageProcessingConst.ulProcessVersionTiger)
                {
                    // v4.0 を設定


                    ulSelectedProcessVersion = ulProcessVersion & ClassImageProcessingConst.ulMajorMinorVersionMask;

                    foreach (ClassDllCapabilityData clsDllCapabilityData in clsDllCapabilityDataList)
                    {
                        // A candidate must pass every test: its major and minor bits are at least
                        // those of the input, its whole value lies in the fixed inclusive window
                        // from 844424930131968 to 844429225295872, and its whole value is at least
                        // the input's.
                        if ((clsDllCapabilityData.ulProcessVersion & ClassImageProcessingConst.ulMajorMinorVersionMask) >= ulSelectedProcessVersion &&
                              clsDllCapabilityData.ulProcessVersion >= 844424930131968ul &&
                              clsDllCapabilityData.ulProcessVersion <= 844429225295872ul &&
                              clsDllCapabilityData.ulProcessVersion >= ulProcessVersion)
                        {
                            return clsDllCapabilityData;
                        }
                    }
                }
                // This window begins exactly where the previous one ends, and both are half-open,
                // so an input runs at most one of the two searches. Here the input only selects
                // the window; the first entry in the fixed inclusive range is returned regardless
                // of how close its version is. Inputs at KN410 or above give null in this branch.
                if (ulProcessVersion >= ClassImageProcessingConst.ulProcessVersionTiger && ulProcessVersion < ClassImageProcessingConst.ulProcessVersionKN410)
                {
                    // 20130314 Tigerで特殊無限遠補正対応したDLLを使用するように変更
                    ulSelectedProcessVersion = ulProcessVersion & ClassImageProcessingConst.ulMajorVersionMask;

                    foreach (ClassDllCapabilityData clsDllCapabilityData in clsDllCapabilityDataList)
                    {
                        if (clsDllCapabilityData.ulProcessVersion >= 1125899906842624ul &&
                            clsDllCapabilityData.ulProcessVersion <= 1125899906908160ul)
                        {
                            return clsDllCapabilityData;
                        }
                    }
                }
            }
            else if (uiX3FileVersion == 0u)
            {
                // The public selector's fixed-version lookup also enters here. Only the input's
                // major bits are kept, and they are used by the format match below.
                ulSelectedProcessVersion = ulProcessVersion & ClassImageProcessingConst.ulMajorVersionMask;
                // Ein-Si800以降、かつTIFF16bit形式、かつJPEG8bit形式以外
                if (ulProcessVersion >= ClassImageProcessingConst.ulProcessVersionKN410 &&
                  ulProcessVersion < ClassImageProcessingConst.ulProcessVersionTIFF16)
                {
                    // Inputs from KN410 up to but excluding TIFF16 take the first entry in the
                    // fixed inclusive range. If no entry is in range, the format match below is
                    // still tried before null.
                    foreach (ClassDllCapabilityData clsDllCapabilityData in clsDllCapabilityDataList)
                    {
                        if (clsDllCapabilityData.ulProcessVersion >= 1688849860263936ul &&
                            clsDllCapabilityData.ulProcessVersion <= 1970324836974592ul)
                        {
                            return clsDllCapabilityData;
                        }
                    }
                }
                // Only major bits are compared, so any input whose major part equals the TIFF16 or
                // JPEGTIFF8 constant matches here whatever its lower bits are. The entry returned
                // is the first whose own major bits are the same.
                if (ulSelectedProcessVersion == ClassImageProcessingConst.ulProcessVersionTIFF16 ||
                  ulSelectedProcessVersion == ClassImageProcessingConst.ulProcessVersionJPEGTIFF8)
                {
                    // 22.02.14 TIFF形式・JPEG8bit形式
                    foreach (ClassDllCapabilityData clsDllCapabilityData in clsDllCapabilityDataList)
                    {
                        if ((clsDllCapabilityData.ulProcessVersion & ClassImageProcessingConst.ulMajorVersionMask) ==
                            ulSelectedProcessVersion)
                        {
                            return clsDllCapabilityData;
                        }
                    }
                }
            }

            // Reached when the file version fits none of the three schemes (for example 65536, or
            // 131073 just below the legacy values), when the mapper gives ILLEGAL, when the
            // process version falls outside every window, or when no list entry qualifies.
            return null;
        }

        /// <summary>
        /// プロセスバージョンの選択を行う。
        /// </summary>
        public static void selectusProcessVersion(UInt32 uiX3FileVersion, string sCammodel, string sFirmVersion, ref UInt64 ulProcessVersion)
        {
            // ulProcessVersion is written on every path, so its incoming value is never read. The
            // choice depends first on the file-version constant, then on the model name compared
            // by exact, case-sensitive string equality, and for some models on the firmware string
            // parsed as a float. Any unrecognised file version or model gives ILLEGAL. sCammodel
            // must not be null, because each test calls Equals on it.
            if (uiX3FileVersion == ClassImageProcessingConst.uiX3FileVersion_v20)
            {
                // The v20 models map to fixed versions with no firmware check.
                if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD9))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF7;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD10))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF7N;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD14))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13B;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP1))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M4;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP1S))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M4S;
                }
                else
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
                }
            }
            else if (uiX3FileVersion == ClassImageProcessingConst.uiX3FileVersion_v23)
            {
                // The v23 branch recognises a later set of models, and for SD1 and the DP Merrill
                // models it consults firmware.
                if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP2))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP2S))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5S;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD15))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5A;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP1X))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5X1;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP2X))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5X2;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD1))
                {
                    //SD1のみファームウェアバージョン情報で処理を分岐
                    try
                    {
                        // There are three firmware bands: up to and including 1stGen gives F20M5,
                        // above 1stGen up to and including 2ndGen gives F20M5_2, and anything
                        // higher gives F20M5_3. For example, a firmware value exactly equal to
                        // 2ndGen falls in the middle band.
                        float fFWVer = 0;
                        DortanexPhotoProUtility.floatParse(sFirmVersion, ref fFWVer);

                        if (fFWVer <= ClassImageProcessingConst.fSD1_FWVersion_1stGen)
                        {
                            //人肌モードの変更後設定を選んでいるが、従来通りの処理を行う私製DLL
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5;
                        }
                        else if (ClassImageProcessingConst.fSD1_FWVersion_1stGen < fFWVer &&
                                    fFWVer <= ClassImageProcessingConst.fSD1_FWVersion_2ndGen)
                        {
                            //0.2以下では人肌モードの変更前・変更後両方の処理を行う私製DLL
                            //ShadeLightEx（感度高めの影部）不適合対応
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_2;
                        }
                        else
                        {
                            //0.3以上では人肌モードの変更後設定を選び、
                            //人肌の色空間でのみ変更後の暖色処理を追加した私製DLL
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from parsing or comparing falls back to the highest-band
                        // setting.
                        ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                    }

                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD1_Merrill))
                {
                    //SD1 Merrillは1世代目のDLLを使用するので、処理を終了する
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                    // Returns at once with the same value that the top SD1 firmware band uses.
                    // Nothing else follows in the method, so the early return does not change the
                    // result.
                    return;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP1_Merrill) ||
                            sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP2_Merrill) ||
                            sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP3_Merrill))
                {
                    //DP Merrillのファームウェアバージョン情報で処理を分岐
                    try
                    {
                        float fDPMerrillFWVer = 0;
                        DortanexPhotoProUtility.floatParse(sFirmVersion, ref fDPMerrillFWVer);

                        // Only DP2 Merrill reads its firmware threshold: a value at or below
                        // 1stGen keeps DP20M6, and anything above it gets DP20M6_2. DP1 and DP3
                        // Merrill always get DP20M6_2.
                        if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP2_Merrill))
                        {
                            //Ver 1.0以下ではShadeLightEx対応
                            if (fDPMerrillFWVer <= ClassImageProcessingConst.fDP2m_FWVersion_1stGen)
                            {
                                ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6;
                            }
                            else
                            {
                                //PureLightExなど細部の修正箇所があるのでバージョンの変更処理が必要
                                ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                            }
                        }
                        else
                        {
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                        }
                    }
                    catch (Exception)
                    {
                        //PureLightExなど細部の修正箇所があるのでバージョンの変更処理が必要
                        ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                    }
                }
                else
                {
                    // An unknown model under v23 yields ILLEGAL, so the legacy search is skipped.
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
                }
            }
            else if (uiX3FileVersion == ClassImageProcessingConst.uiX3FileVersion_v30)
            {
                // The v30 branch repeats the v23 rules for SD1 and the Merrill models but
                // recognises none of the older models, so DP2 or SD14 with this file version gets
                // ILLEGAL.
                if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD1))
                {
                    //SD1のみファームウェアバージョン情報で処理を分岐
                    try
                    {
                        float fFWVer = 0;
                        DortanexPhotoProUtility.floatParse(sFirmVersion, ref fFWVer);

                        if (fFWVer <= ClassImageProcessingConst.fSD1_FWVersion_1stGen)
                        {
                            //人肌モードの変更後設定を選んでいるが、従来通りの処理を行う正式DLL
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5;
                        }
                        else if (ClassImageProcessingConst.fSD1_FWVersion_1stGen < fFWVer &&
                                    fFWVer <= ClassImageProcessingConst.fSD1_FWVersion_2ndGen)
                        {
                            //0.2以下では人肌モードの変更前・変更後両方の処理を行う正式DLL
                            //ShadeLightEx（感度高めの影部）不適合対応
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_2;
                        }
                        else
                        {
                            //0.3以上では人肌モードの変更後設定を選び、
                            //人肌の色空間でのみ変更後の暖色処理を追加した私製DLL
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                        }
                    }
                    catch (Exception)
                    {
                        // The same fallback applies as under v23: a parse failure maps to the
                        // highest SD1 band.
                        ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                    }
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD1_Merrill))
                {
                    //SD1 Merrillは1世代目のDLLを使用するので、処理を終了する
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                    // This is the same immediate return as under v23, with the same value.
                    return;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP1_Merrill) ||
                            sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP2_Merrill) ||
                            sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP3_Merrill))
                {
                    //DP Merrillのファームウェアバージョン情報で処理を分岐
                    try
                    {
                        float fDPMerrillFWVer = 0;
                        DortanexPhotoProUtility.floatParse(sFirmVersion, ref fDPMerrillFWVer);

                        // As under v23, only DP2 Merrill uses its firmware threshold; the other DP
                        // Merrill models get DP20M6_2.
                        if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP2_Merrill))
                        {
                            //Ver 1.0以下ではShadeLightEx対応
                            if (fDPMerrillFWVer <= ClassImageProcessingConst.fDP2m_FWVersion_1stGen)
                            {
                                ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6;
                            }
                            else
                            {
                                //PureLightExなど細部の修正箇所があるのでバージョンの変更処理が必要
                                ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                            }
                        }
                        else
                        {
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                        }
                    }
                    catch (Exception)
                    {
                        //PureLightExなど細部の修正箇所があるのでバージョンの変更処理が必要
                        ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                    }
                }
                else
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
                }
            }
            else if (uiX3FileVersion == ClassImageProcessingConst.uiX3FileVersion_v31)
            {
                // The v31 branch does no firmware branching. SD1 and SD1 Merrill both map to
                // F20M5, which the other file versions give only to the lowest SD1 firmware band.
                if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD1) ||
                    sCammodel.Equals(ClassImageProcessingConst.CammodelNameSD1_Merrill))
                {
                    //SD1以外にSD1 Merrillも使用するバージョンなので、ファームウェアバージョン情報での条件分岐はしない
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP1_Merrill) ||
                            sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP2_Merrill) ||
                            sCammodel.Equals(ClassImageProcessingConst.CammodelNameDP3_Merrill))
                {
                    //DP Merrillのみだが、不具合修正を行っている初版製品用のバージョン書き込みDLLを使いたい為この処理を行う
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6;
                }
                else
                {
                    // Any other model under v31 gets ILLEGAL.
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
                }
            }
            else
            {
                // File versions other than the four mapped constants always give ILLEGAL, whatever
                // the model or firmware.
                ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
            }

            return;
        }

    }
}
