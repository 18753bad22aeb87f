/*
 * Holds one callback shared by the whole process in a static field, exposed through a read-write
 * property; the callback takes an E_AppCtrlID and returns an int. Each set replaces the previous
 * callback, and the field stays null until one is set.
 */
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// 中止処理クラス
    /// </summary>
    public static class CancelManager
    {
        /// <summary>
        ///  応答性制限用コールバック関数(クラス)
        /// </summary>
        /// <param name="iCtrlID">コントロールID</param>
        public delegate int funcCancelPtr(E_AppCtrlID iCtrlID);

        /// <summary>
        ///   応答性制限用コールバック関数
        /// </summary>
        static CancelManager.funcCancelPtr m_funcCancelCallBack;

        /// <summary>
        ///   応答性制限用コールバック関数
        /// </summary>
        public static funcCancelPtr funcCancelCallBack
        {
            get
            {
                return m_funcCancelCallBack;
            }

            set
            {
                m_funcCancelCallBack = value;
            }
        }
    }

}
