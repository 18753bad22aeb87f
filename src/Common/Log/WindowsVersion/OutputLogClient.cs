/*
 * Turns a log request into a queued message by calling through a swappable delegate. When logging
 * is on, the delegate records the caller's file, line, method, class, time and thread, then
 * enqueues an OutputLog item. When logging is off, it does nothing. The stack depth is passed down
 * so that the recorded location is the code that asked to log.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Common.Log
{
    public static class OutputLogClient
    {
        delegate void SendLogHandler(LogLevel level, string message, Int32 targetStackFrame = 1);
        /// <summary>
        /// Logging starts on until ModeChange selects the empty delegate.
        /// </summary>
        static SendLogHandler SendLog = SendLogExecute;

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so the +1 below skips exactly this
        /// frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OutputLogMessage(LogLevel level, string message, Int32 targetStackFrame = 1)
        {
            // Example: the default 1 becomes 2, so SendLogExecute skips its own frame and this one
            // and reports this method's caller.
            SendLog(level, message, (targetStackFrame + 1));
        }

        public static void ModeChange(Dortanex.PhotoPro.Common.DortanexPhotoProUtility.LogMode logMode)
        {
            switch (logMode)
            {
                case Dortanex.PhotoPro.Common.DortanexPhotoProUtility.LogMode.Command1:
                case Dortanex.PhotoPro.Common.DortanexPhotoProUtility.LogMode.Command2:
                    SendLog = SendLogExecute;
                    break;
                case Dortanex.PhotoPro.Common.DortanexPhotoProUtility.LogMode.Off:
                    SendLog = delegate (LogLevel level, string message, int targetStackFrame) { };
                    break;
                // Other modes keep whichever delegate is already set.
                default:
                    break;
            }
        }

        private static void SendLogExecute(LogLevel level, string message, Int32 targetStackFrame)
        {
            // True requests file and line data; without debug symbols, those come back as null and
            // 0.
            StackFrame frame = new StackTrace(true).GetFrame(targetStackFrame);
            System.Reflection.MethodBase method = frame.GetMethod();
            LogMessageData data = new LogMessageData();
            data.CommandId = LogCommandId.OutputLog;
            data.Time = DateTime.Now;
            data.Message = message;
            data.Level = level;
            data.Line = frame.GetFileLineNumber();
            data.MethodName = method.Name;
            data.FileName = frame.GetFileName();
            data.ClassName = method.ReflectedType.Name;
            data.ThreadID = Thread.CurrentThread.ManagedThreadId;
            LogQueManage.AddMessage(data);
        }
    }
}
