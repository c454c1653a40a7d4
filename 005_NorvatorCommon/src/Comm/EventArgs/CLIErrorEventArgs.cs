/*
 * Event data carrying a single exception for CLI error events; it cannot be replaced after
 * construction.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class CLIErrorEventArgs : System.EventArgs
    {
        public System.Exception Exception { get; private set; }


        public CLIErrorEventArgs(System.Exception exception)
        {
            Exception = exception;
        }
    }
}
