using System.Drawing;
using Norvator.Common.UI.Controls;
using Norvator.Common.Utils;

namespace Norvator.Common.Data
{
    /// <summary>
    /// A valve button colour choice paired with the colour it was stored with. Themes look the
    /// colours up by State; Color is kept so the "State #hex" attribute round-trips.
    /// </summary>
    public class ValveButtonType : IColor
    {
        public static ValveButtonType Default { get; private set; } = new ValveButtonType(ValveButtonTypeState.Default, Color.Transparent);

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
