/*
 * Displays one PDF page, or two side by side, showing a decrypted .jpg preview first and
 * re-rendering the PDF on background threads once zoom settles. SetValue loads a page pair and
 * resets state. Render or SetScaleTransform restart a DispatcherTimer that debounces requests, and
 * its tick starts RenderPDFPageOne and RenderPDFPageTwo. Each render thread reads the document
 * size, renders, hands the bitmap to the UI dispatcher for cropping, then schedules
 * DisplayInteractive on the UI thread. DisplayInteractive reads the page's widgets from the plist
 * given to SetPlist and builds buttons, media and slideshows over the page image. SetFilter and
 * SetDirectionPage only restyle the host panels.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using DorvoMex.Data.Plist;
using DorvoMex.Interactive;
using DorvoMex.Utility;
using DorvoMex.Model;
using LanneLin.View;
using FxDemo.Effects;

namespace DorvoMex.FenmeFen
{
    public partial class UC_PdfPage : UserControl
    {
        /// <summary>
        /// DOUBLE is chosen by SetValue whenever the model names a second page file, and the timer
        /// tick renders page two only in DOUBLE mode.
        /// </summary>
        public enum PAGE_MODE
        {
            SINGLE,
            DOUBLE
        }
        /// <summary>
        /// Selected by SetFilter: SEPIA and NIGHT map to the two shader effects created in the
        /// constructor, and NORMAL removes any effect.
        /// </summary>
        public enum FILTER_MODE
        {
            NORMAL,
            SEPIA,
            NIGHT
        }
        public enum DIRECTION_MODE
        {
            LEFT_TO_RIGHT,
            RIGHT_TO_LEFT
        }

        /// <summary>
        /// Upper bound applied by SetScaleTransform; for example, a requested zoomFactor of 5.0 is
        /// stored as 4.0.
        /// </summary>
        public readonly double LimitZoom = 4.0;
        /// <summary>
        /// Smallest change of zoomFactor since the last render that makes the timer tick render
        /// again. Going from 1.5 to 1.7 (difference 0.2) keeps the current bitmap, while going from
        /// 1.5 to 1.9 (difference 0.4) renders again.
        /// </summary>
        public readonly double LimitDiff = 0.3;
        /// <summary>
        /// Below this zoom the render threads keep the .jpg preview when one was loaded. At 1.2 or
        /// more, or when there is no preview, the PDF is rendered.
        /// </summary>
        public readonly double MinimumZoom = 1.2;
        /// <summary>
        /// Timer interval in milliseconds. The tick acts on the third tick, so a render starts
        /// about 240 ms after the last Render or SetScaleTransform call.
        /// </summary>
        public readonly int DelayRender = 80;

        /// <summary>
        /// Size of the last initialized document. Whichever render thread ran last writes it, and
        /// DisplayInteractive reads it to compute widget ratios; both pages share these two
        /// properties.
        /// </summary>
        public double docWidth { get; set; }
        public double docHeight { get; set; }
        /// <summary>
        /// Zoom of the last PDF render, set by the render threads. The timer tick compares it with
        /// zoomFactor to decide whether a new render is needed.
        /// </summary>
        double _oldZoomFactor = 1;
        /// <summary>
        /// Requested zoom, set by callers before SetScaleTransform, which clamps it into the range
        /// 1 to LimitZoom.
        /// </summary>
        public double zoomFactor = 1;
        public double dpiX = 72;
        public double dpiY = 72;

        ObCryptographyManager _crypt = null;
        ObIOManager _ioManager = null;
        Point _pointActual;

        /// <summary>
        /// Documents are opened lazily by the render threads. SetValue drops them so the next
        /// render reopens them from the new paths.
        /// </summary>
        ObRenderPdf _docPageOne = null;
        ObRenderPdf _docPageTwo = null;
        /// <summary>
        /// Preview bitmaps decrypted from the .jpg beside each PDF. While one is present and zoom
        /// is below MinimumZoom, the render thread leaves it on screen.
        /// </summary>
        BitmapImage _imageOne1X = null;
        BitmapImage _imageTwo1X = null;

        /// <summary>
        /// Full paths of the current PDF files, built in SetValue from the current directory, the
        /// model code and the file name. The preview path is the same path with .pdf replaced by
        /// .jpg.
        /// </summary>
        string _pathPageOne = null;
        string _pathPageTwo = null;

        /// <summary>
        /// At most one render thread runs per page. A request that arrives while that thread is
        /// alive is dropped, not queued.
        /// </summary>
        Thread _thdOne = null;
        Thread _thdTwo = null;

        public PAGE_MODE pageMode = PAGE_MODE.SINGLE;
        public FILTER_MODE filterMode = FILTER_MODE.NORMAL;
        /// <summary>
        /// Ticks counted since the timer was last started; Render and SetScaleTransform reset it to
        /// zero.
        /// </summary>
        public int countTimer = 0;

        public PdfModel pdfModel = null;
        public DispatcherTimer timer = null;

        SepiaEffect _sepiaEffect = null;
        InverterEffect _invertEffect = null;

        PlistObjectParsing _plObjParsing = null;

        /// <summary>
        /// Set once a page's widgets have been built, so later renders at other zooms do not add
        /// them again. SetValue clears both flags.
        /// </summary>
        bool _isInteractiveOne = false;
        bool _isInteractiveTwo = false;

        /// <summary>
        /// Scheduler of the thread that built the control. The render threads use it to run
        /// DisplayInteractive where controls can be created.
        /// </summary>
        TaskScheduler _taskScheduler;

        /// <summary>
        /// Backing delegate for Interactive_PageLinkWidget. The tap handlers read it at tap time,
        /// so subscribers added after the buttons were built are still called, with the target page
        /// name as sender.
        /// </summary>
        private EventHandler _pageLinkWidgetHandler;
		/// <summary>
		/// Event for PageLinkWidget
		/// </summary>
		public event EventHandler Interactive_PageLinkWidget
		{
			add { _pageLinkWidgetHandler = (EventHandler)Delegate.Combine(_pageLinkWidgetHandler, value); }
			remove { _pageLinkWidgetHandler = (EventHandler)Delegate.Remove(_pageLinkWidgetHandler, value); }
		}

        /// <summary>
        /// True while zoomFactor is above 1 after SetScaleTransform.
        /// </summary>
        public bool isZoom = false;

        /// <summary>
        /// True from SetValue until a render thread replaces a page with a PDF render. While it is
        /// true, the timer tick renders even when zoom has not changed.
        /// </summary>
        public bool is1X = false;

        public UC_PdfPage()
        {
            InitializeComponent();

            _crypt = new ObCryptographyManager();
            _ioManager = new ObIOManager();
            timer = new DispatcherTimer();
            // The 80 ms interval comes from DelayRender; the tick handler stops the timer itself
            // after the third tick.
            timer.Interval = new TimeSpan(0, 0, 0, 0, DelayRender);
            timer.Tick += _timer_Tick;
            _sepiaEffect = new SepiaEffect();
            _invertEffect = new InverterEffect();
            _taskScheduler = TaskScheduler.FromCurrentSynchronizationContext();

            this.Loaded += UC_PdfPage_Loaded;
        }

        /// <summary>
        /// Both watermark images get the same source, chosen by the application type.
        /// </summary>
        void UC_PdfPage_Loaded(object sender, RoutedEventArgs e)
        {
            imgWatermark1.Source = WatermarkManager.GetWatermark(App.appType);
            imgWatermark2.Source = WatermarkManager.GetWatermark(App.appType);
        }

        /// <summary>
        /// DisplayInteractive builds no widgets until a plist has been set here.
        /// </summary>
        public void SetPlist(PlistObjectParsing plObjParsing)
        {
            _plObjParsing = plObjParsing;
        }

        /// <summary>
        /// Debounce: every Render or SetScaleTransform call resets countTimer, so the tick acts
        /// only after three ticks with no new call. It then renders page one, and page two in
        /// double mode, when zoom moved by more than LimitDiff or a freshly loaded pair is waiting
        /// (is1X). Example: a change from 1.0 to 1.2 alone is ignored, while a change from 1.0 to
        /// 1.4 renders.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                countTimer = countTimer + 1;
                if (countTimer > 2)
                {
                    // The timer is stopped before rendering so that one render pass follows a
                    // burst of calls, until Render or SetScaleTransform starts it again.
                    timer.Stop();
                    if (_oldZoomFactor != zoomFactor || is1X)
                    {
                        if (Math.Abs(_oldZoomFactor - zoomFactor) > LimitDiff || is1X)
                        {
                            RenderPDFPageOne();

                            if (pdfModel.fileNamePageTwo != null)
                            {
                                if(pageMode == PAGE_MODE.DOUBLE)
                                {
                                    RenderPDFPageTwo();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Loads a new page or page pair. It clears the widget layers and flags, aborts the render
        /// threads, resets documents and previews, sets the page height from pointActual.Y and
        /// shows the decrypted .jpg preview when it exists. Setting is1X makes the next timer tick
        /// render even if zoom is unchanged, but nothing renders until Render or SetScaleTransform
        /// starts the timer.
        /// </summary>
        public void SetValue(PdfModel pdfInfo, Point pointActual)
        {
            try
            {
                gridPageTwo.Visibility = Visibility.Collapsed;
                gridInteractiveOne.Children.Clear();
                gridInteractiveTwo.Children.Clear();

                _isInteractiveOne = false;
                _isInteractiveTwo = false;

                // Threads still working on the previous pages are aborted before the page fields
                // they read are replaced.
                if (_thdOne != null)
                {
                    _thdOne.Abort();
                }
                if (_thdTwo != null)
                {
                    _thdTwo.Abort();
                }

                _pointActual = pointActual;

                pdfModel = pdfInfo;

                _imageOne1X = null;
                _docPageOne = null;
                // The height comes from the caller's point, so the image keeps its slot before any
                // bitmap arrives.
                imgPageOne.Height = pointActual.Y;
                imgPageOne.Source = null;

                _pathPageOne = String.Format(@"{0}\{1}\{2}", Environment.CurrentDirectory, pdfModel.code, pdfModel.fileNamePageOne);

                is1X = true;
                // The preview shares the PDF path with the extension swapped. A missing preview
                // leaves _imageOne1X null, which forces a PDF render at any zoom.
                if (_ioManager.CheckFileExist(_pathPageOne.Replace(".pdf", ".jpg")))
                {
                    _imageOne1X = _crypt.DecryptBitmapImage(_pathPageOne.Replace(".pdf", ".jpg"), 0, 0);
                    imgPageOne.Source = _imageOne1X;
                }

                // The mode depends only on whether the model names a second file. A second page
                // also makes gridPageTwo visible again after it was collapsed above.
                pageMode = PAGE_MODE.SINGLE;
                if (pdfInfo.fileNamePageTwo != null)
                {
                    pageMode = PAGE_MODE.DOUBLE;
                    gridPageTwo.Visibility = Visibility.Visible;

                    _imageTwo1X = null;
                    _docPageTwo = null;
                    imgPageTwo.Height = _pointActual.Y;
                    imgPageTwo.Source = null;

                    _pathPageTwo = String.Format(@"{0}\{1}\{2}", Environment.CurrentDirectory, pdfModel.code, pdfModel.fileNamePageTwo);

                    is1X = true;
                    if (_ioManager.CheckFileExist(_pathPageTwo.Replace(".pdf", ".jpg")))
                    {
                        _imageTwo1X = _crypt.DecryptBitmapImage(_pathPageTwo.Replace(".pdf", ".jpg"), 0, 0);
                        imgPageTwo.Source = _imageTwo1X;
                    }
                }

                // Temp-folder cleanup runs on the thread pool, so SetValue returns without waiting
                // for it.
                Task.Run(() =>
                {
                    if (_crypt != null)
                    {
                        _crypt.DeleteAllFileInTempFolder();
                    }
                });
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Restarts the debounce timer, then clamps zoomFactor. Above 1 it is capped at LimitZoom
        /// and isZoom is set; at or below 1 it becomes 1 and isZoom is cleared. The value goes to
        /// both axes of stackMain's LayoutTransform, which must be a ScaleTransform or the cast
        /// throws and a message box reports it. Example: 0.7 becomes 1, and 3.0 stays 3.0.
        /// </summary>
        public void SetScaleTransform()
        {
            try
            {
                timer.Start();
                countTimer = 0;
                if (zoomFactor > 1)
                {
                    isZoom = true;

                    if (zoomFactor > LimitZoom)
                        zoomFactor = LimitZoom;
                }
                else
                {
                    zoomFactor = 1;
                    isZoom = false;
                }

                ScaleTransform scaleTransform = (ScaleTransform)stackMain.LayoutTransform;

                scaleTransform.ScaleX = zoomFactor;
                scaleTransform.ScaleY = zoomFactor;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Only restarts the debounce window; the tick decides whether any page needs rendering.
        /// </summary>
        public void Render()
        {
            try
            {
                timer.Start();
                countTimer = 0;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Starts a background thread for page one unless one is already alive, in which case this
        /// request is skipped. The thread opens the PDF once, publishes its size, renders at
        /// zoomFactor when zoom is at least MinimumZoom or no preview exists, and posts the crop to
        /// the UI dispatcher. It then schedules widget building, which happens once per page. If
        /// the PDF file is missing, the image is cleared instead.
        /// </summary>
        void RenderPDFPageOne()
        {
            try
            {
                if (_thdOne != null)
                {
                    if (_thdOne.IsAlive)
                    {
                        return;
                    }
                    else
                    {
                        _thdOne.Abort();
                        _thdOne = null;
                    }
                }

                _thdOne = new Thread(() =>
                {
                    if (pdfModel != null)
                    {
                        Debug.WriteLine("Render Page One");
                        if (_ioManager.CheckFileExist(_pathPageOne))
                        {
                            if (_docPageOne == null)
                            {
                                _docPageOne = new ObRenderPdf();
                                _docPageOne.InitializeDoc(_pathPageOne);
                            }

                            // Written on every pass, even when no bitmap is rendered, so that
                            // DisplayInteractive uses this page's size.
                            docWidth = _docPageOne.docWidth;
                            docHeight = _docPageOne.docHeight;

                            // Example: with a preview loaded, zoom 1.0 keeps the preview and skips
                            // rendering, and zoom 1.5 renders at 1.5. Without a preview, zoom 1.0
                            // still renders.
                            if (zoomFactor >= MinimumZoom || _imageOne1X == null)
                            {
                                // Recorded before rendering, so the timer tick measures later
                                // changes from this zoom.
                                _oldZoomFactor = zoomFactor;

                                // Rendering happens on this worker thread. Only the crop and the
                                // assignment to imgPageOne run on the dispatcher, because the
                                // controls belong to the UI thread.
                                BitmapSource wb = _docPageOne.Render(zoomFactor, _docPageOne.docHeight);

                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                                {
                                    // Checked because SetValue may have dropped the document
                                    // before this callback runs.
                                    if (_docPageOne != null)
                                    {
                                        // pageIndexOne is one-based, and the crop receives the
                                        // zero-based index as text, the same key
                                        // DisplayInteractive uses for the plist. Page 3, for
                                        // example, passes "2".
                                        imgPageOne.Source = _docPageOne.Crop(wb, (pdfModel.pageIndexOne - 1).ToString(), _plObjParsing);
                                    }

                                    wb = null;
                                    // Forces a collection after each crop, so the dropped page
                                    // bitmap is released at once instead of at a later collection.
                                    GC.WaitForPendingFinalizers();
                                    GC.Collect();
                                }));

                                // Cleared after the first real render, so the tick then re-renders
                                // only on zoom changes beyond LimitDiff.
                                is1X = false;
                            }

                            // The token cancels the task only if it has not started within five
                            // seconds. Once running, DisplayInteractive does not observe the token
                            // and runs to the end.
                            CancellationTokenSource cts = new CancellationTokenSource();
                            cts.CancelAfter(5000);
                            // Runs on the UI scheduler, so widget controls are created on the UI
                            // thread even though this code runs on a worker thread.
                            Task.Factory.StartNew(() =>
                            {
                                if (_isInteractiveOne == false)
                                {
                                    DisplayInteractive(pdfModel.pageIndexOne, gridInteractiveOne, imgPageOne);
                                    _isInteractiveOne = true;
                                }
                            }, cts.Token, TaskCreationOptions.None, _taskScheduler);
                        }
                        else
                        {
                            // A missing PDF leaves the page blank, including any preview that
                            // SetValue had shown.
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                            {
                                imgPageOne.Source = null;
                            }));
                        }
                    }
                });
                // Background thread, so an unfinished render does not keep the process alive on
                // exit.
                _thdOne.SetApartmentState(ApartmentState.MTA);
                _thdOne.IsBackground = true;
                _thdOne.Start();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Works like RenderPDFPageOne for the second page, with its own thread, document, preview
        /// and widget flag. Both threads write the shared docWidth, docHeight, _oldZoomFactor and
        /// is1X, so the values seen afterwards come from whichever thread finished its pass last.
        /// </summary>
        void RenderPDFPageTwo()
        {
            try
            {
                if (_thdTwo != null)
                {
                    if (_thdTwo.IsAlive)
                    {
                        return;
                    }
                    else
                    {
                        _thdTwo.Abort();
                        _thdTwo = null;
                    }
                }

                _thdTwo = new Thread(() =>
                {
                    if (pdfModel != null)
                    {
                        Debug.WriteLine("Render Page Two");
                        if (_ioManager.CheckFileExist(_pathPageTwo))
                        {
                            if (_docPageTwo == null)
                            {
                                _docPageTwo = new ObRenderPdf();
                                _docPageTwo.InitializeDoc(_pathPageTwo);
                            }

                            docWidth = _docPageTwo.docWidth;
                            docHeight = _docPageTwo.docHeight;

                            if (zoomFactor >= MinimumZoom || _imageTwo1X == null)
                            {
                                _oldZoomFactor = zoomFactor;

                                BitmapSource wb = _docPageTwo.Render(zoomFactor, _docPageTwo.docHeight);

                                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Render, new Action(() =>
                                {
                                    if (_docPageTwo != null)
                                    {
                                        // Zero-based page key, as for page one.
                                        imgPageTwo.Source = _docPageTwo.Crop(wb, (pdfModel.pageIndexTwo - 1).ToString(), _plObjParsing);
                                    }

                                    wb = null;
                                    GC.WaitForPendingFinalizers();
                                    GC.Collect();
                                }));

                                is1X = false;
                            }

                            CancellationTokenSource cts = new CancellationTokenSource();
                            cts.CancelAfter(5000);
                            Task.Factory.StartNew(() =>
                            {
                                if (_isInteractiveTwo == false)
                                {
                                    DisplayInteractive(pdfModel.pageIndexTwo, gridInteractiveTwo, imgPageTwo);
                                    _isInteractiveTwo = true;
                                }
                            }, cts.Token, TaskCreationOptions.None, _taskScheduler);
                        }
                        else
                        {
                            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                            {
                                imgPageTwo.Source = null;
                            }));
                        }
                    }
                });
                _thdTwo.SetApartmentState(ApartmentState.MTA);
                _thdTwo.IsBackground = true;
                _thdTwo.Start();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Builds the widget layer for one page on the UI thread. It needs SetPlist to have run and
        /// a one-based pageIndex above 0. It looks up the page's widgets by zero-based index text,
        /// then computes a ratio from the displayed image, the document size and the page's media
        /// and crop boxes. Widgets are placed only when both parts of the ratio are positive.
        /// </summary>
        void DisplayInteractive(int pageIndex, Grid gridInteractive, Image image)
        {
            try
            {
                if (_plObjParsing != null)
                {
                    // Returns without doing anything once both pages have their widgets.
                    if (_isInteractiveOne == false || _isInteractiveTwo == false)
                    {
                        if (pageIndex <= 0)
                        {
                            return;
                        }

                        Pages plObjContentInPage = _plObjParsing.GetWidgetContentinPage((pageIndex - 1).ToString());
                        if (plObjContentInPage != null)
                        {
                            if (plObjContentInPage.Widgets != null)
                            {
                                if (plObjContentInPage.Widgets.Count > 0)
                                {
                                    Point ratio = CalculateRatioInteractive.GetRatio(image, docWidth, docHeight, plObjContentInPage.MediaBoxFrame, plObjContentInPage.CropBoxFrame);

                                    if (ratio.X > 0 && ratio.Y > 0)
                                    {
                                        foreach (Widgets item in plObjContentInPage.Widgets)
                                        {
                                            string nameWidget = item.GetType().Name;

                                            // Every widget, including scroll containers, first
                                            // goes through DisplayInteractiveWidget, which adds
                                            // nothing for types it does not handle.
                                            DisplayInteractiveWidget(item, gridInteractive, image, ratio);

                                            // Matching is by the exact runtime type name, so a
                                            // subclass of ImageScrollWidget gets no scroll view
                                            // here.
                                            if (nameWidget == "ImageScrollWidget")
                                            {
                                                ImageScrollWidget plw = (ImageScrollWidget)item;

                                                // An ImageScrollWidget gets a ScrollViewer over its
                                                // frame, with a Grid as content that holds the
                                                // scrolled images and their child widgets.
                                                ScrollViewer scroll = new IrImageScrollWidget().CalculateRenderButton(image, plw.Frame, ratio);

                                                gridInteractive.Children.Add(scroll);

                                                Grid grid = new Grid();
                                                scroll.Content = grid;

                                                Image image1X = null;
                                                // image1X is overwritten for each ImageWidget, so
                                                // the subwidget ratio below is based on the last
                                                // one. If that last one yields no image, no
                                                // subwidgets are placed.
                                                foreach (Widgets itemWidget in plw.Subwidgets)
                                                {
                                                    if (itemWidget.GetType().Name == "ImageWidget")
                                                    {
                                                        ImageWidget imageWidget = (ImageWidget)itemWidget;
                                                        image1X = new IrImageWidget().CalculateRenderImage(image, ratio, imageWidget.Frame, imageWidget.ImageFileName, pdfModel.code);
                                                        if (image1X != null)
                                                        {
                                                            image1X.Opacity = 1;
                                                            grid.Children.Add(image1X);
                                                        }
                                                    }
                                                }

                                                BitmapImage bi = image1X != null ? (BitmapImage)image1X.Source : null;
                                                if (bi != null)
                                                {
                                                    // Subwidget positions are scaled against the pixel
                                                    // size of the scrolled image rather than the page,
                                                    // so their frames map onto the inner grid.
                                                    Point scrollRatio = CalculateRatioInteractive.GetRatio(image1X, bi.PixelWidth, bi.PixelHeight, plObjContentInPage.MediaBoxFrame, plObjContentInPage.CropBoxFrame, true);
                                                    foreach (Widgets itemWidget in plw.Subwidgets)
                                                    {
                                                        DisplayInteractiveWidget(itemWidget, grid, image1X, scrollRatio);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Creates the controls for one widget and adds them to gridInteractive, with frames scaled
        /// by ratioPoint. The widget kind is found by comparing the runtime type name with each
        /// region's name, and unknown types add nothing. Widgets that need files under the code's
        /// Interactive folder are skipped when a file is missing. Errors are shown in a message
        /// box, and controls added before the error stay in place.
        /// </summary>
        public void DisplayInteractiveWidget(Widgets item, Grid gridInteractive, Image image, Point ratioPoint)
        {
            try
            {
                string nameWidget = item.GetType().Name;

                #region PageLinkWidget
                if (nameWidget == "PageLinkWidget")
                {
                    PageLinkWidget plw = (PageLinkWidget)item;

                    if (plw != null)
                    {
                        if (plw.Button != null)
                        {
                            IrPageLinkWidget _irPageLinkWidget = new IrPageLinkWidget();

                            // The button grid is positioned over the page image at the frame
                            // scaled by ratioPoint.
                            Grid buttonInteractive = _irPageLinkWidget.CalculateRenderButton(image, plw.Button.Frame, ratioPoint);

							AddAnimationShadowToGrid(buttonInteractive, gridInteractive);

							// A tap raises Interactive_PageLinkWidget with the target page name as
							// sender and null arguments.
							_irPageLinkWidget.TappedInteractive += delegate
							{
								EventHandler handler = _pageLinkWidgetHandler;
								if (handler != null)
								{
									handler(plw.PageName, (EventArgs)null);
								}
							};
                        }
                    }
                }
                #endregion

                #region SlideshowButtonWidget
                if (nameWidget == "SlideshowButtonWidget")
                {
                    SlideshowButtonWidget sbw = (SlideshowButtonWidget)item;

                    IrPageLinkWidget _irPageLinkWidget = new IrPageLinkWidget();

                    if (sbw != null)
                    {
                        if (sbw.Button != null)
                        {
                            ObIOManager io = new ObIOManager();

                            bool allExist = true;
                            // Every image must exist before the button is shown; an empty list
                            // passes this check.
                            foreach (string imgNames in sbw.ImageFileNames)
                            {
                                // Paths combine the current directory, the model code, the
                                // Interactive folder and the file name.
                                string path = Environment.CurrentDirectory + "\\" + pdfModel.code + "\\Interactive\\" + imgNames;

                                if (!io.CheckFileExist(path))
                                {
                                    allExist = false;
                                    break;
                                }
                            }

                            if (allExist)
                            {
                                Grid grid = _irPageLinkWidget.CalculateRenderButton(image, sbw.Button.Frame, ratioPoint);

                                _irPageLinkWidget.TappedInteractive += delegate
                                {
                                    if (sbw != null)
                                    {
                                        // Any earlier slideshow in this grid is removed first, so
                                        // only one is shown at a time.
                                        RemoveInteractiveByType<UC_SlideShow>(gridInteractive);
                                        UC_SlideShow ucSS = new IrSlideshowButtonWidget().CalculateRenderSlideshowButton(image, sbw.Frame, ratioPoint, sbw.ImageFileNames, pdfModel.code, sbw.PopupStyle);
                                        if (ucSS != null)
                                        {
                                            gridInteractive.Children.Add(ucSS);
                                        }
                                    }
                                };

                                AddAnimationShadowToGrid(grid, gridInteractive);
                            }
                        }
                    }
                }
                #endregion

                #region UrlLinkWidget
                if (nameWidget == "UrlLinkWidget")
                {
                    UrlLinkWidget plw = (UrlLinkWidget)item;

                    IrPageLinkWidget _irPageLinkWidget = new IrPageLinkWidget();

                    if (plw != null)
                    {
                        if (plw.Button != null)
                        {
                            // On tap, only absolute http and https addresses are opened with the
                            // default handler; relative addresses and other schemes do nothing.
                            _irPageLinkWidget.TappedInteractive += delegate
                            {
                                if (plw != null)
                                {
                                    if (plw.TargetURL != string.Empty)
                                    {
                                        Uri targetUri;
                                        if (Uri.TryCreate(plw.TargetURL, UriKind.Absolute, out targetUri)
                                            && (targetUri.Scheme == Uri.UriSchemeHttp || targetUri.Scheme == Uri.UriSchemeHttps))
                                        {
                                            Process.Start(targetUri.AbsoluteUri);
                                        }
                                    }
                                }
                            };

                            Grid grid = _irPageLinkWidget.CalculateRenderButton(image, plw.Button.Frame, ratioPoint);

							AddAnimationShadowToGrid(grid, gridInteractive);
						}
                    }
                }
                #endregion

                #region EmailLinkWidget
                if (nameWidget == "EmailLinkWidget")
                {
                    EmailLinkWidget emailLinkWidget = (EmailLinkWidget)item;

                    IrPageLinkWidget _irPageLinkWidget = new IrPageLinkWidget();

                    if (emailLinkWidget != null)
                    {
                        if (emailLinkWidget.Button != null)
                        {
                            _irPageLinkWidget.TappedInteractive += delegate
                            {
                                if (emailLinkWidget != null)
                                {
                                    // The subject and body are escaped into the mailto URI, and the
                                    // URI is opened with the default mail handler.
                                    string mailTo = string.Format("mailto:{0}?subject={1}&body={2}", emailLinkWidget.Recipient, Uri.EscapeDataString(emailLinkWidget.Subject ?? ""), Uri.EscapeDataString(emailLinkWidget.Body ?? ""));
                                    Process.Start(mailTo);
                                }
                            };

                            Grid grid = _irPageLinkWidget.CalculateRenderButton(image, emailLinkWidget.Button.Frame, ratioPoint);

							AddAnimationShadowToGrid(grid, gridInteractive);
						}
                    }
                }
                #endregion

                #region PopupVideoButtonWidget
                if (nameWidget == "PopupVideoButtonWidget")
                {
                    PopupVideoButtonWidget popupVideoButtonWidget = (PopupVideoButtonWidget)item;

                    if (popupVideoButtonWidget != null)
                    {
                        if (popupVideoButtonWidget.Button != null)
                        {
                            string path = Environment.CurrentDirectory + "\\" + pdfModel.code + "\\Interactive\\" + popupVideoButtonWidget.VideoFileName;

                            ObIOManager io = new ObIOManager();
                            if (io.CheckFileExist(path))
                            {
                                IrPageLinkWidget _irPageLinkWidget = new IrPageLinkWidget();

                                // Unlike the other buttons, this one passes false and the widget's
                                // IconVisible flag.
                                Grid grid = _irPageLinkWidget.CalculateRenderButton(image, popupVideoButtonWidget.Button.Frame, ratioPoint, false, popupVideoButtonWidget.Button.IconVisible);

								AddAnimationShadowToGrid(grid, gridInteractive);

								// The player and its decrypted source are prepared when the widget
								// is built, not when it is tapped.
								ObCryptographyManager _crypt = new ObCryptographyManager();
                                PlayerPage player = new PlayerPage();
                                player.Source(_crypt.DecryptMediaElement(path));
                                // With RunWhenActive, the player plays and shows as soon as the
                                // page's widgets are built; otherwise the button tap starts it.
                                if (popupVideoButtonWidget.RunWhenActive)
                                {
                                    player.Play();
                                    player.Show();
                                }
                                else
                                {
                                    _irPageLinkWidget.TappedInteractive += delegate
                                    {
                                        player.Play();
                                        player.Show();
                                    };
                                }
                            }
                        }
                    }
                }
                #endregion

                #region EmbeddedVideoWidget
                if (nameWidget == "EmbeddedVideoWidget")
                {
                    EmbeddedVideoWidget embeddedVideoWidget = (EmbeddedVideoWidget)item;

                    if (embeddedVideoWidget != null)
                    {
                        // The Id is used as the video file name inside the Interactive folder.
                        if (embeddedVideoWidget.Id != null)
                        {
                            if (embeddedVideoWidget.Button != null)
                            {
                                string path = Environment.CurrentDirectory + "\\" + pdfModel.code + "\\Interactive\\" + embeddedVideoWidget.Id;

                                ObIOManager io = new ObIOManager();
                                if (io.CheckFileExist(path))
                                {
                                    IrPageLinkWidget _irPageLinkWidget = new IrPageLinkWidget();

                                    Grid grid = _irPageLinkWidget.CalculateRenderButton(image, embeddedVideoWidget.Button.Frame, ratioPoint);

									MediaElement video = null;
									if (embeddedVideoWidget.RunWhenActive)
									{
										// Every MediaElement is removed first, so at most one
										// media element plays in each widget grid. Embedded video
										// and audio share this rule.
										RemoveInteractiveByType<MediaElement>(gridInteractive);

										video = new IrEmbeddedVideoWidget().CalculateRenderEmbeddedVideo(image, embeddedVideoWidget.Button.Frame, ratioPoint, pdfModel.code, embeddedVideoWidget.Id);
										gridInteractive.Children.Add(video);
										video.Play();
									}
									else
									{
										_irPageLinkWidget.TappedInteractive += delegate
										{
											RemoveInteractiveByType<MediaElement>(gridInteractive);

											video = new IrEmbeddedVideoWidget().CalculateRenderEmbeddedVideo(image, embeddedVideoWidget.Button.Frame, ratioPoint, pdfModel.code, embeddedVideoWidget.Id);
											gridInteractive.Children.Add(video);
											video.Play();
										};
									}

									AddAnimationShadowToGrid(grid, gridInteractive);
								}
							}
                        }
                    }
                }
                #endregion

                #region AudioPlayerWidget
                if (nameWidget == "AudioPlayerWidget")
                {
                    AudioPlayerWidget audioPlayerWidget = (AudioPlayerWidget)item;

                    if (audioPlayerWidget != null)
                    {
                        if (audioPlayerWidget.AudioFileName != null)
                        {
                            if (audioPlayerWidget.Button != null)
                            {
                                string path = Environment.CurrentDirectory + "\\" + pdfModel.code + "\\Interactive\\" + audioPlayerWidget.AudioFileName;

                                ObIOManager io = new ObIOManager();
                                if (io.CheckFileExist(path))
                                {
                                    IrPageLinkWidget _irPageLinkWidget = new IrPageLinkWidget();

                                    Grid grid = _irPageLinkWidget.CalculateRenderButton(image, audioPlayerWidget.Button.Frame, ratioPoint);

									MediaElement video = null;
									if (audioPlayerWidget.RunWhenActive)
									{
										RemoveInteractiveByType<MediaElement>(gridInteractive);

										// Audio reuses the embedded video builder with the audio
										// file name, so it also becomes a MediaElement in the
										// grid.
										video = new IrEmbeddedVideoWidget().CalculateRenderEmbeddedVideo(image, audioPlayerWidget.Button.Frame, ratioPoint, pdfModel.code, audioPlayerWidget.AudioFileName);
										gridInteractive.Children.Add(video);
										video.Play();
									}
									else
									{
										_irPageLinkWidget.TappedInteractive += delegate
										{
											RemoveInteractiveByType<MediaElement>(gridInteractive);

											video = new IrEmbeddedVideoWidget().CalculateRenderEmbeddedVideo(image, audioPlayerWidget.Button.Frame, ratioPoint, pdfModel.code, audioPlayerWidget.AudioFileName);
											gridInteractive.Children.Add(video);
											video.Play();
										};
									}

									AddAnimationShadowToGrid(grid, gridInteractive);
								}
							}
                        }
                    }
                }
                #endregion

                #region ImageView360Widget
                if (nameWidget == "ImageView360Widget")
                {
                    ImageView360Widget imageView360Widget = (ImageView360Widget)item;

                    if (imageView360Widget != null)
                    {
                        if (imageView360Widget.Frame != null)
                        {
                            ObIOManager io = new ObIOManager();

                            bool allExist = true;
                            // As with slideshows, all image files must exist or the widget is
                            // skipped.
                            foreach (string imgNames in imageView360Widget.ImageFilenameList)
                            {
                                string path = Environment.CurrentDirectory + "\\" + pdfModel.code + "\\Interactive\\" + imgNames;

                                if (!io.CheckFileExist(path))
                                {
                                    allExist = false;
                                    break;
                                }
                            }

                            if (allExist)
                            {
                                // The 360 view is added directly, without a button or shadow.
                                Canvas _image = new IrImageView360Widget().CalculateRenderImageView360(image, imageView360Widget.Frame, ratioPoint, imageView360Widget.ImageFilenameList, pdfModel.code);
                                if (_image != null)
                                    gridInteractive.Children.Add(_image);
                            }
                        }
                    }
                }
                #endregion
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Removes the children of grid whose runtime type is exactly T, so subclasses of T stay.
        /// Matches are collected first because removing from Children while enumerating it would
        /// throw.
        /// </summary>
        void RemoveInteractiveByType<T>(Grid grid)
        {
            try
            {
                List<T> tmpList = new List<T>();
                Type type = typeof(T);
                foreach (var item in grid.Children)
                {
                    if (item.GetType() == type)
                    {
                        try
                        {
                            T _item = (T)item;
                            if (_item != null)
                            {
                                tmpList.Add(_item);
                            }
                        }
                        catch (Exception err)
                        {
                            MessageBox.Show(err.Message);
                        }
                    }
                }

                if (tmpList != null)
                {
                    if (tmpList.Count > 0)
                    {
                        foreach (T item in tmpList)
                        {
                            // T is unconstrained, so each match is cast back to UIElement for
                            // removal.
                            grid.Children.Remove(item as UIElement);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Adds the shadow image into the button grid, then adds the button grid to the page's
        /// widget layer.
        /// </summary>
        void AddAnimationShadowToGrid(Grid buttonInteractive, Grid gridInteractive)
        {
            IrShadowInteractive irShadow = new IrShadowInteractive();
            buttonInteractive.Children.Add(new IrShadowInteractive().CreateImage());
            gridInteractive.Children.Add(buttonInteractive);
        }

        /// <summary>
        /// The two effect instances from the constructor are reused on every call. Any mode other
        /// than SEPIA or NIGHT removes the effect from gridMain.
        /// </summary>
        public void SetFilter(FILTER_MODE filter)
        {
            try
            {
                this.filterMode = filter;

                if (filterMode == FILTER_MODE.SEPIA)
                {
                    gridMain.Effect = _sepiaEffect;
                }
                else if (filterMode == FILTER_MODE.NIGHT)
                {
                    gridMain.Effect = _invertEffect;
                }
                else
                {
                    gridMain.Effect = null;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Sets FlowDirection on stackMain. Values other than the two enum members leave it
        /// unchanged, and exceptions are ignored.
        /// </summary>
        public void SetDirectionPage(DIRECTION_MODE directionMode)
        {
            try
            {
                if (directionMode == DIRECTION_MODE.LEFT_TO_RIGHT)
                {
                    stackMain.FlowDirection = FlowDirection.LeftToRight;
                }
                else if (directionMode == DIRECTION_MODE.RIGHT_TO_LEFT)
                {
                    stackMain.FlowDirection = FlowDirection.RightToLeft;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
