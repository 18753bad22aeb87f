using Dortanex.PhotoPro.Manager.ParameterManager;
using Dortanex.PhotoPro.Manager.FileIOManager;
using Dortanex.PhotoPro.Manager.ImageProcessingManager;
using SkiaSharp;
using Dortanex.PhotoPro.Manager.PreferenceManager;
using Dortanex.PhotoPro.Manager.VersionCheckManager;

#if WINDOWS || MACCATALYST
using OrientationManager_MAUI;
#else
#endif



namespace Dortanex.PhotoPro.Main.MainProcess;

public partial class SetAdjustmentParametersUI
{
    /// <summary>
    /// 调整参数的结构体数据
    /// </summary>
    /// <param name="stAdjustment"></param>
    /// <param name="clAdjustment"></param>
    /// <param name="clsDllCapability"></param>
    public static void AdjustmentParametersClassDataToStructFloatData(StructAdjustmentParametersFloat stAdjustment, ClassAdjustmentParameters clAdjustment, ClassDllCapabilityData clsDllCapability)
    {

    }

}
