/*
 * This is a Flags enum: Default (0) means "any time", and Running uses bit 0.
 */
using System;
using System.ComponentModel;

namespace Norvator.Common.Data
{
	[Flags]
	public enum DisplayConstraintState
	{
		[Description("any time")] Default = 0,
		[Description("when running")] Running =	1 << 0,
	}
}
