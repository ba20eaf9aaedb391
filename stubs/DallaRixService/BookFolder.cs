// Stands in for the library servers' book store: reads one book folder <libraryFolder>/<code>/ and builds the
// URLs under which a static HTTP server serves it. Shared (linked) by the DallaRixService and TornemexPortable
// stand-ins.
// Page indexes are zero-based everywhere in the stand-ins: page 0 is the first page file, as the plist's
// "Pages" keys "0".."n-1" and the Me page range "0-(n-1)".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace BookLibrary
{
    internal sealed class BookFile
    {
        public string Id;
        public string Url;
        public bool IsPage;
    }

    internal sealed class BookFolder
    {
        private readonly string _folder;
        private readonly string _baseUrl;
        private readonly string _code;

        public BookFolder(string libraryFolder, string baseUrl, string code)
        {
            _code = code;
            _folder = Path.Combine(libraryFolder, code);
            _baseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
        }

        public bool Exists => Directory.Exists(_folder);

        /// <summary>The page PDFs of the book folder, ordered by the last number in their names.</summary>
        public List<string> PageFiles()
        {
            if (!Exists)
                return new List<string>();
            return Directory.GetFiles(_folder, "*.pdf")
                .Select(Path.GetFileName)
                .OrderBy(NumberIn)
                .ThenBy(n => n, StringComparer.Ordinal)
                .ToList();
        }

        private static long NumberIn(string name)
        {
            Match m = Regex.Match(name, @"\d+", RegexOptions.RightToLeft);
            return m.Success ? long.Parse(m.Value) : long.MaxValue;
        }

        public string PlistName => _code + ".plist";

        /// <summary>URL of <code>.plist, or null when the book has none.</summary>
        public string PlistUrl() => File.Exists(Path.Combine(_folder, PlistName)) ? Url(PlistName) : null;

        /// <summary>URL of a file of Interactive/, or null when there is no such file.</summary>
        public string MediaUrl(string name)
        {
            if (!Exists || string.IsNullOrEmpty(name) || name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                return null;
            return File.Exists(Path.Combine(_folder, "Interactive", name)) ? Url("Interactive", name) : null;
        }

        /// <summary>
        /// One answer per id: a file name of Interactive/ answers that file, a page index answers that page;
        /// anything else is left out.
        /// </summary>
        public List<BookFile> Resolve(IEnumerable<string> ids)
        {
            var answer = new List<BookFile>();
            if (ids == null || !Exists)
                return answer;
            List<string> pages = PageFiles();
            foreach (string id in ids)
            {
                string media = MediaUrl(id);
                int index;
                if (media != null)
                    answer.Add(new BookFile { Id = id, Url = media });
                else if (int.TryParse(id, out index) && index >= 0 && index < pages.Count)
                    answer.Add(new BookFile { Id = index.ToString(), Url = Url(pages[index]), IsPage = true });
            }
            return answer;
        }

        /// <summary>Pages first..last (zero-based, inclusive), clipped to the pages that exist.</summary>
        public List<BookFile> Pages(int first, int last)
        {
            List<string> pages = PageFiles();
            var answer = new List<BookFile>();
            for (int i = Math.Max(first, 0); i <= last && i < pages.Count; i++)
                answer.Add(new BookFile { Id = i.ToString(), Url = Url(pages[i]), IsPage = true });
            return answer;
        }

        private string Url(params string[] parts)
        {
            return _baseUrl + Uri.EscapeDataString(_code) + "/" + string.Join("/", parts.Select(Uri.EscapeDataString));
        }
    }
}
