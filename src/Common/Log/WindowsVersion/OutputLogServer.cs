/*
 * Runs the single consumer of the log queue. Start creates a log file under the user profile,
 * named with the start time, and launches a low-priority task. That task takes commands in order:
 * it appends enabled OutputLog lines to the file, swaps settings on a Setting command, and exits
 * after a Stop command once the queue is empty. ChangeSettings and Stop reach the task only
 * through the queue, so they act in order after messages queued before them. Stop blocks until the
 * task ends and then disposes the queue, so Start must run first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Common.Log
{
    public static class OutputLogServer
    {
        /// <summary>
        /// Set by Start and awaited by Stop.
        /// </summary>
        private static Task OutputLogThread;


        public static void Start(LogSettings settings)
        {
            string logFileName = CreateLogFile();
            Boolean isStop = false;
            // Used only on the worker, which formats one line at a time through its shared buffer.
            LogMessageCreater logMessageCreater = new LogMessageCreater();

            OutputLogThread = Task.Run(() => {
                Thread.CurrentThread.Priority = ThreadPriority.Lowest;
                do
                {
                    LogMessageData data = LogQueManage.WaitMessageInfinite();
                    // The continue jumps to the loop condition, so a failed take still lets a
                    // pending stop end the loop.
                    if(data == null)
                    {
                        continue;
                    }
                    switch (data.CommandId)
                    {
                        case LogCommandId.Stop:
                            // The flag alone does not exit: the loop keeps going while the queue
                            // still holds items, so lines added before or around Stop are still
                            // written.
                            isStop = true;
                            break;
                        case LogCommandId.OutputLog:
                            try
                            {
                                WriteLog(settings, logMessageCreater, data, logFileName);
                            }
                            catch (Exception)
                            {
                                // The line is dropped so the worker keeps draining the queue.
                            }
                            break;
                        case LogCommandId.Setting:
                            // The new settings apply to every message taken after this command;
                            // earlier messages were filtered with the old ones.
                            settings = data.Settings;
                            break;
                        default:
                            break;
                    }

                }
                while (isStop != true || LogQueManage.GetCommandNum() != 0);
            });
        }

        private static void WriteLog(LogSettings settings, LogMessageCreater logMessageCreater, LogMessageData logMessageData, string logFileName)
        {
            // A level missing from the map is dropped; checking ContainsKey first avoids a
            // KeyNotFoundException from the indexer.
            if(!settings.OutputLogLevelSettings.ContainsKey(logMessageData.Level))
            {
                return;
            }
            if(settings.OutputLogLevelSettings[logMessageData.Level] == false)
            {
                return;
            }

            string message = logMessageCreater.CreateMessage(logMessageData);
            // Opens in append mode and closes after each line, so each line reaches the file
            // before the next is taken.
            using (StreamWriter outputFile = new StreamWriter(logFileName, true))
            {
                outputFile.WriteLine(message);
            }
        }



        public static void Stop()
        {
            LogMessageData data = new LogMessageData();
            data.CommandId = LogCommandId.Stop;
            LogQueManage.AddMessage(data);
            // Disposing only after the worker ends keeps the queue alive until every remaining
            // item is drained.
            Task.WaitAll(OutputLogThread);
            LogQueManage.Dispose();
        }

        public static void ChangeSettings(LogSettings settings)
        {
            LogMessageData data = new LogMessageData();
            data.CommandId = LogCommandId.Setting;
            data.Settings = settings;
            LogQueManage.AddMessage(data);
        }

        private static string CreateLogFile()
        {
            // The path is the user profile plus the two constant segments, combined with the
            // process name, then /Log.
            string LogDirectoryPath = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile)
                    + Dortanex.PhotoPro.Common.Const.LIBRALY_DIRECTORY
                    + Dortanex.PhotoPro.Common.Const.APP_SUPPORT_DIRECTORY,
                    Dortanex.PhotoPro.Common.DortanexPhotoProUtility.ExeProcessname.sExeProcessName)
                    + "/Log";

            if (System.IO.Directory.Exists(LogDirectoryPath) == false)
            {
                System.IO.Directory.CreateDirectory(LogDirectoryPath);
            }
            // The {0} in the file name gets the start time as yyyyMMdd_HHmmss, so each Start
            // writes its own file unless two runs start in the same second.
            return string.Format(LogDirectoryPath + GetLogFileNameFormat(), System.DateTime.Now.ToString("yyyyMMdd_HHmmss"));
        }

        private static string GetLogFileNameFormat()
        {
            Process self = System.Diagnostics.Process.GetCurrentProcess();
            string filePath = "/SPP_Log_{0}.txt";
            string saveFilePath = "/SPP_Save_Log_{0}.txt";
            
            // Processes whose name starts with FileConverter write to the SPP_Save_Log file name
            // instead.
            if (self.ProcessName.StartsWith("FileConverter") == true)
            {
                filePath = saveFilePath;
            }
            return filePath;
        }

        /// <summary>
        /// Builds one line by invoking a multicast delegate whose parts append, in the order they
        /// were added, to a static buffer.
        /// </summary>
        class LogMessageCreater
        {
            /// <summary>
            /// Static, so every instance shares this buffer; each CreateMessage call resets it
            /// first.
            /// </summary>
            static string Message = string.Empty;
            delegate void LogCreater(LogMessageData data);
            /// <summary>
            /// The first part of the chain clears the buffer; the constructor adds the other parts
            /// after it.
            /// </summary>
            LogCreater Creater = delegate (LogMessageData data)
            {
                Message = string.Empty;
            };

            public LogMessageCreater()
            {
                Creater += delegate (LogMessageData data)
                {
                    // Zero-padded time: 9:05:03 and 7 ms gives 09:05:03:007, with no space before
                    // the next part.
                    Message += ""+ data.Time.Hour.ToString("00") + ":" + data.Time.Minute.ToString("00") + ":" + data.Time.Second.ToString("00") + ":" + data.Time.Millisecond.ToString("000");
                };
                Creater += delegate (LogMessageData data)
                {
                    Message += "[App] " + data.Level.ToString();
                };
                Creater += delegate (LogMessageData data)
                {
                    Message += " : ThreadID:" + data.ThreadID.ToString();
                };
                Creater += delegate (LogMessageData data)
                {
                    Message += " : " + data.ClassName;
                };
                Creater += delegate (LogMessageData data)
                {
                    Message += " : " + data.MethodName;
                };
                Creater += delegate (LogMessageData data)
                {
                    Message += " : " + data.Message;
                };
            }

            public string CreateMessage(LogMessageData logData)
            {
                Creater(logData);
                // Result shape: 09:05:03:007[App] <Level> : ThreadID:5 : <Class> : <Method> :
                // <text>.
                return Message;
            }
        }
    }
}
