/*
 * Checks that ObEnumConvert turns the portable AssetType and AssetExtension values into the
 * service's enums. Each test parses a list of names into portable values, converts each one and
 * requires the result to print as the same name. Separate asserts then cover values that convert
 * to something other than their own name.
 */
using ReaderAdapter.Utility;
using Xunit;
using Service = DallaRixService.LibraryService;
using Portable = TornemexPortable.Tornemex.Enum;

namespace Reader.Tests
{
    public class ObEnumConvertTests
    {
        [Fact]
        public void AssetType_MapsByName_AndAnyOtherBecomesPage()
        {
            // FILE_ID is not in this list because it converts to PAGE rather than to a value of
            // its own name, as the last assert shows.
            foreach (string name in new[] { "EPUB_INFO", "PDF", "PAGE", "MP3", "PLIST" })
            {
                Portable.AssetType type = (Portable.AssetType)System.Enum.Parse(typeof(Portable.AssetType), name);
                Assert.Equal(name, ObEnumConvert.ObAssetTypeToTkAssetType(type).ToString());
            }
            Assert.Equal(Service.AssetType.PAGE, ObEnumConvert.ObAssetTypeToTkAssetType(Portable.AssetType.FILE_ID));
        }

        [Fact]
        public void AssetExtension_MapsByName_BothSpellingsAlike_AndAnyOtherBecomesUnknown()
        {
            foreach (string name in new[] { "epub", "UNKNOWN", "pdf", "wmv", "mp4", "mp3", "bin", "jpg", "plist", "zip", "png" })
            {
                Portable.AssetExtension extension = (Portable.AssetExtension)System.Enum.Parse(typeof(Portable.AssetExtension), name);
                Assert.Equal(name, ObEnumConvert.ObAssetExtensionToTkAssetExtension(extension).ToString());
            }
            // The upper-case JPG gives the same service jpg as the lower-case jpg above, so both
            // spellings convert alike; MOV, on the next line, falls through to UNKNOWN.
            Assert.Equal(Service.AssetExtension.jpg, ObEnumConvert.ObAssetExtensionToTkAssetExtension(Portable.AssetExtension.JPG));
            Assert.Equal(Service.AssetExtension.UNKNOWN, ObEnumConvert.ObAssetExtensionToTkAssetExtension(Portable.AssetExtension.MOV));
        }
    }
}
