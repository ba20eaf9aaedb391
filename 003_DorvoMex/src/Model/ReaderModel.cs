using System.Collections.Generic;

namespace DorvoMex.Model
{
    /// <summary>
    /// Everything the reader needs to open a book, written by the adapter to readerInfo.txt and
    /// read back by the reader.
    /// </summary>
    public class ReaderModel
    {
        /// <summary>
        /// The library service the book comes from. The adapter and the reader name the same three
        /// services differently, so each service has one value under both names.
        /// </summary>
        public enum APPCODE_TYPE
        {
            PREVIEW,
            ME_READER,
            TK_READER,
            TORNEMEX = PREVIEW,
            ME = ME_READER,
            DallaRixService = TK_READER
        }

        public string code { get; set; }
        public string userId { get; set; }
        public string title { get; set; }
        public APPCODE_TYPE appCodeTypeInfo { get; set; }
        public string plistUrl { get; set; }
        public string plistPath { get; set; }
        public bool isSuccess { get; set; }
        public List<PdfModel> listPdfModelSingle { get; set; }
        public List<PdfModel> listPdfModelDouble { get; set; }
        public List<DownloadModel> listInteractive { get; set; }
        public RecentObject recentObject { get; set; }
        public BookmarkObject bookmarkObject { get; set; }
    }
}
