namespace Norvator.BC2gui.UI.Controls
{
    /// <summary>
    /// Raised when a tile of the pump list is selected or deselected.
    /// </summary>
    public delegate void Selected(object sender, PumpSelectedEventArgs e);
}
