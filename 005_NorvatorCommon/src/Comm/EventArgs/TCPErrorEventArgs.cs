/*
 * Event data carrying one exception for TCP error events, fixed at construction.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class TCPErrorEventArgs : System.EventArgs
    {
        public System.Exception Exception { get; private set; }


        public TCPErrorEventArgs(System.Exception exception)
        {
            Exception = exception;
        }
    }
}
