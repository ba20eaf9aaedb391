/*
 * Base class for plist widgets, giving subclasses two text parsers. One turns a frame string into
 * a RectInteractive, and the other turns a colour string with 0–1 channels into a WPF Color. Both
 * return an all-zero value for null input; otherwise they cut the text at fixed character offsets.
 */
using TornemexMeWPF.Utility;
using DorvoMex.Utility;
using System;
using System.Windows.Media;

namespace DorvoMex.Data.Plist
{
    public abstract class Widgets
    {
        /// <summary>
        ///  {{x, y}, {w, h}}
        /// </summary>
        public RectInteractive GetFrame(string frame)
        {
            RectInteractive rect = new RectInteractive();

            if (frame == null)
            {
                rect.X = 0;
                rect.Y = 0;
                rect.Width = 0;
                rect.Height = 0;
                return rect;
            }

            string[] list = frame.Split(',');

            // Splitting "{{10, 20}, {30, 40}}" on commas gives "{{10", " 20}", " {30" and " 40}}".
            // The substrings strip the braces to give 10, 20, 30 and 40, which relies on one space
            // after each comma.
            rect.X = Convert.ToDouble(list[0].Substring(2));
            rect.Y = Convert.ToDouble(list[1].Substring(0, list[1].Length - 1));
            rect.Width = Convert.ToDouble(list[2].Substring(2));
            rect.Height = Convert.ToDouble(list[3].Substring(0, list[3].Length - 2));
            return rect;
        }

        /// <summary>
        ///  {r, g, b, a} with 0 - 1 number.
        /// </summary>
        public Color ColorConvert(string color)
        {
            Color newColor = new Color();
            if(color == null)
            {
                newColor.R = 0;
                newColor.G = 0;
                newColor.B = 0;
                newColor.A = 0;
                return newColor;
            }

            string[] list = color.Trim().Split(',');

            // For "{1, 0.5, 0, 1}" this gives 255, 127.5, 0 and 255. Convert.ToByte rounds 127.5
            // to 128, and a channel that scales past 255 throws an OverflowException.
            double r = (Convert.ToDouble(list[0].Substring(1)) * 255);
            double g = (Convert.ToDouble(list[1]) * 255);
            double b = (Convert.ToDouble(list[2]) * 255);

            double a = (Convert.ToDouble(list[3].Substring(0, list[3].Length - 1)) * 255);

            newColor.R = Convert.ToByte(r);
            newColor.G = Convert.ToByte(g);
            newColor.B = Convert.ToByte(b);
            newColor.A = Convert.ToByte(a);

            return newColor;
        }
    }
}
