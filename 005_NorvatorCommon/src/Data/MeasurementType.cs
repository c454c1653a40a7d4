namespace Norvator.Common.Data
{
	/// <summary>
	/// Members after None are numbered in order, so inserting one renumbers every later member.
	/// </summary>
	public enum MeasurementType
	{
		None = 0,
		RotationalSpeed, //RPM
		Pressure, //PSI
		Temperature, //°F
		LinearDistance, //Inches
		VolumetricFlowRate, //GPM
		Volume, //Gal
		Percent, //%
		Time,
		Voltage, //v
		Force, //kN
		Ratio,
	}
}
