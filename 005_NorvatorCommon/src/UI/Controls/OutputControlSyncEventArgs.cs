/*
 * Event data carrying a Valve, set once through the constructor and read-only afterwards.
 */
using System;

using Norvator.Common.Data;

namespace Norvator.Common.UI.Controls
{
    public class OutputControlSyncEventArgs : EventArgs
    {
        public Valve Valve { get; private set; }

        public OutputControlSyncEventArgs(Valve valve)
        {
            Valve = valve;
        }
    }
}
