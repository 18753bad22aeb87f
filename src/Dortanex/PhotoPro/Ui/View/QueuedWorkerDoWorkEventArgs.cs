/*
 * Event data for starting work: it adds a read-only priority to DoWorkEventArgs, which holds the
 * argument.
 */
using System.ComponentModel;

namespace Dortanex.PhotoPro.Ui.View
{
    public class QueuedWorkerDoWorkEventArgs : DoWorkEventArgs
    {
        public int Priority { get; private set; }

        public QueuedWorkerDoWorkEventArgs(object argument, int priority) : base(argument)
        {
            Priority = priority;
        }
    }
}
