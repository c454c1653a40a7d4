/*
 * Lists the comparison operators 1–6, each with a readable Description phrase. Default (0) does
 * not name an operator and is labelled "no matching rules".
 */
using System.ComponentModel;

namespace Norvator.Common.Data
{
	public enum DisplayEvaluationState
	{
		[Description("no matching rules")] Default = 0,
		[Description("greater than")] GreaterThan = 1,
		[Description("less than")] LessThan = 2,
		[Description("greater than or equal to")] GreaterThanOrEqual = 3,
		[Description("less than or equal to")] LessThanOrEqual = 4,
		[Description("equal to")] Equal = 5,
		[Description("not equal to")] NotEqual = 6,
	}
}
