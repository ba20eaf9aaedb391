// Stands in for TornemexPortable.Tornemex.Enum: the asset kinds and file extensions of an asset request.
namespace TornemexPortable.Tornemex.Enum
{
    public enum AssetType { EPUB_INFO, PDF, PAGE, MP3, PLIST, FILE_ID }

    /// <summary>One value per extension; the upper-case names are the same values as the lower-case ones.</summary>
    public enum AssetExtension
    {
        epub, UNKNOWN, pdf, wmv, mp4, mp3, bin, jpg, plist, zip, png, MOV, AVI,
        JPG = jpg, MP3 = mp3, MP4 = mp4, PNG = png
    }
}
