/*
 * Pump output states 0–3, each carrying both a TechnicalDescription and a Description attribute.
 * The two texts match, except that directions A and B are quoted in the technical form.
 */
using System.ComponentModel;

namespace Norvator.Common.Data
{
	/// <summary>
	/// Pump's current state
	/// </summary>
	public enum FromPumpOutputState
	{
		[TechnicalDescription("Stopped"), Description("Stopped")] Stopped = 0,
		[TechnicalDescription("'A'"), Description("A")] DirectionA = 1,
		[TechnicalDescription("'B'"), Description("B")] DirectionB = 2,
		[TechnicalDescription("Error"), Description("Error")] Error = 3,
	}
}
