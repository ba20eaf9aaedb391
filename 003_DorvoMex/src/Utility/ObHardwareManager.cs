using System;
using System.Security.Cryptography;
using System.Text;

namespace DorvoMex.Utility
{
    public class ObHardwareManager
    {
        /// <summary>
        /// The key that binds the downloaded files to this machine: a digest of its name and
        /// processor count.
        /// </summary>
        public static string Value()
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                byte[] hash = sha256.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.ProcessorCount));
                return Convert.ToBase64String(hash);
            }
        }
    }
}
