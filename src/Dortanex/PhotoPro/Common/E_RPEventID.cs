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

        AUTO_FOCUS = 0x40,
        BUTTON_EVENT = 0x41,
        CANCEL_CLEAR_EVENT = 0x42,
        E_RP_CANCEL_RECALC = 0x43,
        E_RP_ELSE_ORDER = 0x44,
        E_RP_EVENT_CALL_IMAGE_WRITE = 0x45,
        E_RP_EVENT_CALL_RETRY_WRITE = 0x46,
        E_RP_EVENT_ESTABLISH_ERROR_MSG = 0x47,
        E_RP_EVENT_ESTABLISH_IMAGE_WRITE = 0x48,
        E_RP_EVENT_ESTABLISH_RETRY_MSG = 0x49,
        E_RP_EVENT_ESTABLISH_RETRY_WRITE = 0x4A,
        E_RP_EVENT_RETURN_ERROR_MSG = 0x4B,
        E_RP_EVENT_RETURN_IMAGE_WRITE = 0x4C,
        E_RP_FORCE_UPDATE = 0x4D,
        E_RP_PRELIMINARY = 0x4E,
        E_RP_RELEASE_NO = 0x4F,
        E_RP_RELEASE_YES = 0x50,
        MASK_EVENT_EXE = 0x51,
        PARAM_CHANGE_EVENT_OUT_IMG_SIZE = 0x52,
        PARAM_CHANGE_EVENT_USE_PRE_IMG = 0x53,
        PART_EVENT_EXE = 0x54,
        PREVIEW_CANCEL_COMMAND = 0x55,
        RESUME_PREPARATION_PROC = 0x56,
        RETRY_EVENT_EXE = 0x57,
        RP_EVE_ADJUSTMENTCHANGE = 0x58,
        RP_EVE_ADJUSTMENTSTART = 0x59,
        RP_EVE_LOAD = 0x5A,
        RP_EVE_LOODC = 0x5B,
        RP_EVE_LOODLENS = 0x5C,
        RP_EVE_OPENIMAGESAVEDIALOG = 0x5D,
        RP_EVE_OPENREPORTIMAGE = 0x5E,
        START_PREPARATION_PROC = 0x5F,
        THM_EVENT_MATCH_DISP = 0x60,
        RP_EVE_NONE = E_RP_EVENT_NONE,
        RP_EVE_SAVE = E_RP_EVENT_SAVE,
        RP_EVE_PRINT = E_RP_EVENT_PRINT,
        PRINT = E_RP_EVENT_PRINT,
        ZOOM_EVENT_EXE = E_RP_EVENT_ZOOM,
        LOUPE_EVENT_EXE = E_RP_EVENT_LOUPE,
        PARAM_CHANGE_EVENT = E_RP_EVENT_SETTING,
        RP_EVE_NEXT_REV_CLOSE = E_RP_EVENT_FINISH_REV_WINDOW,
        RP_EVE_LOODPREVIEW = E_RP_EVENT_NEW_PREVIEW,
        RP_EVE_LOODZOOM = E_RP_EVENT_ZOOMPAL,
    }
}
