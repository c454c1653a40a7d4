using System.ComponentModel;
using System.Drawing;
using Norvator.Common.UI.Controls;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    /// <summary>
    /// A valve button colour choice paired with the colour it was stored with. Themes look the
    /// colours up by State; Color is kept so the "State #hex" attribute round-trips. A property grid
    /// edits both in place, so each valve gets its own Default.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class ValveButtonType : IColor
    {
        public static ValveButtonType Default => new ValveButtonType(ValveButtonTypeState.Default, Color.Transparent);

        public ValveButtonTypeState State { get; set; } = ValveButtonTypeState.Default;

        public Color Color { get; set; }

        public ValveButtonType()
        {
        }

        public ValveButtonType(ValveButtonTypeState state, Color color)
        {
            State = state;
            Color = color;
        }

        public override string ToString()
        {
            return State.GetDescription();
        }
    }
}
