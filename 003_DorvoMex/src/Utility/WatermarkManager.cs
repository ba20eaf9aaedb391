using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using DorvoMex.Model;

namespace DorvoMex.Utility
{
    public class WatermarkManager
    {
        /// <summary>
        /// The watermark of the service the book comes from, shown beneath pages and previews.
        /// </summary>
        public static ImageSource GetWatermark(ReaderModel.APPCODE_TYPE appType)
        {
            string name = "watermarkRed";
            if (appType == ReaderModel.APPCODE_TYPE.ME)
                name = "watermarkMe";
            else if (appType == ReaderModel.APPCODE_TYPE.DallaRixService)
                name = "watermarkTK";
            return new BitmapImage(new Uri(string.Format("/DorvoMex;component/Asset/Watermark/{0}.png", name), UriKind.Relative));
        }
    }
}
