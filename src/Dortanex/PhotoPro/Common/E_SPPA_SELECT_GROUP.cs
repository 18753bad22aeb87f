namespace Dortanex.PhotoPro.Common
{
    /// <summary>SPPA MODE Group ID</summary>
    public enum E_SPPA_SELECT_GROUP : int
    {
        /// <summary>RAW standard application setting and RAW JPEG SIZE Saved</summary>
        E_SPPA_LAST_STG = 0,

        /// <summary>RAW standard application group 1 before Preview configuration storage</summary>
        E_SPPA_GROUP_1,

        /// <summary>RAW standard application setting group 2 before Preview configuration save</summary>
        E_SPPA_GROUP_2,

        /// <summary>RAW standard application setting group 3 before Preview configuration save</summary>
        E_SPPA_GROUP_3,

        E_SPPA_SELECT_GROUP_NULL = 100,
        EM_PARAM_SAVE_SPPA_FUNCTION = 101,
        E_SPPA_SELECT_BW_FIN = 102,
        E_SPPA_SELECT_BW_NON_FIN = 103,
        E_SPPA_SELECT_COL_FIN = 104,
        E_SPPA_SELECT_COL_NON_FIN = 105,
        E_SPPA_SELECT_ENGINE_USED_RSP_FIN = 106,
        E_SPPA_SELECT_ENGINE_USED_RSP_NON_FIN = 107,
        E_SPPA_SELECT_GROUP_1 = E_SPPA_GROUP_1,
        E_SPPA_SELECT_GROUP_1ST = E_SPPA_GROUP_1,
        GP1 = E_SPPA_GROUP_1,
        NOR1 = E_SPPA_GROUP_1,
        SPPA_GROUP1 = E_SPPA_GROUP_1,
        Section1 = E_SPPA_GROUP_1,
        eAdjustIfdSec1st = E_SPPA_GROUP_1,
        E_SPPA_SELECT_GROUP_2 = E_SPPA_GROUP_2,
        GP2 = E_SPPA_GROUP_2,
        NOR2 = E_SPPA_GROUP_2,
        SPPA_GROUP2 = E_SPPA_GROUP_2,
        eAdjustIfdSec2nd = E_SPPA_GROUP_2,
        E_SPPA_SELECT_GROUP_3 = E_SPPA_GROUP_3,
        E_SPPA_SELECT_GROUP_3RD = E_SPPA_GROUP_3,
        GP3 = E_SPPA_GROUP_3,
        NOR3 = E_SPPA_GROUP_3,
        SPPA_GROUP3 = E_SPPA_GROUP_3,
        eAdjustIfdSec3rd = E_SPPA_GROUP_3,
        Section0 = E_SPPA_LAST_STG,
    }
}
