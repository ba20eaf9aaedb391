using System.IO;

namespace DorvoMex.Utility
{
    public class ObIOManager
    {
        /// <summary>
        /// True when a file or a folder stands at the path.
        /// </summary>
        public bool CheckFileExist(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }

        public bool CreateFolder(string parentPath, string folderName)
        {
            return Directory.CreateDirectory(Path.Combine(parentPath, folderName)).Exists;
        }

        /// <summary>
        /// With encrypt set, the bytes are stored encrypted with this machine's key, which
        /// ObCryptographyManager.DecryptFile takes back off.
        /// </summary>
        public void WriteFiletoDisk(string path, byte[] data, bool encrypt)
        {
            if (encrypt)
            {
                data = new ObCryptographyManager().EncryptFile(data, ObHardwareManager.Value());
            }
            File.WriteAllBytes(path, data);
        }
    }
}
