/*
 * Returns a photo's shooting date as a string read from its ImageFileInfo, and picks the tag by
 * file type. For FOVb files a version check picks the tag, JPEG and TIFF use TAG_DATETIMEORIGINAL,
 * and every other type uses TAG_DATETIME. The tag is read under a static lock shared by all
 * callers. After the lock is released, a value shaped like a colon-separated date followed by a
 * time has its date colons turned into slashes. CanSppaSelect is the version check, comparing the
 * file's version with the public static threshold uiX3FileVersion0400.
 */
using System;

namespace Dortanex.PhotoPro.Manager.FileIOManager
{
    /// <summary>
    /// 写真情報編集プロパティ情報クラス
    /// </summary>
    public class FileIOPhotoInfo
    {
        // ロック用オブジェクト
        private static object syncObject0 = new object();

        /// <summary>
        /// 写真情報編集Dlg GetPhotoInfo  撮影日時取得
        /// </summary>
        public static string GetPhotoInfoShootingDate(ImageFileInfo imageFileInfo)
        {
            string shootingDate = "";

            lock (syncObject0)
            {
                EmTagID emTagID = EmTagID.TAG_PROP_TIME;

                /// FOVの場合はTAG_PROP_TIMEからDATETIMEORIGINALに変更は
                /// スポーツ関連のみ。アップデートファームウェアバージョンを
                /// 判定する必要がある。
                if (imageFileInfo.FileType == EmFileType.FOVb)
                {
                    // FOVb files below the threshold version give their time as a number of
                    // seconds in TAG_PROP_TIME. From the threshold up, TAG_DATETIMEORIGINAL is
                    // read instead.
                    if (CanSppaSelect(imageFileInfo) == false)
                    {
                        emTagID = EmTagID.TAG_PROP_TIME;
                        imageFileInfo.getTagValue(emTagID, ref shootingDate);

                        // The parsed seconds are added to midnight on 1 January 1970 with no
                        // time-zone adjustment, and ToString formats the result in the current
                        // culture; for example 86400 becomes 2 January 1970, 00:00:00.
                        System.DateTime st = new System.DateTime(1970, 1, 1, 0, 0, 0);
                        double value = 0;
                        Common.DortanexPhotoProUtility.doubleParse(shootingDate, out value);
                        shootingDate = st.AddSeconds(value).ToString(); 
                    }
                    else
                    {
                        emTagID = EmTagID.TAG_DATETIMEORIGINAL;
                        imageFileInfo.getTagValue(emTagID, ref shootingDate);
                    }
                }
                else if(imageFileInfo.FileType == EmFileType.JPEG ||
                        imageFileInfo.FileType == EmFileType.TIFF)
                {
                    emTagID = EmTagID.TAG_DATETIMEORIGINAL;
                    imageFileInfo.getTagValue(emTagID, ref shootingDate);
                }
                else
                {
                    emTagID = EmTagID.TAG_DATETIME;
                    imageFileInfo.getTagValue(emTagID, ref shootingDate);
                }
            }

            //複合ファイル変換対応
            //日時取得のタイミングによりタグ値多重型の状態のため、日付部分のみ切り出し。
            String regPattern = "^([0-9]+):([0-9]+):([0-9]+) ([0-9:]+)$";
            // Example: "2021:03:04 10:20:30" matches and becomes "2021/03/04 10:20:30", with the
            // time part kept as it was. A value already using slashes, or an empty string, does
            // not match and is returned as read.
            if (System.Text.RegularExpressions.Regex.IsMatch(shootingDate, regPattern) == true)
            {
                String tmp = shootingDate;
                shootingDate = System.Text.RegularExpressions.Regex.Replace(tmp, regPattern, "$1/$2/$3 $4");
            }

            return shootingDate;
        }

        /// <summary>
        /// FOVのスポーツ判定
        /// </summary>
        public static bool CanSppaSelect(ImageFileInfo imageFileInfo)
        {
            // True when the file's version is at least 0x40000: version 0x40000 selects
            // TAG_DATETIMEORIGINAL, and 0x3FFFF falls back to the TAG_PROP_TIME seconds.
            return uiX3FileVersion0400 <= imageFileInfo.version;
        }

        /// <summary>
        /// Public and not readonly, so any code can change the threshold that CanSppaSelect
        /// compares against.
        /// </summary>
        public static uint uiX3FileVersion0400 = 0x40000;

    }
}
