/*
 * Shows a downloaded, decrypted book page by page, one page or a two-page spread at a time, inside
 * a custom window with zoom, filters, thumbnails and bookmarks. SetReaderPage must be called
 * before the window loads: it parses the page-list plist and subscribes Loaded, which applies
 * branding and then either restores the saved position from local files or starts a background
 * download whose events drive the progress ring, thumbnail images and a second download pass.
 * Every page change goes through scrollBarPage.Value, whose ValueChanged handler updates
 * indexScroll and renders. indexScroll indexes listPdfModelSingle or listPdfModelDouble depending
 * on pageMode, so switching modes translates it. Closing writes position, filter, read mode and
 * progress to disk, cancels downloads and shuts the application down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using DorvoMex.Model;
using DorvoMex.Utility;
using DorvoMex.FenmeFen;
using System.Threading;
using System.Windows.Controls;
using TornemexMeWPF.Utility;
using FxDemo.Effects;
using DorvoMex.Controller;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using System.ComponentModel;
using System.Windows.Input;

namespace DorvoMex.View
{
    /// <summary>
    /// Interaction logic for ReaderPage.xaml
    /// </summary>
    public partial class ReaderPage : Window
    {
        #region VAR
        /// <summary>
        /// File name used when the reader state is written on close.
        /// </summary>
        private const string READER_INFO_NAME = "readerInfo.txt";
        /// <summary>
        /// Book code copied from the reader info; it names the folder under the current directory
        /// that holds downloaded page files and is passed when the state file is written.
        /// </summary>
        private string _code;
        private ObDownloadManager _downloadManager;
        /// <summary>
        /// Created in SetReaderPage and handed to both DownloadParallel calls, the PDF pass and the
        /// interactive pass.
        /// </summary>
        private CancellationTokenSource _cts;
        private ObIOManager _ioManager;
        private ObCryptographyManager _crypt;
        /// <summary>
        /// Holds the page lists, the recent-position record, the bookmarks and the success flag; it
        /// is set to null at the end of Closing.
        /// </summary>
        private ReaderModel _readerInfo;

        /// <summary>
        /// Raised with the percent as a boxed int in the sender slot and null args: 100 when
        /// content is already complete, otherwise each download progress value.
        /// </summary>
        public event EventHandler Reader_Progress;
        /// <summary>
        /// Raised with null sender and args once Closing has saved state and released the temp
        /// files.
        /// </summary>
        public event EventHandler Reader_Close;

        /// <summary>
        /// Zero-based index into listPdfModelSingle in SINGLE mode or listPdfModelDouble in DOUBLE
        /// mode; it follows scrollBarPage.Value through scrollBarPage_ValueChanged.
        /// </summary>
        private int indexScroll;
        private PlistParsing _pl;
        private PlistObjectParsing _plObj;
        /// <summary>
        /// Set once the three download handlers are attached, so Closing detaches them only if they
        /// were added.
        /// </summary>
        private bool isAddHandler;
        /// <summary>
        /// grayDark marks the active page-mode button and grayLow the inactive one; both are
        /// created in ReaderPage_Loaded, before InitializeReader calls a page-mode setter.
        /// </summary>
        public SolidColorBrush grayLow;
        public SolidColorBrush grayDark;
        /// <summary>
        /// Captured in ItemsPresenter_Loaded so the thumbnail size slider can scale the thumbnail
        /// list.
        /// </summary>
        private ItemsPresenter itemPresenter;

        /// <summary>
        /// Starts as DOUBLE, so the first SetContentData sizes the scroll bar from the double list,
        /// and its SetDoublePageMode call only updates the menu checks and button colours because
        /// the mode already matches.
        /// </summary>
        public UC_PdfPage.PAGE_MODE pageMode = UC_PdfPage.PAGE_MODE.DOUBLE;

        #endregion

        /// <summary>
        /// Closing is hooked here, so state is saved whichever control closes the window.
        /// </summary>
        public ReaderPage()
        {
            InitializeComponent();
            Closing += ReaderPage_Closing;
        }

        /// <summary>
        /// With a non-empty bookcode the plist is read from {current
        /// directory}\{bookcode}\{bookcode}.plist, otherwise from readerInfo.plistPath; either way
        /// the bytes are UTF-8 decoded, AES-decrypted and parsed. An exception is shown in a
        /// message box and skips the Loaded subscription at the end, so the window then opens
        /// without initialising the reader.
        /// </summary>
        public void SetReaderPage(ReaderModel readerInfo, string bookcode = "")
        {
            try
            {
                _readerInfo = readerInfo;
                _code = _readerInfo.code;
                _ioManager = new ObIOManager();
                _crypt = new ObCryptographyManager();
                _cts = new CancellationTokenSource();

                string plString = string.Empty;
                if (bookcode != "")
                    plString = ObCryptographyManager.Crypto.DecryptStringAES(System.Text.Encoding.UTF8.GetString(System.IO.File.ReadAllBytes($@"{System.Environment.CurrentDirectory}\{bookcode}\{bookcode}.plist")), "PLIST");
                else
                    plString = ObCryptographyManager.Crypto.DecryptStringAES(System.Text.Encoding.UTF8.GetString(System.IO.File.ReadAllBytes(_readerInfo.plistPath)), "PLIST");
                // The decrypted text is turned back into UTF-8 bytes in a memory stream because
                // PlistParsing reads from a stream.
                System.IO.Stream ms = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(plString));
                _pl = new PlistParsing(ms);
                _plObj = new PlistObjectParsing(_pl);
                // The parsed object is also published through the static App.plObjParsing and
                // handed to the page control before any rendering.
                App.plObjParsing = _plObj;
                ucPdfPage.SetPlist(_plObj);
                plString = null;
                ms = null;
                // Subscribed only after the plist parsed, so ReaderPage_Loaded can rely on _plObj
                // and _readerInfo being set.
                this.Loaded += ReaderPage_Loaded;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("SetReaderPage\r\n" + ex.Message);

            }
        }

        /// <summary>
        /// Order matters: the brushes are created before InitializeReader, whose SetContentData
        /// calls a page-mode setter that paints the mode buttons with them.
        /// </summary>
        private void ReaderPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Replaces the DynamicTheme colour resource at load time so elements bound to it
                // pick up the new colour.
                this.Resources["DynamicTheme"] = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC5C5C5");
                grayLow = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFDEDEDE"));
                grayDark = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC5C5C5"));

                // Link widgets on a page raise this event with the target page name as the sender;
                // the handler forwards it to JumpByPageName.
                ucPdfPage.Interactive_PageLinkWidget += ucPdfPage_Interactive_PageLinkWidget;
                progressRing.Create();
                svPage.Focus();
                App.appType = _readerInfo.appCodeTypeInfo;
                if (_readerInfo != null)
                {
                    // Only these three app types swap the logo and window icon; any other type
                    // keeps the images set in XAML.
                    if (_readerInfo.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.TORNEMEX)
                    {
                        BitmapImage myBitmapImage = new BitmapImage(new Uri(@"\DorvoMex;component\Asset\logoRed.png", UriKind.Relative));
                        this.imgLogo.Source = myBitmapImage;
                        this.Icon = myBitmapImage;
                    }
                    else if (_readerInfo.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.ME)
                    {
                        BitmapImage myBitmapImage = new BitmapImage(new Uri(@"\DorvoMex;component\Asset\logoMe.png", UriKind.Relative));
                        this.imgLogo.Source = myBitmapImage;
                        this.Icon = myBitmapImage;
                    }
                    else if (_readerInfo.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.DallaRixService)
                    {
                        // This app type also renames the window title and the title text block.
                        tbAppName.Text = "TK Park Reader";
                        Title = "TK Park Reader";
                        BitmapImage myBitmapImage = new BitmapImage(new Uri(@"\DorvoMex;component\Asset\logoTK.png", UriKind.Relative));
                        this.imgLogo.Source = myBitmapImage;
                        this.Icon = myBitmapImage;
                    }
                }
                InitializeReader();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("ReaderPage_Loaded\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Takes one of three paths. If the saved info says the content is complete, it restores
        /// the saved position and reports 100 at once. If it is incomplete and Ping fails, it
        /// restores what is on disk and shows the offline banner. Otherwise it starts the first
        /// download pass on a thread-pool task; the progress ring stays up until SetStatusComplete
        /// hides gridLoading.
        /// </summary>
        private void InitializeReader()
        {
            try
            {
                // Runs first so the scroll bar Maximum and page count match the current mode
                // before LoadRecent sets a position.
                SetContentData();
                if (_readerInfo.isSuccess)
                {
                    LoadRecent();
                    EventHandler readerProgress = Reader_Progress;
                    if (readerProgress != null)
                        readerProgress(100, null);
                    progressRing.Hide();
                }
                else
                {
                    if (!ObNetworkConnection.Ping())
                    {
                        LoadRecent();
                        progressRing.Hide();
                        gridOfflineMode.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // The download runs off the UI thread, and the manager's events can fire
                        // there, which is why each download handler marshals its UI work through
                        // the dispatcher.
                        Task.Run(() =>
                        {
                            // Handlers are attached before DownloadParallel starts, so no early
                            // progress or first-page event is missed.
                            _downloadManager = new ObDownloadManager();
                            _downloadManager.Progress += _downloadManager_Progress;
                            _downloadManager.ProgressMessage += _downloadManager_ProgressMessage;
                            _downloadManager.FirstPage_Complete += _downloadManager_FirstPage_Complete;
                            isAddHandler = true;
                            List<DownloadModel> _downloadList = new List<DownloadModel>();
                            // Only the first-page file of each single-page entry is queued, saved
                            // as {current directory}\{code}\{fileNamePageOne} and fetched from
                            // contentUrlPageOne.
                            foreach (PdfModel item in _readerInfo.listPdfModelSingle)
                            {
                                _downloadList.Add(new DownloadModel() { path = $@"{System.Environment.CurrentDirectory}\{_code}\{item.fileNamePageOne}", url = item.contentUrlPageOne });
                            }
                            progressRing.Show();
                            progressRing.SetTextIntermidate($@"Pdf Downloading");
                            // This pass passes the plist object and flags (true, false); the
                            // interactive pass in DownloadInteractive passes null and (false,
                            // true).
                            _downloadManager.DownloadParallel(_downloadList, _code, _cts, _plObj, true, false);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Dispatcher.Invoke runs the body synchronously on the UI thread even when called from
        /// elsewhere. The scroll bar range is zero-based: with 20 entries in the current list,
        /// Maximum becomes 19 while the count label shows "20", and the position is reset to the
        /// first entry, labelled "1".
        /// </summary>
        private void SetContentData()
        {
            try
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (_readerInfo != null)
                    {
                        scrollBarPage.Value = 0;
                        tbCurrentIndex.Text = "1";
                        if (pageMode == UC_PdfPage.PAGE_MODE.SINGLE)
                        {
                            scrollBarPage.Maximum = _readerInfo.listPdfModelSingle.Count - 1;
                            tbCountPage.Text = _readerInfo.listPdfModelSingle.Count.ToString();
                            // pageMode already equals SINGLE here, so this call only refreshes the
                            // menu checks and button colours.
                            SetSinglePageMode();
                        }
                        else
                        {
                            scrollBarPage.Maximum = _readerInfo.listPdfModelDouble.Count - 1;
                            tbCountPage.Text = _readerInfo.listPdfModelDouble.Count.ToString();
                            SetDoublePageMode();
                        }
                    }
                });

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Queued at Background priority so it runs after pending layout work, when gridPdf has
        /// real sizes for SetValue. It restores the title, read mode, page and filter from
        /// recentObject, whose currentpage holds a one-based single-page number as written by
        /// Closing.
        /// </summary>
        private void LoadRecent()
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    // Navigation through the scroll bar is enabled from this point, after both the
                    // offline and the online startup paths.
                    scrollBarPage.IsEnabled = true;
                    if (_readerInfo != null && _readerInfo.recentObject != null && ucPdfPage != null)
                    {
                        if (_readerInfo.recentObject.title != null)
                        {
                            this.Title = _readerInfo.recentObject.title;
                            tbTitle.Text = _readerInfo.recentObject.title;
                        }
                        // readmode 0 means single and 1 double, the same numbering Closing writes.
                        if (_readerInfo.recentObject.readmode == 0)
                        {
                            SetSinglePageMode();
                        }
                        else if (_readerInfo.recentObject.readmode == 1)
                        {
                            // In double mode the saved single-page number is replaced by the
                            // spread index. Example: saved page 5 sits as the first page of the
                            // spread with pageIndex 3, so currentpage becomes 3 and indexScroll
                            // becomes 2. If page 5 is the second page of a spread, no match is
                            // found and the number is left unchanged.
                            PdfModel model = _readerInfo.listPdfModelDouble.Where(w => w.pageIndexOne == _readerInfo.recentObject.currentpage).FirstOrDefault();
                            if (model != null)
                                _readerInfo.recentObject.currentpage = model.pageIndex;
                            SetDoublePageMode();
                        }
                        // Shows the first single page at the grid's current size; setting
                        // scrollBarPage.Value below then renders the saved page through
                        // ValueChanged, provided the value actually changes.
                        ucPdfPage.SetValue(_readerInfo.listPdfModelSingle.FirstOrDefault(), new System.Windows.Point(gridPdf.ActualWidth, gridPdf.ActualHeight));
                        ucPdfPage.Render();
                        // Converts the one-based page or spread number to the zero-based scroll
                        // index.
                        indexScroll = _readerInfo.recentObject.currentpage - 1;
                        scrollBarPage.Value = indexScroll;

                        // mode 0, 1 and 2 map to the normal, sepia and night filters, the same
                        // numbering Closing writes; the menu checks are set so exactly one is
                        // ticked.
                        if (_readerInfo.recentObject.mode == 0)
                        {
                            ucPdfPage.SetFilter(UC_PdfPage.FILTER_MODE.NORMAL);
                            mItemNormalMode.IsChecked = true;
                            mItemSepiaMode.IsChecked = false;
                            mItemNightMode.IsChecked = false;
                        }
                        else if (_readerInfo.recentObject.mode == 1)
                        {
                            ucPdfPage.SetFilter(UC_PdfPage.FILTER_MODE.SEPIA);
                            mItemNormalMode.IsChecked = false;
                            mItemSepiaMode.IsChecked = true;
                            mItemNightMode.IsChecked = false;
                        }
                        else if (_readerInfo.recentObject.mode == 2)
                        {
                            ucPdfPage.SetFilter(UC_PdfPage.FILTER_MODE.NIGHT);
                            mItemNormalMode.IsChecked = false;
                            mItemSepiaMode.IsChecked = false;
                            mItemNightMode.IsChecked = true;
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The sender's string is the name of a file that has just downloaded. The loop finds the
        /// first thumbnail that still has no image and whose first-page file name contains that
        /// name, ignoring case, and loads its image; the break limits each message to one
        /// thumbnail.
        /// </summary>
        private void _downloadManager_ProgressMessage(object sender, EventArgs e)
        {
            try
            {
                Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    string fileName = sender.ToString();
                    tbDebug.Text = $"( {fileName} )";
                    if (listViewThumbnail != null && listViewThumbnail.Items != null && listViewThumbnail.Items.Count > 0)
                    {
                        foreach (var listViewItem in listViewThumbnail.Items)
                        {
                            UC_Thumbnail thumbnail = listViewItem as UC_Thumbnail;
                            if (thumbnail != null)
                            {
                                if (thumbnail.imgThumbnail.Source == null && thumbnail.pdfModel != null && thumbnail.pdfModel.fileNamePageOne.ToLower().Contains(fileName.ToLower()))
                                {
                                    thumbnail.SetImage();
                                    // Pumps pending window messages so the newly loaded thumbnail
                                    // image is drawn at once.
                                    System.Windows.Forms.Application.DoEvents();
                                    break;
                                }
                                thumbnail = null;
                            }
                        }
                    }
                }));
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// After the first page arrives the saved position is restored, and the handler
        /// unsubscribes so later firings cannot reset the page the user has moved to.
        /// </summary>
        private void _downloadManager_FirstPage_Complete(object sender, EventArgs e)
        {
            try
            {
                LoadRecent();
                _downloadManager.FirstPage_Complete -= _downloadManager_FirstPage_Complete;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The sender's string must be an integer percent; any other text makes int.Parse throw and
        /// the error appears in a message box. The ring and Reader_Progress get each value.
        /// isDownloadInteractive tells the two passes apart: reaching 100 in the PDF pass starts
        /// the interactive pass, and reaching 100 in the interactive pass marks the book complete.
        /// </summary>
        private async void _downloadManager_Progress(object sender, EventArgs e)
        {
            try
            {
                int currentPercent = int.Parse(sender.ToString());
                // Awaiting the dispatcher operation makes the ring update finish before the
                // pass-switch checks below run.
                await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                {
                    progressRing.SetProgressPercent(currentPercent);
                    EventHandler readerProgress = Reader_Progress;
                    if (readerProgress != null)
                        readerProgress(currentPercent, null);
                })); ;

                if (isDownloadInteractive == false)
                {
                    if (currentPercent >= 100)
                    {
                        // The ring is relabelled and reset to 0 so the second pass shows its own
                        // progress from the start.
                        await Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                        {
                            progressRing.SetTextIntermidate("Interactive Download ");
                            progressRing.SetProgressPercent(0);
                        }));
                        DownloadInteractive();

                    }
                }
                else
                {
                    if (currentPercent >= 100)
                    {
                        SetStatusComplete();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// False during the PDF pass and set to true just before the interactive pass starts; the
        /// shown code never sets it back.
        /// </summary>
        public bool isDownloadInteractive = false;
        /// <summary>
        /// Reuses the same manager, token source and attached handlers, so the interactive pass
        /// reports through _downloadManager_Progress too. With no interactive items the flag stays
        /// false and the book is marked complete at once.
        /// </summary>
        public void DownloadInteractive()
        {
            try
            {
                if (_readerInfo != null && _readerInfo.listInteractive != null && _readerInfo.listInteractive.Count > 0)
                {
                    isDownloadInteractive = true;
                    _downloadManager.DownloadParallel(_readerInfo.listInteractive, _code, _cts, null, false, true);
                }
                else
                {
                    SetStatusComplete();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// isSuccess is set at once on the calling thread, so a close after this point records
        /// percent 100 and iscomplete true. The hiding of the loading grid and the write of the
        /// info file are queued on the UI thread.
        /// </summary>
        public void SetStatusComplete()
        {
            _readerInfo.isSuccess = true;
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                gridLoading.Visibility = Visibility.Hidden;
                ReaderController.WriteFileInfo(_code, _readerInfo, "ReaderInfo.txt");
            }));
        }

        /// <summary>
        /// Three cases. Zoomed without Ctrl, the scroll viewer scrolls the page itself (Handled
        /// stays false) and a page turn happens only at the top or bottom edge. With Ctrl, each
        /// notch changes zoom by 0.2 and re-centres on the pointer. Otherwise each notch turns
        /// exactly one page. A positive Delta means the wheel moved up, toward the previous page.
        /// </summary>
        private void svPage_PreviewMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            try
            {
                if (_readerInfo != null && ucPdfPage != null)
                {
                    bool isCtrl = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) > 0;

                    if (!isCtrl && ucPdfPage.isZoom == true)
                    {
                        svPage.IsManipulationEnabled = true;

                        CheckScrollOffsetToView(e.Delta);
                        e.Handled = false;
                    }
                    else if (isCtrl)
                    {
                        if (e.Delta > 0)
                        {
                            // The slider's Minimum and Maximum coerce the value, so repeated
                            // notches stop at the zoom limits.
                            sliderZoom.Value += 0.2;
                        }
                        else
                        {
                            sliderZoom.Value -= 0.2;
                        }
                        // The pointer is read relative to svPage so AdjustScroll can map it
                        // proportionally onto the viewer.
                        System.Windows.Point mousePositionOnScreen = e.GetPosition(svPage);
                        AdjustScroll(mousePositionOnScreen);
                        e.Handled = true;
                    }
                    else
                    {
                        ScrollToView(e.Delta);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Only the sign of delta matters here: positive acts like a wheel step up, zero or
        /// negative like a step down.
        /// </summary>
        private void CheckScrollOffsetToView(int delta)
        {
            try
            {
                // At the bottom of a zoomed page with a downward delta this moves to the next page
                // and resets the offset near the top. At the top with an upward delta it moves back
                // and resets near the bottom. Offsets 1 and ScrollableHeight-1 keep the viewer just
                // inside the edge, so one more wheel step is needed to trigger again.
                if (svPage.VerticalOffset >= svPage.ScrollableHeight && delta <= 0 && indexScroll < scrollBarPage.Maximum)
                {
                    svPage.ScrollToVerticalOffset(1);
                    ScrollToView(delta);
                }
                else if (svPage.VerticalOffset <= 0 && delta > 0 && indexScroll > 0)
                {
                    svPage.ScrollToVerticalOffset(svPage.ScrollableHeight - 1);
                    ScrollToView(delta);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A positive delta moves back one entry, clamped at 0; zero or negative moves forward one,
        /// clamped at the last index of the current mode's list with a notice. Setting
        /// scrollBarPage.Value renders through ValueChanged, so at either end, where the value does
        /// not change, nothing is redrawn.
        /// </summary>
        private void ScrollToView(double delta)
        {
            try
            {
                if (_readerInfo != null && _readerInfo.listPdfModelSingle != null)
                {
                    if (ucPdfPage != null && ucPdfPage.pdfModel != null)
                    {
                        if (delta > 0)
                        {
                            indexScroll = indexScroll - 1;
                            indexScroll = indexScroll < 0 ? 0 : indexScroll;
                        }
                        else
                        {
                            indexScroll = indexScroll + 1;
                            if (pageMode == UC_PdfPage.PAGE_MODE.SINGLE)
                            {
                                if (indexScroll > _readerInfo.listPdfModelSingle.Count - 1)
                                {
                                    indexScroll = _readerInfo.listPdfModelSingle.Count - 1;
                                    System.Windows.MessageBox.Show("Is in the last page.", "Tornemex Reader");
                                }
                            }
                            else
                            {
                                if (indexScroll > _readerInfo.listPdfModelDouble.Count - 1)
                                {
                                    indexScroll = _readerInfo.listPdfModelDouble.Count - 1;
                                    System.Windows.MessageBox.Show("Is in the last page.", "Tornemex Reader");
                                }
                            }
                        }
                        scrollBarPage.Value = indexScroll;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Maps the pointer position proportionally from gridPdf size to viewer size and uses the
        /// result as absolute offsets. Example: X 300 on a 600-wide grid in an 800-wide viewer
        /// gives a horizontal offset of 400; the ScrollViewer limits offsets to its scrollable
        /// range.
        /// </summary>
        private void AdjustScroll(System.Windows.Point? centerPoint)
        {
            try
            {
                if (centerPoint != null)
                {
                    System.Windows.Controls.ScrollViewer viewer = this.svPage;
                    double relatX = (double)centerPoint.Value.X / gridPdf.ActualWidth * viewer.ActualWidth;
                    double relatY = (double)centerPoint.Value.Y / gridPdf.ActualHeight * viewer.ActualHeight;

                    viewer.ScrollToHorizontalOffset(relatX);
                    viewer.ScrollToVerticalOffset(relatY);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Up and Down move one entry through the scroll bar when not zoomed, where the bar's range
        /// stops movement at either end. When zoomed they scroll 10 pixels and pass 100 or -1 to
        /// CheckScrollOffsetToView, values chosen only for their sign so the edge checks behave
        /// like a wheel step up or down.
        /// </summary>
        private void svPage_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Up)
                {
                    if (!ucPdfPage.isZoom)
                        scrollBarPage.Value -= 1;
                    else
                    {
                        svPage.ScrollToVerticalOffset(svPage.VerticalOffset - 10);
                        CheckScrollOffsetToView(100);
                    }
                }
                else if (e.Key == Key.Down)
                {
                    if (!ucPdfPage.isZoom)
                        scrollBarPage.Value += 1;
                    else
                    {
                        svPage.ScrollToVerticalOffset(svPage.VerticalOffset + 10);
                        CheckScrollOffsetToView(-1);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Every navigation path ends here: the index and the one-based page label follow the bar,
        /// then the page is rendered. The cast truncates drag positions, so 3.7 gives index 3 and
        /// label "4".
        /// </summary>
        private void scrollBarPage_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                indexScroll = (int)e.NewValue;
                tbCurrentIndex.Text = (indexScroll + 1).ToString();
                Render();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Takes the entry at indexScroll from the list chosen by pageMode and passes the grid's
        /// current size; an index outside that list throws and the message box shows the error.
        /// </summary>
        private void Render()
        {
            try
            {
                if (pageMode == UC_PdfPage.PAGE_MODE.SINGLE)
                {
                    ucPdfPage.SetValue(_readerInfo.listPdfModelSingle[indexScroll], new System.Windows.Point(gridPdf.ActualWidth, gridPdf.ActualHeight));
                }
                else if (pageMode == UC_PdfPage.PAGE_MODE.DOUBLE)
                {
                    ucPdfPage.SetValue(_readerInfo.listPdfModelDouble[indexScroll], new System.Windows.Point(gridPdf.ActualWidth, gridPdf.ActualHeight));
                }
                ucPdfPage.Render();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// This overload serves mouse-button events and the one below serves routed click events;
        /// both only switch to single-page mode.
        /// </summary>
        private void btnSinglePage_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                SetSinglePageMode();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void btnSinglePage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetSinglePageMode();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Menu checks and button colours are always updated, but the index is translated only when
        /// the mode really changes. pageMode is switched first so the Render triggered by the new
        /// Value reads the single list. The single entry sharing the current spread's first-page
        /// file gives the new index: a spread showing pages 5 and 6 maps to single entry pageIndex
        /// 5, index 4.
        /// </summary>
        private void SetSinglePageMode()
        {
            try
            {
                mItemSinglePage.IsChecked = true;
                mItemDoublePage.IsChecked = false;
                btnSinglePage.Background = grayDark;
                btnDoublePage.Background = grayLow;
                if (_readerInfo != null && _readerInfo.listPdfModelSingle != null && _readerInfo.listPdfModelDouble != null)
                {
                    if (pageMode != UC_PdfPage.PAGE_MODE.SINGLE)
                    {
                        pageMode = UC_PdfPage.PAGE_MODE.SINGLE;
                        PdfModel currentModel = _readerInfo.listPdfModelSingle.Where(w => w.fileNamePageOne == _readerInfo.listPdfModelDouble[indexScroll].fileNamePageOne).FirstOrDefault();
                        if (currentModel != null)
                        {
                            int currentIndex = currentModel.pageIndex - 1;

                            // When the bar already holds the target value, no ValueChanged fires,
                            // so the page is rendered directly.
                            if (scrollBarPage.Value == currentIndex)
                            {
                                Render();
                            }
                            else
                            {
                                scrollBarPage.Value = currentIndex;
                            }
                        }
                        scrollBarPage.Maximum = _readerInfo.listPdfModelSingle.Count - 1;
                        tbCountPage.Text = _readerInfo.listPdfModelSingle.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void btnDoublePage_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                SetDoublePageMode();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void btnDoublePage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetDoublePageMode();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Mirrors SetSinglePageMode. The current single page is looked up first as a spread's
        /// first page and, failing that, as its second page. Example: single index 5 (page 6)
        /// belongs to the spread for pages 5 and 6 with pageIndex 3, so the bar moves to index 2.
        /// </summary>
        private void SetDoublePageMode()
        {
            try
            {
                mItemSinglePage.IsChecked = false;
                mItemDoublePage.IsChecked = true;
                btnSinglePage.Background = grayLow;
                btnDoublePage.Background = grayDark;
                if (_readerInfo != null && _readerInfo.listPdfModelSingle != null && _readerInfo.listPdfModelDouble != null)
                {
                    if (pageMode != UC_PdfPage.PAGE_MODE.DOUBLE)
                    {
                        pageMode = UC_PdfPage.PAGE_MODE.DOUBLE;
                        PdfModel currentModel = _readerInfo.listPdfModelDouble.Where(w => w.fileNamePageOne == _readerInfo.listPdfModelSingle[indexScroll].fileNamePageOne).FirstOrDefault();
                        if (currentModel != null)
                        {
                            int currentIndex = currentModel.pageIndex - 1;
                            if (scrollBarPage.Value == currentIndex)
                            {
                                Render();
                            }
                            else
                            {
                                scrollBarPage.Value = currentIndex;
                            }
                        }
                        else
                        {
                            currentModel = _readerInfo.listPdfModelDouble.Where(w => w.fileNamePageTwo == _readerInfo.listPdfModelSingle[indexScroll].fileNamePageOne).FirstOrDefault();
                            if (currentModel != null)
                            {
                                int currentIndex = currentModel.pageIndex - 1;
                                if (scrollBarPage.Value == currentIndex)
                                {
                                    Render();
                                }
                                else
                                {
                                    scrollBarPage.Value = currentIndex;
                                }
                            }
                        }

                        scrollBarPage.Maximum = _readerInfo.listPdfModelDouble.Count - 1;
                        tbCountPage.Text = _readerInfo.listPdfModelDouble.Count.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Only the page control's reading direction and the two menu checks change; the current
        /// page index stays as it is.
        /// </summary>
        private void LeftToRight_Click(object sender, RoutedEventArgs e)
        {
            if (ucPdfPage != null)
            {
                ucPdfPage.SetDirectionPage(UC_PdfPage.DIRECTION_MODE.LEFT_TO_RIGHT);
                mItemLeftToRight.IsChecked = true;
                mItemRightToLeft.IsChecked = false;
            }
        }

        private void RightToLeft_Click(object sender, RoutedEventArgs e)
        {
            if (ucPdfPage != null)
            {
                ucPdfPage.SetDirectionPage(UC_PdfPage.DIRECTION_MODE.RIGHT_TO_LEFT);
                mItemLeftToRight.IsChecked = false;
                mItemRightToLeft.IsChecked = true;
            }
        }

        /// <summary>
        /// Enter in the page-number box jumps to that page. The number is checked against the
        /// single-page count (1 to Count) and then used, minus one, as an index into whichever list
        /// pageMode selects. Out-of-range input shows a notice and restores the label; non-numeric
        /// input makes int.Parse throw, and the inner catch restores the label.
        /// </summary>
        private void OnKeyDownHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    try
                    {
                        if (_readerInfo != null && _readerInfo.listPdfModelSingle != null)
                        {
                            if (ucPdfPage != null && ucPdfPage.pdfModel != null)
                            {
                                int index = int.Parse(tbCurrentIndex.Text);
                                if ((index > _readerInfo.listPdfModelSingle.Count) || (index <= 0))
                                {
                                    System.Windows.MessageBox.Show($@"There is no page numbered '{index.ToString()}'");
                                    tbCurrentIndex.Text = (indexScroll + 1).ToString();
                                }
                                else
                                {

                                    indexScroll = index - 1;
                                    scrollBarPage.Value = indexScroll;

                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        tbCurrentIndex.Text = (indexScroll + 1).ToString();
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// The sender carries the target page name, which is matched against the page names in the
        /// plist-built models.
        /// </summary>
        private void ucPdfPage_Interactive_PageLinkWidget(object sender, EventArgs e)
        {
            try
            {
                if (sender != null)
                {
                    JumpByPageName(sender.ToString());
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Jumps to the table-of-contents page named in the plist; nothing happens if that name or
        /// a page list is missing.
        /// </summary>
        private void Toc_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (_plObj != null && _plObj.tocPage != null && _readerInfo != null && _readerInfo.listPdfModelSingle != null && _readerInfo.listPdfModelDouble != null)
                {
                    JumpByPageName(_plObj.tocPage);
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Page names are matched exactly. In single mode only pageNameOne is searched; in double
        /// mode a spread's first-page name is tried before its second-page name. pageIndex is
        /// one-based, so 1 is subtracted. An unknown name leaves the position unchanged.
        /// </summary>
        private void JumpByPageName(string pageName)
        {
            try
            {
                if (pageMode == UC_PdfPage.PAGE_MODE.SINGLE)
                {
                    PdfModel currentModel = _readerInfo.listPdfModelSingle.Where(w => w.pageNameOne == pageName).FirstOrDefault();
                    if (currentModel != null)
                        scrollBarPage.Value = currentModel.pageIndex - 1;
                }
                else
                {
                    PdfModel currentModel = _readerInfo.listPdfModelDouble.Where(w => w.pageNameOne == pageName).FirstOrDefault();
                    if (currentModel != null)
                    {
                        scrollBarPage.Value = currentModel.pageIndex - 1;
                    }
                    else
                    {
                        currentModel = _readerInfo.listPdfModelDouble.Where(w => w.pageNameTwo == pageName).FirstOrDefault();
                        if (currentModel != null)
                        {
                            scrollBarPage.Value = currentModel.pageIndex - 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The label shows the factor as a truncated percent, so 1.256 shows "125"; the factor is
        /// then applied to the page control's scale transform.
        /// </summary>
        private void sliderZoom_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (ucPdfPage != null)
                {
                    tbCurrentZoom.Text = ((int)(e.NewValue * 100)).ToString();
                    ucPdfPage.zoomFactor = e.NewValue;
                    ucPdfPage.SetScaleTransform();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Enter in the zoom box applies a typed percent. "150" becomes 1.5 and is applied through
        /// the slider; values below 100 or above LimitZoom are rejected and the label reverts to
        /// the slider's value times 100. Non-numeric text makes double.Parse throw and the inner
        /// catch restores the label.
        /// </summary>
        private void tbCurrentZoom_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    try
                    {
                        if (ucPdfPage != null)
                        {
                            double currentZoom = double.Parse(tbCurrentZoom.Text);
                            currentZoom = currentZoom / 100;
                            if (currentZoom > ucPdfPage.LimitZoom || currentZoom < 1)
                            {
                                tbCurrentZoom.Text = (sliderZoom.Value * 100).ToString();
                            }
                            else
                            {
                                sliderZoom.Value = currentZoom;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        tbCurrentZoom.Text = (sliderZoom.Value * 100).ToString();
                        System.Windows.MessageBox.Show(ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        #region "Control Windows"
        private void Close_Windows(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void Restore_Windows(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            FullAndRestoreWindows();
        }
        private void Minimize_Windows(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }
        /// <summary>
        /// A double click toggles maximise and restore; a single press starts a window drag.
        /// </summary>
        private void Drag_Window(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                FullAndRestoreWindows();
            }
            else
            {
                this.DragMove();
            }
        }

        /// <summary>
        /// Only Normal counts as restored, so a minimised window goes to Normal too; the chrome
        /// icon is swapped to show the action the next click will take.
        /// </summary>
        private void FullAndRestoreWindows()
        {
            try
            {
                if (this.WindowState == WindowState.Normal)
                {
                    this.WindowState = WindowState.Maximized;
                    imageFullWindows.Source = new BitmapImage(new Uri("/DorvoMex;component/Asset/ChromeBar/imageRestoreWindowNew.png", UriKind.Relative));
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                    imageFullWindows.Source = new BitmapImage(new Uri("/DorvoMex;component/Asset/ChromeBar/imageFullWindowNew.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        #endregion
        #region "Control Menu"
        /// <summary>
        /// The filter is chosen from the clicked menu item's lowercased header text, so its header
        /// must contain "sepia" or "night"; any other header selects normal.
        /// </summary>
        private void Filter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MenuItem senderMenuItem = sender as MenuItem;
                if (senderMenuItem != null)
                {
                    if (senderMenuItem.Header != null)
                    {
                        string type = senderMenuItem.Header.ToString().ToLower();
                        SetFilter(type);
                    }
                }

            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Does nothing when the requested filter is already active; otherwise it applies the
        /// filter and leaves exactly one of the three menu items checked.
        /// </summary>
        private void SetFilter(string mode)
        {
            if (mode.Contains("sepia"))
            {
                if (ucPdfPage.filterMode != UC_PdfPage.FILTER_MODE.SEPIA)
                {
                    ucPdfPage.SetFilter(UC_PdfPage.FILTER_MODE.SEPIA);
                    mItemSepiaMode.IsChecked = true;
                    mItemNightMode.IsChecked = false;
                    mItemNormalMode.IsChecked = false;
                }
            }
            else if (mode.Contains("night"))
            {
                if (ucPdfPage.filterMode != UC_PdfPage.FILTER_MODE.NIGHT)
                {
                    ucPdfPage.SetFilter(UC_PdfPage.FILTER_MODE.NIGHT);
                    mItemNightMode.IsChecked = true;
                    mItemSepiaMode.IsChecked = false;
                    mItemNormalMode.IsChecked = false;
                }
            }
            else
            {
                if (ucPdfPage.filterMode != UC_PdfPage.FILTER_MODE.NORMAL)
                {
                    ucPdfPage.SetFilter(UC_PdfPage.FILTER_MODE.NORMAL);
                    mItemNormalMode.IsChecked = true;
                    mItemNightMode.IsChecked = false;
                    mItemSepiaMode.IsChecked = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// A border whose name contains "width" sets zoom so the page fills the grid width: a
        /// 1200-wide grid and an 800-wide page image give 1.5. In the page control's double mode
        /// both image widths are added. Any other border resets zoom to 1.
        /// </summary>
        private void FitWidthAndHeight_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                Border btnType = sender as Border;
                if (btnType != null && ucPdfPage != null)
                {
                    string type = btnType.Name.ToString().ToLower();
                    if (type.Contains("width"))
                    {
                        if (ucPdfPage.pageMode == UC_PdfPage.PAGE_MODE.SINGLE)
                        {
                            sliderZoom.Value = gridPdf.ActualWidth / ucPdfPage.imgPageOne.ActualWidth;
                        }
                        else
                        {
                            sliderZoom.Value = gridPdf.ActualWidth / (ucPdfPage.imgPageOne.ActualWidth + ucPdfPage.imgPageTwo.ActualWidth);
                        }
                    }
                    else
                    {
                        sliderZoom.Value = 1;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Last pointer position in svPage coordinates during right-button panning; it is set on
        /// button down and after each move.
        /// </summary>
        private System.Windows.Point point;
        /// <summary>
        /// While the right button holds capture, each move scrolls 5 pixels per axis opposite to
        /// the pointer's motion, whatever the distance moved: the previous position minus the
        /// current one gives calX, so dragging left makes calX positive and scrolls right.
        /// </summary>
        private void ucPdfPage_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                if (ucPdfPage.IsMouseCaptured)
                {
                    System.Windows.Point tempPoint = e.GetPosition(svPage);
                    double calX = point.X - tempPoint.X;
                    double calY = point.Y - tempPoint.Y;
                    System.Diagnostics.Debug.WriteLine($@"calX : {calX} calY : {calY}");
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
                    {
                        if (calX > 0)
                        {
                            svPage.ScrollToHorizontalOffset(svPage.HorizontalOffset + 5);
                        }
                        else if (calX < 0)
                        {
                            svPage.ScrollToHorizontalOffset(svPage.HorizontalOffset - 5);
                        }
                        if (calY > 0)
                        {
                            svPage.ScrollToVerticalOffset(svPage.VerticalOffset + 5);
                        }
                        else if (calY < 0)
                        {
                            svPage.ScrollToVerticalOffset(svPage.VerticalOffset - 5);
                        }
                    }));
                    System.Diagnostics.Debug.WriteLine($@"HorizontalOffset : {svPage.HorizontalOffset} VerticalOffset : {svPage.VerticalOffset}");
                    // The start point advances on every move so the next direction is measured
                    // from here.
                    point = tempPoint;
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        #region SideBar

        /// <summary>
        /// Capturing the mouse keeps move events coming while the pointer leaves the control, and
        /// the cursor signals panning mode.
        /// </summary>
        private void ucPdfPage_PreviewMouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                ucPdfPage.CaptureMouse();
                ucPdfPage.Cursor = System.Windows.Input.Cursors.ScrollAll;
                point = e.GetPosition(svPage);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Releasing capture ends panning, since the move handler only acts while the control holds
        /// capture.
        /// </summary>
        private void ucPdfPage_PreviewMouseRightButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                ucPdfPage.ReleaseMouseCapture();
                ucPdfPage.Cursor = System.Windows.Input.Cursors.Arrow;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

        }

        private void btnBackSideBar_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                CollapsedGridMain();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The list is built only while empty, so reopening the panel keeps the existing
        /// thumbnails. Each thumbnail jumps by its page's first-page name when clicked; images for
        /// pages still downloading are filled in later by _downloadManager_ProgressMessage.
        /// </summary>
        private void LoadThumbnail()
        {
            try
            {
                if (_readerInfo != null && _readerInfo.listPdfModelSingle != null && _readerInfo.listPdfModelSingle.Count > 0 && listViewThumbnail.Items.Count == 0)
                {
                    foreach (var item in _readerInfo.listPdfModelSingle)
                    {
                        UC_Thumbnail thumnail = new UC_Thumbnail();
                        thumnail.PreviewMouseLeftButtonUp += (s, e) => { JumpByPageName(item.pageNameOne); };
                        thumnail.SetThumbnail(item);
                        listViewThumbnail.Items.Add(thumnail);
                        // Pumps window messages after each item so thumbnails appear one by one
                        // instead of after the whole loop.
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Toggles the thumbnail panel: it opens at a 14 to 78 star split with the bookmark panel
        /// hidden, and clicking again while it is visible collapses the sidebar.
        /// </summary>
        private void Thumbnail_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                if (gridThumbnail.Visibility != Visibility.Visible)
                {
                    gridSplitter.Visibility = Visibility.Visible;
                    colOneMain.Width = new GridLength(14, GridUnitType.Star);
                    colTwoMain.Width = new GridLength(78, GridUnitType.Star);
                    gridBookmark.Visibility = Visibility.Hidden;
                    gridThumbnail.Visibility = Visibility.Visible;
                    LoadThumbnail();
                }
                else
                {
                    CollapsedGridMain();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// A zero star width on the first column hides the sidebar column completely, and the
        /// splitter is hidden so it cannot be dragged open.
        /// </summary>
        private void CollapsedGridMain()
        {
            try
            {
                colOneMain.Width = new GridLength(0, GridUnitType.Star);
                colTwoMain.Width = new GridLength(100, GridUnitType.Star);
                gridThumbnail.Visibility = Visibility.Hidden;
                gridBookmark.Visibility = Visibility.Hidden;
                gridSplitter.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// The slider value scales both axes of the thumbnail list's layout; nothing happens until
        /// ItemsPresenter_Loaded has captured the presenter.
        /// </summary>
        private void sliderPageThumbnail_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (listViewThumbnail != null && itemPresenter != null)
                {
                    ScaleTransform myScaleTransform = new ScaleTransform();
                    myScaleTransform.ScaleX = e.NewValue;
                    myScaleTransform.ScaleY = e.NewValue;
                    itemPresenter.LayoutTransform = myScaleTransform;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        private void ItemsPresenter_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                itemPresenter = sender as ItemsPresenter;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }

        }

        /// <summary>
        /// Toggles the bookmark panel; it opens wider than the thumbnail panel, at a 22 to 78 star
        /// split.
        /// </summary>
        private void Bookmark_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (gridBookmark.Visibility != Visibility.Visible)
                {
                    gridSplitter.Visibility = Visibility.Visible;
                    colOneMain.Width = new GridLength(22, GridUnitType.Star);
                    colTwoMain.Width = new GridLength(78, GridUnitType.Star);
                    gridThumbnail.Visibility = Visibility.Hidden;
                    gridBookmark.Visibility = Visibility.Visible;
                    LoadBookmark();
                }
                else
                {
                    CollapsedGridMain();
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Builds the bookmark list only while it is empty, so callers clear it first to rebuild.
        /// Items are ordered by pageIndex; tapping one jumps by its page name, and removing one
        /// deletes the collection entry with the same page name and rebuilds the list.
        /// </summary>
        private void LoadBookmark()
        {
            try
            {
                if (_readerInfo.bookmarkObject != null && _readerInfo.bookmarkObject.bookmarkCollection != null && _readerInfo.bookmarkObject.bookmarkCollection.Count > 0 && listViewBookmark.Items.Count == 0)
                {
                    foreach (BookmarkItemObject item in _readerInfo.bookmarkObject.bookmarkCollection.OrderBy(o => o.pageIndex))
                    {
                        UC_Bookmark bookmark = new UC_Bookmark();
                        bookmark.Tapped += (s, e) => { JumpByPageName(item.pageName); };
                        bookmark.Modified += (s, e) =>
                        {
                            BookmarkItemObject bookmarkModified = s as BookmarkItemObject;
                            if (bookmarkModified != null)
                            {
                                BookmarkItemObject currentModel = _readerInfo.bookmarkObject.bookmarkCollection.Where(w => w.pageName == bookmarkModified.pageName).FirstOrDefault();
                                if (currentModel != null)
                                    currentModel = bookmarkModified;
                            }
                        };
                        bookmark.Remove += (s, e) =>
                        {
                            BookmarkItemObject bookmarkModified = s as BookmarkItemObject;
                            if (bookmarkModified != null)
                            {
                                BookmarkItemObject currentModel = _readerInfo.bookmarkObject.bookmarkCollection.Where(w => w.pageName == bookmarkModified.pageName).FirstOrDefault();
                                if (currentModel != null)
                                {
                                    _readerInfo.bookmarkObject.bookmarkCollection.Remove(currentModel);
                                    listViewBookmark.Items.Clear();
                                    LoadBookmark();
                                }
                            }
                        };
                        // A bookmark lacking an image path or page name is filled in from the
                        // single page whose one-based pageIndex equals the bookmark's zero-based
                        // pageIndex plus 1. Example: pageIndex 4 finds page 5 and takes its
                        // first-page file with ".pdf" replaced by ".jpg" in the book folder.
                        if (item.pathImage == null || item.pathImage == "" || item.pageName == null || item.pageName == "")
                        {
                            PdfModel pdfModel = _readerInfo.listPdfModelSingle.Where(w => w.pageIndex == item.pageIndex + 1).FirstOrDefault();
                            if (pdfModel != null)
                            {
                                item.pathImage = $@"{System.Environment.CurrentDirectory}\{_readerInfo.code}\{pdfModel.fileNamePageOne.Replace(".pdf", ".jpg")}";
                                item.pageName = pdfModel.pageNameOne;
                            }
                        }
                        bookmark.SetBookmark(item);
                        listViewBookmark.Items.Add(bookmark);
                        // Pumps window messages so each bookmark appears as soon as it is added.
                        System.Windows.Forms.Application.DoEvents();
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Creates the bookmark container on first use, copying code, user id and the recent title.
        /// In double mode the bookmark is always for the current spread's first page.
        /// </summary>
        private void tbAddBookmark_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_readerInfo != null)
                {
                    if (_readerInfo.bookmarkObject == null)
                    {
                        _readerInfo.bookmarkObject = new BookmarkObject();
                        _readerInfo.bookmarkObject.code = _readerInfo.code;
                        _readerInfo.bookmarkObject.userId = _readerInfo.userId == null ? null : _readerInfo.userId;
                        _readerInfo.bookmarkObject.title = _readerInfo.recentObject == null ? "" : _readerInfo.recentObject.title;
                    }
                    if (_readerInfo.bookmarkObject.bookmarkCollection == null)
                    {
                        _readerInfo.bookmarkObject.bookmarkCollection = new List<BookmarkItemObject>();
                    }
                    // Duplicates are detected by page name, so a page can be bookmarked once; a
                    // second attempt only shows a notice.
                    BookmarkItemObject currentModel = _readerInfo.bookmarkObject.bookmarkCollection.Where(w => w.pageName == ucPdfPage.pdfModel.pageNameOne.ToString()).FirstOrDefault();
                    if (currentModel == null)
                    {
                        PdfModel current = ucPdfPage.pdfModel;
                        string pathImage = $@"{System.Environment.CurrentDirectory}\{current.code}\{current.fileNamePageOne.Replace(".pdf", ".jpg")}";

                        // pageIndex is stored zero-based (pageIndexOne minus 1), which
                        // LoadBookmark turns back into a one-based lookup.
                        _readerInfo.bookmarkObject.bookmarkCollection.Add(new BookmarkItemObject()
                        {
                            pathImage = pathImage,
                            pageName = current.pageNameOne.ToString(),
                            pageIndex = current.pageIndexOne - 1,
                            description = _readerInfo.recentObject == null ? "" : _readerInfo.recentObject.title,
                            modified = DateTime.Now
                        });
                        // The list is cleared before LoadBookmark because LoadBookmark only builds
                        // an empty list.
                        listViewBookmark.Items.Clear();
                        LoadBookmark();
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("This page already in bookmarks.");
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        #endregion

        /// <summary>
        /// Saves state in the numbering LoadRecent reads: currentpage is the one-based first page
        /// shown (pageIndexOne), mode is 0, 1 or 2 for normal, sepia or night, and readmode is 0 or
        /// 1 for single or double. percent is 100 when complete, otherwise the ring's current
        /// value. Downloads are then stopped, state is written, temp files are deleted and
        /// Reader_Close is raised, and the application is shut down, so closing this window ends
        /// the program.
        /// </summary>
        private void ReaderPage_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (_readerInfo != null && ucPdfPage != null && ucPdfPage.pdfModel != null && _readerInfo.recentObject != null)
                {
                    _readerInfo.recentObject.code = this._code;
                    _readerInfo.recentObject.currentpage = ucPdfPage.pdfModel.pageIndexOne;
                    _readerInfo.recentObject.iscomplete = _readerInfo.isSuccess;
                    if (ucPdfPage.filterMode == UC_PdfPage.FILTER_MODE.NORMAL)
                    {
                        _readerInfo.recentObject.mode = 0;
                    }
                    else if (ucPdfPage.filterMode == UC_PdfPage.FILTER_MODE.SEPIA)
                    {
                        _readerInfo.recentObject.mode = 1;
                    }
                    else
                    {
                        _readerInfo.recentObject.mode = 2;
                    }

                    if (pageMode == UC_PdfPage.PAGE_MODE.SINGLE)
                    {
                        _readerInfo.recentObject.readmode = 0;
                    }
                    else if (pageMode == UC_PdfPage.PAGE_MODE.DOUBLE)
                    {
                        _readerInfo.recentObject.readmode = 1;
                    }
                    // The total is always the single-page count, whichever mode was active.
                    _readerInfo.recentObject.totalpage = _readerInfo.listPdfModelSingle.Count;
                    if (_readerInfo.isSuccess)
                    {
                        _readerInfo.recentObject.percent = 100;
                    }
                    else
                    {
                        _readerInfo.recentObject.percent = progressRing.GetProgressPercent();
                    }
                }
                BookmarkObject _bookmarkObject = _readerInfo.bookmarkObject;
                if (_downloadManager != null)
                {
                    if (isAddHandler)
                    {
                        _downloadManager.Progress -= _downloadManager_Progress;
                        _downloadManager.ProgressMessage -= _downloadManager_ProgressMessage;
                        _downloadManager.FirstPage_Complete -= _downloadManager_FirstPage_Complete;
                        isAddHandler = false;
                    }
                    // The handlers are detached before cancelling, so progress events that still
                    // arrive do not reach this closing window.
                    _downloadManager.Cancel();
                }
                // Written after recentObject is updated, so the saved file holds the final
                // position, filter and progress.
                ReaderController.WriteFileInfo(_code, _readerInfo, READER_INFO_NAME);
                if (_crypt != null)
                    _crypt.DeleteAllFileInTempFolder();
                _crypt = null;
                EventHandler readerClose = Reader_Close;
                if (readerClose != null)
                    readerClose(null, null);
                System.Console.WriteLine($@"Close");
                _readerInfo = null;
                _ioManager = null;
                _downloadManager = null;
                _pl = null;
                _plObj = null;
                GC.WaitForPendingFinalizers();

                GC.Collect();

                // Ends the message loop on this thread and then shuts down the WPF application.
                System.Windows.Forms.Application.ExitThread();

                System.Windows.Application.Current.Shutdown();

            }
            catch (Exception ex)
            {

            }
        }

    }
}
