using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DorvoMex.FenmeFen;
using DorvoMex.Utility;

namespace DorvoMex.Interactive
{
    /// <summary>
    /// The popup a slideshow button opens: a UC_SlideShow holding the widget's images.
    /// </summary>
    public class IrSlideshowButtonWidget
    {
        /// <summary>
        /// popupStyle 0 shows the popup at the widget's popup frame; any other value (or a frame
        /// with no size) makes it cover the whole overlay it is added to. Missing files are left
        /// out; returns null when no image is left.
        /// </summary>
        public UC_SlideShow CalculateRenderSlideshowButton(Image image, RectInteractive frame, Point ratio, ObservableCollection<string> imageFileNames, string code, int popupStyle)
        {
            try
            {
                if (imageFileNames == null)
                {
                    return null;
                }

                ObIOManager io = new ObIOManager();
                ObCryptographyManager crypt = new ObCryptographyManager();
                List<BitmapImage> images = new List<BitmapImage>();
                foreach (string fileName in imageFileNames)
                {
                    string path = Environment.CurrentDirectory + "\\" + code + "\\Interactive\\" + fileName;
                    if (io.CheckFileExist(path))
                    {
                        images.Add(crypt.DecryptBitmapImage(path, 0, 0));
                    }
                }
                if (images.Count == 0)
                {
                    return null;
                }

                UC_SlideShow slideShow = new UC_SlideShow();
                slideShow.SetImages(images);

                bool hasFrame = frame != null && frame.Width > 0 && frame.Height > 0;
                if (popupStyle == 0 && hasFrame)
                {
                    CalculateRatioInteractive.PlaceAtFrame(slideShow, image, frame, ratio);
                }
                else
                {
                    slideShow.HorizontalAlignment = HorizontalAlignment.Stretch;
                    slideShow.VerticalAlignment = VerticalAlignment.Stretch;
                }
                return slideShow;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return null;
            }
        }
    }
}
