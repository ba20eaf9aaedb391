using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorvoMex.Utility;

namespace DorvoMex.Interactive
{
    /// <summary>
    /// Works out how page points map to screen units for a shown page image, and places the
    /// widget controls over that image.
    /// </summary>
    public static class CalculateRatioInteractive
    {
        /// <summary>
        /// Returns the shown image's size over the reference size, per axis. The reference is the
        /// page's crop box, or the media box where the crop box is empty, or docWidth/docHeight
        /// where both are empty. When isSubWidget is true (the sub-widgets of a scrolling image,
        /// whose frames are in that image's pixels) the reference is docWidth x docHeight.
        /// A component is 0 when a size is unknown, which callers treat as "no overlay".
        /// </summary>
        public static Point GetRatio(Image image, double docWidth, double docHeight, RectInteractive mediaBox, RectInteractive cropBox, bool isSubWidget = false)
        {
            try
            {
                Size shown = GetShownSize(image);

                double refWidth = docWidth;
                double refHeight = docHeight;
                if (!isSubWidget)
                {
                    refWidth = PickSize(cropBox != null ? cropBox.Width : 0, mediaBox != null ? mediaBox.Width : 0, docWidth);
                    refHeight = PickSize(cropBox != null ? cropBox.Height : 0, mediaBox != null ? mediaBox.Height : 0, docHeight);
                }

                if (shown.Width <= 0 || shown.Height <= 0 || refWidth <= 0 || refHeight <= 0)
                {
                    return new Point(0, 0);
                }
                return new Point(shown.Width / refWidth, shown.Height / refHeight);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return new Point(0, 0);
            }
        }

        /// <summary>
        /// Puts a control over the image at frame times ratio: its Margin starts at the image's
        /// own position in their shared parent, and it is aligned Left/Top so the Margin is the
        /// offset.
        /// </summary>
        public static void PlaceAtFrame(FrameworkElement element, Image image, RectInteractive frame, Point ratio)
        {
            Point origin = GetOrigin(image);

            element.HorizontalAlignment = HorizontalAlignment.Left;
            element.VerticalAlignment = VerticalAlignment.Top;
            element.Margin = new Thickness(origin.X + frame.X * ratio.X, origin.Y + frame.Y * ratio.Y, 0, 0);
            element.Width = Math.Max(0, frame.Width * ratio.X);
            element.Height = Math.Max(0, frame.Height * ratio.Y);
        }

        /// <summary>
        /// The top-left corner of the image in its parent: the laid-out position when there is
        /// one, otherwise its Margin (a control that was just created has not been arranged yet).
        /// </summary>
        static Point GetOrigin(Image image)
        {
            if (image == null)
            {
                return new Point(0, 0);
            }

            UIElement parent = VisualTreeHelper.GetParent(image) as UIElement;
            if (parent != null && image.IsArrangeValid && image.ActualWidth > 0)
            {
                return image.TranslatePoint(new Point(0, 0), parent);
            }
            return new Point(image.Margin.Left, image.Margin.Top);
        }

        /// <summary>
        /// ActualWidth/ActualHeight once laid out, else Width/Height. With only one side set
        /// (the page image gets a Height), the other follows the source's aspect ratio, as
        /// Stretch Uniform shows it.
        /// </summary>
        static Size GetShownSize(Image image)
        {
            if (image == null)
            {
                return new Size(0, 0);
            }

            double width = image.ActualWidth > 0 ? image.ActualWidth : image.Width;
            double height = image.ActualHeight > 0 ? image.ActualHeight : image.Height;
            if (double.IsNaN(width)) width = 0;
            if (double.IsNaN(height)) height = 0;

            ImageSource source = image.Source;
            if (source != null && source.Width > 0 && source.Height > 0)
            {
                if (width <= 0 && height > 0)
                    width = height * source.Width / source.Height;
                else if (height <= 0 && width > 0)
                    height = width * source.Height / source.Width;
            }
            return new Size(width, height);
        }

        static double PickSize(double cropSize, double mediaSize, double docSize)
        {
            if (cropSize > 0)
                return cropSize;
            if (mediaSize > 0)
                return mediaSize;
            return docSize;
        }
    }
}
