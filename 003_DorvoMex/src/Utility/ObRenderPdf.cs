/*
 * Renders pages of an encrypted PDF to WPF bitmaps through MuPDFLib. InitializeDoc must run first:
 * it decrypts the file, opens it, and stores the page size in docWidth and docHeight. Render uses
 * that size to scale output to a target height. Crop uses it to turn a page's insets, read from a
 * parsed plist, into pixel offsets, and trims Render's bitmap by them.
 */
using MuPDFLib;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace DorvoMex.Utility
{
    public class ObRenderPdf
    {
        /// <summary>
        /// Horizontal and vertical resolution handed to GetWriteableBitmap in Render.
        /// </summary>
        public double dpiX = 72;
        public double dpiY = 72;
        public double docWidth { get; set; }
        public double docHeight { get; set; }
        public MuPDF doc { get; set; }

        /// <summary>
        /// Reads the whole file, decrypts it with ObCryptographyManager keyed by
        /// ObHardwareManager.Value(), and opens the decrypted bytes in memory. Any exception is
        /// caught, so on failure doc keeps its earlier value and the sizes are left as they were.
        /// </summary>
        public void InitializeDoc(string path)
        {
            try
            {
                ObCryptographyManager ObCryptM = new ObCryptographyManager();
                var lFileBuffer = System.IO.File.ReadAllBytes(path);
                if (lFileBuffer != null)
                {
                    lFileBuffer = ObCryptM.DecryptFile(lFileBuffer, ObHardwareManager.Value());
                    this.doc = new MuPDF(lFileBuffer, "");
                    // Page 1 is selected before Height and Width are read below, so docWidth and
                    // docHeight describe the first page.
                    this.doc.Page = 1;
                    this.doc.AntiAlias = true;
                    lFileBuffer = null;
                }

                if (this.doc != null)
                {
                    this.docHeight = this.doc.Height;
                    this.docWidth = this.doc.Width;
                }
            }
            catch (System.Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns null when no document is loaded. Only ThreadAbortException is caught, so other
        /// rendering errors reach the caller.
        /// </summary>
        public BitmapSource Render(double zoomFactor, double height)
        {
            try
            {
                if (this.doc != null)
                {
                    // Calculate factor of scaling zoom needs 
                    double s = (double)(height * (double)zoomFactor) / (double)docHeight;
                    // Calculate dimensions so we don't end up with fractional dimensions (this slightly modifies the zoom factor).
                    int w = (int)(s * docWidth);
                    // Example: height 800, zoomFactor 1.5, docHeight 600 and docWidth 450 give s =
                    // 2, so w = 900 and h = 1200; the int casts drop any fraction.
                    int h = (int)(s * docHeight);

                    BitmapSource bmOutput = this.doc.GetWriteableBitmap(
                        w, h,
                        (float)this.dpiX, (float)this.dpiY,
                        0, RenderType.RENDER_COLOR,
                        false, false, 0
                        );

                    return bmOutput;
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                return null;
            }
            return null;
        }

        /// <summary>
        /// Looks for pageIndex among the keys of the parsed Pages entry and stops at the first
        /// match. It crops only when that page has PageInsets with at least one positive side.
        /// Otherwise, or when anything throws, it returns the input bitmap unchanged.
        /// </summary>
        public BitmapSource Crop(BitmapSource wb, string pageIndex, PlistObjectParsing plObjParsing)
        {
            try
            {
                if (wb != null && plObjParsing != null)
                {
                    dynamic pagesProperty = plObjParsing.plParsing["Pages"];
                    if ((pagesProperty != null) && (pagesProperty.Count > 0))
                    {
                        foreach (dynamic pages in pagesProperty)
                        {
                            if (pages.Key == pageIndex)
                            {
                                dynamic valueProperty = pages.Value;
                                dynamic pageInsetsProp = valueProperty["PageInsets"];
                                if (pageInsetsProp != null)
                                {
                                    int left = (int)pageInsetsProp["Left"];
                                    int right = (int)pageInsetsProp["Right"];
                                    int top = (int)pageInsetsProp["Top"];
                                    int bottom = (int)pageInsetsProp["Bottom"];

                                    if ((left > 0) || (right > 0) || (top > 0) || (bottom > 0))
                                    {
                                        // Both ratios reduce to bitmap pixels per document unit,
                                        // since the *100 and /100 cancel. Example: PixelWidth 1200
                                        // and docWidth 600 give 2, so Left 10 and Right 20 yield x
                                        // = 20 and width 1200 - 60 = 1140.
                                        double percentageOfWidthToWidth = ((double)wb.PixelWidth * 100d / (double)this.docWidth) / 100d;
                                        double percentageOfHeightToHeight = ((double)wb.PixelHeight * 100d / (double)this.docHeight) / 100d;

                                        var pixelLeftOffset = (double)percentageOfWidthToWidth * (double)left;
                                        var pixelRightOffset = (double)percentageOfWidthToWidth * (double)right;
                                        var pixelTopOffset = (double)percentageOfHeightToHeight * (double)top;
                                        var pixelBottomffset = (double)percentageOfHeightToHeight * (double)bottom;
                                        CroppedBitmap croppedBitmap = new CroppedBitmap(wb,
                                                new Int32Rect(
                                                (int)pixelLeftOffset,
                                                (int)pixelTopOffset,
                                                (int)(wb.PixelWidth - (pixelRightOffset + pixelLeftOffset)),
                                                (int)(wb.PixelHeight - (pixelBottomffset + pixelTopOffset))
                                                )
                                            );

                                        wb = null;
                                        return croppedBitmap;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {

            }
            return wb;
        }
    }
}
