/*
 * Holds the outcome of one queued work item: AsyncCompletedEventArgs receives the error and the
 * cancel flag, the argument becomes its UserState, and the result and priority are read-only.
 */
using System;
using System.ComponentModel;

namespace Dortanex.PhotoPro.Ui.View
{
    public class QueuedWorkerCompletedEventArgs : AsyncCompletedEventArgs
    {
        public object Result { get; private set; }
        public int Priority { get; private set; }

        public QueuedWorkerCompletedEventArgs(object argument, object result, int priority, Exception error, bool cancelled) : base(error, cancelled, argument)
        {
            Result = result;
            Priority = priority;
        }
    }
}
