using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DorvoMex.Utility;

namespace DorvoMex.Interactive
{
    /// <summary>
    /// A clickable area over the page at a widget's button frame. What a click does is up to the
    /// subscriber of TappedInteractive.
    /// </summary>
    public class IrPageLinkWidget
    {
        /// <summary>
        /// Raised on a left click of the button, with this object as sender.
        /// </summary>
        public event EventHandler TappedInteractive;

        public Grid CalculateRenderButton(Image image, RectInteractive frame, Point ratio)
        {
            return CalculateRenderButton(image, frame, ratio, true, false);
        }

        /// <summary>
        /// isHighlight draws the button area with a light translucent fill and a thin border, so
        /// it stays visible after the shadow animation ends; iconVisible puts a play triangle in
        /// the middle.
        /// </summary>
        public Grid CalculateRenderButton(Image image, RectInteractive frame, Point ratio, bool isHighlight, bool iconVisible)
        {
            try
            {
                Grid grid = new Grid();
                CalculateRatioInteractive.PlaceAtFrame(grid, image, frame, ratio);

                // A transparent background still takes clicks; a null one would not.
                grid.Background = Brushes.Transparent;
                grid.Cursor = Cursors.Hand;

                if (isHighlight)
                {
                    Border highlight = new Border();
                    highlight.Background = new SolidColorBrush(Color.FromArgb(0x33, 0xFF, 0xFF, 0xFF));
                    highlight.BorderBrush = new SolidColorBrush(Color.FromArgb(0x80, 0xFF, 0xFF, 0xFF));
                    highlight.BorderThickness = new Thickness(1);
                    highlight.IsHitTestVisible = false;
                    grid.Children.Add(highlight);
                }

                if (iconVisible)
                {
                    grid.Children.Add(CreatePlayIcon(grid.Width, grid.Height));
                }

                grid.MouseLeftButtonUp += Grid_MouseLeftButtonUp;
                return grid;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return null;
            }
        }

        /// <summary>
        /// A right-pointing triangle, 40% of the button's shorter side, centred in the button.
        /// </summary>
        Polygon CreatePlayIcon(double width, double height)
        {
            double size = Math.Max(8, Math.Min(width, height) * 0.4);

            Polygon triangle = new Polygon();
            triangle.Points = new PointCollection
            {
                new Point(0, 0),
                new Point(0, size),
                new Point(size * 0.87, size / 2)
            };
            triangle.Fill = new SolidColorBrush(Color.FromArgb(0xCC, 0xFF, 0xFF, 0xFF));
            triangle.Stroke = new SolidColorBrush(Color.FromArgb(0x99, 0x00, 0x00, 0x00));
            triangle.StrokeThickness = 1;
            triangle.HorizontalAlignment = HorizontalAlignment.Center;
            triangle.VerticalAlignment = VerticalAlignment.Center;
            triangle.IsHitTestVisible = false;
            return triangle;
        }

        void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                EventHandler handler = TappedInteractive;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                    e.Handled = true;
                }
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
    }
}
