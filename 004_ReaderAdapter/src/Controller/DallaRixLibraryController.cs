/*
 * Builds asset requests for the DallaRix library service and returns the file information it sends
 * back. It either asks for the single PLIST asset of a book code, or asks for one JPG page asset
 * for each page the service lists for that code. Both static methods take the service and code
 * from the caller and hand all requests to GetAssetFiles in one call. They report a failure only
 * by showing the exception message and returning null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ReaderAdapter.Controller
{
    public class DallaRixLibraryController
    {
        /// <summary>
        /// Returns null without calling the service when service is null. Otherwise it sends one
        /// request that carries the code as its RequestId and sets no FileIds.
        /// </summary>
        public static DallaRixService.LibraryService.FileInfo[] LoadPLIST(DallaRixService.LibraryService.ServiceV2 service, string code)
        {
            try
            {
                if (service != null)
                {
                    var assetInfos = new List<DallaRixService.LibraryService.RequestAssetInfo>();
                    var reqAssetInfo = new DallaRixService.LibraryService.RequestAssetInfo();
                    var fileIds = new List<string>();
                    reqAssetInfo.FileIdType = DallaRixService.LibraryService.AssetType.PLIST;
                    reqAssetInfo.Type = DallaRixService.LibraryService.AssetExtension.plist;
                    reqAssetInfo.RequestId = code;
                    assetInfos.Add(reqAssetInfo);

                    var assets = service.GetAssetFiles(code, assetInfos.ToArray());
                    return assets;
                }
            }
            catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Also returns null for a null service, and for any exception from GetBookPages or
        /// GetAssetFiles after showing its message, so callers must check for null before using the
        /// array.
        /// </summary>
        public static DallaRixService.LibraryService.FileInfo[] LoadBook(DallaRixService.LibraryService.ServiceV2 service, string code, bool isSample = false)
        {
            try
            {
                if (service != null)
                {
                    // Sample mode asks the service for the SAMPLE page list instead of SOURCE; the
                    // request building after this is the same for both.
                    var pageType = DallaRixService.LibraryService.PageType.SOURCE;
                    if (isSample)
                        pageType = DallaRixService.LibraryService.PageType.SAMPLE;
                    var assetInfos = new List<DallaRixService.LibraryService.RequestAssetInfo>();
                    var pageInfos = service.GetBookPages(code, pageType);
                    // Each listed page becomes its own request keyed by its SourcePageIndex, used
                    // both as the only file id and as the RequestId. Pages with indexes 3 and 7
                    // give two requests with ids "3" and "7".
                    foreach (var p in pageInfos)
                    {
                        var reqAssetInfo = new DallaRixService.LibraryService.RequestAssetInfo();
                        var fileIds = new List<string>();
                        fileIds.Add(p.SourcePageIndex.ToString());
                        reqAssetInfo.FileIds = fileIds.ToArray();
                        reqAssetInfo.FileIdType = DallaRixService.LibraryService.AssetType.PAGE;
                        reqAssetInfo.Width = 0;
                        reqAssetInfo.Height = 0;
                        reqAssetInfo.RequestId = p.SourcePageIndex.ToString();
                        reqAssetInfo.Type = DallaRixService.LibraryService.AssetExtension.jpg;
                        assetInfos.Add(reqAssetInfo);
                    }
                    var assets = service.GetAssetFiles(code, assetInfos.ToArray());

                    return assets;
                }
            }
            catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
            return null;
        }
    }

}
