/*
 * Button colour choices 0–7, each with a Description matching its member name; Default (0) is the
 * only value that names no colour.
 */
using System.ComponentModel;

namespace Norvator.Common.Data
{
	public enum ValveButtonTypeState
	{
		[Description("Default")] Default = 0,
		[Description("Red")] Red = 1,
		[Description("Green")] Green = 2,
		[Description("Blue")] Blue = 3,
		[Description("Grey")] Grey = 4,
		[Description("Brown")] Brown = 5,
		[Description("Purple")] Purple = 6,
		[Description("Yellow")] Yellow = 7,
	}
}
