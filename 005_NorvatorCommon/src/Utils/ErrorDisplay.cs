using System.Windows.Forms;

namespace Norvator.Common.Utils
{
    /// <summary>
    /// An ErrorProvider for input controls: SetError(control, text) shows the icon and tip,
    /// SetError(control, "") clears it.
    /// </summary>
    public class ErrorDisplay : ErrorProvider
    {
    }
}
