using Google.Protobuf.Reflection;

namespace Norvator.Common.Firmware
{
	/// <summary>
	/// Base Type of the format field i.e. whether it's an enumerated value, int, float, etc.
	/// </summary>
	public enum BaseType
	{
		/// <summary>
		/// OriginalName attributes map each member to its protobuf enum name, so they must match
		/// the schema text.
		/// </summary>
		[OriginalName("none")] None=0,
		[OriginalName("uint8_t")] Uint8T=1,
		[OriginalName("uint16_t")] Uint16T=2,
		[OriginalName("uint32_t")] Uint32T=3,
		[OriginalName("uint64_t")] Uint64T=4,
		[OriginalName("int8_t")] Int8T=5,//8 bit (one byte) signed (-/+) integer
		[OriginalName("int16_t")] Int16T=6,
		[OriginalName("int32_t")] Int32T=7,
		[OriginalName("int64_t")] Int64T=8,
		/// <summary>
		/// Char is an 8-bit signed value read as ASCII text, not a number.
		/// </summary>
		[OriginalName("char")] Char=9,//8 bit signed integer (ASCII text char)
		/// <summary>
		/// Half is a 16-bit float, while Float is 32-bit and Double is 64-bit.
		/// </summary>
		[OriginalName("half")] Half=10,//16 bit floating point signed (-/+) Eg. 3.14159
		[OriginalName("float")] Float=11,//32 bit floating point signed (-/+) Eg. 3.14159
		[OriginalName("double")]Double=12//64 bit... 
	}
}
