namespace DorvoMex.Model
{
    /// <summary>
    /// A file to download from url and store at path.
    /// </summary>
    public class DownloadModel
    {
        public string path { get; set; }
        public string url { get; set; }
    }
}
