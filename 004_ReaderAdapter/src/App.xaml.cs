using System;
using System.Configuration;
using System.IO;
using System.Windows;
using DallaRixService.LibraryService;
using DorvoMex.Controller;
using DorvoMex.Model;
using ReaderAdapter.Model;
using ReaderAdapter.View;
using TornemexPortable.Tornemex.Framework;

namespace ReaderAdapter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// ReaderAdapter.exe CODE [PREVIEW|ME_READER|TK_READER] [USERID] [book|magazine] [TITLE] [sample]
        /// opens a book through the library service of that type (PREVIEW, no user and book by default),
        /// under TITLE, and only its sample when the last word is sample. A book opened before keeps
        /// the page, page mode, filter and bookmarks saved in its readerInfo.txt. The library folder,
        /// its address and whether the reader runs in a process of its own come from App.config.
        /// </summary>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                string libraryFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["LibraryFolder"]));
                string libraryUrl = ConfigurationManager.AppSettings["LibraryUrl"];

                InitializeObject initializeObject = new InitializeObject();
                initializeObject.code = e.Args[0];
                initializeObject.appCodeTypeInfo = e.Args.Length > 1 ? (ReaderModel.APPCODE_TYPE)Enum.Parse(typeof(ReaderModel.APPCODE_TYPE), e.Args[1]) : ReaderModel.APPCODE_TYPE.PREVIEW;
                initializeObject.userId = e.Args.Length > 2 ? e.Args[2] : "";
                if (initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.PREVIEW)
                    initializeObject.serviceRed = new TornemexApplication(libraryFolder, libraryUrl);
                else if (initializeObject.appCodeTypeInfo == ReaderModel.APPCODE_TYPE.ME_READER)
                    initializeObject.serviceMe = new TornemexMeApplication(libraryFolder, libraryUrl);
                else
                    initializeObject.serviceDallaRixService = new ServiceV2(libraryFolder, libraryUrl);

                AdapterPage adapterPage = new AdapterPage();
                adapterPage.isAttachProcess = bool.Parse(ConfigurationManager.AppSettings["AttachProcess"]);
                adapterPage.Show();
                ReaderModel readerInfo = ReaderController.IsInfoExist(initializeObject.code, "readerInfo.txt")
                    ? ReaderController.ReadFileInfo<ReaderModel>(initializeObject.code, "readerInfo.txt") : new ReaderModel();
                adapterPage.SetInitialize(initializeObject, readerInfo.recentObject, readerInfo.bookmarkObject, e.Args.Length > 3 ? e.Args[3] : "book",
                    e.Args.Length > 4 ? e.Args[4] : null, e.Args.Length > 5 && e.Args[5] == "sample");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Tornemex Reader");
                Shutdown();
            }
        }
    }
}
