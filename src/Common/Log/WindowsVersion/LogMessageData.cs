/*
 * Carries one queued log command: either the caller details and text of a log line, or new
 * settings for the writer.
 */
using System;

namespace Common.Log
{
    public class LogMessageData
    {
        public LogCommandId CommandId;
        public System.DateTime Time;
        public string Message;
        public LogLevel Level;
        public Int32 Line;
        public string FileName;
        public string MethodName;
        public string ClassName;
        public Int32 ThreadID;
        /// <summary>
        /// Read by the writer only for Setting commands.
        /// </summary>
        public LogSettings Settings;
    }
}
