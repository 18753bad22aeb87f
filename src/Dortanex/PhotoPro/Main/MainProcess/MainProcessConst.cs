using Dortanex.PhotoPro.Common;
using Dortanex.PhotoPro.Manager.FileIOManager;


namespace Dortanex.PhotoPro.Main.MainProcess
{
    // Names MainProcess uses for values that stand elsewhere under other names.

    /// <summary>The three review windows (ReviewWindowInfoManagement slots 1 to 3).</summary>
    public enum ReviewWindowNo
    {
        WINDOW1 = 1,
        WINDOW2 = 2,
        WINDOW3 = 3,
    }

    /// <summary>Engine request results as the engine returns them (EIFReturnCode).</summary>
    public enum E_RP_STATUS
    {
        E_RP_SUCCEEDED = (int)EIFReturnCode.Success,
        E_RP_OTHER_ERROR = (int)EIFReturnCode.Error,
        // compose: all frames composed, the develop goes on
        E_RP_REQUIRED_PRELIMINARY_PROCESSING = (int)EIFReturnCode.Compose_Complete,
        // develop: the image comes in parts
        E_RP_REQUIRED_RETRY = (int)EIFReturnCode.Divided_Image,
    }

    /// <summary>Status codes of failed image functions (EReturnStatus), as getReqProErrReturnStatus maps the engine's codes.</summary>
    public enum EmSetCreateStatusCode
    {
        STATUS_OTHER_INTERNAL_FUNCTION_ERROR = (int)EReturnStatus.E_RTS_FUNCIMAGE_OTHER_ERROR,
        STATUS_OUT_OF_MEMORY = (int)EReturnStatus.E_RTS_FUNCIMAGE_TEMPIO_ERROR,
        STATUS_RESOURCE_ALLOC = (int)EReturnStatus.E_RTS_FUNCIMAGE_CLFILE_ERROR,
        STATUS_FILE_ACCESS = (int)EReturnStatus.E_RTS_FUNCIMAGE_GPUPROC_ERROR,
    }

    /// <summary>Results of getInputImage and the functions it calls.</summary>
    public enum ReturnCode
    {
        OK = 0,
        FILE_ERROR = 2,
        MEM_ERROR = 3,
    }

    /// <summary>The developing designations (EDevelopingDesignation) that funcImagePreliminary tells apart.</summary>
    public enum EmFunctionMode : uint
    {
        Development = (uint)EDevelopingDesignation.E_PREVIEW_DEVELOPING,
        FilterEffect = (uint)EDevelopingDesignation.E_FURUREZO_DEVELOPMENT,
        ImageSave = (uint)EDevelopingDesignation.E_8BIT_IMAGE_SAVE,
        ResizeAndSave = (uint)EDevelopingDesignation.E_16BIT_IMAGE_SAVE,
    }

    /// <summary>X3F format versions (ImageFileInfo.version: major &lt;&lt; 16 | minor).</summary>
    public enum EmVersion : uint
    {
        X3F2_1_2_Ver = 0x00020001,
    }

    /// <summary>Capture versions of the ZEmvr tag (7, 8).</summary>
    public enum EmCaptureVersion : ushort
    {
        Ver1_00 = 7,
        Ver1_01 = 8,
    }

    /// <summary>Process versions that divide the X3F developments from the JPEG/HEIF/AVIF ones (0xFFFF...).</summary>
    public static class EmCorpusDivide
    {
        public const EProcessVersion SF_PP7fjpg = EProcessVersion.E_PROCESS_0100;
        public const EProcessVersion SF_PP7fvav = EProcessVersion.E_PROCESS_FFFE;
    }

    /// <summary>Tag IDs MainProcess reads under these names.</summary>
    public static class PublicConstantsCommon
    {
        public const uint DNG_SENSOR_MODEL = (uint)EmTagID.TAG_SENSORID;
        public const uint X3F_CSPACE_PROP = (uint)EmTagID.TAG_PROP_COLORSPACE;
    }

    public static class TagId
    {
        public const uint EXIF_Model = (uint)EmTagID.TAG_MODEL;
        public const uint EXIF_WhiteBalance = (uint)EmTagID.TAG_WHITEBALANCE;
        public const uint BitsPerSample = (uint)EmTagID.TAG_BITSPERSAMPLE;
    }

    /// <summary>Result of the PreferenceManager getters: 0 and above is success.</summary>
    public enum EmPreferenceManagerReturn
    {
        EM_OK = 0,
    }
}

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>Field presence bits (bit EAdjustmentParameters.E_FID_x % 32 of its word) MainProcess sets and clears.</summary>
    public enum EAdjustmentParametersFieldPresents0 : uint
    {
        E_ADJUSTMENT_PARAMETERS_COLOR_MODE = 1u << ((int)EAdjustmentParameters.E_FID_eColorMode % 32),
        E_ADJUSTMENT_PARAMETERS_COLOR_TEMPERATURE = 1u << ((int)EAdjustmentParameters.E_FID_srWhiteBalanceTemperature % 32),
    }

    public enum EAdjustmentParametersFieldPresents3 : uint
    {
        E_ADJUSTMENT_PARAMETERS_NOISE_REDUCTION = 1u << ((int)EAdjustmentParameters.E_FID_srLumaNoiseColor % 32),
    }
}
