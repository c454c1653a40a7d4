/*
 * Valve states 0–3 with TechnicalDescription and Description labels. Open and Closed carry the
 * technical tags 'A' and 'B', and Unknown displays as "???".
 */
using System.ComponentModel;

namespace Norvator.Common.Data
{
	/// <summary>
	/// Valve Status
	/// </summary>
	public enum ValveState
    {
		[TechnicalDescription("None (Reset Display)"), Description("???")] Unknown = 0,
		[TechnicalDescription("'A'"), Description("Open")] Open = 1,
		[TechnicalDescription("'B'"), Description("Closed")] Closed = 2,
		[TechnicalDescription("Stop"), Description("Stop")] Stop = 3,
    }
}
