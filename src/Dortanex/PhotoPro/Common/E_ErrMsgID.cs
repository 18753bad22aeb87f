/*
 * Int-backed message identifiers. E_ERRMSG_C_01 through E_ERRMSG_C_20 run from 0 to 19 by implicit
 * increment, so each name's suffix is one above its value.
 */
namespace Dortanex.PhotoPro.Common
{
    public enum E_ErrMsgID : int
    {
        E_ERRMSG_C_01 = 0, 
        E_ERRMSG_C_02,
        E_ERRMSG_C_03,
        E_ERRMSG_C_04,
        E_ERRMSG_C_05,
        E_ERRMSG_C_06,
        E_ERRMSG_C_07,
        E_ERRMSG_C_08,
        E_ERRMSG_C_09,
        E_ERRMSG_C_10,
        E_ERRMSG_C_11,
        E_ERRMSG_C_12,
        E_ERRMSG_C_13,
        E_ERRMSG_C_14,
        E_ERRMSG_C_15,
        E_ERRMSG_C_16,
        E_ERRMSG_C_17,
        E_ERRMSG_C_18,
        E_ERRMSG_C_19,
        E_ERRMSG_C_20,

        /// <summary>
        /// The explicit values from 100 to 104 do not overlap the 0 to 19 block.
        /// </summary>
        ERRMSG_FileOpen = 100,
        FILE_ACCESS = 101,
        OUT_OF_MEMORY = 102,
        RESOURCE_ALLOC = 103,
        UNEXPECTED_ERROR = 104,
        /// <summary>
        /// C17 shares the value 16 with E_ERRMSG_C_17, so the two compare equal and ToString may
        /// return either name.
        /// </summary>
        C17 = E_ERRMSG_C_17,
    }
}
