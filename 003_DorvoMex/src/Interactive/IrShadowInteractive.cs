using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DorvoMex.Interactive
{
    /// <summary>
    /// The "animation shadow" laid inside a button: a soft glow that fades in and out a few times
    /// when the page is shown, so the reader sees where the buttons are, and then stays hidden.
    /// </summary>
    public class IrShadowInteractive
    {
        /// <summary>
        /// Fade-in time of one pulse; each pulse fades back out in the same time.
        /// </summary>
        readonly TimeSpan PulseDuration = TimeSpan.FromMilliseconds(600);
        readonly int PulseCount = 3;

        public Image CreateImage()
        {
            try
            {
                // Clear in the middle and tinted towards the edges, drawn in a unit square that
                // Stretch Fill scales to the button.
                RadialGradientBrush brush = new RadialGradientBrush();
                brush.GradientStops.Add(new GradientStop(Color.FromArgb(0x10, 0x33, 0x99, 0xFF), 0.0));
                brush.GradientStops.Add(new GradientStop(Color.FromArgb(0x90, 0x33, 0x99, 0xFF), 1.0));

                GeometryDrawing drawing = new GeometryDrawing(brush, null, new RectangleGeometry(new Rect(0, 0, 1, 1)));
                DrawingImage source = new DrawingImage(drawing);
                source.Freeze();

                Image image = new Image();
                image.Source = source;
                image.Stretch = Stretch.Fill;
                image.IsHitTestVisible = false;
                image.Opacity = 0;

                // The pulse starts when the button is on screen, not when it is built.
                image.Loaded += (s, e) =>
                {
                    DoubleAnimation pulse = new DoubleAnimation(0, 1, PulseDuration);
                    pulse.AutoReverse = true;
                    pulse.RepeatBehavior = new RepeatBehavior(PulseCount);
                    image.BeginAnimation(UIElement.OpacityProperty, pulse);
                };
                return image;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return null;
            }
        }
    }
}
