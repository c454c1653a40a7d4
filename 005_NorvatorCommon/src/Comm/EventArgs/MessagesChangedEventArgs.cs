/*
 * Event data with the message queue count and a reception failure rate, both integers set once by
 * the constructor.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class MessagesChangedEventArgs : System.EventArgs
    {
        public Int32 MessageQueueCount { get; private set; }
        public Int32 ReceptionFailureRate { get; private set; }


        public MessagesChangedEventArgs(Int32 messageQueueCount, Int32 receptionFailureRate)
        {
            MessageQueueCount = messageQueueCount;
            ReceptionFailureRate = receptionFailureRate;
        }
    }
}
