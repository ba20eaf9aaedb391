namespace DorvoMex.Model
{
    /// <summary>
    /// Where the reader left a book: page, filter mode (0 normal, 1 sepia, 2 night), read mode
    /// (0 single, 1 double) and download percent.
    /// </summary>
    public class RecentObject
    {
        public string code { get; set; }
        public string userid { get; set; }
        public string title { get; set; }
        public string type { get; set; }
        public int currentpage { get; set; }
        public int totalpage { get; set; }
        public bool iscomplete { get; set; }
        public int mode { get; set; }
        public int readmode { get; set; }
        public int percent { get; set; }
    }
}
