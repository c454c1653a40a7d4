/*
 * Bit flags that combine, so one value can record several submission channels and a timeout.
 */
using System;

namespace Norvator.Common.Comm.Packets
{
	/// <summary>
	/// With [Flags], ToString lists the set bits, so SubmittedOnRadio | TimedOut (0x0011) prints
	/// "SubmittedOnRadio, TimedOut".
	/// </summary>
	[Flags]
	public enum SendFlags
	{
		/// <summary>
		/// None is zero, so HasFlag(None) is true for every value; test it with equality instead.
		/// </summary>
		None                = 0x0000,
		SubmittedOnRadio    = 0x0001,
		SubmittedOnCellSat  = 0x0002,
		SubmittedOnTCP      = 0x0004,
		SubmittedOnCLI      = 0x0008,
		TimedOut            = 0x0010
	}
}
