/*
 * Prepares one content item, identified by its code, for reading and then hands it to a reader.
 * SetInitialize first looks for a cached reader info file. If that file is missing or not marked
 * successful, it builds the info from one of three services (PREVIEW, ME_READER or TK_READER).
 * That build downloads and encrypts the plist, pairs the page PDFs into single and double layouts,
 * collects interactive asset URLs and downloads page one. NavigateToReaderPage then syncs last
 * page and bookmarks, writes the info file and opens the reader, either as a window or as a child
 * process. When the reader closes, RestEventReaderClsoe pushes the last page and bookmarks back
 * and exits. The sync and close paths read _initializeObject and _code, so SetInitialize or
 * SetInitializeBackground must run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ReaderAdapter.Model;
using System.Net.NetworkInformation;
using DorvoMex.Model;
using DorvoMex.View;
using DorvoMex.Utility;
using System.Threading;
using TornemexPortable.Tornemex.Model;
using System.IO;
using DorvoMex.Data.Plist;
using DorvoMex.Controller;
using TornemexMeWPF.Utility;
using System.Text;
using TornemexPortable.Tornemex.Framework;
using DallaRixService.LibraryService;
using ReaderAdapter.Controller;
using ReaderAdapter.Utility;

namespace ReaderAdapter.View
{
    /// <summary>
    /// Interaction logic for AdapterPage.xaml
    /// </summary>
    public partial class AdapterPage : Window
    {
        /// <summary>
        /// Forwarded from an in-process ReaderPage by _readerPage_Reader_Progress, with the reader
        /// page as sender and null event args.
        /// </summary>
        public event EventHandler Reader_Progress;
        /// <summary>
        /// Raised by RestEventReaderClsoe after the last page and bookmarks were pushed. The sender
        /// is the ReaderModel read back from the info file, not this window.
        /// </summary>
        public event EventHandler Reader_Close;
        #region Constant
        /// <summary>
        /// Per-code cache file, written by SetReaderInfoAsync and read by SetInitialize and
        /// RestEventReaderClsoe through ReaderController using the content code.
        /// </summary>
        private const string READER_INFO_NAME = "readerInfo.txt";
        #endregion

        #region Primitive
        /// <summary>
        /// Passed to the TK_READER LoadBook call in both collection loaders. It is set only by
        /// SetInitialize.
        /// </summary>
        private bool _isSample = false;
        /// <summary>
        /// Stays BOOK unless SetIssueType matches "magazine". GetRecentDefault turns it into the
        /// recent object's type string, which is later sent as the bookmark type.
        /// </summary>
        private ISSUE_TYPE _issueType = ISSUE_TYPE.BOOK;
        #endregion

        #region State
        /// <summary>
        /// Content code copied from the InitializeObject. It names the working folder, the plist
        /// file and the info file, and SyncLastPageAsync and RestEventReaderClsoe read it.
        /// </summary>
        private string _code;
        #endregion

        #region Member
        /// <summary>
        /// Created by SetInitialize or SetInitializeBackground. SetPlistBackgroundAsync needs it
        /// for its folder and file checks, and Clear drops it.
        /// </summary>
        private ObIOManager _ioManager;
        /// <summary>
        /// Filled only by the parameterless LoadCollectionFromServiceBackgroundAsync and returned
        /// by getReaderInfo. The parameterised loader works on its own ReaderModel instead.
        /// </summary>
        private ReaderModel _readerInfo;
        /// <summary>
        /// Parser pair kept by SetPlistBackgroundAsync for the parameterless loader, which tests
        /// both for null before building pages.
        /// </summary>
        private PlistParsing _pl;
        private PlistObjectParsing _plObj;
        private ReaderPage _readerPage;
        /// <summary>
        /// Its token is given only to Task.Factory.StartNew in SetInitialize. After 10 seconds it
        /// can stop the task from being started, but it cannot stop the async body once that body
        /// is running.
        /// </summary>
        private CancellationTokenSource _cts;
        #endregion

        /// <summary>
        /// Chooses how NavigateToReaderPage opens the reader. It is read when navigation happens,
        /// so it must be set before SetInitialize's queued work reaches that point.
        /// </summary>
        public bool isAttachProcess = false;
        /// <summary>
        /// Service clients, app type and user id used by the sync, update and parameterless load
        /// methods. It is set by either initialise method.
        /// </summary>
        private InitializeObject _initializeObject;

        #region Construction
        public AdapterPage()
        {
            InitializeComponent();
        }
        #endregion

        private void AdapterPage_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region Method[private]

        /// <summary>
        /// Hides this window and releases the plist, info and IO references, then forces a
        /// collection. It runs right after the reader has been started and again when the window
        /// closes, so it must tolerate already-null fields.
        /// </summary>
        private void Clear()
        {
            try
            {
                this.Visibility = Visibility.Collapsed;

                _readerInfo = null;
                _pl = null;
                _plObj = null;
                _ioManager = null;

                // Pending finalizers are waited for first, so objects finalised before the collect
                // can be reclaimed by it.
                System.GC.WaitForPendingFinalizers();
                System.GC.Collect();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Subscribed to Closed once per call of either initialise method, so repeated calls make
        /// Clear run once for each subscription.
        /// </summary>
        private void InitializePage_Closed(object sender, EventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Queues the hand-off at Loaded priority on the application dispatcher. The lambda is an
        /// async Action, so exceptions raised inside it after queuing are not caught by this
        /// method's try block, which covers only the queuing.
        /// </summary>
        private void NavigateToReaderPage(InitializeObject initializeObject, ReaderModel readerInfo, bool isAttachProcess, RecentObject recentObject, BookmarkObject bookmarkObject)
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, (Action)(async () =>
                    {
                        // A null model means nothing was loaded, so no reader is opened and this
                        // window stays as it is.
                        if (readerInfo == null)
                            return;
                        // SetReaderInfoAsync must succeed, meaning the recent data was filled, the
                        // syncs done and the info file written, because the child process and
                        // ReaderPage both work from that stored info.
                        var isNavigate = await SetReaderInfoAsync(initializeObject, readerInfo, recentObject, bookmarkObject);
                        if (isNavigate)
                        {
                            // When true, the reader runs as a separate DorvoMex.exe in the
                            // working directory. Its standard output is watched for a close
                            // signal.
                            if (isAttachProcess)
                            {
                                this.progressRing.SetTextIntermidate(string.Format("initializing : navigating..."));
                                // The code is passed as a single quoted argument with embedded
                                // quotes backslash-escaped. For example, ab"c becomes "ab\"c". A
                                // null code passes no arguments. Standard output is redirected so
                                // proc_OutputDataReceived can watch for the close line.
                                System.Diagnostics.Process p = new System.Diagnostics.Process()
                                {
                                    StartInfo = new System.Diagnostics.ProcessStartInfo()
                                    {
                                        //uses the full path to where the DorvoMex application is located
                                        FileName = string.Format("{0}\\DorvoMex.exe", Environment.CurrentDirectory),
                                        Arguments = readerInfo.code == null ? null : "\"" + readerInfo.code.Replace("\"", "\\\"") + "\"",
                                        UseShellExecute = false,
                                        RedirectStandardOutput = true,
                                        CreateNoWindow = true
                                    }
                                };
                                // The handler must be attached before BeginOutputReadLine starts
                                // the asynchronous reads. Otherwise early output lines would have
                                // no listener.
                                p.OutputDataReceived += new DataReceivedEventHandler(proc_OutputDataReceived);
                                p.Start();
                                p.BeginOutputReadLine();
                            }
                            else
                            {
                                // The reader window is built at ContextIdle priority, after
                                // pending layout work. Both event handlers are wired before Show,
                                // so progress and close are not missed.
                                await this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (Action)(() =>
                                    {
                                        _readerPage = new ReaderPage();
                                        _readerPage.SetReaderPage(readerInfo, readerInfo.code);
                                        _readerPage.Activate();
                                        _readerPage.Reader_Close += _readerPage_Reader_Close;
                                        _readerPage.Reader_Progress += _readerPage_Reader_Progress;
                                        _readerPage.Show();
                                    }));
                            }
                            // Runs once the reader has been launched in either mode. This window
                            // is only hidden and its data dropped; it is not closed, so
                            // RestEventReaderClsoe can still close it later.
                            Clear();
                        }
                    }));
            }
            catch (Exception ex)
            {
                MessageBox.Show("NavigateToReaderPage\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Prepares state for the parameterless LoadCollectionFromServiceBackgroundAsync without
        /// touching the UI or starting any load. Unlike SetInitialize, a null initializeObject
        /// throws here and is shown in a message box.
        /// </summary>
        public void SetInitializeBackground(InitializeObject initializeObject, RecentObject recentObject, BookmarkObject bookmarkObject)
        {
            try
            {
                this.Closed += InitializePage_Closed;
                _initializeObject = initializeObject;
                this._code = initializeObject.code;
                _ioManager = new ObIOManager();
                _cts = new CancellationTokenSource();
                // CancelAfter starts a 10 second timer. The token was just created, so the
                // following check does not throw at this point.
                _cts.CancelAfter(new TimeSpan(0, 0, 10));
                _cts.Token.ThrowIfCancellationRequested();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Issue kind of the content. It is chosen from a free-text string by SetIssueType and
        /// written to RecentObject.type as "book" or "magazine".
        /// </summary>
        public enum ISSUE_TYPE
        {
            BOOK,
            MAGAZINE
        }
        /// <summary>
        /// Matches case-insensitively by substring, testing "book" first. So "E-Book" gives BOOK,
        /// and a string containing both words also gives BOOK. A string with neither leaves the
        /// previous value, and a null string throws.
        /// </summary>
        private void SetIssueType(string issueType)
        {
            if (issueType.ToLower().Contains("book"))
            {
                this._issueType = ISSUE_TYPE.BOOK;
            }
            else if (issueType.ToLower().Contains("magazine"))
            {
                this._issueType = ISSUE_TYPE.MAGAZINE;
            }
        }
        /// <summary>
        /// Main entry point. It sets up state and shows the progress ring, then queues the load or
        /// reuse of reader info on the UI scheduler. With a null initializeObject, only the Closed
        /// handler is attached and nothing is loaded.
        /// </summary>
        public void SetInitialize(InitializeObject initializeObject, RecentObject recentObject, BookmarkObject bookmarkObject, string issueType, string title = null, bool isSample = false)
        {
            try
            {
                this.Closed += InitializePage_Closed;

                // Every step below, including SetIssueType, depends on the object. A null
                // issueType throws inside this try and is shown as a message box.
                if (initializeObject != null)
                {
                    _initializeObject = initializeObject;
                    this._code = initializeObject.code;

                    SetIssueType(issueType);

                    _ioManager = new ObIOManager();
                    _isSample = isSample;
                    _cts = new CancellationTokenSource();
                    _cts.CancelAfter(new TimeSpan(0, 0, 10));
                    _cts.Token.ThrowIfCancellationRequested();

                    // The ring must exist before the queued task writes progress text into it.
                    progressRing.Create();
                    progressRing.Show();
                    // For the TK_READER app type, the header text and logo are swapped for that
                    // app's branding. The logo comes from a relative pack resource.
                    if (_initializeObject != null && _initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.TK_READER)
                    {
                        tbAppName.Text = "TK Park Reader";
                        this.imgLogo.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("\\DorvoMex;component\\Asset\\logoTK.png", UriKind.Relative));
                    }
                    if (title != null)
                    {
                        tbTitle.Text = title;
                    }

                    // The scheduler comes from the current synchronization context, so the async
                    // body runs on the UI thread. That is why it may call progressRing directly.
                    // Each await resumes on that thread as well.
                    TaskScheduler scheduler = TaskScheduler.FromCurrentSynchronizationContext();
                    // StartNew with an async lambda returns a Task wrapping another Task, and
                    // neither is awaited. Errors inside the body do not reach the catch below.
                    Task.Factory.StartNew(async () =>
                        {
                            // A cached info file short-circuits the network. If it is marked
                            // isSuccess, the reader opens straight away. Otherwise InitializeAll
                            // rebuilds the info, starting from the cached model.
                            if (ReaderController.IsInfoExist(this._code, READER_INFO_NAME))
                            {
                                var readerInfo = ReaderController.ReadFileInfo<ReaderModel>(initializeObject.code, READER_INFO_NAME);
                                this.progressRing.SetTextIntermidate(string.Format("initializing : file {0}", READER_INFO_NAME));
                                if (readerInfo != null)
                                {
                                    if (readerInfo.isSuccess)
                                    {
                                        this.NavigateToReaderPage(initializeObject, readerInfo, this.isAttachProcess, recentObject, bookmarkObject);
                                    }
                                    else
                                    {
                                        // When offline, InitializeAll returns the cached model
                                        // unchanged, so the reader can still open from earlier
                                        // data. When online, the model is rebuilt from the
                                        // service.
                                        readerInfo = await this.InitializeAll(initializeObject, readerInfo);
                                        if (readerInfo != null)
                                            this.NavigateToReaderPage(initializeObject, readerInfo, this.isAttachProcess, recentObject, bookmarkObject);
                                    }
                                }
                            }
                            else
                            {
                                // With no cache, InitializeAll starts from a fresh ReaderModel. A
                                // null result means loading failed, and the progress window stays
                                // open.
                                var readerInfo = await this.InitializeAll(initializeObject, null);
                                if (readerInfo != null)
                                    this.NavigateToReaderPage(initializeObject, readerInfo, this.isAttachProcess, recentObject, bookmarkObject);
                            }
                        }, _cts.Token, TaskCreationOptions.PreferFairness, scheduler);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Marshals progress text to the window's dispatcher with a synchronous Invoke. Callers may
        /// therefore be on any thread, but they block until the UI thread runs it.
        /// </summary>
        private void SetTextIntermidate(string text)
        {
            this.Dispatcher.Invoke(new Action(()=> 
            {
                this.progressRing.SetTextIntermidate(string.Format(text));
            }));
        }

        /// <summary>
        /// Builds or refills a ReaderModel for one code from the service matching appCodeTypeInfo.
        /// It stores the plist URL and local path and the single- and double-page PDF lists. On any
        /// failure it still returns the model, with whatever fields were set, so callers must check
        /// listPdfModelSingle.
        /// </summary>
        public async Task<ReaderModel> LoadCollectionFromServiceBackgroundAsync(InitializeObject initialObject, ReaderModel readerInfo = null)
        {
            try
            {
                // A null input is replaced by a new model, so the return value is never null.
                if (readerInfo == null)
                    readerInfo = new ReaderModel();
                // A missing title is taken from the title text box through the dispatcher. tbTitle
                // must have been set by SetInitialize first, or the title stays empty.
                if (readerInfo.title == null || readerInfo.title == "")
                    this.Dispatcher.Invoke(() =>
                        {
                            readerInfo.title = this.tbTitle.Text;
                        });
                // Exactly one of three branches runs. An app type with no branch, or a missing
                // service client, returns the model untouched.
                if (initialObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.PREVIEW)
                {
                    if (initialObject.serviceRed != null)
                    {
                        this.SetTextIntermidate(string.Format("initializing : plist asset downloading..."));
                        ObservableCollection<FileInfoObject> collectionPliist = await initialObject.serviceRed.GetPLIST(initialObject.code);
                        this.SetTextIntermidate(string.Format("initializing : pdf asset downloading..."));
                        // Page PDFs are requested from the "Libraries" source. The plist list must
                        // be non-empty and the PDF list non-null before any page is built.
                        ObservableCollection<FileInfoObject> collection = await initialObject.serviceRed.GetPDFMagazine(initialObject.code, "Libraries");
                        if (collectionPliist != null && collectionPliist.Count > 0 && collection != null)
                        {
                            FileInfoObject fileInfoCollectionPlist = collectionPliist.FirstOrDefault();
                            readerInfo.plistUrl = fileInfoCollectionPlist.PrimaryUrl;
                            this.SetTextIntermidate(string.Format("initializing : plist downloading..."));
                            // SetPlistAsync returns null on failure. GetPlist then returns null,
                            // and the page-name check below reports "failed!!".
                            readerInfo.plistPath = await SetPlistAsync(initialObject.code, readerInfo.plistUrl);
                            this.SetTextIntermidate(string.Format("initializing : plist parsing..."));
                            PlistObjectParsing plObj = GetPlist(readerInfo.plistPath);
                            // The plist must name at least as many pages as there are PDFs,
                            // because every PDF at position i reads listIndexPageName[i - 1]. For
                            // example, 10 PDFs need at least 10 names.
                            if (plObj != null && plObj.plParsing != null && plObj.listIndexPageName != null && plObj.listIndexPageName.Count >= collection.Count)
                            {
                                readerInfo.listPdfModelSingle = new List<PdfModel>();
                                readerInfo.listPdfModelDouble = new List<PdfModel>();
                                int i = 0;
                                // Pages are ordered by the numeric value of RequestId, so "10"
                                // sorts after "9". A non-numeric id throws and ends the load in
                                // the catch below.
                                foreach (FileInfoObject item in collection.OrderBy(s => int.Parse(s.RequestId.ToString())))
                                {
                                    i++;
                                    // Every PDF gets its own single-page entry. The file name is
                                    // built from the code and the 1-based position i, and both
                                    // page indexes equal i.
                                    readerInfo.listPdfModelSingle.Add(new PdfModel()
                                    {
                                        fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                        contentUrlPageOne = item.PrimaryUrl,
                                        code = initialObject.code,
                                        pageNameOne = plObj.listIndexPageName[i - 1],
                                        pageIndexOne = i,
                                        pageIndex = i
                                    });
                                    // The double list keeps page one alone as the first spread.
                                    // Each later spread takes two consecutive pages.
                                    if (readerInfo.listPdfModelDouble.Count == 0)
                                        readerInfo.listPdfModelDouble.Add(new PdfModel()
                                        {
                                            fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                            contentUrlPageOne = item.PrimaryUrl,
                                            code = initialObject.code,
                                            pageNameOne = plObj.listIndexPageName[i - 1],
                                            pageIndexOne = i,
                                            pageIndex = i
                                        });
                                    else
                                    {
                                        // Count > 1 stops page two from being attached to the
                                        // first spread. The new spread's pageIndex is the count
                                        // before it is added, and it becomes its list position
                                        // once the second page arrives. Trace for 4 pages: [1]
                                        // gets 1, [2] gets 1, then page 3 joins it and gives 2,
                                        // then [4] gets 2.
                                        if (readerInfo.listPdfModelDouble.LastOrDefault().fileNamePageTwo == null && readerInfo.listPdfModelDouble.Count > 1)
                                        {
                                            PdfModel pModel = readerInfo.listPdfModelDouble.LastOrDefault();
                                            pModel.fileNamePageTwo = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i);
                                            pModel.contentUrlPageTwo = item.PrimaryUrl;
                                            pModel.pageNameTwo = plObj.listIndexPageName[i - 1];
                                            pModel.pageIndex = readerInfo.listPdfModelDouble.Count;
                                            pModel.pageIndexTwo = i;
                                        }
                                        else
                                            readerInfo.listPdfModelDouble.Add(new PdfModel()
                                            {
                                                fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                                contentUrlPageOne = item.PrimaryUrl,
                                                code = initialObject.code,
                                                pageNameOne = plObj.listIndexPageName[i - 1],
                                                pageIndexOne = i,
                                                pageIndex = readerInfo.listPdfModelDouble.Count
                                            });
                                    }
                                }
                                collection = null;
                            }
                            else
                            {
                                // Reports failure on the ring but keeps going, so the returned
                                // model has no page lists and InitializeAll will not use it.
                                this.SetTextIntermidate(string.Format("initializing : failed!!"));
                            }
                        }
                    }
                }
                else
                    if (initialObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.ME_READER)
                    {
                        // The ME_READER branch first asks for the page list, only to learn the
                        // page count for the URL range request.
                        if (initialObject.serviceMe != null)
                        {
                            var resultPages = await initialObject.serviceMe.GetMEMagazinePages(initialObject.code);

                            if (resultPages != null && resultPages.data != null && resultPages.data.items != null)
                            {
                                this.SetTextIntermidate(string.Format("initializing : plist asset downloading..."));
                                var resultPlistAssets = await initialObject.serviceMe.GetMEMagazineContent(initialObject.code, "0");
                                this.SetTextIntermidate(string.Format("initializing : pdf asset downloading..."));
                                // The range is zero-based and inclusive. For example, 20 pages
                                // request "0-19".
                                var resultPDFAssets = await initialObject.serviceMe.GetMEMagazinePagesURL(initialObject.code, string.Format("0-{0}", resultPages.data.items.Count() - 1));
                                // The plist comes from content id "0", and its first item's URL is
                                // used. Pages are then ordered by the numeric contentId and paired
                                // exactly like the PREVIEW branch.
                                if (resultPlistAssets != null && resultPlistAssets.data != null && resultPlistAssets.data.items != null && resultPlistAssets.data.items.Count > 0 && resultPDFAssets != null && resultPDFAssets.data != null && resultPDFAssets.data.items != null)
                                {
                                    GetMeMagazineContentObject.GetMeMagazineContentItem plistAssets = resultPlistAssets.data.items.FirstOrDefault();
                                    readerInfo.plistUrl = plistAssets.contentUrl;
                                    this.SetTextIntermidate(string.Format("initializing : plist downloading..."));
                                    readerInfo.plistPath = await SetPlistAsync(initialObject.code, readerInfo.plistUrl);
                                    this.SetTextIntermidate(string.Format("initializing : plist parsing..."));
                                    PlistObjectParsing plObj = GetPlist(readerInfo.plistPath);
                                    if (plObj != null && plObj.plParsing != null && plObj.listIndexPageName != null && plObj.listIndexPageName.Count >= resultPDFAssets.data.items.Count)
                                    {
                                        var pdfs = resultPDFAssets.data.items;
                                        readerInfo.listPdfModelSingle = new List<PdfModel>();
                                        readerInfo.listPdfModelDouble = new List<PdfModel>();
                                        int i = 0;
                                        foreach (GetMeMagazineContentObject.GetMeMagazineContentItem item in pdfs.OrderBy(s => int.Parse(s.contentId.ToString())))
                                        {
                                            i++;
                                            readerInfo.listPdfModelSingle.Add(new PdfModel()
                                            {
                                                fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                                contentUrlPageOne = item.contentUrl,
                                                code = initialObject.code,
                                                pageNameOne = plObj.listIndexPageName[i - 1],
                                                pageIndexOne = i,
                                                pageIndex = i
                                            });
                                            if (readerInfo.listPdfModelDouble.Count == 0)
                                                readerInfo.listPdfModelDouble.Add(new PdfModel()
                                                {
                                                    fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                                    contentUrlPageOne = item.contentUrl,
                                                    code = initialObject.code,
                                                    pageNameOne = plObj.listIndexPageName[i - 1],
                                                    pageIndexOne = i,
                                                    pageIndex = i
                                                });
                                            else
                                            {
                                                if (readerInfo.listPdfModelDouble.LastOrDefault().fileNamePageTwo == null && readerInfo.listPdfModelDouble.Count > 1)
                                                {
                                                    PdfModel pModel = readerInfo.listPdfModelDouble.LastOrDefault();
                                                    pModel.fileNamePageTwo = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i);
                                                    pModel.contentUrlPageTwo = item.contentUrl;
                                                    pModel.pageNameTwo = plObj.listIndexPageName[i - 1];
                                                    pModel.pageIndex = readerInfo.listPdfModelDouble.Count;
                                                    pModel.pageIndexTwo = i;
                                                }
                                                else
                                                    readerInfo.listPdfModelDouble.Add(new PdfModel()
                                                    {
                                                        fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                                        contentUrlPageOne = item.contentUrl,
                                                        code = initialObject.code,
                                                        pageNameOne = plObj.listIndexPageName[i - 1],
                                                        pageIndexOne = i,
                                                        pageIndex = readerInfo.listPdfModelDouble.Count
                                                    });
                                            }
                                        }
                                        pdfs = null;
                                    }
                                }
                                else
                                {
                                    this.SetTextIntermidate(string.Format("initializing : failed!!"));
                                }
                            }
                        }
                    }
                    else
                        if (initialObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.TK_READER)
                        {
                            // The TK_READER client calls are synchronous and run on the calling
                            // thread. _isSample is passed to LoadBook.
                            if (initialObject.serviceDallaRixService != null)
                            {
                                this.SetTextIntermidate(string.Format("initializing : plist asset downloading..."));
                                DallaRixService.LibraryService.FileInfo[] collectionPliist = DallaRixLibraryController.LoadPLIST(initialObject.serviceDallaRixService, initialObject.code);
                                this.SetTextIntermidate(string.Format("initializing : pdf asset downloading..."));
                                DallaRixService.LibraryService.FileInfo[] collection = DallaRixLibraryController.LoadBook(initialObject.serviceDallaRixService, initialObject.code, this._isSample);
                                if (collectionPliist != null && collectionPliist.Count() > 0 && collection != null)
                                {
                                    DallaRixService.LibraryService.FileInfo fileInfoCollectionPlist = collectionPliist.FirstOrDefault();
                                    readerInfo.plistUrl = fileInfoCollectionPlist.PrimaryUrl;
                                    this.SetTextIntermidate(string.Format("initializing : plist downloading..."));
                                    readerInfo.plistPath = await SetPlistAsync(initialObject.code, readerInfo.plistUrl);
                                    this.SetTextIntermidate(string.Format("initializing : plist parsing..."));
                                    PlistObjectParsing plObj = GetPlist(readerInfo.plistPath);
                                    // Unlike the other two branches, this check does not require
                                    // plParsing. Only the page-name list and its length are
                                    // checked before pairing.
                                    if (plObj != null && plObj.listIndexPageName != null && plObj.listIndexPageName.Count >= collection.Count<DallaRixService.LibraryService.FileInfo>())
                                    {
                                        readerInfo.listPdfModelSingle = new List<PdfModel>();
                                        readerInfo.listPdfModelDouble = new List<PdfModel>();
                                        int i = 0;
                                        foreach (var item in collection.OrderBy(s => int.Parse(s.RequestId.ToString())))
                                        {
                                            i++;
                                            readerInfo.listPdfModelSingle.Add(new PdfModel()
                                            {
                                                fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                                contentUrlPageOne = item.PrimaryUrl,
                                                code = initialObject.code,
                                                pageNameOne = plObj.listIndexPageName[i - 1],
                                                pageIndexOne = i,
                                                pageIndex = i
                                            });
                                            if (readerInfo.listPdfModelDouble.Count == 0)
                                                readerInfo.listPdfModelDouble.Add(new PdfModel()
                                                {
                                                    fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                                    contentUrlPageOne = item.PrimaryUrl,
                                                    code = initialObject.code,
                                                    pageNameOne = plObj.listIndexPageName[i - 1],
                                                    pageIndexOne = i,
                                                    pageIndex = i
                                                });
                                            else
                                            {
                                                if (readerInfo.listPdfModelDouble.LastOrDefault().fileNamePageTwo == null && readerInfo.listPdfModelDouble.Count > 1)
                                                {
                                                    PdfModel pModel = readerInfo.listPdfModelDouble.LastOrDefault();
                                                    pModel.fileNamePageTwo = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i);
                                                    pModel.contentUrlPageTwo = item.PrimaryUrl;
                                                    pModel.pageNameTwo = plObj.listIndexPageName[i - 1];
                                                    pModel.pageIndex = readerInfo.listPdfModelDouble.Count;
                                                    pModel.pageIndexTwo = i;
                                                }
                                                else
                                                    readerInfo.listPdfModelDouble.Add(new PdfModel()
                                                    {
                                                        fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", initialObject.code, i),
                                                        contentUrlPageOne = item.PrimaryUrl,
                                                        code = initialObject.code,
                                                        pageNameOne = plObj.listIndexPageName[i - 1],
                                                        pageIndexOne = i,
                                                        pageIndex = readerInfo.listPdfModelDouble.Count
                                                    });
                                            }
                                        }
                                        collection = null;
                                    }
                                    else
                                    {
                                        this.SetTextIntermidate(string.Format("initializing : failed!!"));
                                    }
                                }
                            }
                        }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed page-id parse, is shown. The partially filled
                // model is still returned below.
                MessageBox.Show("LoadCollectionFromServiceBackgroundAsync" + ex.Message);
            }
            // Returned in every path. InitializeAll decides from listPdfModelSingle whether the
            // load is usable.
            return readerInfo;
        }

        /// <summary>
        /// Overload that fills the _readerInfo field instead of a passed model. It parses the plist
        /// into _pl and _plObj through SetPlistBackgroundAsync. It returns false only when an
        /// exception was caught; an unmatched app type or a failed check still returns true.
        /// </summary>
        public async Task<bool> LoadCollectionFromServiceBackgroundAsync()
        {
            bool status = true;
            try
            {
                // Each call starts a new model, so the result of an earlier call is dropped.
                this._readerInfo = new ReaderModel();

                if (this._initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.PREVIEW)
                {
                    if (_initializeObject.serviceRed != null)
                    {
                        ObservableCollection<FileInfoObject> collectionPliist = await _initializeObject.serviceRed.GetPLIST(_code);
                        ObservableCollection<FileInfoObject> collection = await _initializeObject.serviceRed.GetPDFMagazine(_code, "Libraries");
                        if (collectionPliist != null && collectionPliist.Count > 0 && collection != null)
                        {
                            FileInfoObject fileInfoCollectionPlist = collectionPliist.FirstOrDefault();
                            this._readerInfo.plistUrl = fileInfoCollectionPlist.PrimaryUrl;
                            // -1 from SetPlistBackgroundAsync is turned into an exception, so
                            // status becomes false. In the TK_READER branch below, the return
                            // value is not checked.
                            int reserveValue = await this.SetPlistBackgroundAsync();
                            if (reserveValue == -1)
                                throw new Exception("Generate PLIST Error");
                            // The fields set by SetPlistBackgroundAsync take part in the check, so
                            // if _readerInfo.plistUrl was null this compares against any parsers
                            // already held.
                            if (_pl != null && _plObj != null && _plObj.listIndexPageName != null && _plObj.listIndexPageName.Count >= collection.Count)
                            {
                                _readerInfo.listPdfModelSingle = new List<PdfModel>();
                                _readerInfo.listPdfModelDouble = new List<PdfModel>();
                                int i = 0;
                                foreach (FileInfoObject item in collection.OrderBy(s => int.Parse(s.RequestId.ToString())))
                                {
                                    i++;
                                    _readerInfo.listPdfModelSingle.Add(new PdfModel()
                                    {
                                        fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                        contentUrlPageOne = item.PrimaryUrl,
                                        code = _code,
                                        pageNameOne = _plObj.listIndexPageName[i - 1],
                                        pageIndexOne = i,
                                        pageIndex = i
                                    });
                                    if (_readerInfo.listPdfModelDouble.Count == 0)
                                        _readerInfo.listPdfModelDouble.Add(new PdfModel()
                                        {
                                            fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                            contentUrlPageOne = item.PrimaryUrl,
                                            code = _code,
                                            pageNameOne = _plObj.listIndexPageName[i - 1],
                                            pageIndexOne = i,
                                            pageIndex = i
                                        });
                                    else
                                    {
                                        if (_readerInfo.listPdfModelDouble.LastOrDefault().fileNamePageTwo == null && _readerInfo.listPdfModelDouble.Count > 1)
                                        {
                                            PdfModel pModel = _readerInfo.listPdfModelDouble.LastOrDefault();
                                            pModel.fileNamePageTwo = string.Format("{0}_ookbee{1}.pdf", _code, i);
                                            pModel.contentUrlPageTwo = item.PrimaryUrl;
                                            pModel.pageNameTwo = _plObj.listIndexPageName[i - 1];
                                            pModel.pageIndex = _readerInfo.listPdfModelDouble.Count;
                                            pModel.pageIndexTwo = i;
                                        }
                                        else
                                            _readerInfo.listPdfModelDouble.Add(new PdfModel()
                                            {
                                                fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                                contentUrlPageOne = item.PrimaryUrl,
                                                code = _code,
                                                pageNameOne = _plObj.listIndexPageName[i - 1],
                                                pageIndexOne = i,
                                                pageIndex = _readerInfo.listPdfModelDouble.Count
                                            });
                                    }
                                }
                                collection = null;
                            }
                        }
                    }
                }
                else
                    if (this._initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.ME_READER)
                    {
                        if (_initializeObject.serviceMe != null)
                        {
                            var resultPages = await _initializeObject.serviceMe.GetMEMagazinePages(_code);

                            if (resultPages != null && resultPages.data != null && resultPages.data.items != null)
                            {
                                var resultPlistAssets = await _initializeObject.serviceMe.GetMEMagazineContent(_code, "0");
                                var resultPDFAssets = await _initializeObject.serviceMe.GetMEMagazinePagesURL(_code, string.Format("0-{0}", resultPages.data.items.Count() - 1));
                                if (resultPlistAssets != null && resultPlistAssets.data != null && resultPlistAssets.data.items != null && resultPlistAssets.data.items.Count > 0 && resultPDFAssets != null && resultPDFAssets.data != null && resultPDFAssets.data.items != null)
                                {
                                    GetMeMagazineContentObject.GetMeMagazineContentItem plistAssets = resultPlistAssets.data.items.FirstOrDefault();
                                    _readerInfo.plistUrl = plistAssets.contentUrl;
                                    // The ME_READER path follows the same rule as PREVIEW: a plist
                                    // error throws and makes the whole call return false.
                                    int reserveValue = await this.SetPlistBackgroundAsync();
                                    if (reserveValue == -1)
                                        throw new Exception("Generate PLIST Error");
                                    if (_pl != null && _plObj != null && _plObj.listIndexPageName != null && _plObj.listIndexPageName.Count >= resultPDFAssets.data.items.Count)
                                    {
                                        var pdfs = resultPDFAssets.data.items;
                                        _readerInfo.listPdfModelSingle = new List<PdfModel>();
                                        _readerInfo.listPdfModelDouble = new List<PdfModel>();
                                        int i = 0;
                                        foreach (GetMeMagazineContentObject.GetMeMagazineContentItem item in pdfs.OrderBy(s => int.Parse(s.contentId.ToString())))
                                        {
                                            i++;
                                            _readerInfo.listPdfModelSingle.Add(new PdfModel()
                                            {
                                                fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                                contentUrlPageOne = item.contentUrl,
                                                code = _code,
                                                pageNameOne = _plObj.listIndexPageName[i - 1],
                                                pageIndexOne = i,
                                                pageIndex = i
                                            });
                                            if (_readerInfo.listPdfModelDouble.Count == 0)
                                                _readerInfo.listPdfModelDouble.Add(new PdfModel()
                                                {
                                                    fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                                    contentUrlPageOne = item.contentUrl,
                                                    code = _code,
                                                    pageNameOne = _plObj.listIndexPageName[i - 1],
                                                    pageIndexOne = i,
                                                    pageIndex = i
                                                });
                                            else
                                            {
                                                if (_readerInfo.listPdfModelDouble.LastOrDefault().fileNamePageTwo == null && _readerInfo.listPdfModelDouble.Count > 1)
                                                {
                                                    PdfModel pModel = _readerInfo.listPdfModelDouble.LastOrDefault();
                                                    pModel.fileNamePageTwo = string.Format("{0}_ookbee{1}.pdf", _code, i);
                                                    pModel.contentUrlPageTwo = item.contentUrl;
                                                    pModel.pageNameTwo = _plObj.listIndexPageName[i - 1];
                                                    pModel.pageIndex = _readerInfo.listPdfModelDouble.Count;
                                                    pModel.pageIndexTwo = i;
                                                }
                                                else
                                                    _readerInfo.listPdfModelDouble.Add(new PdfModel()
                                                    {
                                                        fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                                        contentUrlPageOne = item.contentUrl,
                                                        code = _code,
                                                        pageNameOne = _plObj.listIndexPageName[i - 1],
                                                        pageIndexOne = i,
                                                        pageIndex = _readerInfo.listPdfModelDouble.Count
                                                    });
                                            }
                                        }
                                        pdfs = null;
                                    }
                                }
                            }
                        }
                    }
                    else
                        if (this._initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.TK_READER)
                        {
                            if (_initializeObject.serviceDallaRixService != null)
                            {
                                DallaRixService.LibraryService.FileInfo[] collectionPliist = DallaRixLibraryController.LoadPLIST(_initializeObject.serviceDallaRixService, _code);
                                DallaRixService.LibraryService.FileInfo[] collection = DallaRixLibraryController.LoadBook(_initializeObject.serviceDallaRixService, _code, this._isSample);
                                if (collectionPliist != null && collectionPliist.Count() > 0 && collection != null)
                                {
                                    DallaRixService.LibraryService.FileInfo fileInfoCollectionPlist = collectionPliist.FirstOrDefault();
                                    this._readerInfo.plistUrl = fileInfoCollectionPlist.PrimaryUrl;
                                    // If the plist fails here, _pl or _plObj may still hold
                                    // earlier values, and the check below uses whatever they
                                    // contain.
                                    await this.SetPlistBackgroundAsync();
                                    if (_pl != null && _plObj != null && _plObj.listIndexPageName != null && _plObj.listIndexPageName.Count >= collection.Count<DallaRixService.LibraryService.FileInfo>())
                                    {
                                        _readerInfo.listPdfModelSingle = new List<PdfModel>();
                                        _readerInfo.listPdfModelDouble = new List<PdfModel>();
                                        int i = 0;
                                        foreach (var item in collection.OrderBy(s => int.Parse(s.RequestId.ToString())))
                                        {
                                            i++;
                                            _readerInfo.listPdfModelSingle.Add(new PdfModel()
                                            {
                                                fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                                contentUrlPageOne = item.PrimaryUrl,
                                                code = _code,
                                                pageNameOne = _plObj.listIndexPageName[i - 1],
                                                pageIndexOne = i,
                                                pageIndex = i
                                            });
                                            if (_readerInfo.listPdfModelDouble.Count == 0)
                                                _readerInfo.listPdfModelDouble.Add(new PdfModel()
                                                {
                                                    fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                                    contentUrlPageOne = item.PrimaryUrl,
                                                    code = _code,
                                                    pageNameOne = _plObj.listIndexPageName[i - 1],
                                                    pageIndexOne = i,
                                                    pageIndex = i
                                                });
                                            else
                                            {
                                                if (_readerInfo.listPdfModelDouble.LastOrDefault().fileNamePageTwo == null && _readerInfo.listPdfModelDouble.Count > 1)
                                                {
                                                    PdfModel pModel = _readerInfo.listPdfModelDouble.LastOrDefault();
                                                    pModel.fileNamePageTwo = string.Format("{0}_ookbee{1}.pdf", _code, i);
                                                    pModel.contentUrlPageTwo = item.PrimaryUrl;
                                                    pModel.pageNameTwo = _plObj.listIndexPageName[i - 1];
                                                    pModel.pageIndex = _readerInfo.listPdfModelDouble.Count;
                                                    pModel.pageIndexTwo = i;
                                                }
                                                else
                                                    _readerInfo.listPdfModelDouble.Add(new PdfModel()
                                                    {
                                                        fileNamePageOne = string.Format("{0}_ookbee{1}.pdf", _code, i),
                                                        contentUrlPageOne = item.PrimaryUrl,
                                                        code = _code,
                                                        pageNameOne = _plObj.listIndexPageName[i - 1],
                                                        pageIndexOne = i,
                                                        pageIndex = _readerInfo.listPdfModelDouble.Count
                                                    });
                                            }
                                        }
                                        collection = null;
                                    }
                                }
                            }
                        }
            }
            catch (Exception ex)
            {
                // The error is shown and status is set to false. _readerInfo keeps whatever was
                // filled before the exception.
                MessageBox.Show("LoadCollectionFromServiceBackgroundAsync" + ex.Message);
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Copies identity fields from initialObject into the model and makes sure it has a
        /// RecentObject. It then syncs last page and bookmarks and writes the model to the info
        /// file. It returns false on any exception, so NavigateToReaderPage then opens no reader.
        /// </summary>
        private async Task<bool> SetReaderInfoAsync(InitializeObject initialObject, ReaderModel readerInfo, RecentObject recentObject, BookmarkObject bookmarkObject)
        {
            try
            {
                readerInfo.code = initialObject.code;
                readerInfo.appCodeTypeInfo = initialObject.appCodeTypeInfo;
                readerInfo.userId = initialObject.userId;
                // An empty title box becomes null, so GetRecentDefault also gets a null title.
                readerInfo.title = tbTitle.Text == "" ? null : tbTitle.Text;
                readerInfo.recentObject = recentObject;
                if (readerInfo.recentObject == null)
                {
                    // GetRecentDefault returns null if the model has no single-page list. The
                    // currentpage access below then throws, and this method returns false.
                    readerInfo.recentObject = this.GetRecentDefault(readerInfo, initialObject.userId);
                }

                this.progressRing.SetTextIntermidate("initializing : Sync last page...");
                // May show a resume prompt. The returned page replaces currentpage before the
                // model is written.
                readerInfo.recentObject.currentpage = await SyncLastPageAsync(readerInfo.recentObject.currentpage);

                this.progressRing.SetTextIntermidate("initializing : Sync bookmark...");
                // The merged result replaces the passed-in bookmarks; when the service returns
                // nothing to merge, the passed-in bookmarks are kept.
                readerInfo.bookmarkObject = await SyncBookmarkAsync(initialObject, bookmarkObject) ?? bookmarkObject;
                this.progressRing.SetTextIntermidate(string.Format("initializing : write file {0}", READER_INFO_NAME));
                // Written after both syncs, so the file holds the merged state the reader and
                // RestEventReaderClsoe read later.
                ReaderController.WriteFileInfo<ReaderModel>(readerInfo.code, readerInfo, READER_INFO_NAME);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("InitializeReaderInfoAsync\r\n" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Handler for the in-process ReaderPage closing. It starts the async wrap-up and does not
        /// wait for it.
        /// </summary>
        private void _readerPage_Reader_Close(object sender, EventArgs e)
        {
            try
            {
                RestEventReaderClsoe();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void _readerPage_Reader_Progress(object sender, EventArgs e)
        {
            if (Reader_Progress != null)
            {
                Reader_Progress(sender, null);
            }
        }

        /// <summary>
        /// Shared close path for both reader modes. It reads the info file again, because the
        /// reader may have changed it. It pushes the last page, pushes bookmarks only when that
        /// update returned a status, raises Reader_Close, then closes this window and exits the
        /// thread. Every exception is swallowed.
        /// </summary>
        private async void RestEventReaderClsoe()
        {
            try
            {
                // A missing or unreadable info file skips everything, including the close of this
                // window.
                var readerInfo = ReaderController.ReadFileInfo<ReaderModel>(this._code, READER_INFO_NAME);
                if (readerInfo != null)
                {
                    var returnStatus = await this.UpdateLastPageAsync(readerInfo);
                    // UpdateLastPageAsync returns null when offline, for non-PREVIEW apps or on
                    // error. In those cases bookmarks are not pushed either.
                    if (returnStatus != null)
                    {
                        if (readerInfo.bookmarkObject != null && readerInfo.recentObject != null)
                        {
                            await this.UpdateBookmarkAsync(readerInfo.bookmarkObject, readerInfo.recentObject.type);
                        }
                    }
                    if (Reader_Close != null)
                    {
                        Reader_Close(readerInfo, null);
                    }
                    // Queued at Background priority, after the event handlers ran. ExitThread from
                    // Windows Forms ends the message loop of the current thread.
                    await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (Action)(() =>
                        {
                            this.Close();
                            System.Windows.Forms.Application.ExitThread();
                        }));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread for each line the child process writes. A null Data marks
        /// the end of the stream. Any line that contains "close", in any case, triggers the
        /// wrap-up; for example, "Reader closed" matches.
        /// </summary>
        private void proc_OutputDataReceived(object sender, System.Diagnostics.DataReceivedEventArgs e)
        {
            try
            {
                if (e.Data != null)
                {
                    if (e.Data.ToLower().Contains("close"))
                    {
                        RestEventReaderClsoe();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes sure the first page PDF is on disk at
        /// &lt;cwd&gt;\&lt;code&gt;\&lt;fileNamePageOne&gt;. It returns true at once if the file
        /// already exists, and otherwise the result of the last download attempt. Errors outside
        /// the loop return false.
        /// </summary>
        private async Task<bool> DownloadFirstPageAsync(string code, PdfModel pdfModel, PlistObjectParsing plObj)
        {
            try
            {
                // The folder for the code is not created here. SetPlistAsync or
                // SetPlistBackgroundAsync creates it while the plist is fetched.
                string path = string.Format("{0}\\{1}\\{2}", System.Environment.CurrentDirectory, code, pdfModel.fileNamePageOne);
                ObIOManager io = new ObIOManager();
                if (!io.CheckFileExist(path))
                {
                    ObDownloadManager dm = new ObDownloadManager();
                    bool status = false;
                    int attempt = 0;
                    // Retries until a download reports success, ATTEMPT_LIMIT times in all. Each
                    // failure that throws is shown to the user before the next attempt.
                    do
                    {
                        try
                        {
                            status = await dm.DownloadAction(new DownloadModel()
                            {
                                path = path,
                                url = pdfModel.contentUrlPageOne
                            }, "0", true, plObj);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    } while (!status && ++attempt < ObDownloadManager.ATTEMPT_LIMIT);
                    return status;
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Online, it loads the collection, re-reads the plist from disk, attaches interactive
        /// asset URLs and downloads page one. It returns the model only if that download succeeded.
        /// Offline, it returns the given model unchanged, or warns and returns null. Exceptions
        /// give null.
        /// </summary>
        private async Task<ReaderModel> InitializeAll(InitializeObject initialObject, ReaderModel readerModel = null)
        {
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    // The model comes back even on failure, so the non-empty single-page list is
                    // what marks success.
                    var readerInfo = await this.LoadCollectionFromServiceBackgroundAsync(initialObject,readerModel);
                    if (readerInfo != null && readerInfo.listPdfModelSingle != null && readerInfo.listPdfModelSingle.Count > 0)
                    {
                        // The plist is parsed again from the path saved during loading. A failed
                        // plist download leaves a null path, so GetPlist returns null.
                        PlistObjectParsing plObj = GetPlist(readerInfo.plistPath);
                        if (plObj != null)
                        {
                            // A null list, meaning invalid input, keeps any earlier
                            // listInteractive in the model.
                            var listInteractive = await this.LoadCollectionInteractiveAsync(initialObject, readerInfo.listPdfModelSingle, plObj);
                            if (listInteractive != null)
                                readerInfo.listInteractive = listInteractive;
                            this.progressRing.SetTextIntermidate(string.Format("initializing : pdf page one downloading..."));
                            // The first single-page entry is page 1, which is downloaded now.
                            // Other pages are left for the reader to fetch.
                            bool status = await this.DownloadFirstPageAsync(initialObject.code, readerInfo.listPdfModelSingle.FirstOrDefault(),plObj);
                            if (status)
                                return readerInfo;
                        }
                    }
                }
                else
                {
                    // Offline with a cached model, the reader opens from the cached data without
                    // its isSuccess state being checked.
                    if (readerModel != null)
                        return readerModel;
                    else
                        MessageBox.Show("This app requires a network connection,but no connection was detected.", "No network connection");
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Collects interactive asset download targets for the pages. It asks the plist for asset
        /// requests page by page and resolves them through the service for the app type into URL
        /// and local path pairs under &lt;cwd&gt;\&lt;code&gt;\Interactive. It returns null for
        /// invalid input and an empty list when there are no assets. After an exception it returns
        /// whatever was added.
        /// </summary>
        public async Task<List<DownloadModel>> LoadCollectionInteractiveAsync(InitializeObject initialObject, List<PdfModel> listPdfModelSingle, PlistObjectParsing plObj)
        {
            List<DownloadModel> list = null;
            try
            {
                if (initialObject != null && listPdfModelSingle != null && listPdfModelSingle.Count > 0 && plObj != null)
                {
                    list = new List<DownloadModel>();

                    List<TornemexPortable.Tornemex.Model.AssetRequest> assetsRequest = new List<TornemexPortable.Tornemex.Model.AssetRequest>();
                    foreach (PdfModel item in listPdfModelSingle)
                    {
                        // pageIndex is 1-based in the single list, so page 1 is looked up as "0".
                        var page = plObj.GetWidgetContentinPage((item.pageIndex - 1).ToString());
                        // Every request GetAssetFile returns after each page lookup is appended as
                        // is, and duplicates are not removed.
                        List<TornemexPortable.Tornemex.Model.AssetRequest> assetFiles = plObj.GetAssetFile();
                        if (assetFiles != null && assetFiles.Count > 0)
                            foreach (TornemexPortable.Tornemex.Model.AssetRequest assets in assetFiles)
                            {
                                assetsRequest.Add(assets);
                            }
                    }
                    if (assetsRequest != null && assetsRequest.Count > 0)
                    {
                        // PREVIEW resolves all requests in one batch call. ME_READER makes one
                        // call per file id. TK_READER converts the requests to the service's own
                        // type and makes one synchronous batch call.
                        if (initialObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.PREVIEW)
                        {
                            if (initialObject.serviceRed != null)
                            {
                                TornemexPortable.Tornemex.Model.FileInfo fileInfo = await initialObject.serviceRed.GetAssetFiles(initialObject.code, assetsRequest);
                                if (fileInfo != null && fileInfo.d != null && fileInfo.d.Count > 0)
                                {
                                    foreach (FileInfoObject item in fileInfo.d)
                                    {
                                        list.Add(new DownloadModel()
                                        {
                                            path = string.Format("{0}\\{1}\\Interactive\\{2}", Environment.CurrentDirectory, initialObject.code, item.FileId),
                                            url = item.PrimaryUrl
                                        });
                                    }
                                }
                            }
                        }
                        else
                            if (initialObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.ME_READER)
                            {
                                if (initialObject.serviceMe != null)
                                {
                                    // With N requests of M file ids each, this loop makes N times
                                    // M awaited service calls in sequence.
                                    foreach (var assets in assetsRequest)
                                    {
                                        foreach (var assetId in assets.FileIds)
                                        {
                                            var fileInfo = await initialObject.serviceMe.GetMEMagazineAssestContent(initialObject.code, assetId);
                                            if (fileInfo != null && fileInfo.data != null && fileInfo.data.items != null && fileInfo.data.items.Count > 0)
                                            {
                                                foreach (GetMeMagazineContentObject.GetMeMagazineContentItem item in fileInfo.data.items)
                                                {
                                                    list.Add(new DownloadModel()
                                                    {
                                                        path = string.Format("{0}\\{1}\\Interactive\\{2}", Environment.CurrentDirectory, initialObject.code, item.contentId),
                                                        url = item.contentUrl
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                                if (initialObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.TK_READER)
                                {
                                    if (initialObject.serviceDallaRixService != null)
                                    {
                                        // Asset type and extension go through ObEnumConvert,
                                        // because the service expects its own enum values. Size
                                        // and request id are copied across.
                                        var listAssetRequest = new List<DallaRixService.LibraryService.RequestAssetInfo>();
                                        foreach (var assets in assetsRequest)
                                        {
                                            listAssetRequest.Add(new DallaRixService.LibraryService.RequestAssetInfo()
                                                {
                                                    FileIds = assets.FileIds.ToArray(),
                                                    FileIdType = ObEnumConvert.ObAssetTypeToTkAssetType(assets.FileIdType),
                                                    Height = assets.Height,
                                                    RequestId = assets.RequestId,
                                                    Type = ObEnumConvert.ObAssetExtensionToTkAssetExtension(assets.Type),
                                                    Width = assets.Width
                                                });
                                        }
                                        // The final null argument is passed as given, and the call
                                        // blocks until it returns.
                                        DallaRixService.LibraryService.FileInfo[] fileInfo = initialObject.serviceDallaRixService.GetAssetFiles(initialObject.code, listAssetRequest.ToArray(), null);
                                        if (fileInfo != null && fileInfo.Count() > 0)
                                        {
                                            foreach (DallaRixService.LibraryService.FileInfo item in fileInfo)
                                            {
                                                list.Add(new DownloadModel()
                                                {
                                                    path = string.Format("{0}\\{1}\\Interactive\\{2}", Environment.CurrentDirectory, initialObject.code, item.FileId),
                                                    url = item.PrimaryUrl
                                                });
                                            }
                                        }
                                    }
                                }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            // Null only when the input check failed. Otherwise it is the list created above,
            // possibly empty or partly filled.
            return list;
        }

        /// <summary>
        /// Downloads the plist for _readerInfo.plistUrl if it is not cached, then parses the local
        /// copy into _pl and _plObj. It returns 1 when it ran or was skipped, and -1 when an
        /// exception was shown. The parameterless loader reads the parsed fields right after this.
        /// </summary>
        public async Task<int> SetPlistBackgroundAsync()
        {
            int status = 1;
            try
            {
                // Without a model or URL, nothing is done and 1 is returned, so the parser fields
                // keep earlier values.
                if (this._readerInfo != null && this._readerInfo.plistUrl != null)
                {
                    // The folder result is not checked. A failed create surfaces later, when the
                    // file is written.
                    string pathFolder = string.Format("{0}\\{1}", System.Environment.CurrentDirectory, _code);
                    bool resultFolder = true;
                    if (!this._ioManager.CheckFileExist(pathFolder))
                        resultFolder = this._ioManager.CreateFolder(System.Environment.CurrentDirectory, _code);

                    // The local plist path is set before the download, so it is stored in the
                    // model even when the download fails.
                    _readerInfo.plistPath = string.Format("{0}\\{1}\\{2}.plist", System.Environment.CurrentDirectory, _code, _code);
                    string pathDownload = _readerInfo.plistUrl;
                    // A cached plist is reused without any network access. Only a missing file
                    // triggers the download.
                    if (this._ioManager.CheckFileExist(_readerInfo.plistPath) == false)
                    {
                        if (NetworkInterface.GetIsNetworkAvailable())
                        {
                            byte[] responeBytes = null;
                            int attempt = 0;
                            // Repeats, a second apart, until the download returns bytes or
                            // ATTEMPT_LIMIT attempts failed. The text is stored AES-encrypted with
                            // the key "PLIST", and the same key is used when it is read back.
                            do
                            {
                                // The post-increment skips the delay before the first attempt.
                                // With an ATTEMPT_LIMIT of 3, that gives a try, a wait, a try, a
                                // wait and a final try.
                                if (attempt++ > 0)
                                    await Task.Delay(ObDownloadManager.RETRY_DELAY);
                                responeBytes = await ObDownloadManager.DownloadHttpClientAsync(pathDownload);
                                if (responeBytes != null)
                                {
                                    string dataRaw = ObCryptographyManager.Crypto.EncryptStringAES(Encoding.UTF8.GetString(responeBytes), "PLIST");
                                    File.WriteAllText(_readerInfo.plistPath, dataRaw);
                                    dataRaw = null;
                                }
                            } while (responeBytes == null && attempt < ObDownloadManager.ATTEMPT_LIMIT);
                            responeBytes = null;
                        }
                    }
                    {
                        // This runs whether or not a download happened. Offline with no cached
                        // file, ReadAllBytes throws, and the method returns -1.
                        var dataRaw = ObCryptographyManager.Crypto.DecryptStringAES(Encoding.UTF8.GetString(File.ReadAllBytes(_readerInfo.plistPath)), "PLIST");
                        Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(dataRaw));
                        // The parser pair replaces earlier values only when parsing succeeds. An
                        // exception here leaves the previous ones in place.
                        this._pl = new PlistParsing(stream);
                        this._plObj = new PlistObjectParsing(_pl);
                        dataRaw = null;
                        stream = null;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetPlistBackgroundAsync\r\n" + ex.Message);
                status = -1;
            }
            return status;
        }

        /// <summary>
        /// Downloads and encrypts the plist to &lt;cwd&gt;\&lt;code&gt;\&lt;code&gt;.plist and
        /// returns that path. Returns null for an empty URL, when offline, when every download
        /// attempt failed, or on error.
        /// </summary>
        private static async Task<string> SetPlistAsync(string code, string plistUrlDownload)
        {
            // Empty or null URLs skip straight to the null return without touching the disk.
            try
            {
                if (plistUrlDownload != null && plistUrlDownload != "")
                {
                    ObIOManager _ioManager = new ObIOManager();
                    string pathFolder = string.Format("{0}\\{1}", System.Environment.CurrentDirectory, code);
                    bool resultFolder = true;
                    if (!_ioManager.CheckFileExist(pathFolder))
                        resultFolder = _ioManager.CreateFolder(System.Environment.CurrentDirectory, code);

                    string path = string.Format("{0}\\{1}\\{2}.plist", System.Environment.CurrentDirectory, code, code);
                    string pathDownload = plistUrlDownload;
                    if (_ioManager.CheckFileExist(pathDownload) == false)
                    {
                        if (NetworkInterface.GetIsNetworkAvailable())
                        {
                            byte[] responeBytes = null;
                            int attempt = 0;
                            do
                            {
                                if (attempt++ > 0)
                                    await Task.Delay(ObDownloadManager.RETRY_DELAY);
                                responeBytes = await ObDownloadManager.DownloadHttpClientAsync(pathDownload);
                                if (responeBytes != null)
                                {
                                    string dataRaw = ObCryptographyManager.Crypto.EncryptStringAES(Encoding.UTF8.GetString(responeBytes), "PLIST");
                                    File.WriteAllText(path, dataRaw);
                                    dataRaw = null;
                                }
                            } while (responeBytes == null && attempt < ObDownloadManager.ATTEMPT_LIMIT);
                            // The file is written inside the loop as soon as one attempt returns
                            // bytes, so a non-null result means the encrypted plist is on disk.
                            if (responeBytes == null)
                                return null;
                            responeBytes = null;
                            return path;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SetPlistAsync\r\n" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Static helper used by the loaders and InitializeAll. It decrypts the file at plistPath
        /// with the key also used for writing and builds a PlistObjectParsing over the text. It
        /// returns null for a null or empty path, a null decrypt result or empty content, and also
        /// after showing an exception such as a missing file.
        /// </summary>
        public static PlistObjectParsing GetPlist(string plistPath)
        {
            try
            {
                if (plistPath != null && plistPath != "")
                {
                    // The whole file is read as UTF-8 text before decryption, because the writers
                    // store the encrypted string with File.WriteAllText.
                    var dataRaw = ObCryptographyManager.Crypto.DecryptStringAES(Encoding.UTF8.GetString(File.ReadAllBytes(plistPath)), "PLIST");
                    if (dataRaw != null)
                    {
                        Stream stream = new MemoryStream(Encoding.UTF8.GetBytes(dataRaw));
                        if (stream != null && stream.Length > 0)
                        {
                            PlistParsing pl = new TornemexMeWPF.Utility.PlistParsing(stream);
                            PlistObjectParsing plObj = new PlistObjectParsing(pl);
                            dataRaw = null;
                            // The stream is disposed right after both parser objects are
                            // constructed. Only the parsed objects leave this method.
                            stream.Dispose();
                            stream = null;
                            return plObj;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("GetPlistAsync\r\n" + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns the model built by the parameterless loader, or null if that loader has not run.
        /// </summary>
        public ReaderModel getReaderInfo()
        {
            try
            {
                if (_readerInfo != null)
                {
                    return _readerInfo;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Builds the first recent-reading record for content with no stored one. It starts on page
        /// 1, with mode 0, readmode 1 and 0 percent, and the total comes from the single-page
        /// count. Any exception, such as a null page list, returns null.
        /// </summary>
        private RecentObject GetRecentDefault(ReaderModel readerInfo, string userId)
        {
            try
            {
                RecentObject recentObject = new RecentObject();
                {
                    // An empty user id becomes "guest", while a null id stays null. The type
                    // string follows _issueType.
                    recentObject = new RecentObject()
                    {
                        title = readerInfo.title == null ? null : readerInfo.title,
                        type = _issueType == ISSUE_TYPE.BOOK ? "book" : _issueType == ISSUE_TYPE.MAGAZINE ? "magazine" : null,
                        code = readerInfo.code,
                        currentpage = 1,
                        iscomplete = readerInfo.isSuccess,
                        mode = 0,
                        readmode = 1,
                        totalpage = readerInfo.listPdfModelSingle.Count,
                        userid = userId == "" ? "guest" : userId,
                        percent = 0
                    };
                }
                return recentObject;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Only for PREVIEW when online. It asks the service for the stored last page and compares
        /// it as text with the local one. If they differ, the user chooses between them. In every
        /// other case the local page is returned.
        /// </summary>
        private async Task<int> SyncLastPageAsync(int currentLastPage)
        {
            int currentLastPageReturn = currentLastPage;
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    if (_initializeObject != null)
                    {
                        if (_initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.PREVIEW)
                        {
                            if (_initializeObject.serviceRed != null)
                            {
                                TornemexPortable.Tornemex.Model.GetLastestPageObject data = await _initializeObject.serviceRed.GetLastestPage(_initializeObject.userId, _code);
                                if (data != null && data.data != null && data.data.lastPageIndex != null)
                                {
                                    // For example, local page 1 and server "12" differ, so the
                                    // prompt appears: OK returns 12 and Cancel returns 1. A
                                    // non-numeric server value makes int.Parse throw, which is
                                    // shown, and the local page is returned.
                                    if (!currentLastPage.ToString().Equals(data.data.lastPageIndex))
                                    {
                                        if (MessageBox.Show("Do you want to resume last page?", "Show Last Page", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                                        {
                                            return int.Parse(data.data.lastPageIndex);
                                        }
                                        else
                                            return currentLastPage;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return currentLastPageReturn;
        }

        /// <summary>
        /// Merges the server's PREVIEW bookmarks into the local ones, with the server deciding
        /// which pages stay marked. It returns the merged object, or null when offline, for other
        /// app types, when the server has none, or on any exception. The caller then keeps the
        /// passed-in bookmarks.
        /// </summary>
        private async Task<BookmarkObject> SyncBookmarkAsync(InitializeObject initializeObject, BookmarkObject bookmark)
        {
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    if (initializeObject != null)
                    {
                        if (initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.PREVIEW)
                        {
                            if (initializeObject.serviceRed != null)
                            {
                                TornemexPortable.Tornemex.Model.GetBookmarkObject data = await initializeObject.serviceRed.GetBookmark(initializeObject.userId, initializeObject.code);
                                if (data != null && data.data != null && data.data.items != null && data.data.items.Count > 0)
                                {
                                    // Sorting newest first by syncLastDate before grouping by page
                                    // makes the first item in each group the newest bookmark for
                                    // that page.
                                    var queryOrder = from o in data.data.items orderby DateTime.Parse(o.syncLastDate) descending select o;
                                    var queryGroup = from g in queryOrder group g by g.pageIndex;
                                    if (queryGroup != null)
                                    {
                                        // With no local bookmarks, a new object is made with the
                                        // user, code and the title from tbTitle. A passed object
                                        // whose collection is null throws below, and this method
                                        // returns null.
                                        if (bookmark == null)
                                        {
                                            bookmark = new BookmarkObject();
                                            bookmark.userId = initializeObject.userId;
                                            bookmark.code = initializeObject.code;
                                            bookmark.title = tbTitle.Text;
                                            bookmark.bookmarkCollection = new List<BookmarkItemObject>();
                                        }
                                        // Example: the server has page 5 at t1 and t2, with t2
                                        // later, and page 8. Locally there are pages 5 and 3. Page
                                        // 5 takes t2's name, date and id, page 8 is added, and
                                        // page 3 is removed in the next loop.
                                        foreach (IGrouping<int, GetBookmarkObjectItem> item in queryGroup)
                                        {
                                            var itemNew = item.FirstOrDefault();
                                            var itemOld = bookmark.bookmarkCollection.Where(w => w.pageIndex == itemNew.pageIndex).FirstOrDefault();
                                            if (itemOld != null)
                                            {
                                                itemOld.modified = DateTime.Parse(itemNew.syncLastDate);
                                                itemOld.pageIndex = itemNew.pageIndex;
                                                itemOld.description = itemNew.markName;
                                                itemOld.bookmarkId = itemNew.bookMarkId;
                                            }
                                            else
                                            {
                                                bookmark.bookmarkCollection.Add(new BookmarkItemObject()
                                                {
                                                    modified = DateTime.Parse(itemNew.syncLastDate),
                                                    pageIndex = itemNew.pageIndex,
                                                    description = itemNew.markName,
                                                    bookmarkId = itemNew.bookMarkId,
                                                });
                                            }
                                        }
                                        // Removals are gathered first and applied afterwards,
                                        // because removing from bookmarkCollection while
                                        // enumerating it would throw.
                                        List<BookmarkItemObject> listRemove = new List<BookmarkItemObject>();
                                        foreach (var item in bookmark.bookmarkCollection)
                                        {
                                            var iItem = queryGroup.Where(w => w.Key == item.pageIndex).FirstOrDefault();
                                            if (iItem == null)
                                            {
                                                listRemove.Add(item);
                                            }
                                        }
                                        if (listRemove != null && listRemove.Count > 0)
                                        {
                                            foreach (var item in listRemove)
                                            {
                                                bookmark.bookmarkCollection.Remove(item);
                                            }
                                            listRemove = null;
                                        }
                                        queryGroup = null;
                                        data = null;
                                        return bookmark;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Pushes local bookmarks to the PREVIEW service on close. It first deletes server
        /// bookmarks that no longer match locally, then sends every local bookmark. It returns true
        /// once the sends are done, and false when offline, for other app types, for null input or
        /// on any exception.
        /// </summary>
        private async Task<bool> UpdateBookmarkAsync(BookmarkObject bookmark, string type)
        {
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    if (bookmark != null && bookmark.bookmarkCollection != null)
                    {
                        if (_initializeObject != null)
                        {
                            if (_initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.PREVIEW)
                            {
                                if (_initializeObject.serviceRed != null)
                                {
                                    TornemexPortable.Tornemex.Model.GetBookmarkObject data = await _initializeObject.serviceRed.GetBookmark(_initializeObject.userId, _initializeObject.code);
                                    if (data != null && data.data != null && data.data.items != null && data.data.items.Count > 0)
                                    {
                                        var queryOrder = from o in data.data.items orderby DateTime.Parse(o.syncLastDate) descending select o;
                                        var queryGroup = from g in queryOrder group g by g.pageIndex;
                                        if (queryGroup != null)
                                        {
                                            foreach (IGrouping<int, GetBookmarkObjectItem> item in queryGroup)
                                            {
                                                var itemNew = item.FirstOrDefault();
                                                // A server bookmark is kept only if a local one has
                                                // the same page and the same id. Only the newest
                                                // server bookmark for each page is checked, and
                                                // older ones on that page are not deleted here.
                                                var itemOld = bookmark.bookmarkCollection.Where(w => w.pageIndex == itemNew.pageIndex && w.bookmarkId == itemNew.bookMarkId).FirstOrDefault();
                                                if (itemOld == null)
                                                {
                                                    // The status returned by the delete is not checked,
                                                    // so the loop goes on whatever the outcome.
                                                    var returnStatus = await _initializeObject.serviceRed.DeleteBookmark(_initializeObject.userId, itemNew.bookMarkId.ToString());
                                                }
                                            }
                                        }
                                    }
                                    // Every local bookmark is sent, even when it already exists on
                                    // the server. Page count and chapter index are sent as 0, with
                                    // the recent type such as "book".
                                    foreach (BookmarkItemObject item in bookmark.bookmarkCollection)
                                    {
                                        SendSyncBookmarkObject sendSyncBookmarkObject = new SendSyncBookmarkObject();
                                        sendSyncBookmarkObject.amountPage = 0;
                                        sendSyncBookmarkObject.chapterIndex = 0;
                                        sendSyncBookmarkObject.markName = item.description;
                                        sendSyncBookmarkObject.pageIndex = item.pageIndex;
                                        sendSyncBookmarkObject.type = type;

                                        var returnStatus = await _initializeObject.serviceRed.SyncBookmark(_initializeObject.userId, _initializeObject.code, sendSyncBookmarkObject);
                                    }
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Sends the recent page of the model to the PREVIEW service and returns its status object.
        /// Null means offline, another app type, missing data or an error, and RestEventReaderClsoe
        /// then skips the bookmark push.
        /// </summary>
        private async Task<TornemexReturnStatusObject> UpdateLastPageAsync(ReaderModel readerModel)
        {
            try
            {
                if (NetworkInterface.GetIsNetworkAvailable())
                {
                    if (_initializeObject != null && readerModel != null && readerModel.recentObject != null)
                    {
                        if (_initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.PREVIEW)
                        {
                            if (_initializeObject.serviceRed != null)
                            {
                                // The user id and code come from the stored model, not from
                                // _initializeObject. The page number is sent as text.
                                TornemexPortable.Tornemex.Model.TornemexReturnStatusObject data = await _initializeObject.serviceRed.SetLastestPage(readerModel.userId, readerModel.code, readerModel.recentObject.type, readerModel.recentObject.currentpage.ToString());
                                return data;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("UpdateLastPageAsync\r\n" + ex.Message);
            }
            return null;
        }
        #endregion Method
    }
}
