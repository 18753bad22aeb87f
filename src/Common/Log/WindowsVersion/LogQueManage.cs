/*
 * Keeps one lazily created, bounded queue that log producers fill and the writer task drains.
 * Callers add items, and the writer takes them with no timeout. Dispose drops the queue, so the
 * next access builds a fresh, empty one.
 */
using System;
using System.Collections.Concurrent;

namespace Common.Log
{
    public static class LogQueManage
    {
        static BlockingCollection<LogMessageData> Que;
        static readonly object QueLock = new object();
        static BlockingCollection<LogMessageData> GetQue()
        {
            lock (QueLock)
            {
                if (Que == null)
                {
                    // Capacity 10000: Add blocks the logging caller while that many items are
                    // waiting.
                    Que = new BlockingCollection<LogMessageData>(new ConcurrentQueue<LogMessageData>(), 10000);
                }
                return Que;
            }
        }

        public static Int32 GetCommandNum()
        {
            return GetQue().Count;
        }

        public static void AddMessage(LogMessageData data)
        {
            GetQue().Add(data);
        }


        public static void Dispose()
        {
            Que.Dispose();
            // Clearing the field lets GetQue create a new queue if logging is used again.
            Que = null;
        }

        public static LogMessageData WaitMessageInfinite()
        {
            LogMessageData data;
            // A timeout of -1 waits with no limit; if the take fails, data is left null for the
            // caller to skip.
            _ = GetQue().TryTake(out data, -1);
            return data;
        }
    }
}
