/*
 * A WPF window that plays one media file in a MediaElement, with its own title-bar buttons for
 * closing, minimizing, maximizing and dragging. A single image button toggles play and pause, and
 * mediaState remembers which way the next press goes. When media opens, the slider's range is set
 * to the length in milliseconds and a one-second timer copies the playback position onto the
 * slider. Moving the slider seeks the other way, either when a drag ends or through the
 * isTickSlider flag. On close, the timer and playback stop and mediaElement is set to null, which
 * the timer tick checks.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace LanneLin.View
{
    /// <summary>
    /// Of these values, the code compares only against PLAY; the others are written on pause, stop
    /// and media end.
    /// </summary>
    enum MEDIA_STATE
    {
       NONE ,
       PLAY ,
       STOP ,
       PAUSE 
    };
    /// <summary>
    /// Interaction logic for PlayerPage.xaml
    /// </summary>
    public partial class PlayerPage : Window
    {
        /// <summary>
        /// NONE means nothing has played yet, and btnPlay treats it like STOP or PAUSE: the next
        /// press plays.
        /// </summary>
        private MEDIA_STATE mediaState = MEDIA_STATE.NONE;
        /// <summary>
        /// Set when the mouse is released over the slider, then read and cleared by the next
        /// ValueChanged.
        /// </summary>
        private bool isTickSlider = false;
        /// <summary>
        /// One timer per window, created in mediaElement_MediaOpened and stopped in
        /// PlayerPage_Closed.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer _Timer;

        public PlayerPage()
        {
            this.InitializeComponent();
            // Runs after InitializeComponent because btnPlay and btnStop exist only once the XAML
            // has loaded.
            this.InitializeEvent();
 
        }

        public void InitializeEvent()
        {
            this.btnPlay.MouseLeftButtonUp += this.btnPlay_MouseLeftButtonUp;
            this.btnStop.MouseLeftButtonUp += this.btnStop_MouseLeftButtonUp;

            this.Closed += PlayerPage_Closed;
        }

        void PlayerPage_Closed(object sender, EventArgs e)
        {
            // The slider timer is stopped, and the element stopped and its source released before
            // the field is dropped.
            if (_Timer != null)
                _Timer.Stop();
            this.mediaElement.Stop();
            this.mediaElement.Source = null;
            mediaElement = null;
        }

        private void btnPlay_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Any state but PLAY starts playback and shows the pause icon; PLAY pauses and
                // shows the play icon again, so the image always shows what the next press will
                // do.
                if (this.mediaState != MEDIA_STATE.PLAY)
                {
                    this.mediaElement.Play();
                    this.mediaState = MEDIA_STATE.PLAY;
                    this.btnPlay.Source = new BitmapImage(new Uri(@"\LanneLin;component\Asset\Pause-100.png", UriKind.Relative));
                }
                else
                {
                    this.mediaElement.Pause();
                    this.mediaState = MEDIA_STATE.PAUSE;
                    this.btnPlay.Source = new BitmapImage(new Uri(@"\LanneLin;component\Asset\Play-100.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void btnStop_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Stop rewinds to the start, and PAUSE is not used here, so the next btnPlay press
            // plays from the beginning.
            this.mediaState = MEDIA_STATE.STOP;
            this.btnPlay.Source = new BitmapImage(new Uri(@"\LanneLin;component\Asset\Play-100.png", UriKind.Relative));
            this.mediaElement.Stop();
        }

        public void Source(Uri url)
        {
            try
            {
                // Loading a new source starts it at once, and the state is set to PLAY so the next
                // btnPlay press pauses.
                this.mediaElement.Source = url;
                this.mediaElement.Play();
                this.mediaState = MEDIA_STATE.PLAY;
            }
            catch (Exception ex)
            {
            }
        }

        public void Play()
        {
            try
            {
                this.mediaElement.Play();
            }
            catch (Exception ex)
            {
            }
        }

        public void Stop()
        {
            try
            {
                this.mediaElement.Stop();
            }
            catch (Exception ex)
            {
            }
        }

        private void mediaElement_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                // The slider works in milliseconds, so a 3-minute file gives a Maximum of 180000.
                // If the duration has no TimeSpan, as with a live stream, this line throws, the
                // catch returns and no timer is created.
                this.slider.Maximum = this.mediaElement.NaturalDuration.TimeSpan.TotalMilliseconds;
                //Initial Timer, one per window: the timer of an earlier source is stopped first
                if (_Timer != null)
                    _Timer.Stop();
                _Timer = new System.Windows.Threading.DispatcherTimer();
                // Days, hours, minutes and seconds, so the interval is 1 second and the slider
                // moves once per second.
                _Timer.Interval = new TimeSpan(0, 0, 0, 1);
                _Timer.Tick += (param0, param1) =>
                {
                    // The Closed handler stops this timer and sets mediaElement to null, so a tick
                    // still queued at closing does nothing.
                    if (mediaElement != null)
                    {
                        this.slider.Value = this.mediaElement.Position.TotalMilliseconds;
                    }
                };
                _Timer.Start();
            }catch (Exception ex)
            {
            }
        }

        private void mediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            this.mediaElement.Stop();
            this.mediaState = MEDIA_STATE.STOP;
            this.btnPlay.Source = new BitmapImage(new Uri(@"\LanneLin;component\Asset\Play-100.png", UriKind.Relative));
        }

        private void mediaElement_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            MessageBox.Show(e.ErrorException.Message, "Tornemex Player", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void Close_Windows(object sender, MouseButtonEventArgs e)
        {
            this.Close();
            System.Windows.Forms.Application.ExitThread();//Close ทั้งโปรแกรม
        }

        private void Restore_Windows(object sender, MouseButtonEventArgs e)
        {
            this.FullAndRestoreWindows();
        }

        private void Minimize_Windows(object sender, MouseButtonEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        private void Drag_Window(object sender, MouseButtonEventArgs e)
        {
            // The double-click test comes first, so a double-click with any button toggles
            // maximize; only a single left press starts DragMove, which needs the left button held
            // down.
            if (e.ClickCount == 2)
            {
                this.FullAndRestoreWindows();
            }
            else if (e.ChangedButton == MouseButton.Left)
            {
                this.DragMove();
            }
        }

        private void FullAndRestoreWindows()
        {
            try
            {
                // Only Normal maximizes; Maximized or Minimized return to Normal. The icon
                // switches to restore while maximized.
                if (this.WindowState == System.Windows.WindowState.Normal)
                {
                    this.WindowState = System.Windows.WindowState.Maximized;
                    this.imageFullWindows.Source = new BitmapImage(new Uri("/LanneLin;component/Asset/ChromeBar/imageRestoreWindowNew.png", UriKind.Relative));
                }
                else
                {
                    this.WindowState = System.Windows.WindowState.Normal;
                    this.imageFullWindows.Source = new BitmapImage(new Uri("/LanneLin;component/Asset/ChromeBar/imageFullWindowNew.png", UriKind.Relative));
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void Slider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // The slider value is cut to whole milliseconds, so 90500.7 seeks to 1:30.500.
            this.mediaElement.Position = new TimeSpan(0, 0, 0, 0, (int)this.slider.Value);
        }

        private void slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only the first value change after a mouse-up seeks, and it goes to the value from
            // before that change. The flag is then cleared, so later timer-driven changes move the
            // slider without seeking.
            if (this.isTickSlider)
            {
                this.mediaElement.Position = new TimeSpan(0, 0, 0, 0, (int)e.OldValue);
            }
            this.isTickSlider = false;
        }

        private void slider_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
          
            this.isTickSlider = true;
        }
    
    }
}
