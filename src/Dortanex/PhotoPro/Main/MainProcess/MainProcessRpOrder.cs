using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// Handler of one request order of the m_stRpOrder table (MainProcess.cs).
    /// </summary>
    public delegate int funcRpOrderPtr(FuncImagePram param);

    // The order parameters of the m_stRpOrder table: each order keeps the FuncImagePram of its request.
    public class EstablishErrorMsgParam : FuncImagePram { }
    public class EstablishRetryMsgParam : FuncImagePram { }
    public class ReturnErrorMsgParam : FuncImagePram { }
    public class EstablishImageWriteParam : FuncImagePram { }
    public class EstablishRetryWriteParam : FuncImagePram { }
    public class CallImageWriteParam : FuncImagePram { }
    public class CallRetryWriteParam : FuncImagePram { }
    public class ReturnImgWriteParam : FuncImagePram { }

    public partial class MainProcess
    {
        // The handlers the m_stRpOrder table names; each logs the order it is handed and returns 0.
        private static int ProcessEstablishErrorMsg(FuncImagePram param) => logRpOrder(E_RPEventID.E_RP_EVENT_ESTABLISH_ERROR_MSG, param);
        private static int ProcessEstablishRetryMsg(FuncImagePram param) => logRpOrder(E_RPEventID.E_RP_EVENT_ESTABLISH_RETRY_MSG, param);
        private static int ProcessReturnErrorMsg(FuncImagePram param) => logRpOrder(E_RPEventID.E_RP_EVENT_RETURN_ERROR_MSG, param);
        private static int ProcessEstablishImageWrite(FuncImagePram param) => logRpOrder(E_RPEventID.E_RP_EVENT_ESTABLISH_IMAGE_WRITE, param);
        private static int ProcessEstablishRetryWrite(FuncImagePram param) => logRpOrder(E_RPEventID.E_RP_EVENT_ESTABLISH_RETRY_WRITE, param);
        private static int ProcessCallImageWrite(FuncImagePram param) => logRpOrder(E_RPEventID.E_RP_EVENT_CALL_IMAGE_WRITE, param);
        private static int ProcessCallRetryWrite(FuncImagePram param) => logRpOrder(E_RPEventID.E_RP_EVENT_CALL_RETRY_WRITE, param);
        private static int ProcessReturnImgWrite(FuncImagePram param) => logRpOrder(E_RPEventID.E_RP_EVENT_RETURN_IMAGE_WRITE, param);

        private static int logRpOrder(E_RPEventID order, FuncImagePram param)
        {
            DortanexPhotoProUtility.Log("RP order " + order + " file:" + param?.fileInfo?.FileName);
            return 0;
        }
    }
}
