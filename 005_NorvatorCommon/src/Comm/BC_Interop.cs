using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Norvator.Common.Comm
{
    /// <summary>
    /// Values and encodings shared by the BC1 and BC2 radio drivers.
    /// </summary>
    public static class BC_Interop
    {
        /// <summary>
        /// The radio's 8-byte DES key as sent at offset 11 of the configuration frame. Only the
        /// first 4 bytes are used; the drivers put the pairing key in bytes 4 to 6. Placeholder
        /// value: the real key is not in the repository.
        /// </summary>
        public static readonly byte[] DESKEY_DEFAULT = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        /// <summary>
        /// The 3-byte radio address to redial, at offset 22 of the configuration frame. Zero means
        /// none, as the BC1 driver sends.
        /// </summary>
        public static readonly byte[] REDIAL_MAC_DEFAULT = new byte[] { 0x00, 0x00, 0x00 };

        private const int RADIO_NAME_LENGTH = 8;
        private const int RADIO_NAME_ID_DIGITS = 3;

        /// <summary>
        /// The radio channel for a system ID. The radio takes the ID itself; the configuration
        /// frame follows it with the complement as a check.
        /// </summary>
        public static byte ChannelFromSystemID(int id)
        {
            return (byte)id;
        }

        /// <summary>
        /// The 8 ASCII bytes of the radio name: the first 5 characters of name, space padded, then
        /// the unit ID in 3 digits. "Pump", 7 gives "Pump 007".
        /// </summary>
        public static byte[] FormatRadioNameForRadioSettings(string name, int id)
        {
            int nameLength = RADIO_NAME_LENGTH - RADIO_NAME_ID_DIGITS;
            string text = (name ?? string.Empty).PadRight(nameLength).Substring(0, nameLength) + id.ToString("000", CultureInfo.InvariantCulture);
            return Encoding.ASCII.GetBytes(text);
        }

        /// <summary>
        /// Encodes a command typed as at the BC2 CLI: the command code, then its arguments, split
        /// by spaces, each decimal or 0x-prefixed hex. Returns [length including itself][code low]
        /// [code high][arguments], the layout of the CLI's bracketed frames. An argument up to 255
        /// takes one byte, a larger one two bytes, low first: "208 1260" gives 05 D0 00 EC 04.
        /// Throws FormatException or OverflowException on a token that is not a 16-bit number.
        /// </summary>
        public static byte[] ParseExtendedCommand(string command)
        {
            string[] tokens = command.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            List<byte> result = new List<byte>();
            result.Add(0);

            ushort code = ParseNumber(tokens[0]);
            result.Add((byte)(code & 0xFF));
            result.Add((byte)(code >> 8));

            for (int i = 1; i < tokens.Length; i++)
            {
                ushort value = ParseNumber(tokens[i]);
                result.Add((byte)(value & 0xFF));
                if (value > byte.MaxValue) result.Add((byte)(value >> 8));
            }

            result[0] = (byte)result.Count;
            return result.ToArray();
        }

        private static ushort ParseNumber(string token)
        {
            if (token.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return UInt16.Parse(token.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return UInt16.Parse(token, NumberStyles.None, CultureInfo.InvariantCulture);
        }
    }
}
