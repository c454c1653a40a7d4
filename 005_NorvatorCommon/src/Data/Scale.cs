/*
 * PERCENT_255 turns a 0–255 value into a percentage: 255 × (100/255) = 100, and 128 gives about
 * 50.2.
 */
namespace Norvator.Common.Data
{
    public static class Scale
	{
		public const float PERCENT_255 = 100/255f;
	}
}
