using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DorvoMex.Utility;

namespace DorvoMex.Interactive
{
    /// <summary>
    /// A player over the page at the widget's frame, for embedded video and for audio.
    /// </summary>
    public class IrEmbeddedVideoWidget
    {
        /// <summary>
        /// The player plays a decrypted temp copy of the Interactive file. LoadedBehavior is
        /// Manual, so nothing plays until the caller calls Play. Returns null when the file is
        /// missing.
        /// </summary>
        public MediaElement CalculateRenderEmbeddedVideo(Image image, RectInteractive frame, Point ratio, string code, string fileName)
        {
            try
            {
                string path = Environment.CurrentDirectory + "\\" + code + "\\Interactive\\" + fileName;

                ObIOManager io = new ObIOManager();
                if (fileName == null || !io.CheckFileExist(path))
                {
                    return null;
                }

                MediaElement media = new MediaElement();
                media.LoadedBehavior = MediaState.Manual;
                media.UnloadedBehavior = MediaState.Close;
                media.Stretch = Stretch.Uniform;
                CalculateRatioInteractive.PlaceAtFrame(media, image, frame, ratio);
                media.Source = new ObCryptographyManager().DecryptMediaElement(path);
                return media;
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
                return null;
            }
        }
    }
}
