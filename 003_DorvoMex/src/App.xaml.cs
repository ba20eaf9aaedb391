using System;
using System.Windows;
using DorvoMex.Controller;
using DorvoMex.Model;
using DorvoMex.Utility;
using DorvoMex.View;

namespace DorvoMex
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// The service of the open book, which picks the watermark.
        /// </summary>
        public static ReaderModel.APPCODE_TYPE appType;
        public static PlistObjectParsing plObjParsing;

        /// <summary>
        /// DorvoMex.exe CODE opens the book that the adapter prepared in
        /// &lt;cwd&gt;\CODE\readerInfo.txt.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                string code = e.Args[0];
                ReaderModel readerInfo = ReaderController.ReadFileInfo<ReaderModel>(code, "readerInfo.txt");
                ReaderPage readerPage = new ReaderPage();
                readerPage.SetReaderPage(readerInfo, code);
                readerPage.Show();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Tornemex Reader");
                Shutdown();
            }
        }
    }
}
