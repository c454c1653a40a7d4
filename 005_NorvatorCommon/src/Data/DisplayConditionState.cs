/*
 * Lists display condition levels 0–4, each with a Description label; only AudibleWarning and
 * Danger mention a sound alarm.
 */
using System.ComponentModel;

namespace Norvator.Common.Data
{
	public enum DisplayConditionState
	{
		[Description("Default")] Default = 0,
		[Description("OK")] WithinRange = 1,
		[Description("Warning")] Warning = 2,
		[Description("Warning (with sound alarm)")] AudibleWarning = 3,
		[Description("Danger (with sound alarm)")] Danger = 4,
	}
}
