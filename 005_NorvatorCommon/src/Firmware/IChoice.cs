/*
 * Exposes a read-only Number, read-only formatted strings and a settable FieldType.
 */
namespace Norvator.Common.Firmware
{
    public interface IChoice
	{
		int Number {get;}
		BC2SoftwareArch.FieldType FieldType{get;set;}
		string FormattedFull {get;}
		string FormattedName {get;}
	}
}
