/*
 * Declares the chart control and the enum that selects which strength value DrawBar plots for each
 * history entry.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Norvator.Common;
using Norvator.Common.Comm;

namespace Norvator.RadioCheck.UI.Controls
{
    public partial class SignalStrengthChart : Control
    {
        public enum DisplayValue
        {
            /// <summary>
            /// With None, DrawBar leaves strength at 0, so bartop is 0.
            /// </summary>
            None,
            TX,
            RX,
        }        
    }
}
