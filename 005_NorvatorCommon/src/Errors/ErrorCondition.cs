using System.ComponentModel;

namespace Norvator.Common.Errors
{
	/// <summary>
	/// Description text is the message shown to the operator; None shows nothing.
	/// </summary>
	public enum ErrorCondition
	{
		None = 0,
		[Description("On Battery Only: Plug in tablet!")] BatteryOnly = 1,
		[Description("Radio Not Detected: Check Cable")] UndetectedRadio = 2,
		[Description("No Pump Data Found: Run BC2 Config")] NoPumpData = 3,
		[Description("Radio Reports Voltage Problem")] RadioVoltage = 4,
		[Description("Radio Reports Unknown Problem")] RadioUnknownError = 5,
	}
}
