namespace Dortanex.PhotoPro.Common
{

    /// <summary>Enumerated Loupelock Function</summary>
    public enum E_LOUPELOCK_STATUS : int
    {
        /// <summary>LoupeLock Disable</summary>
        E_LOUPELOCK_DISABLE = 0,

        /// <summary>LoupeLock Normal display</summary>
        E_LOUPELOCK_NORMAL,

        /// <summary>LoupeLock StandBy display</summary>
        E_LOUPELOCK_STANDBY,

        /// <summary>LoupeLock display possible</summary>
        E_LOUPELOCK_ACTIVE,

        HofReserved = 100,
    }
}
