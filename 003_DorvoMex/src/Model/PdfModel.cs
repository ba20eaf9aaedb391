namespace DorvoMex.Model
{
    /// <summary>
    /// One page, or one spread of two pages, of a book; the Two members stay empty for a single
    /// page.
    /// </summary>
    public class PdfModel
    {
        public string code { get; set; }
        public int pageIndex { get; set; }
        public string fileNamePageOne { get; set; }
        public string contentUrlPageOne { get; set; }
        public string pageNameOne { get; set; }
        public int pageIndexOne { get; set; }
        public string fileNamePageTwo { get; set; }
        public string contentUrlPageTwo { get; set; }
        public string pageNameTwo { get; set; }
        public int pageIndexTwo { get; set; }
    }
}
