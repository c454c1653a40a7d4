/*
 * Event data carrying the new TCPConnectionState, set by the constructor and read-only afterward.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class TCPConnectionChangeEventArgs : System.EventArgs
    {
        public TCPConnectionState State { get; private set; }


        public TCPConnectionChangeEventArgs(TCPConnectionState state)
        {
            State = state;
        }
    }
}
