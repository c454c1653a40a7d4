using System;

namespace Norvator.Common.Data
{
    /// <summary>
    /// Carries the valve whose command was confirmed.
    /// </summary>
    public class ValveConfirmationEventArgs : EventArgs
    {
        public Valve Valve { get; private set; }

        public ValveConfirmationEventArgs(Valve valve)
        {
            Valve = valve;
        }
    }
}
