/*
 * Constants naming the sensor folder and the file pattern for sensor libraries.
 */
namespace Dortanex.BridaTor.Manager.VersionCheckManager
{
    public class ClassVersionCheckConst
    {
        public const string sSensorDllFolder = "/sensor";
        public const string sSensorDllExtension = "*.dylib";
    }
}
