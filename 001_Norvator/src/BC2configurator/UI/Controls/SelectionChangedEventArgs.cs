using System;
using Norvator.Common.Data;

namespace BC2configurator.UI.Controls {
    /// <summary>
    /// Represents event parameters for selection-changed events.
    /// </summary>
    class SelectionChangedEventArgs : EventArgs {
        /// <summary>
        /// Gets the pump that was selected or deselected.
        /// </summary>
        public Pump Pump { get; private set; }
        /// <summary>
        /// Gets a value indicating if the pump was selected or deselected.
        /// </summary>
        public bool Selected { get; private set; }

        /// <summary>
        /// Constructs an instance of this class.
        /// </summary>
        /// <param name="pump">The pump that was selected or deselected.</param>
        /// <param name="selected">A value indicating if the pump was selected or deselected.</param>
        public SelectionChangedEventArgs(Pump pump, bool selected) {
            // The pump and flag are set only here, so a handler sees the values fixed when the
            // event was raised.
            this.Pump = pump;
            this.Selected = selected;
        }
    }
}
