/*
 * Carries file transfer requests across a .NET Remoting boundary and hands them to whoever
 * subscribed to OnTrance. A caller invokes DataTrance with a mode, output path, temporary input
 * path, ImageFileInfo and Ifd. DataTrance resets serverResult to INIT and, if there is a
 * subscriber, packs those values into a serializable ClassFileInfoEventArg and raises the event
 * synchronously. serverResult is a public field, so whatever sets a final code must do so after
 * that reset. The lifetime override keeps the remote instance from expiring.
 */
using System;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Common;

namespace RemoteTranceObject
{
    /// <summary>
    /// Deriving from MarshalByRefObject means remote clients hold a proxy, and calls such as
    /// DataTrance run in the process that hosts the object.
    /// </summary>
    public class ClassFileInfo : MarshalByRefObject
    {
        #region //--- trance server result ---

        [Serializable]
        public class clsServerResult : MarshalByRefObject
        {
            /// <summary>
            /// サーバー側処理結果enum値（表示用ではないので、メッセージ文言は定義しない）
            /// </summary>
            public enum enumServerResult : int
            {
                /// <summary>
                /// INIT means no outcome yet; DataTrance sets this before raising the event, so it
                /// remains when no handler replaces it.
                /// </summary>
                INIT = -1,                    // 初期値
                SUCCESS = 0,                  // サーバー処理結果は成功
                ERROR_EXCEPTION =101,         // 処理中に異常発生
            }
            public clsServerResult(enumServerResult _eServerResult)
            {
                // Stored as a plain int, so callers compare against (int) casts of the enum
                // values.
                this.iServerResult = (int)_eServerResult;
                // The message stays null unless something assigns it after construction.
                this.sErrorMessage = null;
            }

            /// <summary>
            /// サーバー側処理結果 (int型)
            /// </summary>
            public int iServerResult { get; set; }

            /// <summary>
            /// サーバー側処理結果トレラント出力用メッセージ 
            /// </summary>
            public string sErrorMessage { get; set; }
        }
        #endregion

        #region //--- trance argument ---

        /// <summary>
        /// イベントハンドラに渡す引数を定義したクラス
        /// </summary>
        [Serializable]     // ★クラスにシリアライズ属性をつける
        public class ClassFileInfoEventArg : EventArgs
        {
            #region //----- フィールド -----

            /// <summary>
            /// These defaults are overwritten by the only constructor, which sets all five fields
            /// from its arguments.
            /// </summary>
            private int m_mode = 0;               // モード
            private string m_outputFileName = "";        // 出力ファイルパス               
            private string m_inputTempFilePath = "";     // 入力一時ファイル
            private ImageFileInfo m_ImageFileInfo = null; // 保存指定されたファイル種別情報
            private Ifd m_Ifd = null;

            #endregion

            #region //----- プロパティ -----


            /// <summary>
            /// イベントハンドラ呼び出し用のコンストラクタ
            /// </summary>
            /// <param name="tmpMode">処理モード</param>
            /// <param name="tmpOutputFilePath">出力ファイルパス</param>
            /// <param name="tmpInputTempFilePath">入力一時ファイル</param>
            /// <param name="fileInfo">ファイル情報</param>
            /// <param name="ifd">IFD</param>
            public ClassFileInfoEventArg(int tmpMode, string tmpOutputFilePath, string tmpInputTempFilePath, ImageFileInfo fileInfo, Ifd ifd)
            {
                // Values are stored as given with no checks, so null paths, file info or Ifd pass
                // through to handlers.
                m_mode = tmpMode;
                m_outputFileName = tmpOutputFilePath;
                m_inputTempFilePath = tmpInputTempFilePath;
                m_ImageFileInfo = fileInfo;
                m_Ifd = ifd;
            }

            /// <summary>
            /// This and the properties below have public setters, so a handler can change the
            /// argument it receives.
            /// </summary>
            public int Mode
            {
                get { return m_mode; }
                set { m_mode = value; }
            }

            public string OutputFileName
            {
                get { return m_outputFileName; }
                set { m_outputFileName = value; }
            }

            public string InputTempFileName
            {
                get { return m_inputTempFilePath; }
                set { m_inputTempFilePath = value; }
            }

            public ImageFileInfo ImageFileInfo
            {
                get { return m_ImageFileInfo; }
                set { m_ImageFileInfo = value; }
            }

            public Ifd IFD
            {
                get { return m_Ifd; }
                set { m_Ifd = value; }
            }


            #endregion
        }

        #endregion

        #region //--- オブジェクト保持 ---

        /// <summary>
        /// リモートオブジェクトを永久的に保持させるためのオーバーライド
        /// </summary>
        public override object InitializeLifetimeService() {
            // A null lease means the remoting lease never expires, so the instance is not dropped
            // after a period without calls.
            return null;    // null => 永久的にクライアントから保持される
        }

        #endregion

        public int iDummyResult;
        /// <summary>
        /// Replaced with a new INIT result on every DataTrance call.
        /// </summary>
        public clsServerResult serverResult;
        #region //--- event function ---

        /// <summary>
        /// イベントハンドラ用デリゲート
        /// </summary>
        /// <param name="e">イベント引数</param>
        public delegate void CallEventHandler(ClassFileInfoEventArg e);

        /// <summary>
        /// イベントハンドラ実体の宣言
        /// </summary>
        public event CallEventHandler OnTrance;

        #endregion

        #region //--- event handler caller ---

        /// <summary>
        /// 入力データ転送呼出し
        /// </summary>
        /// <param name="tmpmode">処理モード</param>
        /// <param name="tmpOutputFilePath">出力ファイルパス</param>
        /// <param name="tmpInputTempFilePath">入力一時ファイル</param>
        /// <param name="fileInfo">ファイル情報</param>
        /// <param name="ifd">IFD</param>
        public void DataTrance(int tmpmode, string tmpOutputFilePath, string tmpInputTempFilePath, ImageFileInfo fileInfo, Ifd ifd)
        {
            // The reset runs even when there is no subscriber, so a result left by an earlier call
            // is not visible afterwards.
            serverResult = new clsServerResult(clsServerResult.enumServerResult.INIT);
            // The event is null when no handler is attached; the call then does nothing more.
            if ( OnTrance != null )
            {
                DortanexPhotoProUtility.Log("-- DataTrance : make", false);
                ClassFileInfoEventArg myArg = new ClassFileInfoEventArg(tmpmode,tmpOutputFilePath, tmpInputTempFilePath, fileInfo, ifd);
                DortanexPhotoProUtility.Log("-- DataTrance : pre OnTrance", false);
                // Handlers run synchronously in subscription order; an exception from one stops
                // the rest and propagates to the caller of DataTrance.
                OnTrance(myArg);
            }
        }

        #endregion
    }
}
