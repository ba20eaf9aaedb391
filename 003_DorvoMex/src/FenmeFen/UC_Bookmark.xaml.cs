/*
 * Shows one bookmark as a card with its page name, description, short modified date, a decrypted
 * thumbnail and a watermark. The bookmark arrives either through the DataContext or through a
 * direct SetBookmark call, which fills the text fields and then loads the image. User actions do
 * not change any list themselves: tapping, editing the description and clicking remove each raise
 * an event whose sender is the stored bookmark, leaving the owner to act on it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using DorvoMex.Model;
using DorvoMex.Utility;

namespace DorvoMex.FenmeFen
{
    /// <summary>
    /// Interaction logic for UC_Bookmark.xaml
    /// </summary>
    public partial class UC_Bookmark : UserControl
    {
        
        /// <summary>
        /// Shared by all handlers and passed as the event sender; it stays null until SetBookmark
        /// runs.
        /// </summary>
        public BookmarkItemObject bookmarkModel;

        /// <summary>
        /// Each of these events is raised with the bookmark as sender and null event arguments.
        /// </summary>
        public event EventHandler<MouseButtonEventArgs> Tapped;
        public event EventHandler Modified;
        public event EventHandler Remove;

        public UC_Bookmark()
        {
            this.InitializeComponent();
            this.Loaded += UC_Bookmark_Loaded;
            this.DataContextChanged += new DependencyPropertyChangedEventHandler(UC_Bookmark_DataContextChanged);
        }

        private void UC_Bookmark_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                BookmarkItemObject bookmarkInfo = this.DataContext as BookmarkItemObject;
                // Only the first non-null bookmark from the DataContext is applied, so later
                // DataContext changes are ignored once a model is stored; calling SetBookmark
                // directly still replaces it.
                if (bookmarkInfo != null && bookmarkModel == null)
                {
                    SetBookmark(bookmarkInfo);
                }
            }
            catch (Exception) { }
        }

        private void UC_Bookmark_Loaded(object sender, RoutedEventArgs e)
        {
            imgWatermark.Source = WatermarkManager.GetWatermark(App.appType);
        }

        public void SetBookmark(BookmarkItemObject bookmarkInfo)
        {
            try
            {
                bookmarkModel = bookmarkInfo;
                // The model is stored even when pageName is null, but then no field is filled and
                // no image is loaded.
                if (bookmarkModel != null && bookmarkModel.pageName != null)
                {
                    tbIndex.Text = bookmarkModel.pageName;
                    textBoxDescription.Text = bookmarkModel.description;
                    // Only the date part is shown, so two edits on the same day look alike.
                    tbDateTime.Text = bookmarkModel.modified.ToShortDateString();

                    SetImage();
                }
            }
            catch (Exception) { }
        }

        public void SetImage()
        {
            try
            {
                if (bookmarkModel != null && bookmarkModel.pathImage != null)
                {
                    ObIOManager IOManager = new ObIOManager();
                    ObCryptographyManager CryptographyManager = new ObCryptographyManager();

                    // If the file is missing, imgBookmark keeps whatever source it already had.
                    if (IOManager.CheckFileExist(bookmarkModel.pathImage))
                    {
                       BitmapImage bmp= CryptographyManager.DecryptBitmapImage(bookmarkModel.pathImage, 80, 100);
                        if (bmp != null)
                        {
                            imgBookmark.Source = bmp;
                        }
                        bmp = null;
                    }
                    IOManager = null;
                    CryptographyManager = null;

                    GC.WaitForPendingFinalizers();
                    GC.Collect();
                }
            }
            catch (Exception) { }
        }

        private void Bookmark_Tapped(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (Tapped != null)
                {
                    Tapped(bookmarkModel, null);
                }
            }
            catch (Exception) { }
        }

        private void textBoxDescription_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBoxDescription = sender as TextBox;
                if (textBoxDescription != null && textBoxDescription.Text != null && bookmarkModel != null)
                {
                    // If the stored description is null, any text counts as a change, even an
                    // empty one; with description "a" and text "a", nothing is raised.
                    if (!textBoxDescription.Text.Equals(bookmarkModel.description))
                    {
                        bookmarkModel.description = textBoxDescription.Text;
                        // The new timestamp is saved to the model, but tbDateTime is not refreshed
                        // here.
                        bookmarkModel.modified = DateTime.Now;
                        if (Modified != null)
                        {
                            Modified(bookmarkModel, null);
                        }
                    }
                }
            }
            catch (Exception) { }
        }

        private void tbRemoveBookmark_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Raised even if no bookmark was set, in which case the sender is null.
                if (Remove != null)
                {
                    Remove(bookmarkModel, null);
                }
            }
            catch (Exception) { }
        }
    }
}
