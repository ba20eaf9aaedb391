using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using DorvoMex.Model;
using DorvoMex.Utility;

namespace DorvoMex.FenmeFen
{
    /// <summary>
    /// Interaction logic for UC_Thumbnail.xaml
    /// </summary>
    public partial class UC_Thumbnail : UserControl
    {
        public PdfModel pdfModel;

        public UC_Thumbnail()
        {
            this.InitializeComponent();
            this.Loaded += UC_Thumbnail_Loaded;
        }

        private void UC_Thumbnail_Loaded(object sender, RoutedEventArgs e)
        {
            // The watermark sits under the thumbnail in the same grid and stays visible until the
            // page's preview has been downloaded.
            imgWatermark.Source = WatermarkManager.GetWatermark(App.appType);
        }

        public void SetThumbnail(PdfModel pdfModel)
        {
            try
            {
                this.pdfModel = pdfModel;
                if (this.pdfModel != null)
                {
                    tbPageName.Text = this.pdfModel.pageNameOne;
                    SetImage();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Shows the page's JPEG preview, which sits beside its PDF. Before the page is downloaded
        /// the file is missing and nothing changes; ReaderPage calls this again when the download
        /// of that page finishes.
        /// </summary>
        public void SetImage()
        {
            try
            {
                if (pdfModel != null && pdfModel.fileNamePageOne != null)
                {
                    string pathImage = String.Format(@"{0}\{1}\{2}", Environment.CurrentDirectory, pdfModel.code, pdfModel.fileNamePageOne.Replace(".pdf", ".jpg"));

                    ObIOManager IOManager = new ObIOManager();
                    if (IOManager.CheckFileExist(pathImage))
                    {
                        // The 80 and 100 match the 80x100 image grid in the XAML; change them
                        // together.
                        BitmapImage bmp = new ObCryptographyManager().DecryptBitmapImage(pathImage, 80, 100);
                        if (bmp != null)
                        {
                            imgThumbnail.Source = bmp;
                        }
                    }
                }
            }
            catch (Exception) { }
        }
    }
}
