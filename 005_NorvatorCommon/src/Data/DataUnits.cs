/*
 * Lists measurement units with explicit integer codes from None (0) to GallonsPerHour (25). Each
 * unit carries a Description attribute holding its short display label, such as "kPa" for
 * Kilopascals or "m³/h" for CubicMetresPerHour. Flow units and plain volume units have separate
 * members, for example GallonsPerMinute (8) and Gallons (10).
 */
using System.ComponentModel;

namespace Norvator.Common.Data
{
	public enum DataUnits
	{
		[Description("")]
		None = 0,
		/// <summary>
		/// Codes are set explicitly, so reordering the members leaves each stored number unchanged.
		/// </summary>
		[Description("F")]
		Fahrenheit = 1,
		[Description("C")]
		Celsius = 2,
		[Description("mbar")]
		MilliBars = 3,
		[Description("bar")]
		Bars = 4,
		[Description("PSI")]
		PoundsPerSquareInch = 5,   //psi
		[Description("kPa")]
		Kilopascals = 6,
		[Description("RPM")]
		RevolutionsPerMinute = 7,  //rpm
		[Description("GPM")]
		GallonsPerMinute = 8,  //GPM
		[Description("imp gal/m")]
		ImperialGallonsPerMinute = 9,
		/// <summary>
		/// Gallons is labelled "US gal" so it reads differently from ImperialGallons, which is
		/// labelled "imp gal".
		/// </summary>
		[Description("US gal")]
		Gallons = 10, //Gal
		[Description("imp gal")]
		ImperialGallons = 11,
		[Description("bbl")]
		Barrels = 12,  //BBL
		[Description("L/s")]
		LitresPerSecond = 13,
		[Description("Bpm")]
		BarrelsPerMinute = 14,
		[Description("m³/h")]
		CubicMetresPerHour = 15,
		[Description("L")]
		Litres = 16, //L
		[Description("m³")]
		CubicMetres = 17, //m3
		[Description("acre-ft")]
		AcreFeet = 18, //acre-ft
		[Description("Inches")]
		Inches = 19,
		[Description("%")]
		Percent = 20,
		[Description("h")]
		Hours = 21,
		[Description("V")]
		Volts = 22,
		[Description("mL/h")]
		MillilitresPerHour = 23,
		[Description("L/h")]
		LitresPerHour = 24,
		[Description("US gal/h")]
		GallonsPerHour = 25,
	}
}
