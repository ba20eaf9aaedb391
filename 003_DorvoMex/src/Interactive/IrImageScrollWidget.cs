/*
 * Builds an empty ScrollViewer placed and sized over the page image at the widget's frame scaled
 * by ratio; its scrollbars appear only when the content the caller adds is larger than that area.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using DorvoMex.Utility;

namespace DorvoMex.Interactive
{
    /// <summary>
    /// The scrolling area of an ImageScrollWidget; the caller fills its Content.
    /// </summary>
    public class IrImageScrollWidget
    {
        public ScrollViewer CalculateRenderButton(Image image, RectInteractive frame, Point ratio)
        {
            try
            {
                ScrollViewer scroll = new ScrollViewer();
                CalculateRatioInteractive.PlaceAtFrame(scroll, image, frame, ratio);
                scroll.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                scroll.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                return scroll;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                // On any failure the error is shown and null is returned, so a caller must check
                // the result before adding it.
                return null;
            }
        }
    }
}
