/*
 * Names the process versions 4, 6 and 7 as a ulong enum, each member equal to its EProcessVersion
 * value.
 */
using Dortanex.PhotoPro.Common;

namespace Dortanex.PhotoPro.Main.MainProcess
{
    /// <summary>
    /// 処理バージョン定義 (EProcessVersion のメイン部)
    /// </summary>
    public enum ProcessVersionDefinition : ulong
    {
        ProcessVersion4 = EProcessVersion.E_PROCESS_4000,
        ProcessVersion6 = EProcessVersion.E_PROCESS_6000,
        ProcessVersion7 = EProcessVersion.E_PROCESS_7000,
    }
}
