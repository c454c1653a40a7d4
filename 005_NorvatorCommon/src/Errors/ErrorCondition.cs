/*
 * Lists error conditions 0–15, each with a display message in a Description attribute. Members
 * from NO_PUMP (6) onward also carry an ErrorSeverity taken from ErrorLevel, while members 1–5
 * have no severity and None (0) has neither attribute. Several messages repeat: NoPumpData and
 * NO_PUMP share one text, as do UndetectedRadio and DISCONNECT_RADIO, and BatteryOnly and
 * PoweredOff.
 */
using System.ComponentModel;
using Norvator.Common.Utils;

namespace Norvator.Common.Errors
{
	public enum ErrorCondition
	{
		None = 0,
		[Description("On Battery Only: Plug in tablet!")] BatteryOnly = 1,
		[Description("Radio Not Detected: Check Cable")] UndetectedRadio = 2,
		[Description("No Pump Data Found: Run BC2 Config")] NoPumpData = 3,
		[Description("Radio Reports Voltage Problem")] RadioVoltage = 4,
		[Description("Radio Reports Unknown Problem")] RadioUnknownError = 5,
		[Description("No Pump Data Found: Run BC2 Config"), ErrorSeverity(ErrorLevel.Error)] NO_PUMP = 6,
		[Description("Radio Not Detected: Check Cable"), ErrorSeverity(ErrorLevel.Error)] DISCONNECT_RADIO = 7,
		[Description("Radio Hardware Error 4400: Incompatible Radio"), ErrorSeverity(ErrorLevel.Error)] RADIO_HARDWARE_4400 = 8,
		[Description("Radio Hardware Error 4401: Radio Not Transmitting"), ErrorSeverity(ErrorLevel.Error)] RADIO_HARDWARE_4401 = 9,
		[Description("Attention: Check Pumps"), ErrorSeverity(ErrorLevel.Error)] SHOW_MESSAGE = 10,
		/// <summary>
		/// PoweredOff and Other are the only Warning-level members; every other member with a
		/// severity is at Error level.
		/// </summary>
		[Description("On Battery Only: Plug in tablet!"), ErrorSeverity(ErrorLevel.Warning)] PoweredOff = 11,
		[Description("Radio Not Responding: Check Radio Unit"), ErrorSeverity(ErrorLevel.Error)] R_RadioUnit_DeadOnStart = 12,
		[Description("Radio Connection Lost During Startup"), ErrorSeverity(ErrorLevel.Error)] R_COMM_ConnectionLostDuringStartup = 13,
		[Description("No Response From Radio: Check Cable"), ErrorSeverity(ErrorLevel.Error)] R_COMM_NoResponse = 14,
		[Description("On Battery Only: Plug in power!"), ErrorSeverity(ErrorLevel.Warning)] Other = 15,
	}
}
