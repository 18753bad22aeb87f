/*
 * Maps each log level to whether the writer outputs it; unlisted levels are skipped.
 */
using System.Collections.Generic;

namespace Common.Log
{
    public class LogSettings
    {
        public Dictionary<LogLevel, bool> OutputLogLevelSettings;
    }
}
