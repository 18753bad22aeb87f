/*
 * Chooses the entry of a DLL capability list that fits an image, using its X3F file version,
 * camera model string, process version and firmware version. For the older file versions,
 * selectusProcessVersion turns file version, model and firmware into a 64-bit process version.
 * selectDllCapabilityDataSub compares that value, or the caller's own process version for newer or
 * zero file versions, against each entry's ulProcessVersion and returns the first match in list
 * order, or null. selectDllCapabilityData returns that entry directly, or, when bLimit is false,
 * builds an object from the TIFF16 entry that takes the DLL handle, version and image geometry of
 * the matched entry.
 */
using System;
using System.Collections.Generic;
using Dortanex.PhotoPro.Common;
using PreferenceManager;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// DllCapabilityListよりDLLCapabilityDataを選択するクラス
    /// </summary>
    public class SelectDllCapabilityData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectDllCapabilityData()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~SelectDllCapabilityData()
        {
        }

        /// <summary>
        /// DLLCapabilityDataを選択します
        /// </summary>
        /// <param name="clsDllCapabilityDataList">Dllの処理バージョンなどを含んだリスト</param>
        /// <param name="uiX3FileVersion">X3Fファイルバージョン</param>
        /// <param name="sCammodel">カメラの種類</param>
        /// <param name="ulProcessVersion">処理バージョン</param>
        /// <param name="sFirmVersion">ファームウェアのバージョン</param>
        /// <param name="bLimit">SD1のM1.2M2の機能ロックのためのフラグ</param>
        /// <returns>DllCapabilityData</returns>
        public static ClassDllCapabilityData selectDllCapabilityData(List<ClassDllCapabilityData> clsDllCapabilityDataList, uint uiX3FileVersion, string sCammodel, ulong ulProcessVersion, string sFirmVersion, bool bLimit)
        {
            ClassDllCapabilityData dllCapData = null;

            if (bLimit)		// true :機能ロック有り  false :機能ロック無し
            {
                // Returns the list entry itself, so changes a caller makes to the result also
                // change the shared list.
                dllCapData = selectDllCapabilityDataSub(clsDllCapabilityDataList, uiX3FileVersion, sCammodel, ulProcessVersion, sFirmVersion);
            }
            // Iportだけ、dllCapabilityDataを別取りしてコピーする。サーフェイスメモリを2001*1536*6に抑えるため。
            else			// true :機能ロック有り  false :機能ロック無し
            {
                ClassDllCapabilityData ipData = null;
                ClassDllCapabilityData dllCapDataBackup = new ClassDllCapabilityData();
                // With file version 0, the TIFF16 process version masks to itself and lies outside
                // both KN ranges, so this picks the first entry whose top 16 bits are 0xFFFE. The
                // model and firmware arguments are not consulted on that path.
                dllCapData = selectDllCapabilityDataSub(clsDllCapabilityDataList, 0, "", ClassImageProcessingConst.ulProcessVersionTIFF16, "1.02");
                // If either lookup finds no entry, null is returned.
                ipData = selectDllCapabilityDataSub(clsDllCapabilityDataList, uiX3FileVersion, sCammodel, ulProcessVersion, sFirmVersion);
                // Both lookups must succeed, so a missing TIFF16 entry fails the whole selection
                // even when the image's own entry exists.
                if (dllCapData == null || ipData == null)
                {
                    return null;
                }
                // Only the six fields set below come from the image's own entry; the rest stay as
                // Copy left them from the TIFF16 entry.
                dllCapData.Copy(ref dllCapDataBackup);
                dllCapDataBackup.hdlDortanexDll = ipData.hdlDortanexDll;
                dllCapDataBackup.ulProcessVersion = ipData.ulProcessVersion;
                dllCapDataBackup.usWidth = ipData.usWidth;
                dllCapDataBackup.usHeight = ipData.usHeight;
                dllCapDataBackup.usRotate = ipData.usRotate;
                dllCapDataBackup.usProcessMode = ipData.usProcessMode;
                dllCapData = dllCapDataBackup;
            }

            return dllCapData;
        }

        /// <summary>
        /// DLLCapabilityDataを選択(子)
        /// </summary>
        /// <param name="clsDllCapabilityDataList">Dllの処理バージョンなどを含んだリスト</param>
        /// <param name="uiX3FileVersion">X3Fファイルバージョン</param>
        /// <param name="sCammodel">カメラの種類</param>
        /// <param name="ulProcessVersion">処理バージョン</param>
        /// <param name="sFirmVersion">ファームウェアのバージョン</param>
        /// <returns>DllCapabilityData</returns>
        private static ClassDllCapabilityData selectDllCapabilityDataSub(List<ClassDllCapabilityData> clsDllCapabilityDataList,
                                                                                    uint uiX3FileVersion,
                                                                                    string sCammodel,
                                                                                    ulong ulProcessVersion,
                                                                                    string sFirmVersion)
        {
            // Stays 0 unless a branch below assigns it; in the X3F branch, selectusProcessVersion
            // overwrites it on every normal return.
            UInt64 ulProcessVersionData = 0;

            //X3Fファイルバージョンによって処理バージョンを決めなおす
            if ((uiX3FileVersion == (UInt32)XEMIKExKIFileVersion.UIX3IFILE_VERSION_2)
                || (uiX3FileVersion == (UInt32)XEMIKExKIFileVersion.UIX3IFILE_VERSION_REV)
                || (uiX3FileVersion == (UInt32)XEMIKExKIFileVersion.UIX3IFILE_VERSION_3)
                || (uiX3FileVersion == (UInt32)XEMIKExKIFileVersion.UIX3IFILE_VERSION_MERRILL)
                || (uiX3FileVersion == (UInt32)XEMIKExKIFileVersion.UIX3IFILE_VERSION_MERRILL_33))

            {
                // The caller's ulProcessVersion is not used for these file versions; the value
                // comes only from file version, model and firmware.
                selectusProcessVersion(uiX3FileVersion, sCammodel, sFirmVersion, ref ulProcessVersionData);
                if (ulProcessVersionData != ClassImageProcessingConst.ulProcessVersionILLEGAL)
                {
                    UInt64 sMajorVersionMask = 0;
                    // Versions whose major part is not 0x0002 are matched against entries whose
                    // major part is 0x0001, so F7 (0x0000000000000000) and F7N images also resolve
                    // to a 0x0001 entry.
                    UInt64 cmpMajorVersionValue = 0x0001000000000000;
                    UInt64 cmpMajorVersionMask = ulProcessVersionData & ClassImageProcessingConst.ulMajorVersionMask;

                    //20系を選ぶ時は、0x0002 0x0000と 0x0002 0x0001をかぶらない様に選択する
                    if (cmpMajorVersionMask == ClassImageProcessingConst.ulMajorVersionF20DP20)
                    {
                        // For a 0x0002 major part, both bounds move to 0x0002, so only 0x0002
                        // entries can match.
                        sMajorVersionMask = cmpMajorVersionMask;
                        cmpMajorVersionValue = 0x0002000000000000;
                    }
                    foreach (ClassDllCapabilityData dllCapData in clsDllCapabilityDataList)
                    {
                        UInt64 cmpObj = dllCapData.ulProcessVersion;
                        // Takes the first entry in list order whose major part equals
                        // cmpMajorVersionValue and whose version is at least the derived one, not
                        // the closest one. For example, DP20M6 (0x0002000100000000) rejects an
                        // entry 0x0002000000020000 but accepts 0x0002000100010000, and F13M4S
                        // (0x0001000100010000) rejects 0x0001000100000000.
                        if ((sMajorVersionMask <= ulProcessVersionData && ulProcessVersionData <= cmpObj) 
                         && (cmpMajorVersionValue == (cmpObj & ClassImageProcessingConst.ulMajorVersionMask)))
                        {
                            return dllCapData;
                        }
                    }
                }
            }
            else if ((UInt32)0x00040000 <= uiX3FileVersion)
            {
                // Reached only for file versions not listed above that are at least 0x00040000.
                // This block handles process versions from 0x0003000000000000 up to, but not
                // including, Tiger.
                if (ClassImageProcessingConst.ulProcessVersionF23M7 <= ulProcessVersion && ulProcessVersion < ClassImageProcessingConst.ulProcessVersionTiger)
                {
                    // Keeps the top 32 bits; for example, 0x0003000000010000 becomes
                    // 0x0003000000000000.
                    ulProcessVersionData = ulProcessVersion & ClassImageProcessingConst.ulMajorMinorVersionMask;
                    foreach (ClassDllCapabilityData dllCapData in clsDllCapabilityDataList)
                    {
                        UInt64 cmpObj = dllCapData.ulProcessVersion;
                        // An entry must lie between F23M7 and F23M7 + 0x100000000
                        // (0x0003000100000000) and be no lower than the full process version. For
                        // 0x0003000000010000, an entry 0x0003000000000000 fails, while
                        // 0x0003000000020000 and 0x0003000100000000 pass. A process version of
                        // 0x0003000200000000 can match nothing here and ends in null.
                        if (((cmpObj & ClassImageProcessingConst.ulMajorMinorVersionMask) >= ulProcessVersionData)
                         && (ClassImageProcessingConst.ulProcessVersionF23M7 <= cmpObj && cmpObj <= (ClassImageProcessingConst.ulProcessVersionF23M7 + 0x100000000))
                         && (cmpObj >= ulProcessVersion))
                        {
                            return dllCapData;
                        }
                    }
                }
                // This range does not overlap the one above, so at most one of the two searches
                // runs.
                if (ClassImageProcessingConst.ulProcessVersionTiger <= ulProcessVersion && ulProcessVersion < ClassImageProcessingConst.ulProcessVersionKN410)
                {
                    ulProcessVersionData = ulProcessVersion & ClassImageProcessingConst.ulMajorVersionMask;
                    foreach (ClassDllCapabilityData dllCapData in clsDllCapabilityDataList)
                    {
                        UInt64 cmpObj = dllCapData.ulProcessVersion;
                        // Accepts the first entry from Tiger to Tiger + 0x00010000
                        // (0x0004000000010000), whatever the image's exact process version within
                        // the Tiger range.
                        if ((ClassImageProcessingConst.ulProcessVersionTiger <= cmpObj) && (cmpObj <= (ClassImageProcessingConst.ulProcessVersionTiger + 0x00010000)))
                        {
                            return dllCapData;
                        }
                    }
                }
            }
            else if (uiX3FileVersion == 0)
            {
                // File version 0 uses the caller's process version directly; only its top 16 bits
                // are kept here, for the TIFF16 and JPEGTIFF8 comparison further down.
                ulProcessVersionData = ulProcessVersion & ClassImageProcessingConst.ulMajorVersionMask;
                if (ClassImageProcessingConst.ulProcessVersionKN410 <= ulProcessVersion && ulProcessVersion < ClassImageProcessingConst.ulProcessVersionKN46)
                {
                    foreach (ClassDllCapabilityData dllCapData in clsDllCapabilityDataList)
                    {
                        UInt64 cmpObj = dllCapData.ulProcessVersion;
                        // Takes the first entry in list order within [KN410, KN46), without
                        // comparing minor parts.
                        if ((ClassImageProcessingConst.ulProcessVersionKN410 <= cmpObj) && (cmpObj < ClassImageProcessingConst.ulProcessVersionKN46))
                        {
                            return dllCapData;
                        }
                    }
                }

                // The KN410 and KN46 ranges do not overlap, so at most one of these two loops
                // executes for a given process version.
                if (ClassImageProcessingConst.ulProcessVersionKN46 <= ulProcessVersion && ulProcessVersion < ClassImageProcessingConst.ulProcessVersionTIFF16)
                {
                    foreach (ClassDllCapabilityData dllCapData in clsDllCapabilityDataList)
                    {
                        UInt64 cmpObj = dllCapData.ulProcessVersion;
                        if ((ClassImageProcessingConst.ulProcessVersionKN46 <= cmpObj) && (cmpObj < ClassImageProcessingConst.ulProcessVersionTIFF16))
                        {
                            return dllCapData;
                        }
                    }
                }

                // Matches on the top 16 bits alone, so 0xFFFE000000000003 selects the first entry
                // whose version begins with 0xFFFE.
                if ((ulProcessVersionData == ClassImageProcessingConst.ulProcessVersionTIFF16)
                 || (ulProcessVersionData == ClassImageProcessingConst.ulProcessVersionJPEGTIFF8))
                {
                    foreach (ClassDllCapabilityData dllCapData in clsDllCapabilityDataList)
                    {
                        if ((dllCapData.ulProcessVersion & ClassImageProcessingConst.ulMajorVersionMask) == ulProcessVersionData)
                        {
                            return dllCapData;
                        }
                    }
                }
            }

            // Null covers every unmatched case: an ILLEGAL derived version, a file version outside
            // the handled ones, a process version outside the ranges, or no suitable list entry.
            return null;
        }

        /// <summary>
        /// 処理バージョンを取得
        /// </summary>
        /// <param name="uiX3FileVersion">X3Fファイルバージョン</param>
        /// <param name="sCammodel">カメラの種類</param>
        /// <param name="sFirmVersion">ファームウェアのバージョン</param>
        /// <param name="ulProcessVersion">処理バージョン</param>
        public static void selectusProcessVersion(uint uiX3FileVersion, string sCammodel, string sFirmVersion, ref UInt64 ulProcessVersion)
        {
            // Every path that returns normally assigns ulProcessVersion, falling back to
            // ulProcessVersionILLEGAL for unknown models and file versions. string.Equals here is
            // ordinal and case-sensitive, so DORTANEX DP1s would not match. For the listed file
            // versions, a null sCammodel throws NullReferenceException.
            if ((uiX3FileVersion == (uint)XEMIKExKIFileVersion.UIX3IFILE_VERSION_2) || (uiX3FileVersion == (uint)XEMIKExKIFileVersion.UIX3IFILE_VERSION_REV))
            {
                // File versions 2 and REV cover only the five older models; any other model
                // string, including the Merrill ones, maps to ILLEGAL.
                if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF7_SD9))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF7;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF7N_SD10))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF7N;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF13B_SD14))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13B;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF13M4_DP1))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M4;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF13M4_DP1s))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M4S;
                }
                else
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
                }
            }
            else if ((uiX3FileVersion == (uint)XEMIKExKIFileVersion.UIX3IFILE_VERSION_3))
            {
                // File version 3 adds the F13M5 family and the F20 and DP20 models; SD1 and the DP
                // Merrill models also depend on firmware below.
                if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF13M5_DP2))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF13M5_DP2s))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5S;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF13M5A_SD15))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5A;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF13M5A_DP1x))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5X1;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF13M5A_DP2x))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF13M5X2;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF20M5_SD1))
                {
                    try
                    {
                        float ff = 0;
                        DortanexPhotoProUtility.floatParse(sFirmVersion, ref ff);

                        // SD1 firmware thresholds: 0.47 or lower gives F20M5, above 0.47 up to
                        // 1.03 gives F20M5_2, and above 1.03 gives F20M5_3. For example, 1.00
                        // gives F20M5_2 and 1.04 gives F20M5_3.
                        if (ff <= ClassImageProcessingConst.fSD1_FWVersion_1stGen) { ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5; }
                        else if (ClassImageProcessingConst.fSD1_FWVersion_1stGen < ff && ff <= ClassImageProcessingConst.fSD1_FWVersion_2ndGen) { ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_2; }
                        else { ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3; }
                    }
                    catch (Exception)
                    {
                        // If parsing throws, the highest SD1 value, F20M5_3, is used.
                        ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                    }
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF20M5_SD1Merrill))
                {
                    // SD1 Merrill ignores firmware and gets F20M5_3 under this file version.
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP1Merrill)
                     || sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP2Merrill)
                     || sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP3Merrill))
                {
                    try
                    {
                        float ff = 0;
                        DortanexPhotoProUtility.floatParse(sFirmVersion, ref ff);
                        // Only DP2 Merrill with firmware 1.00 or lower gets DP20M6; DP1 and DP3
                        // Merrill, and DP2 Merrill at 1.01, get DP20M6_2.
                        if (sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP2Merrill) && (ff <= ClassImageProcessingConst.fDP2m_FWVersion_1stGen))
                        {
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6;
                        }
                        else
                        {
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                        }
                    }
                    catch (Exception)
                    {
                        // A parse failure selects DP20M6_2 for all three models.
                        ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                    }
                }
                else
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
                }
            }
            else if ((uiX3FileVersion == (uint)XEMIKExKIFileVersion.UIX3IFILE_VERSION_MERRILL))
            {
                // File version MERRILL repeats the SD1 and DP Merrill rules of file version 3 but
                // has no F13 models, so those map to ILLEGAL here.
                if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF20M5_SD1))
                {
                    try
                    {
                        float ff = 0;
                        DortanexPhotoProUtility.floatParse(sFirmVersion, ref ff);

                        if (ff <= ClassImageProcessingConst.fSD1_FWVersion_1stGen) { ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5; }
                        else if (ClassImageProcessingConst.fSD1_FWVersion_1stGen < ff && ff <= ClassImageProcessingConst.fSD1_FWVersion_2ndGen) { ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_2; }
                        else { ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3; }
                    }
                    catch (Exception)
                    {
                        ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                    }
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF20M5_SD1Merrill))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5_3;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP1Merrill)
                     || sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP2Merrill)
                     || sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP3Merrill))
                {
                    try
                    {
                        float ff = 0;
                        DortanexPhotoProUtility.floatParse(sFirmVersion, ref ff);
                        if (sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP2Merrill) && (ff <= ClassImageProcessingConst.fDP2m_FWVersion_1stGen))
                        {
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6;
                        }
                        else
                        {
                            ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                        }
                    }
                    catch (Exception)
                    {
                        ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6_2;
                    }
                }
                else
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
                }
            }
            else if ((uiX3FileVersion == (uint)XEMIKExKIFileVersion.UIX3IFILE_VERSION_MERRILL_33))
            {
                // File version MERRILL_33 ignores firmware: both SD1 models get F20M5 and all
                // three DP Merrill models get DP20M6, the lowest value of each family.
                if (sCammodel.Equals(ClassImageProcessingConst.sCammodelF20M5_SD1) || sCammodel.Equals(ClassImageProcessingConst.sCammodelF20M5_SD1Merrill))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionF20M5;
                }
                else if (sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP1Merrill) || sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP2Merrill) || sCammodel.Equals(ClassImageProcessingConst.sCammodelDP20M6_DP3Merrill))
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionDP20M6;
                }
                else
                {
                    ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
                }
            }
            else
            {
                // Any other file version gives ILLEGAL; selectDllCapabilityDataSub calls this only
                // for the five file versions it lists itself.
                ulProcessVersion = ClassImageProcessingConst.ulProcessVersionILLEGAL;
            }
        }
    }
}
