using System.Security.Cryptography;
using System.Text;
using Intuit.Dalvevik.Wte.Service.DeviceId;

namespace Intuit.Dalvevik.Wte.Service.CommonUtils
{
    public static partial class CommonUtils
    {
        /// <summary>
        /// Makes the machine id from the BIOS UUID and the first disk's serial number.
        /// </summary>
        public static class UniqueSystemIDGeneratorService
        {
            /// <summary>
            /// The SHA-1 (hex) of the BIOS UUID followed by the disk serial. The error code has bit 1
            /// set when the BIOS UUID could not be read and bit 2 when the serial could not, so 3
            /// means neither was read; the hashed parts and the reasons are left in info.
            /// </summary>
            public static string GetUniqueSystemID(MachineIDInfo info, out int errorCode)
            {
                errorCode = 0;
                string bios = Read(DeviceIdGenerator.GetUUID, out info.errorBIOS);
                string hdd = Read(DeviceIdGenerator.GetSerialNumber, out info.errorHDD);
                if (bios.Length == 0)
                    errorCode |= 1;
                if (hdd.Length == 0)
                    errorCode |= 2;
                info.hashedBIOS = Hash(bios);
                info.hashedHDD = Hash(hdd);
                return Hash(bios + hdd);
            }

            private static string Read(System.Func<string> read, out string error)
            {
                error = string.Empty;
                try
                {
                    string value = read() ?? string.Empty;
                    if (value.Length == 0)
                        error = "no value";
                    return value;
                }
                catch (System.Exception e)
                {
                    error = e.Message;
                    return string.Empty;
                }
            }

            private static string Hash(string text)
            {
                using (SHA1 sha1 = SHA1.Create())
                {
                    StringBuilder hex = new StringBuilder();
                    foreach (byte b in sha1.ComputeHash(Encoding.UTF8.GetBytes(text)))
                        hex.Append(b.ToString("x2"));
                    return hex.ToString();
                }
            }
        }
    }
}
