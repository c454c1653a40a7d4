/*
 * Exposes a readable and writable System.Drawing Color.
 */
using System.Drawing;

namespace Norvator.Common.UI.Controls
{
    public interface IColor
	{
		Color Color {get;set;}
	}
}
