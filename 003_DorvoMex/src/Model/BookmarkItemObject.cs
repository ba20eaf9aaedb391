using System;

namespace DorvoMex.Model
{
    /// <summary>
    /// One bookmark: its page (pageIndex is 0-based), note, preview image and the service's id.
    /// </summary>
    public class BookmarkItemObject
    {
        public int bookmarkId { get; set; }
        public int pageIndex { get; set; }
        public string pageName { get; set; }
        public string pathImage { get; set; }
        public string description { get; set; }
        public DateTime modified { get; set; }
    }
}
