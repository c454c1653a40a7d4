using Microsoft.Win32;
using System;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace Norvator.Common.Utils
{
    public static class DeviceInfo
    {
        /// <summary>
        /// Prepended to the adapter string before hashing. Changing it changes every fingerprint
        /// that isn't already stored in the registry.
        /// </summary>
        private const string SALT = "FINGERPRINT_SALT_PLACEHOLDER";
        public const string REG_KEY_PARENT = @"SOFTWARE\NorvaTor\Common";
        public const string REG_KEYVALUE_SWMAC_SOURCE = "swmac-source";
        public const string REG_KEYVALUE_SWMAC = "swmac";

        /// <summary>
        /// Returns the property from the first instance where it is non-null. Instances with a null
        /// value throw on ToString and are skipped. Gives null when no instance has the property.
        /// </summary>
        static string WMIPropertyValue(string wmiClass, string wmiProperty)
        {
            string result = null;

            ManagementClass mc = new ManagementClass(wmiClass);
            foreach (ManagementObject mo in mc.GetInstances())
            {
                try
                {
                    result = mo[wmiProperty].ToString();
                    break;
                }
                catch { }
            }

            return result;
        }

        /// <summary>
        /// A stored registry value always wins. A generated one is not written back, and it is null
        /// when there is no source to hash.
        /// </summary>
        public static byte[] FingerPrint()
        {
            byte[] bytes;

            // Always prefer the existing registry value
            if (TryGetRegistryFingerprint(out bytes))
            {
                return bytes;
            }

            // Fall back to generating one (but don;t actually write it; caller can decide that if they want via StoreFingerprint())
            return FingerPrintFromUniqueSource();
        }

        /// <summary>
        /// False when the key or value is missing, blank, not a string, or rejected by
        /// ByteHelper.TryFromHexString.
        /// </summary>
        private static bool TryGetRegistryFingerprint(out byte[] fingerprint)
        {
            fingerprint = null;

            using (RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_KEY_PARENT))
            {
                if (rk != null)
                {
                    // Read the finger print we have in registyr
                    var s = rk.GetValue(DeviceInfo.REG_KEYVALUE_SWMAC) as string;

                    // If we have one, overwrite result. If not, set SWMAC to null so the function above
                    // will figure it all out
                    if (!string.IsNullOrWhiteSpace(s))
                    {
                        // Whitespace can screw up conversion, so trim it first
                        s = s.Trim();

                        // Try interpreting as hex string; if existing value is some older crap, don't
                        // store anything back and go on to generate the fingerprint
                        return ByteHelper.TryFromHexString(s, out fingerprint);
                    }
                }
            }

            return false;
        }

        public static bool StoreFingerprintInRegistry(byte[] fingerprint)
        {
            // Only go to the trouble of writing if the fingerprint has changed, otherwise we're just wasting our time
            byte[] existing;
            // Skip the write when the stored value already matches byte for byte.
            if (TryGetRegistryFingerprint(out existing) && existing != null && fingerprint != null && existing.SequenceEqual(fingerprint))
            {
                return true;
            }

            // CreateSubKey opens the key, or creates it if it doesn't exist.
            using (RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_KEY_PARENT))
            {
                if (rk != null)
                {
                    try
                    {
                        // Write calculated fingerprint to the registry
                        rk.SetValue(DeviceInfo.REG_KEYVALUE_SWMAC, ByteHelper.ToHexString(fingerprint));

                        // In the past, only the source of the fingerprint was stored. No longer, so delete the 
                        // old vlaue, if any
                        rk.DeleteValue(DeviceInfo.REG_KEYVALUE_SWMAC_SOURCE, false);

                        // Reached only after both the write and the legacy delete succeed. If the
                        // delete throws, the new value stays written but false is returned.
                        return true;
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Error writing SWMAC to registry: " + ex.ToString());
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// SHA1 gives 20 bytes. A legacy swmac-source value overrides the NIC string, so machines
        /// that stored one keep hashing the same input.
        /// </summary>
        private static byte[] FingerPrintFromUniqueSource()
        {
            // Using SHA1 for a 160 bit fingerprint
            using (SHA1 hash = new SHA1Managed())
            {
                // Priority = saved reg value, NIC
                string finger = DeviceInfo.NicString();

                using (RegistryKey rk = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(REG_KEY_PARENT))
                {
                    if (rk != null)
                    {
                        string s = rk.GetValue(DeviceInfo.REG_KEYVALUE_SWMAC_SOURCE) as string;
                        if (!string.IsNullOrWhiteSpace(s))
                        {
                            finger = s;
                        }
                    }
                }

                // Don't generate a fingerprint on a machine with no NIC.
                if (string.IsNullOrWhiteSpace(finger))
                {
                    return null;
                }

                // ASCII encoding turns any non-ASCII character into '?' before hashing.
                byte[] fp = Encoding.ASCII.GetBytes(SALT + finger);

                return hash.ComputeHash(fp);
            }
        }

        public static string FingerPrintFormatted()
        {
            var data = FingerPrint();
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < data.Length; i = i + 2)
            {
                var s = BitConverter.ToString(data.Slice(i, i + 2));
                sb.Append(s.Replace("-", ""));
                if (i < 20)
                {
                    sb.Append(" ");
                }
            }

            return sb.ToString();
        }

        internal static string NicString()
        {
            return WMIPropertyValue("Win32_NetworkAdapterConfiguration", "MACAddress");
        }

        /// <summary>
        /// Packs the first MAC into 8 bytes, left-padded with zeros. "00:1A:2B:3C:4D:5E" becomes
        /// "0000001A2B3C4D5E", giving 00 00 00 1A 2B 3C 4D 5E. No adapter gives eight zero bytes.
        /// Only the first 16 characters are read, and a non-hex character makes Convert.ToByte
        /// throw.
        /// </summary>
        internal static byte[] Nic()
        {
            string mac = NicString() ?? "";

            // Remove colon separators
            mac = mac.Replace(":", "");

            // Make sure we have enough chars
            if (mac.Length < 16)
            {
                mac = mac.PadLeft(16, '0');
            }

            // Result is 8 bytes (16 hex chars, left padded with 0)
            byte[] macBytes = new byte[8];
            for (int i = 0; i < 16; i += 2)
            {
                macBytes[i / 2] = Convert.ToByte(mac.Substring(i, 2), 16);
            }

            return macBytes;
        }
    }
}
