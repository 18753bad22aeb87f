namespace Common.Log
{
    /// <summary>
    /// Values are explicit, so reordering these members does not change them.
    /// </summary>
    public enum LogCommandId
    {
        OutputLog = 0,
        Setting = 1,
        Stop = 2,
    }
    /// <summary>
    /// Values are positional, from Critical 0 to Initialize 10. Inserting a member renumbers every
    /// later one.
    /// </summary>
    public enum LogLevel
    {
        Critical,        //!<!<"CRITICAL(A1)" severity.
        Debug,           //!<!<"DEBUG(A2)" severity.
        Error,           //!<!<"ERROR(A3)" security.
        Infomation,      //!<!<"INFOMATION(A4)" severity.
        Resume,          //!<!<"RESUME(A5)" severity.
        Start,           //!<!<"START(A6)" severity.
        Stop,            //!<!<"STOP(A7)" severity.
        Suspend,         //!<!<"SUSPEND(A8)" severity.
        Trace,           //!<!<"TRACE(A9)" severity.
        Warning,         //!<!<"Warning(B1)" severity.
        Initialize,      //!<!<"Initialize(B2)" severity,

        Information = Infomation,
    }
}
