// Stands in for the Me service client TornemexMeApplication: pages, plist and media of a book folder of the
// library folder as content items (see BookFolder.cs; page indexes, so contentIds of pages, are zero-based).
using System.Collections.Generic;
using System.Threading.Tasks;
using BookLibrary;
using TornemexPortable.Tornemex.Model;

namespace TornemexPortable.Tornemex.Framework
{
    public class TornemexMeApplication
    {
        private readonly string _libraryFolder;
        private readonly string _baseUrl;

        public TornemexMeApplication(string libraryFolder, string baseUrl)
        {
            _libraryFolder = libraryFolder;
            _baseUrl = baseUrl;
        }

        private BookFolder Book(string code) => new BookFolder(_libraryFolder, _baseUrl, code);

        private static GetMeMagazineContentObject Answer(IEnumerable<BookFile> files)
        {
            var items = new List<GetMeMagazineContentObject.GetMeMagazineContentItem>();
            foreach (BookFile f in files)
                items.Add(new GetMeMagazineContentObject.GetMeMagazineContentItem { contentId = f.Id, contentUrl = f.Url });
            return new GetMeMagazineContentObject { data = new GetMeMagazineContentObject.GetMeMagazineContentData { items = items } };
        }

        /// <summary>Every page of the book.</summary>
        public Task<GetMeMagazineContentObject> GetMEMagazinePages(string code)
        {
            return Task.Run(() => Answer(Book(code).Pages(0, int.MaxValue)));
        }

        /// <summary>Part "0" is the book's plist; the book has no other parts.</summary>
        public Task<GetMeMagazineContentObject> GetMEMagazineContent(string code, string part)
        {
            return Task.Run(() =>
            {
                BookFolder book = Book(code);
                var files = new List<BookFile>();
                string url = book.PlistUrl();
                if (part == "0" && url != null)
                    files.Add(new BookFile { Id = book.PlistName, Url = url });
                return Answer(files);
            });
        }

        /// <summary>The pages of range "first-last" (zero-based, inclusive), or of a single index.</summary>
        public Task<GetMeMagazineContentObject> GetMEMagazinePagesURL(string code, string range)
        {
            return Task.Run(() =>
            {
                string[] ends = (range ?? "").Split('-');
                int first, last;
                if (!int.TryParse(ends[0], out first) || !int.TryParse(ends[ends.Length - 1], out last))
                    return Answer(new List<BookFile>());
                return Answer(Book(code).Pages(first, last));
            });
        }

        /// <summary>The media file of Interactive/ with that name; nothing when there is none.</summary>
        public Task<GetMeMagazineContentObject> GetMEMagazineAssestContent(string code, string assetId)
        {
            return Task.Run(() =>
            {
                BookFolder book = Book(code);
                var files = new List<BookFile>();
                string url = book.MediaUrl(assetId);
                if (url != null)
                    files.Add(new BookFile { Id = assetId, Url = url });
                return Answer(files);
            });
        }
    }
}
