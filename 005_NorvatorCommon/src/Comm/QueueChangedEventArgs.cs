/*
 * Event data carrying one text value, set only by the constructor.
 */
using System;

namespace Norvator.Common.Comm
{
    public class QueueChangedEventArgs : System.EventArgs
    {
        public string Text { get; private set; }
        public QueueChangedEventArgs(string text)
        {
            Text = text;
        }
    }
}
