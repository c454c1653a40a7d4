/*
 * Names the package slots DD_0 through DD_15, each equal to its index, and declares the
 * format-retrieval progress callback signature.
 */
namespace Norvator.Common.Data
{
	public enum DynamicDataPackageType
	{
		DD_0 = 0,
		DD_1 = 1,
		DD_2 = 2,
		DD_3 = 3,
		DD_4 = 4,
		DD_5 = 5,
		DD_6 = 6,
		DD_7 = 7,
		DD_8 = 8,
		DD_9 = 9,
		DD_10 = 10,
		DD_11 = 11,
		DD_12 = 12,
		DD_13 = 13,
		DD_14 = 14,
		DD_15 = 15,
	}

	public delegate void FormatRetrievalProgress(object sender, DynamicDataFormatProgressEventArgs e);
}
