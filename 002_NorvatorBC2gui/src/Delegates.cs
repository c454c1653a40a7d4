using System;

namespace Norvator.BC2gui
{
    /// <summary>
    /// Signature for ticks of a shared animation sent to subscribers.
    /// </summary>
    public delegate void GlobalAnimationTick(object sender, EventArgs e);

    /// <summary>
    /// Signature for shared blink toggles.
    /// </summary>
    public delegate void GlobalBlink(object sender, EventArgs e);

    /// <summary>
    /// Signature for changes of the loading status text shown on the splash screen.
    /// </summary>
    public delegate void LoadingStatusTextChanged(string text);
}
