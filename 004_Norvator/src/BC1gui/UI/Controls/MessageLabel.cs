using Norvator.Common.Errors;

namespace Norvator.BC1gui.UI.Controls
{
    /// <summary>
    /// BC2gui's MessageLabel, compiled into this program too (see BC1gui.csproj), under the name
    /// MainForm uses.
    /// </summary>
    public class MessageLabel : BC2gui.UI.Controls.MessageLabel
    {
    }
}

namespace Norvator.BC2gui.UI.Controls
{
    partial class MessageLabel
    {
        /// <summary>
        /// The shared MessageLabel lists Program.Errors; in this program they are BC1gui's.
        /// </summary>
        private static class Program
        {
            internal static ErrorCollection Errors
            {
                get { return BC1gui.Program.Errors; }
            }
        }
    }
}
