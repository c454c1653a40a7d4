namespace Norvator.Common.Comm
{
	using System;
	using System.Linq;
	using System.Xml;

	using Norvator.Common.Utils;

	using Xml = System.Xml.Serialization;

	/// <summary>
	/// A MAC address as comprised in BATMAN advanced.
	/// </summary>
	/// <remarks>
	/// As per BATMAN advanced, MAC address are considered to be 48 bits with only 24
	/// considered unique and quasi-unique.
	/// The other 24 bits are ignored entirely.
	/// </remarks>
	public struct MAC
		: Xml.IXmlSerializable,
		System.IEquatable<MAC>
	{
		/// <summary>
		/// An empty (invalid) address.
		/// </summary>
		public static MAC Empty { get { return empty; } }
		/// <summary>
		/// All three bytes are zero. A default-constructed MAC compares equal to this value.
		/// </summary>
		private static MAC empty = new MAC(0, 0, 0);

		/// <summary>
		/// Get/set the first MAC value byte.
		/// </summary>
		private byte a;

		/// <summary>
		/// Get/set the second MAC value byte.
		/// </summary>
		private byte b;

		/// <summary>
		/// Get/set the third MAC value byte.
		/// </summary>
		private byte c;

		/// <summary>
		/// Compare MAC instances for equality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// A null or boxed value of any other type gives false rather than throwing.
			return (obj is MAC) && (this == (MAC)obj);
		}

		/// <summary>
		/// Finds a hash for MAC instances.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// Combines the three bytes with the usual 17/23 multiply-add. unchecked lets the
			// product wrap instead of throwing in a checked build. Equal addresses always hash
			// equally, which the Dictionary keyed on MAC in RadioModule relies on.
			return unchecked(
				(((17 * 23) + a.GetHashCode()) * 23 + b.GetHashCode()) * 23 + c.GetHashCode()
			);
		}

		/// <summary>
		/// Determines if two MAC instances are equal.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static bool operator ==(MAC x, MAC y)
		{
			return
				(x.a == y.a) &&
				(x.b == y.b) &&
				(x.c == y.c);
		}

		/// <summary>
		/// Determines is two MAC instances are not equal.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <returns></returns>
		public static bool operator !=(MAC x, MAC y)
		{
			return !(x == y);
		}

		/// <summary>
		/// Gets a single byte from the MAC via an index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		public byte this[int index]
		{
			get
			{
				if (index < 0 || index > 2)
					throw new IndexOutOfRangeException("MAC radio addresses have 3 bytes.");

				switch (index)
				{
					case 0: return a;
					case 1: return b;
					case 2: return c;
				}

				return 0;
			}
		}

		/// <summary>
		/// Convert the MAC to a string.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Gives two uppercase hex digits per byte joined by dashes, e.g. bytes 0x0A, 0x1B,
			// 0x2C become "0A-1B-2C". ReadXml parses exactly this form.
			return BitConverter.ToString(this.ToArray());
		}

		/// <summary>
		/// Converts MAC instances to byte arrays.
		/// </summary>
		/// <param name="address"></param>
		/// <returns></returns>
		public static implicit operator byte[](MAC address)
		{
			// Each conversion builds a fresh array, so writing to it never alters the address.
			return address.ToArray();
		}

		/// <summary>
		/// Converts MAC instances to byte arrays.
		/// </summary>
		/// <returns></returns>
		public byte[] ToArray()
		{
			return new byte[] { a, b, c };
		}

		/// <summary>
		/// Determines if this MAC is equal to another of its kind.
		/// </summary>
		/// <param name="other"></param>
		/// <returns></returns>
		bool System.IEquatable<MAC>.Equals(MAC other)
		{
			return this == other;
		}

		/// <summary>
		/// XML serialisation support.
		/// </summary>
		/// <returns></returns>
		System.Xml.Schema.XmlSchema Xml.IXmlSerializable.GetSchema()
		{
			return null;
		}

		/// <summary>
		/// XML deserialisation support.
		/// </summary>
		/// <param name="reader"></param>
		void Xml.IXmlSerializable.ReadXml(XmlReader reader)
		{
			// Skips whitespace and comments so IsEmptyElement is tested on the element itself.
			reader.MoveToContent();
			// Captured before ReadStartElement moves past the start tag. A self-closing element
			// has no content or end tag to read and leaves the address unchanged.
			bool wasEmpty = reader.IsEmptyElement;
			reader.ReadStartElement();
			if (!wasEmpty)
			{
				// format is three bytes (six hex digits) separated by dashes.
				var bits = reader.ReadContentAsString().Split('-');
				// the ToArray forces enumeration at this point, so that we don't explode EnvelopeName in ReadEndElement.
				var parts = bits.Select(b => Convert.ToByte(b, 16)).ToArray();
				// Any other part count keeps the existing bytes rather than failing.
				if (parts.Length == 3)
				{
					a = parts[0];
					b = parts[1];
					c = parts[2];
				}

				reader.ReadEndElement();
			}
		}

		/// <summary>
		/// XML serialisation support.
		/// </summary>
		/// <param name="writer"></param>
		void Xml.IXmlSerializable.WriteXml(XmlWriter writer)
		{
			// Writes only the text content. The serializer supplies the surrounding element that
			// ReadXml consumes.
			writer.WriteString(this.ToString());
		}

		/// <summary>
		/// Initialise for the given 3-byte array.
		/// </summary>
		/// <param name="address"></param>
		public MAC(byte[] address)
		{
			if (address == null)
				throw new ArgumentNullException();

			if (address.Length != 3)
				throw new ArgumentException("MAC address must have 3 bytes.");

			// The bytes are copied, so later changes to the caller's array do not affect this
			// address.
			a = address[0];
			b = address[1];
			c = address[2];
		}

		/// <summary>
		/// Initialise with the three bytes given.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <param name="c"></param>
		public MAC(byte a, byte b, byte c)
		{
			this.a = a;
			this.b = b;
			this.c = c;
		}
	}
}
