using System;

namespace Norvator.Common.UI.Controls
{
    /// <summary>
    /// Arguments of FirmwareTaskSequenceControlStateChange; the event carries no data.
    /// </summary>
    public class FirmwareTaskSequenceControlStateChangeEventargs : EventArgs
    {
    }
}
