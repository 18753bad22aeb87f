using Dortanex.PhotoPro;
using Dortanex.PhotoPro.Manager.PreferenceManager;

namespace Dortanex.PhotoPro.Manager.VersionCheckManager
{
    public class ClassVersionCheckConst
    {
        //최신버전 체크 기능 const
        public const string sSensorDllFolder = @"\sensor"; //Sensor DLL 경로
        /// <summary>
        /// Chosen by getDllFiles when no graphics card is reported; appended directly to the
        /// executable's folder, so it keeps the leading backslash.
        /// </summary>
        public const string sSensorDllFolder_NonGPU = @"\Sensor_DGPU"; //Sensor DLL 경로
        public const string sSensorDllExtension = "*.dll"; //Sensor Dll Extension
    }
}
