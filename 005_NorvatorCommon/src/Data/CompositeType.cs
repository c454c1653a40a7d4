/*
 * Names the ways several values can be combined into one: none, sum, average, maximum or minimum.
 */
namespace Norvator.Common.Data
{
	public enum CompositeType
	{
		/// <summary>
		/// None is 0, so a default-initialized CompositeType is None.
		/// </summary>
		None = 0,
		Sum,
		Average,
		Max,
		Min
	}
}
