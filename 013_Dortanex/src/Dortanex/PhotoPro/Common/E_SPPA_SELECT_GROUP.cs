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
        E_SPPA_GROUP_3
    }
}
