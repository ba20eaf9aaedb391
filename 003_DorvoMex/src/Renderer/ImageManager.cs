using System;
using System.IO;
using System.Windows.Media.Imaging;
using DorvoMex.Utility;

namespace DorvoMex.Renderer
{
    public class ImageManager
    {
        /// <summary>
        /// Writes the bitmap as a JPEG encrypted with the machine key, the form that
        /// ObCryptographyManager.DecryptBitmapImage reads. False when there is no bitmap or the
        /// write fails.
        /// </summary>
        public bool SaveBitmapImageToJpeg(BitmapSource bitmap, string path)
        {
            try
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    new ObIOManager().WriteFiletoDisk(path, stream.ToArray(), true);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
