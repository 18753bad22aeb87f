/*
 * This remoting object passes data to a parent process through an event. DataTrance first resets
 * serverResult to INIT. If a handler is attached to OnTrance, it then bundles the mode, the output
 * and input file paths, the image file info and the Ifd into an event-arg object and raises the
 * event. Handlers run synchronously inside that call, so any update they make to serverResult can
 * be read once DataTrance returns. The lease override keeps the remote object from expiring while
 * the parent still holds it.
 */
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;
using System;

namespace RemoteTranceObject
{
    public class ClassFileInfo : MarshalByRefObject
    {
        [Serializable]
        public class clsServerResult : MarshalByRefObject
        {

            public enum enumServerResult
            {
                /// <summary>
                /// A value of -1 marks a result not yet set, kept apart from SUCCESS, which is 0.
                /// </summary>
                INIT = -1,
                SUCCESS = 0,
                ERROR_EXCEPTION = 101,
            };
            

            public int iServerResult { get; set; }
            public string sErrorMessage { get; set; }
            public clsServerResult(enumServerResult _eServerResult)
            {
                iServerResult = (int)_eServerResult;
                // A new result starts with no error message; code that records ERROR_EXCEPTION is
                // left to fill it in.
                sErrorMessage = null;
            }
        };

        /// <summary>
        /// A new instance replaces this on every DataTrance call, so the previous call's result is
        /// discarded.
        /// </summary>
        public clsServerResult serverResult;

        //--------------------------------------------Sample(Delegate)--------------------------------------------
        // 親プロセス処理
        [Serializable]
        public class ClassFileInfoEventArg : EventArgs
        {
            private int m_mode = 0;
            private ImageFileInfo m_ImageFileInfo;
            private Ifd m_Ifd;
            public int Mode
            {
                set { m_mode = value; }
                get { return m_mode; }
            }
            public string OutputFileName
            {
                set { m_outputFileName = value; }
                get { return m_outputFileName; }
            }
            public string InputTempFileName
            {
                set { m_inputTempFilePath = value; }
                get { return m_inputTempFilePath; }
            }
            // Jpeg/Exif 情報
            public ImageFileInfo ImageFileInfo
            {
                set { m_ImageFileInfo = value; }
                get { return m_ImageFileInfo; }
            }
            // Exif 情報
            public Ifd IFD
            {
                set { m_Ifd = value; }
                get { return m_Ifd; }
            }

            /// <summary>
            /// These empty-string defaults are overwritten in the constructor with whatever paths
            /// are passed, null included.
            /// </summary>
            private string m_outputFileName = "";
            private string m_inputTempFilePath = "";

            public ClassFileInfoEventArg(int tmpMode, string tmpOutputFilePath, string tmpInputTempFilePath, ImageFileInfo fileInfo, Ifd ifd)
            {
                this.m_mode = tmpMode;
                this.m_outputFileName = tmpOutputFilePath;
                this.m_inputTempFilePath = tmpInputTempFilePath;
                this.m_ImageFileInfo = fileInfo;
                this.m_Ifd = ifd;
            }
        }
        /// <summary>
        /// Handlers receive only the event argument, with no sender object.
        /// </summary>
        public delegate void CallEventHandler(ClassFileInfoEventArg e);
        // デリゲート変数（乗っ物更新イベント）
        public event CallEventHandler OnTrance;
        /// <summary>
        /// 親プロセスに各種データを送信する。
        /// </summary>
        public void DataTrance(int tmpmode, string tmpOutputFilePath, string tmpInputTempFilePath, ImageFileInfo fileInfo, Ifd ifd)
        {
            // 送信結果情報の初期化
            serverResult = new clsServerResult(clsServerResult.enumServerResult.INIT);
            // イベント登録されている場合は、イベントを発生させる。
            if (OnTrance != null)
            {
                DortanexPhotoProUtility.Log("-- DataTrance : make",false);
                ClassFileInfoEventArg e = new ClassFileInfoEventArg(tmpmode, tmpOutputFilePath, tmpInputTempFilePath, fileInfo, ifd);
                DortanexPhotoProUtility.Log("-- DataTrance : pre OnTrance", false);
                // Handlers run on the calling thread, so an exception thrown in a handler
                // propagates out of DataTrance.
                OnTrance(e);
            }
        }

        // サーバオブジェクトの有効期限が切れるのを防ぐためのおまじない。
        public override object InitializeLifetimeService()
        {
            // A null lease makes the object's lifetime unlimited in .NET Remoting, so it lasts
            // until its application domain unloads.
            return null;
        }

    }
}
