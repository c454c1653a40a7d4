/*
 * Event data holding the new CLI connection state, fixed at construction and exposed read-only to
 * handlers.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class CLIConnectionChangeEventArgs : System.EventArgs
    {
        public CLIModule.CLIConnectionState State { get; private set; }


        public CLIConnectionChangeEventArgs(CLIModule.CLIConnectionState state)
        {
            State = state;
        }
    }
}
