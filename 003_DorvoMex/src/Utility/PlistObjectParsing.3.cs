/*
 * Turns per-extension file-name lists into asset requests. Callers fill the six lists first.
 * GetAssetFile then reads them in a fixed order (JPG, MP3, MP4, MOV, PNG, AVI) and emits one
 * FILE_ID request for each non-empty list.
 */
using TornemexMeWPF.Utility;
using TornemexPortable.Tornemex.Enum;
using TornemexPortable.Tornemex.Model;
using System;
using System.Collections.Generic;

namespace DorvoMex.Utility
{
    public partial class PlistObjectParsing
    {

        /// <summary>
        /// Each list holds the file identifiers for one extension and must be non-null before
        /// GetAssetFile runs.
        /// </summary>
        public List<string> fileNameJPG { get; set; }
        public List<string> fileNameMP3 { get; set; }
        public List<string> fileNameMP4 { get; set; }
        public List<string> fileNameMOV { get; set; }
        public List<string> fileNamePNG { get; set; }
        public List<string> fileNameAVI { get; set; }


        /// <summary>
        /// For example, two JPG names and one MOV name give two requests, JPG first, then MOV; if
        /// every list is empty, the result is an empty list.
        /// </summary>
        public List<AssetRequest> GetAssetFile()
        {
            try
            {
                List<AssetRequest> assets = new List<AssetRequest>();

                // Skipping empty lists means no request carries zero ids.
                if (fileNameJPG.Count > 0)
                {
                    assets.Add(new AssetRequest { FileIds = fileNameJPG, FileIdType = AssetType.FILE_ID, Type = AssetExtension.JPG });
                }

                if (fileNameMP3.Count > 0)
                {
                    assets.Add(new AssetRequest { FileIds = fileNameMP3, FileIdType = AssetType.FILE_ID, Type = AssetExtension.MP3 });
                }

                if (fileNameMP4.Count > 0)
                {
                    assets.Add(new AssetRequest { FileIds = fileNameMP4, FileIdType = AssetType.FILE_ID, Type = AssetExtension.MP4 });
                }

                if (fileNameMOV.Count > 0)
                {
                    assets.Add(new AssetRequest { FileIds = fileNameMOV, FileIdType = AssetType.FILE_ID, Type = AssetExtension.MOV });
                }

                if (fileNamePNG.Count > 0)
                {
                    assets.Add(new AssetRequest { FileIds = fileNamePNG, FileIdType = AssetType.FILE_ID, Type = AssetExtension.PNG });
                }

                if (fileNameAVI.Count > 0)
                {
                    assets.Add(new AssetRequest { FileIds = fileNameAVI, FileIdType = AssetType.FILE_ID, Type = AssetExtension.AVI });
                }

                return assets;
            }
            catch (Exception) { }
            // Any exception, such as a list that is still null, discards the partial result, so
            // callers must check for null as well as for an empty list.
            return null;
        }
    }
}
