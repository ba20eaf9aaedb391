// Stands in for the Red service client TornemexApplication: pages, plist and media of a book folder of the
// library folder (see BookFolder.cs; page indexes are zero-based), and last page and bookmarks kept in
// <libraryFolder>/sync.json.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using BookLibrary;
using TornemexPortable.Tornemex.Enum;
using TornemexPortable.Tornemex.Model;

namespace TornemexPortable.Tornemex.Framework
{
    public class TornemexApplication
    {
        private readonly string _libraryFolder;
        private readonly string _baseUrl;
        private readonly SyncStore _store;

        public TornemexApplication(string libraryFolder, string baseUrl)
        {
            _libraryFolder = libraryFolder;
            _baseUrl = baseUrl;
            _store = new SyncStore(libraryFolder);
        }

        private BookFolder Book(string code) => new BookFolder(_libraryFolder, _baseUrl, code);

        /// <summary>
        /// The folder answers at once, so every task comes back completed: the reader's sync-back on
        /// close has finished before the program ends.
        /// </summary>
        private static Task<T> Answer<T>(Func<T> work) => Task.FromResult(work());

        public Task<ObservableCollection<FileInfoObject>> GetPLIST(string code)
        {
            return Answer(() =>
            {
                var answer = new ObservableCollection<FileInfoObject>();
                BookFolder book = Book(code);
                string url = book.PlistUrl();
                if (url != null)
                    answer.Add(new FileInfoObject { FileId = book.PlistName, PrimaryUrl = url, RequestId = code });
                return answer;
            });
        }

        /// <param name="folder">The shelf the reader asks from ("Libraries"); every book here lives in the one library folder.</param>
        public Task<ObservableCollection<FileInfoObject>> GetPDFMagazine(string code, string folder)
        {
            return Answer(() => new ObservableCollection<FileInfoObject>(
                Book(code).Pages(0, int.MaxValue).Select(p => new FileInfoObject { FileId = p.Id, PrimaryUrl = p.Url, RequestId = p.Id })));
        }

        /// <summary>Plist requests answer the plist; any other request answers each of its ids that names a media file or a page.</summary>
        public Task<Model.FileInfo> GetAssetFiles(string code, List<AssetRequest> requests)
        {
            return Answer(() =>
            {
                BookFolder book = Book(code);
                var answer = new Model.FileInfo { d = new List<FileInfoObject>() };
                foreach (AssetRequest request in requests ?? new List<AssetRequest>())
                {
                    if (request.FileIdType == AssetType.PLIST)
                    {
                        string url = book.PlistUrl();
                        if (url != null)
                            answer.d.Add(new FileInfoObject { FileId = book.PlistName, PrimaryUrl = url, RequestId = request.RequestId });
                    }
                    else if (request.FileIdType != AssetType.EPUB_INFO)
                    {
                        foreach (BookFile f in book.Resolve(request.FileIds))
                            answer.d.Add(new FileInfoObject { FileId = f.Id, PrimaryUrl = f.Url, RequestId = f.IsPage ? f.Id : request.RequestId });
                    }
                }
                return answer;
            });
        }

        /// <summary>The stored last page; lastPageIndex is null when none was stored.</summary>
        public Task<GetLastestPageObject> GetLastestPage(string userId, string code)
        {
            return Answer(() =>
            {
                SyncBook book = SyncStore.Find(_store.Read(), userId, code);
                return new GetLastestPageObject { data = new GetLastestPageData { lastPageIndex = book?.lastPageIndex } };
            });
        }

        /// <param name="type">The issue type ("book" or "magazine"); the page is kept per book code alone.</param>
        public Task<TornemexReturnStatusObject> SetLastestPage(string userId, string code, string type, string page)
        {
            return Answer(() =>
            {
                var users = _store.Read();
                SyncStore.Book(users, userId, code).lastPageIndex = page;
                _store.Write(users);
                return new TornemexReturnStatusObject { status = true };
            });
        }

        public Task<GetBookmarkObject> GetBookmark(string userId, string code)
        {
            return Answer(() =>
            {
                SyncBook book = SyncStore.Find(_store.Read(), userId, code);
                return new GetBookmarkObject { data = new GetBookmarkData { items = book?.bookmarks ?? new List<GetBookmarkObjectItem>() } };
            });
        }

        /// <summary>Adds the user's bookmark for that page of the book, or replaces the one already there.</summary>
        public Task<TornemexReturnStatusObject> SyncBookmark(string userId, string code, SendSyncBookmarkObject bookmark)
        {
            return Answer(() =>
            {
                var users = _store.Read();
                SyncBook book = SyncStore.Book(users, userId, code);
                GetBookmarkObjectItem item = book.bookmarks.FirstOrDefault(b => b.pageIndex == bookmark.pageIndex);
                if (item == null)
                {
                    // Ids are unique across all the user's books.
                    int maxId = users[userId].Values.SelectMany(b => b.bookmarks).Select(b => b.bookMarkId).DefaultIfEmpty(0).Max();
                    item = new GetBookmarkObjectItem { bookMarkId = maxId + 1, pageIndex = bookmark.pageIndex };
                    book.bookmarks.Add(item);
                }
                item.markName = bookmark.markName;
                item.syncLastDate = DateTime.UtcNow.ToString("o");
                _store.Write(users);
                return new TornemexReturnStatusObject { status = true };
            });
        }

        /// <summary>Removes the user's bookmark with that id, in whichever book it is; status is false when there is none.</summary>
        public Task<TornemexReturnStatusObject> DeleteBookmark(string userId, string bookmarkId)
        {
            return Answer(() =>
            {
                var users = _store.Read();
                Dictionary<string, SyncBook> books;
                int id;
                int removed = 0;
                if (users.TryGetValue(userId, out books) && int.TryParse(bookmarkId, out id))
                    foreach (SyncBook book in books.Values)
                        removed += book.bookmarks.RemoveAll(b => b.bookMarkId == id);
                if (removed > 0)
                    _store.Write(users);
                return new TornemexReturnStatusObject { status = removed > 0 };
            });
        }
    }
}
