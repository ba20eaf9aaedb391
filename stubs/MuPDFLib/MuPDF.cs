// Stand-in for the outside MuPDFLib assembly: MuPDF, a PDF page renderer, handing the work to the Docnet.Core
// package (pdfium). The rotation, the two flags, the number and AntiAlias are accepted and ignored: pdfium
// always anti-aliases, and the one caller passes 0, false, false and 0 for the rest.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Docnet.Core;
using Docnet.Core.Models;

namespace MuPDFLib
{
    public enum RenderType
    {
        RENDER_COLOR
    }

    public class MuPDF
    {
        private readonly byte[] _data;
        private readonly string _password;

        public MuPDF(byte[] data, string password)
        {
            _data = data;
            _password = password;
        }

        /// <summary>Current page, 1-based.</summary>
        public int Page { get; set; } = 1;

        public bool AntiAlias { get; set; }

        /// <summary>Current page width in points.</summary>
        public double Width
        {
            get { using (var doc = Open(1.0)) using (var page = doc.GetPageReader(Page - 1)) return page.GetPageWidth(); }
        }

        /// <summary>Current page height in points.</summary>
        public double Height
        {
            get { using (var doc = Open(1.0)) using (var page = doc.GetPageReader(Page - 1)) return page.GetPageHeight(); }
        }

        /// <summary>
        /// The current page, with its annotations, scaled to width x height pixels (give or take the pixel pdfium
        /// rounds), on white, as a frozen Bgra32 bitmap (so a bitmap rendered on a worker thread can be shown on
        /// the UI thread).
        /// </summary>
        public WriteableBitmap GetWriteableBitmap(int width, int height, float dpiX, float dpiY, int rotation,
            RenderType type, bool flag1, bool flag2, int number)
        {
            double scale = Math.Max(width / Width, height / Height);
            byte[] pixels;
            int rw, rh;
            using (var doc = Open(scale))
            using (var page = doc.GetPageReader(Page - 1))
            {
                rw = page.GetPageWidth();
                rh = page.GetPageHeight();
                pixels = page.GetImage(RenderFlags.RenderAnnotations);
            }

            // pdfium leaves the page transparent where nothing is drawn: lay the straight-alpha pixels on white.
            for (int i = 0; i < pixels.Length; i += 4)
            {
                int a = pixels[i + 3];
                for (int c = 0; c < 3; c++)
                    pixels[i + c] = (byte)((pixels[i + c] * a + 255 * (255 - a)) / 255);
                pixels[i + 3] = 255;
            }

            var bitmap = new WriteableBitmap(rw, rh, dpiX, dpiY, PixelFormats.Bgra32, null);
            bitmap.WritePixels(new Int32Rect(0, 0, rw, rh), pixels, rw * 4, 0);
            bitmap.Freeze();
            return bitmap;
        }

        private Docnet.Core.Readers.IDocReader Open(double scale)
        {
            return DocLib.Instance.GetDocReader(_data, _password, new PageDimensions(scale));
        }
    }
}
