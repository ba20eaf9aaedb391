using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DorvoMex.Utility;

namespace DorvoMex.Interactive
{
    /// <summary>
    /// An image from the Interactive folder, stretched to the widget's frame.
    /// </summary>
    public class IrImageWidget
    {
        /// <summary>
        /// Returns null when the file is not there (yet). The Source is the decrypted BitmapImage
        /// at its natural size, which callers read for the pixel size.
        /// </summary>
        public Image CalculateRenderImage(Image image, Point ratio, RectInteractive frame, string fileName, string code)
        {
            try
            {
                string path = Environment.CurrentDirectory + "\\" + code + "\\Interactive\\" + fileName;

                ObIOManager io = new ObIOManager();
                if (fileName == null || !io.CheckFileExist(path))
                {
                    return null;
                }

                BitmapImage bitmap = new ObCryptographyManager().DecryptBitmapImage(path, 0, 0);

                Image picture = new Image();
                picture.Source = bitmap;
                picture.Stretch = Stretch.Fill;
                CalculateRatioInteractive.PlaceAtFrame(picture, image, frame, ratio);
                return picture;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return null;
            }
        }
    }
}
