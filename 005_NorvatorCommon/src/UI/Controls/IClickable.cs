/*
 * Lets a control respond to a click through ControlClicked.
 */
namespace Norvator.Common.UI.Controls
{
    public interface IClickable
	{
		void ControlClicked();
	}
}
