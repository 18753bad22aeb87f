/*
 * Owns a fixed set of three ReviewWindowInfoItem objects, created with their adjustment parameters
 * in the constructor, and records the window number used last. Callers read the array and the
 * limit of three through properties.
 */
using Dortanex.PhotoPro.Manager.ImageProcessingManager;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// 開始出力窓情報管理クラス
    /// </summary>
    public class ReviewWindowInfoManagement
    {
        /// <summary>
        /// 開始出力窓管理の戻り値 (EmMainReturn の OK/OTHER_ERROR と同じ値、それ以外は負)
        /// </summary>
        public enum ReviewWindowManagementReturn
        {
            ERROR_OTHER_ERROR = -1,
            ERROR_REVIEW_WINDOW_ID = -3,
            ERROR_ADJUST_PARAM = -4,
        }

        /// <summary>
        ///  開始出力窓の表示上限値
        /// </summary>
        private const int REVIEWWINDOWLIMIT = 3;

        /// <summary>
        /// 開始出力窓情報配列
        /// </summary>
        private ReviewWindowInfoItem[] m_reviewWindowInfoItemArray = new ReviewWindowInfoItem[REVIEWWINDOWLIMIT];

        /// <summary>
        /// 直近操作した開始出力窓番号
        /// </summary>
        private int m_lastActiveWindowNo;

        /// <summary>
        /// コンストラクター
        /// </summary>
        public ReviewWindowInfoManagement()
        {
            // Every slot is filled here, so reviewWindowInfoItemArray holds no null item unless
            // the array is replaced; each item's parameter set is then replaced with another new
            // instance after its own constructor made one.
            for (int uiCnt = 0; uiCnt < REVIEWWINDOWLIMIT; ++uiCnt)
            {
                m_reviewWindowInfoItemArray[uiCnt] = new ReviewWindowInfoItem();
                m_reviewWindowInfoItemArray[uiCnt].clsAdjustmentParameters = new ClassAdjustmentParameters();
            }
        }

        /// <summary>
        /// 開始出力窓情報配列取得・設定処理
        /// </summary>
        public ReviewWindowInfoItem[] reviewWindowInfoItemArray
        {
            get
            {
                return m_reviewWindowInfoItemArray;
            }

            // The setter takes any array, while reviewwindowlimit always returns 3, so a
            // replacement shorter than three fails in loops that run to the limit.
            set
            {
                m_reviewWindowInfoItemArray = value;
            }
        }

        /// <summary>
        /// 直近操作した開始出力窓番号取得・設定処理
        /// </summary>
        public int lastActiveWindowNo
        {
            get
            {
                return m_lastActiveWindowNo;
            }

            // Stored as given, with no range check against the limit.
            set {
                m_lastActiveWindowNo = value;
            }
        }

        /// <summary>
        /// 開始出力窓の表示上限値取得処理
        /// </summary>
        public int reviewwindowlimit
        {
            get
            {
                return REVIEWWINDOWLIMIT;
            }
        }
    }
}
