namespace Dortanex.PhotoPro.Common
{
    /// <summary>
    /// RolePlaySend EventID List
    /// </summary>
    public enum E_RPEventID : byte
    {
        /// <summary>
        /// Dedicated menu changes caused by changes to palette display settings
        /// </summary>
        E_RP_EVENT_PALETTE = 0x00,

        /// <summary>
        /// Caused by a change in display mode
        /// </summary>
        E_RP_EVENT_MODE,

        /// <summary>
        /// Setting change
        /// </summary>
        E_RP_EVENT_SETTING,

        /// <summary>
        /// Resize caused
        /// </summary>
        E_RP_EVENT_RESIZE,

        /// <summary>
        /// Change caused by display multiple changes
        /// </summary>
        E_RP_EVENT_ZOOM,

        /// <summary>
        /// Due to the change of loupe display rectangle position
        /// </summary>
        E_RP_EVENT_LOUPE,

        /// <summary>
        /// Pipette color picking from the rate, false color and original image
        /// </summary>
        E_RP_EVENT_PICKER,

        /// <summary>
        /// Start image saving from preview window
        /// </summary>
        E_RP_EVENT_SAVE,

        /// <summary>
        /// Run print from the preview window
        /// </summary>
        E_RP_EVENT_PRINT,

        /// <summary>
        /// Change caused by new preview window
        /// </summary>
        E_RP_EVENT_NEW_PREVIEW,

        /// <summary>
        /// Change caused by new revision window
        /// </summary>
        E_RP_EVENT_NEW_REV_WINDOW,

        /// <summary>
        /// Change caused by processing the save and print processes and releasing the preview window
        /// </summary>
        E_RP_EVENT_FINISH_REV_WINDOW,

        /// <summary>
        /// No change, but device screen reconstruction is required
        /// </summary>
        E_RP_EVENT_NONE,

        /// <summary>
        /// Due to the movement of the preview image specified location
        /// </summary>
        E_RP_EVENT_MOVE,

        /// <summary>
        /// Due to change of display magnification of palette
        /// </summary>
        E_RP_EVENT_ZOOMPAL,
    }
}
