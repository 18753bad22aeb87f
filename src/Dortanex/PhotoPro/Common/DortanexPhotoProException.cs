/*
 * Gives caught exceptions one error form for the application, and turns an enum member name into a
 * five-digit code. DortanexPhotoProException carries an E_ErrMsgID, an optional bracketed file
 * name and an optional window object, and each of its constructors writes a log line. The static
 * throwDortanexException overloads pass the caught exception through getErrCodeMsgId to get an
 * error ID and a "C-n" code. They then throw a new DortanexPhotoProException named after that ID,
 * with the caught exception as inner exception. getReturnStatusFromMsgId maps an error ID on to
 * the EReturnStatus value to hand back, so a thrown exception can end as a return status.
 */
using System;
using System.IO;
using System.Drawing.Imaging;

namespace Dortanex.PhotoPro.Common
{
    public static class StringTextUtility
    {
        /// <summary>
        /// Returns the numeric value of the parsed StringTextEnums member as five zero-padded
        /// digits; a member whose value is 7 gives "00007". Enum.TryParse also accepts a numeric
        /// string or comma-joined names. Any input that does not parse gives null, so callers must
        /// check for null rather than expect an exception.
        /// </summary>
        public static string GetStringText(string member)
        {
            try { 
                StringTextEnums enumMember;
                // enumに解釈
                if(Enum.TryParse(member, out enumMember))
                {
                    // int型にキャストして5桁の文字列で返却する
                    return ((int)enumMember).ToString("D5");
                }
                return null;
            }
            catch (Exception)
            {
                // 引数がnullの場合など例外は特に処理しない
                return null;
            }
        }
    }
    
    #region DortanexPhotoProException
    /// <summary>
    /// ユーティリティのスローする場合に使用する例外関するクラス。
    /// </summary>
    public class DortanexPhotoProException : Exception
    {
        /// <summary>
        /// Assigned only in the constructors and exposed without a setter, so an instance keeps one
        /// error ID for its whole life.
        /// </summary>
        private E_ErrMsgID m_eErrMsgId;
        private string m_strFileName;
        public const string DATA_KEY_MSGBOX = "MsgBoxStyle";

        #region public method
        /// <summary>
        /// エラーID
        /// </summary>
        public E_ErrMsgID eErrMsgId 
        {
            get { return this.m_eErrMsgId; }
        }
        /// <summary>
        /// ファイルパス
        /// </summary>
        public string strFileName
        {
            get { return this.m_strFileName; }
            set { this.m_strFileName = value;  }
        }
        /// <summary>
        /// エラーUIを表示するWindowや、親フォームなどのUIスレッドをキャストして取得できる。
        /// nullの場合もあるので、必ずnullcheckを行うこと。
        /// </summary>
        public object oWindow { get; set; }
        #endregion

        #region Init

        /// <summary>
        ///  エラーIDを指定して初期化
        /// </summary>
        /// <param name="errMsgId">エラーID</param>
        public DortanexPhotoProException(E_ErrMsgID errMsgId)
        {
            // Each constructor resets the file name and logs at once, so an exception is logged
            // when it is created, even if it is never thrown; the HResult in the log is the one
            // the base Exception sets.
            this.strFileName = null;
            m_eErrMsgId = errMsgId;
            DortanexPhotoProUtility.Log("DortanexPhotoProException :[eErrMsgId = " + m_eErrMsgId.ToString() + ", HResult = " + this.HResult.ToString() + ", Message = " + this.Message + "]", false);
        }

        /// <summary>
        /// エラーIDと例外メッセージを指定して初期化
        /// </summary>
        /// <param name="errMsgId">エラーID</param>
        /// <param name="message">例外メッセージ</param>
        public DortanexPhotoProException(E_ErrMsgID errMsgId, string message) : base(message)
        {
            this.strFileName = null;
            m_eErrMsgId = errMsgId;
            DortanexPhotoProUtility.Log("DortanexPhotoProException :[eErrMsgId = " + m_eErrMsgId.ToString() + ", HResult = " + this.HResult.ToString() + ", Message = " + this.Message + "]", false);
        }

        /// <summary>
        /// エラーIDと発生させた例外を指定して初期化
        /// </summary>
        /// <param name="errMsgId">エラーID</param>
        /// <param name="message">例外メッセージ</param>
        /// <param name="innerException">発生させた例外</param>
        public DortanexPhotoProException(E_ErrMsgID errMsgId, string message, Exception innerException) : base(message,innerException)
        {
            this.strFileName = null;
            m_eErrMsgId = errMsgId;
            DortanexPhotoProUtility.Log("DortanexPhotoProException :[eErrMsgId = " + m_eErrMsgId.ToString() + ", HResult = " + this.HResult.ToString() + ", Message = " + this.Message + "]", false);
            // This constructor needs a non-null innerException, because its Message is read here
            // for the second log line.
            DortanexPhotoProUtility.Log("DortanexPhotoProException :[innerException.Message = " + innerException.Message.ToString() + "]", false);
        }

        #endregion
        /// <summary>
        /// DortanexPhotoProExceptionが返却するメッセージを返す
        /// </summary>
        /// <param name="ex">例外</param>
        /// <returns>エラーメッセージのID</returns>
        /// <remarks>上位へ例外をthrowしても、DortanexPhotoProExceptionから再度throwすることは想定していない</remarks>
        public static E_ErrMsgID getErrMsgId(Exception ex)
        {
            // Returns only the error ID from getErrCodeMsgId; the "C-n" code that comes out with
            // it is dropped.
            string strErrCode = "C-14";
            return getErrCodeMsgId(ex, out strErrCode );
        }
        /// <summary>
        /// 例外を受け取りSigmaPhotoProExceptionをスローする
        /// </summary>
        /// <param name="ex">例外</param>
        public static void throwDortanexException(Exception ex)
        {
            // Same as the two-argument overload with no window, so oWindow on the thrown exception
            // is null.
            throwDortanexException(ex, null);
        }
        /// <summary>
        /// エラーウィンドウのあるウィンドウを指定して、スローする。
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="oForm"></param>
        public static void throwDortanexException(Exception ex, object oForm)
        {
            string strErrCode;
            E_ErrMsgID enmErr = E_ErrMsgID.E_ERRMSG_C_14;
            // getErrCodeMsgId assigns on every branch, so the C_14 start value is always replaced.
            // The new exception's Message is the enum member name, for example "E_ERRMSG_C_05" for
            // an IOException.
            enmErr = getErrCodeMsgId(ex, out strErrCode);
            throw new DortanexPhotoProException(enmErr, enmErr.ToString(), ex) { oWindow = oForm };
        }

        /// <summary>
        /// 例外を受け取り、ファイル名を指定してSigmaPhotoProExceptionをスローする
        /// </summary>
        /// <param name="ex">例外</param>
        /// <param name="errFileName">エラーファイル名</param>
        public static void throwDortanexException(Exception ex, string errFileName, object oForm)
        {
            string strErrCode;
            E_ErrMsgID enmErr = E_ErrMsgID.E_ERRMSG_C_14;
            enmErr = getErrCodeMsgId(ex, out strErrCode);
            if (errFileName == null)
            {
                // A missing file name becomes "-", so the thrown exception's strFileName reads
                // "[-]". A name such as "photo.jpg" reads "[photo.jpg]".
                errFileName = "-";
            }
            // Sets the private field directly, which is why the value keeps the brackets added
            // here.
            throw new DortanexPhotoProException(enmErr, enmErr.ToString(), ex) { m_strFileName = "[" + errFileName + "]",  oWindow = oForm };
        }

        /// <summary>
        /// 例外を受け取り、例外が返却するエラーコードを変数に格納し、DortanexPhotoProExceptionをスローする
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="strErrCode"></param>
        public static void throwDortanexException(Exception ex, ref string strErrCode)
        {
            throwDortanexException(ex, ref strErrCode, null);
        }

        /// <summary>
        /// 例外を受け取り、例外が返却するエラーコードを変数に格納し、DortanexPhotoProExceptionをスローする
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="strErrCode"></param>
        public static void throwDortanexException(Exception ex, ref string strErrCode, object oForm)
        {
            E_ErrMsgID enmErr = E_ErrMsgID.E_ERRMSG_C_14;
            // The caller's ref variable is overwritten with the "C-n" code before the throw, so
            // the caller can read the code in its catch block.
            enmErr = getErrCodeMsgId(ex, out strErrCode);
            
            throw new DortanexPhotoProException(enmErr, enmErr.ToString(), ex){oWindow = oForm};
        }

        /// <summary>
        /// 例外を受け取り、例外が返却するエラーコードを変数に格納し、DortanexPhotoProExceptionをスローする
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="strErrCode"></param>
        /// <param name="errFileName">エラーファイル名</param>
        public static void throwDortanexException(Exception ex, string errFileName, out string strErrCode, object oForm)
        {
            E_ErrMsgID enmErr = E_ErrMsgID.E_ERRMSG_C_14;
            // Like the ref overload, but the code is returned through out, so the caller needs no
            // prior value in the variable; the file name gets the same "[-]" default as above.
            enmErr = getErrCodeMsgId(ex, out strErrCode);
            if (errFileName == null)
            {
                errFileName = "-";
            }

            throw new DortanexPhotoProException(enmErr, enmErr.ToString(), ex) { m_strFileName = "[" + errFileName + "]", oWindow = oForm };
        }

        /// <summary>
        /// 例外を受け取りエラーメッセージIDとエラーコードを返却する
        /// </summary>
        /// <param name="ex">例外</param>
        /// <param name="strErrCode">エラーコード</param>
        /// <returns>エラーメッセージのID</returns>
        private static E_ErrMsgID getErrCodeMsgId(Exception ex , out string strErrCode)
        {
            E_ErrMsgID enmErrMsg = E_ErrMsgID.E_ERRMSG_C_14;

            // Matches by exact runtime type, not by inheritance. FileNotFoundException and
            // FileLoadException get their own branches, while other IOException subclasses and
            // ArgumentOutOfRangeException drop to the C-14 default. Because each test is an exact
            // match, the order of the branches does not change the result.
            if (ex.GetType() == typeof(IOException))
            {
                enmErrMsg = E_ErrMsgID.E_ERRMSG_C_05;
                strErrCode = "C-5";
            }
            else if (ex.GetType() == typeof(FileNotFoundException))
            {
                enmErrMsg = E_ErrMsgID.E_ERRMSG_C_06;
                strErrCode = "C-6";
            }
            else if (ex.GetType() == typeof(FileLoadException))
            {
                enmErrMsg = E_ErrMsgID.E_ERRMSG_C_08;
                strErrCode = "C-8";
            }
            else if (ex.GetType() == typeof(OutOfMemoryException))
            {
                // OutOfMemoryException, ArgumentNullException and ArgumentException all give the
                // same C_13 ID and "C-13" code.
                enmErrMsg = E_ErrMsgID.E_ERRMSG_C_13;
                strErrCode = "C-13";
            }
            else if (ex.GetType() == typeof(ArgumentNullException))
            {
                enmErrMsg = E_ErrMsgID.E_ERRMSG_C_13;
                strErrCode = "C-13";
            }
            else if (ex.GetType() == typeof(ArgumentException))
            {
                enmErrMsg = E_ErrMsgID.E_ERRMSG_C_13;
                strErrCode = "C-13";
            }
            else
            {
                // Every other type gives C_14 and "C-14", and so does a DortanexPhotoProException
                // passed in again.
                enmErrMsg = E_ErrMsgID.E_ERRMSG_C_14;
                strErrCode = "C-14";
            }

            return enmErrMsg;
        }

        /// <summary>
        /// 例外を受けて返却値ステータスをSigmaPhoproApiErrorIonterfaceから返却する
        /// </summary>
        /// <param name="ex">例外</param>
        /// <returns>返却値ステータス</returns>
        public static EReturnStatus getReturnStatusFromExp(DortanexPhotoProException ex)
        {
            // Needs a non-null exception; the status depends only on its stored error ID.
            return getReturnStatusFromMsgId(ex.eErrMsgId);
        }

        public static EReturnStatus getReturnStatusFromMsgId(E_ErrMsgID eErrMsg)
        {
            EReturnStatus enmReturnSts = EReturnStatus.E_RTS_REQPRO_RTN_MEMORY_FULL;
            // Maps each C_01 to C_19 ID to its own status, with some sharing: C_02 and C_08 both
            // give E_RTS_REQPRO_RTN_INVALID_PARAM. For example, a FileNotFoundException becomes
            // C_06 and then E_RTS_FILE_NOT_FOUND_ERROR. The MEMORY_FULL start value is overwritten
            // on every path.
            switch (eErrMsg)
            {
                case E_ErrMsgID.E_ERRMSG_C_01: //不正処理検出
                    enmReturnSts = EReturnStatus.E_RTS_BUSY_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_02: //パラメータエラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_REQPRO_RTN_INVALID_PARAM;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_03: //不正データ検出
                    enmReturnSts = EReturnStatus.E_RTS_FILE_INVALID_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_04: //未対応形式
                    enmReturnSts =
                       EReturnStatus.E_RTS_REQPRO_RTN_RQST_NOSPPRT;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_05: //IOエラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_FILEIO_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_06: //ファイル存在エラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_FILE_NOT_FOUND_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_07: //ファイル未プロテクトエラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_FILE_PROTECTED_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_08: //ファイル形式エラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_REQPRO_RTN_INVALID_PARAM;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_09: //ファイル書込エラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_FILE_WRITE_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_10: //容量不足エラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_DISK_FULL_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_11: //ファイル読込エラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_FILE_READ_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_12: //プレビュー作成エラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_PREV_IMAGE_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_13: //システムエラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_REQPRO_RTN_MEMORY_FULL;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_14: //内部エラー
                    enmReturnSts =
                       EReturnStatus.E_RTS_REQPRO_RTN_INTERNAL_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_15: //システム異常
                    enmReturnSts =
                       EReturnStatus.E_RTS_SYSTEM_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_16: //RAW現像中非対応フォーマットエラー
                    enmReturnSts = EReturnStatus.E_RTS_FILE_VERSION_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_17: //一時ファイル読書き込みエラー
                    enmReturnSts = EReturnStatus.E_RTS_FUNCIMAGE_TEMPIO_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_18: //共有メモリエラー
                    enmReturnSts = EReturnStatus.E_RTS_FUNCIMAGE_CLFILE_ERROR;
                    break;

                case E_ErrMsgID.E_ERRMSG_C_19: //GPUプロセスエラー
                    enmReturnSts = EReturnStatus.E_RTS_FUNCIMAGE_GPUPROC_ERROR;
                    break;

                // An ID outside C_01 to C_19 is reported as an internal error, the same status as
                // C_14.
                default:
                    enmReturnSts = EReturnStatus.E_RTS_REQPRO_RTN_INTERNAL_ERROR;
                    break;
            }
            return enmReturnSts;
        }
    }
    #endregion
}
