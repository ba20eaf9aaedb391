/*
 * Downloads lists of files over HTTP into a folder under the current directory, skips files
 * already on disk, and can render each saved PDF to a JPEG beside it. There are three entry
 * points, and they share one set of fields. DownloadParallel and DownloadSemaphoreSlim take a list
 * of DownloadModel items, while DownloadThreadPool walks _listPdfModel one page at a time. Each
 * finished or already-present item goes through UpdateProgress, which counts it under a lock and
 * raises Progress, ProgressMessage and, for the first entry, FirstPage_Complete. Failed requests
 * are retried up to ATTEMPT_LIMIT times, and Cancel signals the shared token source.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using DorvoMex.Model;
using DorvoMex.Renderer;
using TaskScheduler = System.Threading.Tasks.TaskScheduler;

namespace DorvoMex.Utility
{
    /// <summary>
    /// One instance holds one run at a time: DownloadParallel and DownloadSemaphoreSlim overwrite
    /// the list, folder, token source and progress counter, so starting another run on the same
    /// instance resets the earlier run's progress.
    /// </summary>
    public class ObDownloadManager
    {
        int LIMIT_DOWNLOAD;

        // A failing download, or a preview that will not save, is tried this many times in all,
        // with RETRY_DELAY milliseconds before each new download attempt.
        public const int ATTEMPT_LIMIT = 3;

        public const int RETRY_DELAY = 1000;

        /// <summary>
        /// Raised with true boxed as the sender when a file matching the first list entry has been
        /// saved or found on disk.
        /// </summary>
        public event EventHandler FirstPage_Complete;

        /// <summary>
        /// Raised with the percentage, an int from 0 to 100, passed as the sender rather than in
        /// the event args.
        /// </summary>
        public event EventHandler Progress;

        /// <summary>
        /// Raised after each counted item with its file name, the part of its path after the last
        /// backslash, as the sender.
        /// </summary>
        public event EventHandler ProgressMessage;

        private string _folderName;

        /// <summary>
        /// Created by DownloadSemaphoreSlim with 15 slots. A slot is given back in UpdateProgress,
        /// or by the item itself when it fails.
        /// </summary>
        private SemaphoreSlim _throttler;

        /// <summary>
        /// Pages walked by DownloadThreadPool; the first entry's fileNamePageOne decides when
        /// FirstPage_Complete fires on that path.
        /// </summary>
        private List<PdfModel> _listPdfModel;

        /// <summary>
        /// The current DownloadModel list: its Count is the denominator of the progress percentage,
        /// and its first path decides FirstPage_Complete in UpdateProgress.
        /// </summary>
        private List<DownloadModel> _listDownload;

        private CancellationTokenSource _cts;

        private ObCryptographyManager _crypt;

        private ObIOManager _ioManager;

        /// <summary>
        /// Shared by all instances; DownloadThreadPool creates it, and GetPdfAsync uses it, so
        /// DownloadThreadPool must have run first.
        /// </summary>
        private static HttpClient _httpClient;

        /// <summary>
        /// Set to true by UpdateProgress when the percentage reaches 100; after that no Progress
        /// event is raised until a new run sets it back to false.
        /// </summary>
        public bool isComplete;

        /// <summary>
        /// Count of items finished in the current run, changed only under _progressLock.
        /// </summary>
        private int _progress;

        private readonly object _progressLock = new object();

        private ManualResetEventSlim _finished = new ManualResetEventSlim(false);

        private ManualResetEventSlim _firstFinished = new ManualResetEventSlim(false);

        /// <summary>
        /// Fetches one URL as a byte array with a new handler and client per call, so no connection
        /// or setting is shared between requests.
        /// </summary>
        public static async Task<byte[]> DownloadHttpClientAsync(string url)
        {
            try
            {
                using (HttpClientHandler handler = new HttpClientHandler())
                {
                    if (handler.SupportsAutomaticDecompression)
                    {
                        handler.AutomaticDecompression = System.Net.DecompressionMethods.GZip | System.Net.DecompressionMethods.Deflate;
                    }
                    else
                    {
                        handler.AutomaticDecompression = System.Net.DecompressionMethods.None;
                    }
                    // Support proxy, default is true.
                    if (handler.SupportsProxy)
                    {
                        handler.UseProxy = true;
                    }
                    using (HttpClient httpClient = new HttpClient(handler))
                    {
                        // A response larger than 100,000,000 bytes makes GetByteArrayAsync throw,
                        // which lands in the catch below and yields null.
                        httpClient.MaxResponseContentBufferSize = 100000000;
                        // A single request may run up to 20 minutes before it times out.
                        httpClient.Timeout = new TimeSpan(0, 20, 0);
                        var data = await httpClient.GetByteArrayAsync(url).ConfigureAwait(false);
                        byte[] result = data;
                        // An empty body falls through to the null return, exactly like a failed
                        // request.
                        if ((result != null) && (result.Length > 0))
                        {
                            httpClient.Dispose();
                            handler.Dispose();
                            return result;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every failed request shows a box, so an item that fails all three attempts in
                // DownloadAction shows three.
                MessageBox.Show(ex.Message);
            }
            // Null means the request failed or the body was empty. Callers treat null as a reason
            // to try again, up to ATTEMPT_LIMIT attempts in all.
            return null;
        }

        /// <summary>
        /// Starts one background task per item and returns without waiting for any of them, because
        /// Parallel.ForEach only queues tasks that run DownloadAction. Callers learn of completion
        /// only through the Progress and FirstPage_Complete events.
        /// </summary>
        public void DownloadParallel(List<DownloadModel> listDownload, string folderName, CancellationTokenSource cts, PlistObjectParsing plObjectPharsing = null,bool isGenerate1X = false,bool isInteractive = false)
        {
            try
            {
                _cts = cts;
                _listDownload = listDownload;
                _folderName = folderName;
                isComplete = false;
                _crypt = new ObCryptographyManager();
                _ioManager = new ObIOManager();
                // The counter starts at 0, so 100 percent comes with the last item's update.
                _progress = 0;

                // The folder is placed under the working directory, e.g. folderName "book" becomes
                // <current directory>\book; the items' own paths are used unchanged when the files
                // are written.
                string path = "" + Environment.CurrentDirectory + @"\" + folderName;
                if (!_ioManager.CheckFileExist(path))
                {
                    _ioManager.CreateFolder(Environment.CurrentDirectory, _folderName);
                }

                // The Interactive subfolder lives inside the main folder, which is why the main
                // folder is created first.
                if (isInteractive)
                {
                    path = "" + Environment.CurrentDirectory + @"\" + folderName + @"\" + "Interactive";
                    if (!_ioManager.CheckFileExist(path))
                    {
                        _ioManager.CreateFolder(Environment.CurrentDirectory + "\\" + _folderName, "Interactive");
                    }
                }

                // If the token source, folder name or list is null, no download starts, though the
                // folders were already created.
                if (_cts != null && _folderName != null && listDownload != null)
                {
                    Parallel.ForEach(listDownload, item =>
                    {
                        // The token only stops tasks that have not started yet; an item already
                        // inside DownloadAction keeps running, because its requests are not given
                        // the token.
                        Task.Factory.StartNew(async () =>
                        {
                            // The item's list position, e.g. "2" for the third entry, becomes the
                            // crop index for GenerateImage1X; entries that compare equal under ==
                            // all get the first match's index.
                            var index = _listDownload.FindIndex(f => f == item);
                            var strIndex = index.ToString();
                            await DownloadAction(item, strIndex,isGenerate1X,plObjectPharsing);
                        }, _cts.Token);
                    });
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Returns true when the file already exists or was downloaded and written, and false when
        /// every attempt failed or an exception escaped. When called on its own it creates the IO
        /// manager it needs.
        /// </summary>
        public async Task<bool> DownloadAction(DownloadModel item, string index,bool isGenerate1X,PlistObjectParsing plObjectPharsing = null)
        {
            try
            {
                if (_ioManager == null)
                {
                    _ioManager = new ObIOManager();
                }
                //Create File
                var path = item.path;
                // An existing file counts as done without a request, so rerunning a partly
                // finished list fetches only what is missing.
                if (_ioManager.CheckFileExist(item.path))
                {
                    UpdateProgress(path);
                    return true;
                }

                System.Diagnostics.Debug.WriteLine("Current Thread FIle " + path + " => " + System.Environment.CurrentManagedThreadId.ToString());


                byte[] data = null;
                int attempt = 0;

                // DownloadHttpClientAsync returns null on any failure, so this loop tries the same
                // URL again, a second apart, until bytes arrive or ATTEMPT_LIMIT attempts failed.
                while (data == null && attempt < ATTEMPT_LIMIT)
                {
                    try
                    {
                        // The first attempt runs at once; with ATTEMPT_LIMIT 3 the worst case is
                        // three requests with two 1000 ms waits between them.
                        if (attempt++ > 0)
                            await Task.Delay(RETRY_DELAY);
                        data = await DownloadHttpClientAsync(item.url);

                        if (data != null)
                        {
                            //Write File
                            _ioManager.WriteFiletoDisk(path, data, true);
                            // GenerateImage1X renders from the file at path, not from data, so the
                            // write above must come first.
                            if (isGenerate1X)
                            {
                                GenerateImage1X(data, path, index, plObjectPharsing);
                            }
                            UpdateProgress(path);
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                //caching on low end device
                data = null;
                // Reached only after all attempts failed, since success returns earlier; it forces
                // a full collection before returning false.
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Runs every item as its own task but lets at most 15 hold a _throttler slot. Being async
        /// void, it cannot be awaited, and the empty catch swallows every exception, including
        /// cancellation of the task list.
        /// </summary>
        public async void DownloadSemaphoreSlim(List<DownloadModel> listDownload, string folderName, CancellationTokenSource cts, bool isGenerate1X = false,bool isInteractive = false)
        {
            try
            {
                _cts = cts;
                _listDownload = listDownload;
                _folderName = folderName;
                isComplete = false;
                _crypt = new ObCryptographyManager();
                _ioManager = new ObIOManager();
                _progress = 0;

                string path = "" + Environment.CurrentDirectory + @"\" + folderName;
                if (!_ioManager.CheckFileExist(path))
                {
                    _ioManager.CreateFolder(Environment.CurrentDirectory, _folderName);
                }

                if (isInteractive)
                {
                    path = "" + Environment.CurrentDirectory + @"\" + folderName + @"\" + "Interactive";
                    if (!_ioManager.CheckFileExist(path))
                    {
                        _ioManager.CreateFolder(Environment.CurrentDirectory + "\\" + _folderName, "Interactive");
                    }
                }

                if (_cts != null && _folderName != null && listDownload != null)
                {
                    var taskList = new List<Task>();

                    // Each run makes a new semaphore, and UpdateProgress releases into whichever
                    // one is current.
                    _throttler = new SemaphoreSlim(15, 15); // Max concurrent set here 

                    foreach (var item in _listDownload)
                    {
                        var task = new Func<Task>(async () =>
                        {
                            //Create File
                            var filePath = item.path;
                            // An existing file still takes a slot, because UpdateProgress releases
                            // one for each counted item; the Wait keeps the count balanced.
                            if (_ioManager.CheckFileExist(item.path))
                            {
                                _throttler.Wait();

                                UpdateProgress(filePath);
                                return;
                            }

                            // Wait blocks its thread instead of awaiting, so beyond 15 items the
                            // extra tasks sit blocked here until a slot is released.
                            _throttler.Wait();

                            System.Diagnostics.Debug.WriteLine("Current Thread FIle " + filePath + " => " + System.Environment.CurrentManagedThreadId.ToString());


                            byte[] data = null;
                            int attempt = 0;

                            while (data == null && attempt < ATTEMPT_LIMIT)
                            {
                                try
                                {
                                    if (attempt++ > 0)
                                        await Task.Delay(RETRY_DELAY);
                                    data = await DownloadHttpClientAsync(item.url);

                                    // Once data is not null the while condition ends the loop, and
                                    // UpdateProgress has already released this item's slot.
                                    if (data != null)
                                    {
                                        //Write File
                                        _ioManager.WriteFiletoDisk(filePath, data, true);

                                        if (isGenerate1X)
                                        {
                                            // Here the crop index is always the default "0" and no
                                            // plist is passed, unlike in DownloadAction.
                                            GenerateImage1X(data, filePath);
                                        }

                                        UpdateProgress(filePath);
                                    }
                                }
                                catch (Exception)
                                {
                                    // The file could not be written: the item ends here.
                                    data = null;
                                    break;
                                }
                            }
                            // A failed item gives back the slot that UpdateProgress would have.
                            if (data == null)
                                _throttler.Release();
                            //caching on low end device
                            data = null;
                            GC.WaitForPendingFinalizers();
                            GC.Collect();
                        });
                        // Task.Run with the token skips items that had not started when Cancel was
                        // called; Task.WhenAll then throws, and the empty catch ends the method
                        // without a message.
                        taskList.Add(Task.Run(task, _cts.Token));
                    }

                    await Task.WhenAll(taskList);
                }
            }
            catch (Exception)
            {
            }
        }

        private void DownloadThrottlerContents()
        {
        }

        /// <summary>
        /// Downloads one PDF with the shared _httpClient, saves it and renders its JPEG, holding a
        /// _throttler slot. Both fields must already be set. attempt counts from 1, so the
        /// recursive retries make at most ATTEMPT_LIMIT requests in all.
        /// </summary>
        async Task GetPdfAsync(string url, string fileName, int attempt = 1)
        {
            try
            {
                //Download First Page
                //Prevent download pending while not finished step by step
                _throttler.Wait();

                System.Diagnostics.Debug.WriteLine("Current Thread FIle " + fileName + " => " + System.Environment.CurrentManagedThreadId.ToString());

                using (var response = await _httpClient.GetAsync(url, HttpCompletionOption.ResponseContentRead, _cts.Token).ConfigureAwait(false))
                {
                    // A response without a Content-Length header fails this test, because a null
                    // length compares as false, and is retried like an error status.
                    if (response.IsSuccessStatusCode && response.Content.Headers.ContentLength > 0)
                    {
                        var data = await response.Content.ReadAsByteArrayAsync();

                        _ioManager.WriteFiletoDisk(fileName, data, true);
                        GenerateImage1X(data, fileName);

                        // fileName is a full path, so Contains finds the first model's bare page
                        // name inside it.
                        if (fileName.Contains(_listPdfModel.FirstOrDefault().fileNamePageOne))
                        {
                            FirstPage_Complete?.Invoke(true, null);
                        }
                        // UpdateProgress releases the slot taken at the top of this call.
                        UpdateProgress(fileName);

                        //caching on low end device
                        data = null;

                        response.Dispose();

                        GC.WaitForPendingFinalizers();
                        GC.Collect();
                    }
                    else
                    {
                        // A failed or empty response gives its slot back and, up to ATTEMPT_LIMIT
                        // attempts, retries by calling this method again, which takes a slot anew.
                        _throttler.Release();
                        if (attempt < ATTEMPT_LIMIT)
                        {
                            await Task.Delay(RETRY_DELAY);
                            await GetPdfAsync(url, fileName, attempt + 1);
                        }
                    }
                }
            }
            catch (HttpRequestException)
            {
                // Only HttpRequestException is handled here: the slot is given back and the page
                // is not retried.
                _throttler.Release();
                System.Diagnostics.Debug.WriteLine("Error: GetPdfAsync");
            }
        }

        /// <summary>
        /// Opens the PDF already saved at path, renders it, crops the image for the given index and
        /// plist, and saves it beside the PDF, e.g. ...\3.pdf becomes ...\3.jpg. Each attempt
        /// builds a new renderer and image manager, so a failed save is retried from a fresh
        /// render.
        /// </summary>
        public void GenerateImage1X(byte[] byteReceive, string path, string index = "0",PlistObjectParsing plObjectPharsing = null)
        {
            try
            {
                var saveStatus = false;
                int attempt = 0;
                // Render and save are repeated until the JPEG save reports success, at most
                // ATTEMPT_LIMIT times.
                while (!saveStatus && attempt++ < ATTEMPT_LIMIT)
                {
                    ObRenderPdf renderPdf = new ObRenderPdf();
                    renderPdf.InitializeDoc(path);
                    BitmapSource uiBitmap = renderPdf.Render(1, 864);
                    uiBitmap = renderPdf.Crop(uiBitmap, index, plObjectPharsing);

                    ImageManager imageManger = new ImageManager();
                    saveStatus = imageManger.SaveBitmapImageToJpeg(uiBitmap, path.Replace(".pdf", ".jpg"));
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Counts one finished item and reports it. The download paths call it once per item,
        /// whether the file was fetched or already present.
        /// </summary>
        private void UpdateProgress(string path)
        {
            try
            {
                if (_listDownload != null)
                {
                    // Parallel items finish together, so the counter, its reset and isComplete
                    // change under one lock.
                    lock (_progressLock)
                    {
                        _progress++;
                        System.Diagnostics.Debug.WriteLine("Progress " + _progress);
                        //Update Progress
                        var progressHandler = Progress;
                        if (progressHandler != null)
                        {
                            // Integer division rounds down: with 3 items the reports are 33, 66
                            // and 100. Reaching 100 resets the counter and sets isComplete, so
                            // later calls raise no Progress until a new run clears isComplete.
                            int percent = _progress * 100 / (_listDownload.Count);
                            if (!isComplete)
                            {
                                if (percent >= 100)
                                {
                                    _progress = 0;
                                    isComplete = true;
                                }
                                progressHandler(percent, null);
                            }
                        }
                    }

                    // These events are raised outside the lock, so for parallel items they can
                    // arrive in a different order than the counter rose.
                    ProgressMessage?.Invoke(path.Split('\\').LastOrDefault(), null);

                    // This compares against _listDownload even when called from DownloadThreadPool
                    // or GetPdfAsync; while _listDownload is null, UpdateProgress does nothing at
                    // all.
                    if (path.Contains(_listDownload.FirstOrDefault().path))
                    {
                        FirstPage_Complete?.Invoke(true, null);
                    }

                    // Gives back the slot the item took; _throttler stays null until
                    // DownloadSemaphoreSlim creates it.
                    if (_throttler != null)
                    {
                        _throttler.Release();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Downloads every page in _listPdfModel on one thread-pool work item, strictly one after
        /// another, and returns at once. _cts, _folderName, _listPdfModel and _ioManager must
        /// already be set, and it replaces the shared static _httpClient.
        /// </summary>
        public void DownloadThreadPool()
        {
            try
            {
                if (_cts != null && _folderName != null && _listPdfModel != null)
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (handler.SupportsAutomaticDecompression)
                    {
                        handler.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
                    }
                    else
                    {
                        handler.AutomaticDecompression = DecompressionMethods.None;
                    }
                    // Support proxy, default is true.
                    if (handler.SupportsProxy)
                    {
                        handler.UseProxy = true;
                    }
                    _httpClient = new HttpClient(handler);

                    ThreadPool.QueueUserWorkItem(async (o) =>
                    {
                        int index = 0;

                        async Task ProcesData()
                        {
                            try
                            {
                                //Download First Page
                                var pdfModel = _listPdfModel[index];

                                // For example, fileNamePageOne "p1.pdf" in folder "book" becomes
                                // <current directory>\book\p1.pdf.
                                var fileName = String.Format("{0}\\{1}\\{2}", Environment.CurrentDirectory, _folderName, pdfModel.fileNamePageOne);

                                // A page counts as done only when both its PDF and its JPEG exist;
                                // otherwise it is downloaded and rendered again.
                                if (_ioManager.CheckFileExist(fileName) && _ioManager.CheckFileExist(fileName.Replace(".pdf", ".jpg")))
                                {
                                    UpdateProgress(fileName);
                                }
                                else
                                {
                                    //Prevent download pending while not finished step by step
                                    System.Diagnostics.Debug.WriteLine("Current Thread FIle " + fileName + " => " + System.Environment.CurrentManagedThreadId.ToString());

                                    // One request per page with no retry; the token given here
                                    // does cancel a request in progress, and the resulting
                                    // exception ends in the message box below.
                                    using (var response = await _httpClient.GetAsync(pdfModel.contentUrlPageOne, HttpCompletionOption.ResponseContentRead, _cts.Token).ConfigureAwait(false))
                                    {
                                        if (response.IsSuccessStatusCode && response.Content.Headers.ContentLength > 0)
                                        {
                                            var data = await response.Content.ReadAsByteArrayAsync();

                                            _ioManager.WriteFiletoDisk(fileName, data, true);
                                            GenerateImage1X(data, fileName);

                                            if (fileName.Contains(_listPdfModel.FirstOrDefault().fileNamePageOne))
                                            {
                                                FirstPage_Complete?.Invoke(true, null);
                                            }

                                            UpdateProgress(fileName);

                                            //caching on low end device
                                            data = null;

                                            response.Dispose();

                                            GC.WaitForPendingFinalizers();
                                            GC.Collect();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show(ex.Message);
                            }
                        }

                        // Pages are processed one after another in list order, each once; a page
                        // that fails is not counted in the progress.
                        while (index < _listPdfModel.Count)
                        {
                            await ProcesData();
                            index++;
                        }
                    });
                }
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Signals the token source of the latest run. Only work that was handed the token reacts:
        /// tasks not yet started and the GetAsync requests of DownloadThreadPool and GetPdfAsync.
        /// </summary>
        public void Cancel()
        {
            try
            {
                if (_cts != null && !_cts.IsCancellationRequested)
                {
                    _cts.Cancel();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
    }
}
