using System;

namespace Norvator.BC1gui.Comm
{
    /// <summary>
    /// Raised after a frame was written to the radio; it carries nothing.
    /// </summary>
    public class DataSentEventArgs : EventArgs
    {
    }
}
