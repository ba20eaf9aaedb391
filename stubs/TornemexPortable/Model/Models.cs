// Stands in for TornemexPortable.Tornemex.Model: the requests and answers of the Red and Me services, with
// the members the reader uses.
using System.Collections.Generic;
using TornemexPortable.Tornemex.Enum;

namespace TornemexPortable.Tornemex.Model
{
    public class AssetRequest
    {
        public List<string> FileIds { get; set; }
        public AssetType FileIdType { get; set; }
        public AssetExtension Type { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string RequestId { get; set; }
    }

    public class FileInfoObject
    {
        public string FileId { get; set; }
        public string PrimaryUrl { get; set; }
        public string RequestId { get; set; }
    }

    public class FileInfo
    {
        public List<FileInfoObject> d { get; set; }
    }

    public class GetLastestPageObject
    {
        public GetLastestPageData data { get; set; }
    }

    public class GetLastestPageData
    {
        public string lastPageIndex { get; set; }
    }

    public class GetBookmarkObject
    {
        public GetBookmarkData data { get; set; }
    }

    public class GetBookmarkData
    {
        public List<GetBookmarkObjectItem> items { get; set; }
    }

    public class GetBookmarkObjectItem
    {
        public int bookMarkId { get; set; }
        public int pageIndex { get; set; }
        public string markName { get; set; }
        public string syncLastDate { get; set; }
    }

    public class SendSyncBookmarkObject
    {
        public int amountPage { get; set; }
        public int chapterIndex { get; set; }
        public string markName { get; set; }
        public int pageIndex { get; set; }
        public string type { get; set; }
    }

    public class TornemexReturnStatusObject
    {
        /// <summary>True when the call changed the stored state.</summary>
        public bool status { get; set; }
    }

    public class GetMeMagazineContentObject
    {
        public GetMeMagazineContentData data { get; set; }

        public class GetMeMagazineContentData
        {
            public List<GetMeMagazineContentItem> items { get; set; }
        }

        public class GetMeMagazineContentItem
        {
            public string contentId { get; set; }
            public string contentUrl { get; set; }
        }
    }
}
