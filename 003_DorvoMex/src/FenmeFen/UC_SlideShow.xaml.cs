using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace DorvoMex.FenmeFen
{
    /// <summary>
    /// Shows a slideshow's images over the page one at a time. "&lt;" and "&gt;" (or a click on
    /// the image, which goes forward) step through them, wrapping around; "X" removes the control
    /// from the panel it was added to.
    /// </summary>
    public partial class UC_SlideShow : UserControl
    {
        List<BitmapImage> _images = new List<BitmapImage>();
        int _index = 0;

        public UC_SlideShow()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Replaces the images and shows the first. The arrows are hidden when there is only one.
        /// </summary>
        public void SetImages(IList<BitmapImage> images)
        {
            try
            {
                _images = images != null ? new List<BitmapImage>(images) : new List<BitmapImage>();
                _index = 0;

                Visibility arrows = _images.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
                tbPrevious.Visibility = arrows;
                tbNext.Visibility = arrows;

                ShowCurrent();
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        void ShowCurrent()
        {
            imgSlide.Source = _images.Count > 0 ? _images[_index] : null;
        }

        void Step(int delta)
        {
            if (_images.Count == 0)
            {
                return;
            }
            _index = ((_index + delta) % _images.Count + _images.Count) % _images.Count;
            ShowCurrent();
        }

        private void imgSlide_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Step(1);
                e.Handled = true;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void tbPrevious_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Step(-1);
                e.Handled = true;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void tbNext_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Step(1);
                e.Handled = true;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }

        private void tbClose_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Panel parent = this.Parent as Panel;
                if (parent != null)
                {
                    parent.Children.Remove(this);
                }
                e.Handled = true;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
    }
}
