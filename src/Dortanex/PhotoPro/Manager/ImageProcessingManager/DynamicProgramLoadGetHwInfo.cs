/*
 * Calls the native GetHwInfo export with two caller-owned pointers, a certification character
 * string and a hardware-information structure, passed through unchanged. The delegate is looked up
 * by name on every call, and the IntPtr result is narrowed to an int by process bitness. A null
 * delegate from GetProcDelegate produces the DllReturn.FILE code instead of a call. Nothing is
 * allocated or freed here, so both buffers belong to the caller and must stay valid until the
 * method returns.
 */
using System;
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Manager.ImageProcessingManager
{
    /// <summary>
    /// 動的プログラムロード（GetHwInfoメソッド呼び出し）を行います。
    /// </summary>
    public class DynamicProgramLoadGetHwInfo
    {
        //IP Call GetHwInfo
        /// <summary>
        /// GetHwInfoメソッド名を格納する変数
        /// </summary>
        private const string methodName = "GetHwInfo";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DynamicProgramLoadGetHwInfo()
        {
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~DynamicProgramLoadGetHwInfo()
        {
        }

        /// <summary>
        /// GetHwInfoからポインタを取得し、
        /// GetHwInfoへのポインタを実行します。
        /// </summary>
        /// <param name="hdlDortanexDll">使用するアセンブリファイル</param>
        /// <param name="cpCertificationCharacterString">認証コード文字列</param>
        /// <param name="stpHwInfo">StructIPHwInfo構造体</param>
        /// <returns>GetHwInfoの返り値</returns>
        /// <exception cref="SystemException">GetHwInfoから取得した実行アドレスがnullの場合、異常終了させる</exception>
        public static Int32 dllExecuteGetHwInfo(UnManagedDll hdlDortanexDll, IntPtr cpCertificationCharacterString, IntPtr stpHwInfo)
        {
            int rtInt = 0;

            try
            {
                ProcDelegateGetHwInfo MethodAddress = hdlDortanexDll.GetProcDelegate<ProcDelegateGetHwInfo>(methodName);

                if (MethodAddress != null)
                {
                    // The 64-bit path avoids IntPtr.ToInt32, which throws OverflowException when
                    // the value exceeds the int range, and keeps the low 32 bits instead.
                    if (IntPtr.Size == 4)
                    {
                        rtInt = MethodAddress.Invoke(cpCertificationCharacterString, stpHwInfo).ToInt32();
                    }
                    else
                    {
                        rtInt = (int)MethodAddress.Invoke(cpCertificationCharacterString, stpHwInfo).ToInt64();
                    }
                }
                else
                {
                    // A missing export is reported as a return code, not as an exception.
                    rtInt = Convert.ToInt32((int)(DllReturn.FILE));
                }

                return rtInt;
            }
            catch (SystemException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// GetHwInfo メソッド名を指定するデリゲートを指定する変数
        /// </summary>
        private delegate IntPtr ProcDelegateGetHwInfo(IntPtr cpCertificationCharacterString, IntPtr stpHwInfo);
    }
}
