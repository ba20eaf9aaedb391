// Stands in for the library service client DallaRixService.LibraryService: ServiceV2 and the types of its
// answers, served from the book folders of a library folder (see BookFolder.cs; page indexes are zero-based).
using System.Collections.Generic;
using System.Linq;
using BookLibrary;

namespace DallaRixService.LibraryService
{
    public enum AssetType { PLIST, PAGE, EPUB_INFO, PDF, MP3 }

    public enum AssetExtension { epub, UNKNOWN, pdf, wmv, mp4, mp3, bin, jpg, plist, zip, png }

    public enum PageType { SOURCE, SAMPLE }

    public class PageInfo
    {
        public int SourcePageIndex { get; set; }
    }

    public class RequestAssetInfo
    {
        public string[] FileIds { get; set; }
        public AssetType FileIdType { get; set; }
        public AssetExtension Type { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public string RequestId { get; set; }
    }

    public class FileInfo
    {
        public string FileId { get; set; }
        public string PrimaryUrl { get; set; }
        public string RequestId { get; set; }
    }

    public class ServiceV2
    {
        private readonly string _libraryFolder;
        private readonly string _baseUrl;

        public ServiceV2(string libraryFolder, string baseUrl)
        {
            _libraryFolder = libraryFolder;
            _baseUrl = baseUrl;
        }

        /// <summary>All pages of the book, or for SAMPLE the first half of them (rounded up).</summary>
        public PageInfo[] GetBookPages(string code, PageType type)
        {
            int count = new BookFolder(_libraryFolder, _baseUrl, code).PageFiles().Count;
            if (type == PageType.SAMPLE)
                count = (count + 1) / 2;
            return Enumerable.Range(0, count).Select(i => new PageInfo { SourcePageIndex = i }).ToArray();
        }

        public FileInfo[] GetAssetFiles(string code, RequestAssetInfo[] infos)
        {
            return GetAssetFiles(code, infos, null);
        }

        /// <param name="userToken">The library needs no sign-in here; the reader passes null.</param>
        public FileInfo[] GetAssetFiles(string code, RequestAssetInfo[] infos, string userToken)
        {
            var book = new BookFolder(_libraryFolder, _baseUrl, code);
            var answer = new List<FileInfo>();
            if (infos == null)
                return answer.ToArray();
            foreach (RequestAssetInfo info in infos)
            {
                if (info.FileIdType == AssetType.PLIST)
                {
                    string url = book.PlistUrl();
                    if (url != null)
                        answer.Add(new FileInfo { FileId = book.PlistName, PrimaryUrl = url, RequestId = info.RequestId });
                }
                else if (info.FileIdType != AssetType.EPUB_INFO)
                {
                    // Page requests carry page indexes; the reader's media requests carry file names.
                    foreach (BookFile f in book.Resolve(info.FileIds))
                        answer.Add(new FileInfo { FileId = f.Id, PrimaryUrl = f.Url, RequestId = f.IsPage ? f.Id : info.RequestId });
                }
            }
            return answer.ToArray();
        }
    }
}
