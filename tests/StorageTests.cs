/*
 * Tests the storage helpers: AES encryption of plist text under a named secret, downloads written
 * to disk encrypted with the machine key, saving and loading a ReaderModel per book code, the
 * password hash, and JSON edge cases. Tests that touch the disk work in a temporary file or folder
 * and remove it in a finally block. The ReaderModel test also restores the current directory it
 * changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using DorvoMex.Controller;
using DorvoMex.Model;
using DorvoMex.Utility;
using Xunit;

namespace Reader.Tests
{
    public class StorageTests
    {
        [Fact]
        public void PlistText_RoundTripsWithItsSecret_AndFailsWithAnother()
        {
            const string text = "<plist><dict><key>Name</key><string>Sample</string></dict></plist>";

            string cipher = ObCryptographyManager.Crypto.EncryptStringAES(text, "PLIST");

            // The plain word must not survive in the cipher text. Only the same secret name
            // decrypts it; any other name makes DecryptStringAES throw a CryptographicException.
            Assert.DoesNotContain("Sample", cipher);
            Assert.Equal(text, ObCryptographyManager.Crypto.DecryptStringAES(cipher, "PLIST"));
            Assert.ThrowsAny<CryptographicException>(() => ObCryptographyManager.Crypto.DecryptStringAES(cipher, "OTHER"));
        }

        [Fact]
        public void Download_IsWrittenEncryptedWithTheMachineKey()
        {
            string path = Path.GetTempFileName();
            byte[] page = Encoding.ASCII.GetBytes("%PDF-1.4 page");
            try
            {
                // With true as the third argument, the bytes on disk differ from the page, and
                // DecryptFile with ObHardwareManager.Value() gives the page back.
                new ObIOManager().WriteFiletoDisk(path, page, true);
                byte[] stored = File.ReadAllBytes(path);

                Assert.NotEqual(page, stored);
                Assert.Equal(page, new ObCryptographyManager().DecryptFile(stored, ObHardwareManager.Value()));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ReaderController_WritesAReaderModelAndReadsItBack()
        {
            string cwd = Environment.CurrentDirectory;
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                // The current directory is process-wide, so it is switched to a new empty folder
                // here, where IsInfoExist must first be false, and it is put back in finally.
                Environment.CurrentDirectory = folder;
                Assert.False(ReaderController.IsInfoExist("BOOK001", "readerInfo.txt"));

                ReaderController.WriteFileInfo("BOOK001", new ReaderModel
                {
                    code = "BOOK001",
                    appCodeTypeInfo = ReaderModel.APPCODE_TYPE.ME,
                    listPdfModelSingle = new List<PdfModel> { new PdfModel { fileNamePageOne = "p1.pdf", pageIndex = 1 } },
                    recentObject = new RecentObject { currentpage = 3 }
                }, "readerInfo.txt");
                ReaderModel read = ReaderController.ReadFileInfo<ReaderModel>("BOOK001", "readerInfo.txt");

                Assert.True(ReaderController.IsInfoExist("BOOK001", "readerInfo.txt"));
                // The model is written with ME but reads back as ME_READER, so the app code type
                // changes on the way through, while the page list and the recent page come back as
                // written.
                Assert.Equal(ReaderModel.APPCODE_TYPE.ME_READER, read.appCodeTypeInfo);
                Assert.Equal("p1.pdf", read.listPdfModelSingle[0].fileNamePageOne);
                Assert.Equal(3, read.recentObject.currentpage);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void PasswordHash_DigestsThePasswordWithTheName_ThenTheNameWithTheNonce()
        {
            // sha is the SHA-256 digest of the UTF-8 text, in Base64.
            Func<string, string> sha = text => Convert.ToBase64String(SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes(text)));

            // The inner digest joins the password and the lower-cased name with "|". The outer
            // digest joins the upper-cased name, that inner digest and the nonce, so Alice, secret
            // and n1 give sha("ALICE|" + sha("secret|alice") + "|n1").
            string expected = sha("ALICE|" + sha("secret|alice") + "|n1");

            Assert.Equal(expected, ObPasswordHash.ComputePasswordHash("Alice", "secret", "n1"));
        }

        [Fact]
        public void Json_NullObjectGivesEmptyText_AndNullTextGivesNull()
        {
            // A null object serializes to an empty string, not "null". The JSON text null and an
            // empty string both deserialize to null.
            Assert.Equal(string.Empty, ObJsonManager.SerializeObject(null));
            Assert.Null(ObJsonManager.DeserializeListObject<PdfModel>("null"));
            Assert.Null(ObJsonManager.DeserializeObject<ReaderModel>(""));
        }
    }
}
