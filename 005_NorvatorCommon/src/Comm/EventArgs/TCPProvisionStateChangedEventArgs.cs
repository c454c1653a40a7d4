/*
 * Event data carrying a single IsProvisioned flag for TCP provisioning changes, fixed at
 * construction.
 */
using System;

namespace Norvator.Common.Comm.EventArgs
{
    public class TCPProvisionStateChangedEventArgs : System.EventArgs
    {
        public Boolean IsProvisioned { get; private set; }


        public TCPProvisionStateChangedEventArgs(Boolean isProvisioned)
        {
            IsProvisioned = isProvisioned;
        }
    }
}
