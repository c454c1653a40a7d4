using System;
using System.IO;
using System.Text;

namespace Norvator.Common.Utils
{
    public static class ByteHelper
    {
        /// <summary>
        /// CRC-8 with polynomial 0x07, initial value 0, no reflection and no final XOR, over the
        /// whole array. "123456789" gives 0xF4.
        /// </summary>
        public static byte CRC8(byte[] data)
        {
            byte crc = 0;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 0x80) != 0 ? (byte)((crc << 1) ^ 0x07) : (byte)(crc << 1);
                }
            }
            return crc;
        }

        /// <summary>
        /// Uppercase hex SHA1 of the file's contents, or an empty string when the file does not
        /// exist, so a missing file never matches an existing one.
        /// </summary>
        public static string SHA1(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return string.Empty;
            }

            using (var sha = System.Security.Cryptography.SHA1.Create())
            using (FileStream stream = File.OpenRead(filePath))
            {
                return ToHexString(sha.ComputeHash(stream));
            }
        }

        /// <summary>
        /// Uppercase hex pairs with no separator, e.g. "0A1B2C".
        /// </summary>
        public static string ToHexString(this byte[] data)
        {
            return ToHexString(data, string.Empty);
        }

        /// <summary>
        /// Uppercase hex pairs joined by separator: " " gives "0A 1B 2C".
        /// </summary>
        public static string ToHexString(this byte[] data, string separator)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(separator);
                }
                sb.Append(data[i].ToString("X2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reads hex pairs with no separator, in either case. False, with data null, for a null
        /// string, an odd length or a character that is not a hex digit.
        /// </summary>
        public static bool TryFromHexString(string s, out byte[] data)
        {
            data = null;
            if (s == null || s.Length % 2 != 0)
            {
                return false;
            }

            byte[] result = new byte[s.Length / 2];
            for (int i = 0; i < result.Length; i++)
            {
                int high = HexDigit(s[2 * i]);
                int low = HexDigit(s[2 * i + 1]);
                if (high < 0 || low < 0)
                {
                    return false;
                }
                result[i] = (byte)((high << 4) | low);
            }

            data = result;
            return true;
        }

        /// <summary>
        /// The hex string as bytes, "0A1B" gives { 0x0A, 0x1B }; throws FormatException where
        /// TryFromHexString answers false.
        /// </summary>
        public static byte[] ToByteArray(this string s)
        {
            byte[] data;
            if (!TryFromHexString(s, out data))
            {
                throw new FormatException("Not a hex string: " + s);
            }
            return data;
        }

        /// <summary>
        /// Bit 0 is the least significant bit.
        /// </summary>
        public static bool IsBitSet(byte value, int bit)
        {
            return (value & (1 << bit)) != 0;
        }

        /// <summary>
        /// All 16 bits, most significant first: 5 gives "0000000000000101".
        /// </summary>
        public static string ToBitString(ushort value)
        {
            return Convert.ToString(value, 2).PadLeft(16, '0');
        }

        /// <summary>
        /// Four bytes from offset, most significant first.
        /// </summary>
        public static uint ToBigEndianUint32(byte[] data, int offset)
        {
            return ((uint)data[offset] << 24) | ((uint)data[offset + 1] << 16) | ((uint)data[offset + 2] << 8) | data[offset + 3];
        }

        private static int HexDigit(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return c - '0';
            }
            if (c >= 'A' && c <= 'F')
            {
                return c - 'A' + 10;
            }
            if (c >= 'a' && c <= 'f')
            {
                return c - 'a' + 10;
            }
            return -1;
        }
    }
}
