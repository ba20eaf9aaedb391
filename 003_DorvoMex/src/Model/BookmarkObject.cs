using System.Collections.Generic;

namespace DorvoMex.Model
{
    /// <summary>
    /// A user's bookmarks in one book.
    /// </summary>
    public class BookmarkObject
    {
        public string code { get; set; }
        public string userId { get; set; }
        public string title { get; set; }
        public List<BookmarkItemObject> bookmarkCollection { get; set; }
    }
}
