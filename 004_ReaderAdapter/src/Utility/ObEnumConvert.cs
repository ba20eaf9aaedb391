/*
 * Converts Tornemex asset type and extension values into the DallaRixService enums, with one
 * static method for each. Each method tests the input against a fixed set of members in turn. Any
 * input outside that set, or any exception raised while comparing, falls through to a default
 * value instead of raising an error.
 */
using System;

namespace ReaderAdapter.Utility
{
    /// <summary>
    /// Maps Tornemex enum values to their same-named DallaRixService counterparts.
    /// </summary>
    public class ObEnumConvert
    {
        /// <summary>
        /// Handles five members: EPUB_INFO, PDF, PAGE, MP3 and PLIST. Any other Tornemex asset type
        /// returns PAGE, so a PAGE result cannot tell a real page from an unmapped input.
        /// </summary>
        public static DallaRixService.LibraryService.AssetType ObAssetTypeToTkAssetType(TornemexPortable.Tornemex.Enum.AssetType assetType)
        {
            try
            {
                if (assetType == TornemexPortable.Tornemex.Enum.AssetType.EPUB_INFO)
                    return DallaRixService.LibraryService.AssetType.EPUB_INFO;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetType.PDF)
                    return DallaRixService.LibraryService.AssetType.PDF;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetType.PAGE)
                    return DallaRixService.LibraryService.AssetType.PAGE;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetType.MP3)
                    return DallaRixService.LibraryService.AssetType.MP3;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetType.PLIST)
                    return DallaRixService.LibraryService.AssetType.PLIST;
            }
            catch (Exception exc)
            {

            }
            // This default is reached both for unmatched values and for exceptions caught above.
            return DallaRixService.LibraryService.AssetType.PAGE;
        }

        /// <summary>
        /// Handles eleven members including UNKNOWN, from epub to png. Anything else also maps to
        /// UNKNOWN, so callers get one result for both an unknown input and an unmapped one.
        /// </summary>
        public static DallaRixService.LibraryService.AssetExtension ObAssetExtensionToTkAssetExtension(TornemexPortable.Tornemex.Enum.AssetExtension assetType)
        {
            try
            {
                if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.epub)
                    return DallaRixService.LibraryService.AssetExtension.epub;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.UNKNOWN)
                    return DallaRixService.LibraryService.AssetExtension.UNKNOWN;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.pdf)
                    return DallaRixService.LibraryService.AssetExtension.pdf;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.wmv)
                    return DallaRixService.LibraryService.AssetExtension.wmv;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.mp4)
                    return DallaRixService.LibraryService.AssetExtension.mp4;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.mp3)
                    return DallaRixService.LibraryService.AssetExtension.mp3;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.bin)
                    return DallaRixService.LibraryService.AssetExtension.bin;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.jpg)
                    return DallaRixService.LibraryService.AssetExtension.jpg;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.plist)
                    return DallaRixService.LibraryService.AssetExtension.plist;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.zip)
                    return DallaRixService.LibraryService.AssetExtension.zip;
                else if (assetType == TornemexPortable.Tornemex.Enum.AssetExtension.png)
                    return DallaRixService.LibraryService.AssetExtension.png;
            }
            catch (Exception exc)
            {

            }
            // A caller that needs a concrete extension must check for UNKNOWN after conversion.
            return DallaRixService.LibraryService.AssetExtension.UNKNOWN;
        }
    }
}
