/*
 * Defines the object that the converter process publishes for remote calls. A client calls
 * DataTrance, which resets serverResult to INIT and then raises OnTrance synchronously with the
 * call's arguments packed into a ClassFileInfoEventArg. The handler writes serverResult, and the
 * client reads it after the call returns. Returning null from InitializeLifetimeService keeps the
 * published object from expiring.
 */
using System;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.PreferenceManager;


namespace RemoteTranceObject
{
    public class ClassFileInfo
        : MarshalByRefObject
    {
        public int iDummyResult;

        /// <summary>
        /// Replaced on each DataTrance call; until a handler sets it, it holds INIT (-1).
        /// </summary>
        public clsServerResult serverResult;

        /// <summary>
        /// A null lease gives the object unlimited lifetime, regardless of the process-wide
        /// LeaseTime setting.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public event CallEventHandler OnTrance;

        public delegate void CallEventHandler(ClassFileInfoEventArg e);

        /// <summary>
        /// When nothing is subscribed, the call returns with serverResult at INIT and nothing is
        /// logged.
        /// </summary>
        public void DataTrance(int tmpmode, string tmpOutputFilePath, string tmpInputTempFilePath, ImageFileInfo fileInfo, Ifd ifd)
        {
            // Reset before raising, so a client never reads the outcome of a previous call.
            serverResult = new clsServerResult(clsServerResult.enumServerResult.INIT);
            if (OnTrance != null)
            {
                DortanexPhotoProUtility.InitLog("-- DataTrance : make", true);
                ClassFileInfoEventArg TranceInfo = new ClassFileInfoEventArg(
                    tmpmode, tmpOutputFilePath, tmpInputTempFilePath, fileInfo, ifd);
                DortanexPhotoProUtility.InitLog("-- DataTrance : pre OnTrance", true);
                OnTrance(TranceInfo);
            }

        }

        /// <summary>
        /// Built inside DataTrance and carries the call's five arguments unchanged to the handler;
        /// the converter handles modes 0, 1 and 2.
        /// </summary>
        [Serializable]
        public class ClassFileInfoEventArg
            : EventArgs
        {
            private int m_mode;
            private string m_outputFileName = "";
            private string m_inputTempFilePath = "";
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
            public ImageFileInfo ImageFileInfo
            {
                set { m_ImageFileInfo = value; }
                get { return m_ImageFileInfo; }
            }
            public Ifd IFD
            {
                set { m_Ifd = value; }
                get { return m_Ifd; }
            }

            /// <summary>
            /// Stores the arguments as given, so null strings stay null despite the "" defaults on
            /// the fields.
            /// </summary>
            public ClassFileInfoEventArg(int tmpMode, string tmpOutputFilePath, string tmpInputTempFilePath, ImageFileInfo fileInfo, Ifd ifd)
            {
                this.m_mode = tmpMode;
                this.m_outputFileName = tmpOutputFilePath;
                this.m_inputTempFilePath = tmpInputTempFilePath;
                this.m_ImageFileInfo = fileInfo;
                this.m_Ifd = ifd;
            }

        }

        [Serializable]
        public class clsServerResult
            : MarshalByRefObject
        {
            /// <summary>
            /// INIT marks a call not yet handled, SUCCESS is 0 and ERROR_EXCEPTION is 101; they are
            /// stored as int in iServerResult.
            /// </summary>
            public enum enumServerResult
            {
                INIT = -1,
                SUCCESS = 0,
                ERROR_EXCEPTION = 101,
            }

            /// <summary>
            /// クライアント側からサーバー側処理結果を参照できるように値を保持する
            /// </summary>
            public int iServerResult { get; set; }

            /// <summary>
            /// Holds the exception message after an ERROR_EXCEPTION result; otherwise it stays null
            /// from the constructor.
            /// </summary>
            public string sErrorMessage { get; set; }

            public clsServerResult(enumServerResult _eServerResult)
            {
                this.iServerResult = (int)_eServerResult;
                this.sErrorMessage = null;
            }
        }
    }

}
