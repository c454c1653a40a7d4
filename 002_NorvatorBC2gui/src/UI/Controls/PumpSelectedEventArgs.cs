using Norvator.Common.Data;
using System;

namespace Norvator.BC2gui.UI.Controls
{
    /// <summary>
    /// Carries the pump of the tile, or Summary = true (and no pump) for the summary tile.
    /// </summary>
    public class PumpSelectedEventArgs : EventArgs
    {
        public PumpSelectedEventArgs(Pump pump, bool summary = false)
        {
            Pump = pump;
            Summary = summary;
        }

        public Pump Pump { get; private set; }
        public bool Summary { get; private set; }
    }
}
