/*
 * Byte-backed command codes, spaced 0x10 apart from 0x30 to 0x60.
 */
namespace Norvator.Common.Data
{
    public enum DynamicDataCommandType : byte
	{
		Reply = 0x30,
		Request = 0x40,
		Format = 0x50,
		GetFormat = 0x60,
	}
}
