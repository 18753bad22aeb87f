/*
 * Int-backed values from 0 to 10: E_DIR_HISTORY_UNKNOWN is 0, and the numbered members take 1
 * through 10 by implicit increment.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_DIR_HISTORY_SETTING : int
    {
        E_DIR_HISTORY_UNKNOWN = 0,
        E_DIR_HISTORY_1,
        E_DIR_HISTORY_2,
        E_DIR_HISTORY_3,
        E_DIR_HISTORY_4,
        E_DIR_HISTORY_5,
        E_DIR_HISTORY_6,
        E_DIR_HISTORY_7,
        E_DIR_HISTORY_8,
        E_DIR_HISTORY_9,
        E_DIR_HISTORY_10,
    }
}
