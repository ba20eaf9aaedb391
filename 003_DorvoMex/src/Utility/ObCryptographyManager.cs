using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Media.Imaging;

namespace DorvoMex.Utility
{
    /// <summary>
    /// Encrypts what the reader keeps on disk: pages, previews and media with the machine key, the
    /// plist text with the secret its callers pass. Media are played from decrypted copies in a
    /// temp folder.
    /// </summary>
    public class ObCryptographyManager
    {
        private static readonly string TempFolder = Path.Combine(Path.GetTempPath(), "DorvoMex");

        public byte[] EncryptFile(byte[] data, string key)
        {
            return Crypto.Transform(data, key, true);
        }

        public byte[] DecryptFile(byte[] data, string key)
        {
            return Crypto.Transform(data, key, false);
        }

        /// <summary>
        /// Reads an encrypted image file; a height (else a width) above 0 decodes it to that side, keeping its shape.
        /// </summary>
        public BitmapImage DecryptBitmapImage(string path, int width, int height)
        {
            BitmapImage bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            if (height > 0)
                bitmap.DecodePixelHeight = height;
            else if (width > 0)
                bitmap.DecodePixelWidth = width;
            bitmap.StreamSource = new MemoryStream(DecryptFile(File.ReadAllBytes(path), ObHardwareManager.Value()));
            bitmap.EndInit();
            bitmap.Freeze();
            return bitmap;
        }

        /// <summary>
        /// Decrypts a media file to a new copy in the temp folder and returns the copy's address
        /// for a MediaElement.
        /// </summary>
        public Uri DecryptMediaElement(string path)
        {
            Directory.CreateDirectory(TempFolder);
            string tempPath = Path.Combine(TempFolder, Guid.NewGuid().ToString("N") + Path.GetExtension(path));
            File.WriteAllBytes(tempPath, DecryptFile(File.ReadAllBytes(path), ObHardwareManager.Value()));
            return new Uri(tempPath);
        }

        public void DeleteAllFileInTempFolder()
        {
            if (!Directory.Exists(TempFolder))
                return;
            foreach (string file in Directory.GetFiles(TempFolder))
            {
                try
                {
                    File.Delete(file);
                }
                catch (IOException)
                {
                    // A copy that a player still holds open stays until a later clear-out.
                }
            }
        }

        /// <summary>
        /// AES with a key and IV derived from the secret, so the same secret always opens what it
        /// closed and another secret fails.
        /// </summary>
        public static class Crypto
        {
            private static readonly byte[] Salt = Encoding.ASCII.GetBytes("DorvoMex.Reader");

            public static string EncryptStringAES(string plainText, string sharedSecret)
            {
                return Convert.ToBase64String(Transform(Encoding.UTF8.GetBytes(plainText), sharedSecret, true));
            }

            public static string DecryptStringAES(string cipherText, string sharedSecret)
            {
                return Encoding.UTF8.GetString(Transform(Convert.FromBase64String(cipherText), sharedSecret, false));
            }

            internal static byte[] Transform(byte[] data, string secret, bool encrypt)
            {
                using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(secret, Salt))
                using (RijndaelManaged aes = new RijndaelManaged())
                {
                    aes.Key = keyBytes.GetBytes(32);
                    aes.IV = keyBytes.GetBytes(16);
                    using (ICryptoTransform transform = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor())
                    {
                        return transform.TransformFinalBlock(data, 0, data.Length);
                    }
                }
            }
        }
    }
}
