// Stands in for the Red service's reading-state store: last page and bookmarks of every user and book, kept
// in <libraryFolder>/sync.json and read back from it on every call.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using TornemexPortable.Tornemex.Model;

namespace TornemexPortable.Tornemex.Framework
{
    internal sealed class SyncBook
    {
        public string lastPageIndex { get; set; }
        public List<GetBookmarkObjectItem> bookmarks { get; set; } = new List<GetBookmarkObjectItem>();
    }

    /// <summary>users → book codes → state.</summary>
    internal sealed class SyncStore
    {
        private readonly string _path;

        public SyncStore(string libraryFolder)
        {
            _path = Path.Combine(libraryFolder, "sync.json");
        }

        public Dictionary<string, Dictionary<string, SyncBook>> Read()
        {
            if (!File.Exists(_path))
                return new Dictionary<string, Dictionary<string, SyncBook>>();
            return JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, SyncBook>>>(File.ReadAllText(_path))
                ?? new Dictionary<string, Dictionary<string, SyncBook>>();
        }

        public void Write(Dictionary<string, Dictionary<string, SyncBook>> users)
        {
            File.WriteAllText(_path, JsonConvert.SerializeObject(users, Formatting.Indented));
        }

        /// <summary>The state of one user's book in users, or null when none is kept.</summary>
        public static SyncBook Find(Dictionary<string, Dictionary<string, SyncBook>> users, string userId, string code)
        {
            Dictionary<string, SyncBook> books;
            SyncBook book = null;
            if (users.TryGetValue(userId, out books))
                books.TryGetValue(code, out book);
            return book;
        }

        /// <summary>The state of one user's book in users, added when missing.</summary>
        public static SyncBook Book(Dictionary<string, Dictionary<string, SyncBook>> users, string userId, string code)
        {
            Dictionary<string, SyncBook> books;
            if (!users.TryGetValue(userId, out books))
                users[userId] = books = new Dictionary<string, SyncBook>();
            SyncBook book;
            if (!books.TryGetValue(code, out book))
                books[code] = book = new SyncBook();
            return book;
        }
    }
}
