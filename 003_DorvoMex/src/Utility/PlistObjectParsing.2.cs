/*
 * Builds a Pages object for one named page from the parsed plist tree in plParsing. While doing so
 * it fills the media file-name lists fileNameJPG, fileNamePNG, fileNameMP3, fileNameMP4,
 * fileNameMOV and fileNameAVI with the files that each widget refers to. GetWidgetContentinPage
 * resets those lists, then copies the page's filename, media and crop frames, insets and name. It
 * then walks the widget array and turns each recognised WidgetType into its widget object. Image
 * scroll widgets get a second walk over their subwidgets, which includes an older layout in which
 * an image subwidget carries its own nested subwidgets. The lists are reset at the start of every
 * call, so their contents come from the most recent page parsed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using TornemexMeWPF.Utility;
using DorvoMex.Data.Plist;

namespace DorvoMex.Utility
{
    public partial class PlistObjectParsing
    {
        /// <summary>
        /// Returns the filled Pages object, or null when any step throws. On the null path the
        /// exception message has already been shown in a message box.
        /// </summary>
        public Pages GetWidgetContentinPage(string pagename)
        {
            try
            {
                PlistObject plObject = new PlistObject();

                // New lists on each call discard the previous page's media names, and the widget
                // branches below append to them. Entries are not de-duplicated, so a file used by
                // two widgets on the page appears twice.
                fileNameJPG = new List<string>();
                fileNameMP3 = new List<string>();
                fileNameMP4 = new List<string>();
                fileNameMOV = new List<string>();
                fileNamePNG = new List<string>();
                fileNameAVI = new List<string>();

                // The page is looked up by name under the root "Pages" entry, and every later read
                // goes through this page node.
                PlistParsing plPages = plParsing["Pages"];
                PlistParsing page = plPages[pagename];
                Pages pageContent = new Pages();

                // Filename is optional; when the key is absent, pageContent.Filename is left as
                // Pages set it.
                if (page.ContainsKey("Filename"))
                {
                    pageContent.Filename = page["Filename"];
                }

                // Each frame accepts the capitalised key first and the lower-case key second, so
                // files written with either spelling load. When both spellings exist, the
                // capitalised one wins and the other is ignored.
                if (page.ContainsKey("MediaBoxFrame"))
                {
                    dynamic media = page["MediaBoxFrame"];
                    pageContent.MediaBoxFrame.X = media["Left"];
                    // Y holds Top minus Height, the opposite horizontal edge of the box, not Top
                    // itself. Example: Top 792 and Height 612 give Y 180, and Top equal to Height
                    // gives Y 0.
                    pageContent.MediaBoxFrame.Y = media["Top"] - media["Height"];
                    pageContent.MediaBoxFrame.Width = media["Width"];
                    pageContent.MediaBoxFrame.Height = media["Height"];
                }
                else if (page.ContainsKey("mediaBoxFrame"))
                {
                    // Same conversion for the lower-case spelling. The Left, Top, Width and Height
                    // keys inside the frame are still read with capitals.
                    dynamic media = page["mediaBoxFrame"];
                    pageContent.MediaBoxFrame.X = media["Left"];
                    pageContent.MediaBoxFrame.Y = media["Top"] - media["Height"];
                    pageContent.MediaBoxFrame.Width = media["Width"];
                    pageContent.MediaBoxFrame.Height = media["Height"];
                }
                else
                {
                    // A page with neither spelling of the media box gets all four values set
                    // explicitly to zero.
                    pageContent.MediaBoxFrame.X = 0;
                    pageContent.MediaBoxFrame.Y = 0;
                    pageContent.MediaBoxFrame.Width = 0;
                    pageContent.MediaBoxFrame.Height = 0;
                }
                if (page.ContainsKey("CropBoxFrame"))
                {
                    dynamic crop = page["CropBoxFrame"];
                    pageContent.CropBoxFrame.X = crop["Left"];
                    // Same Top minus Height rule as the media box: Top 600 with Height 400 yields
                    // Y 200.
                    pageContent.CropBoxFrame.Y = crop["Top"] - crop["Height"];
                    pageContent.CropBoxFrame.Width = crop["Width"];
                    pageContent.CropBoxFrame.Height = crop["Height"];

                }
                else if(page.ContainsKey("cropBoxFrame"))
                {
                    dynamic crop = page["cropBoxFrame"];
                    pageContent.CropBoxFrame.X = crop["Left"];
                    pageContent.CropBoxFrame.Y = crop["Top"] - crop["Height"];
                    pageContent.CropBoxFrame.Width = crop["Width"];
                    pageContent.CropBoxFrame.Height = crop["Height"];

                }
                else
                {
                    // A missing crop box, in either spelling, is recorded as a zero rectangle,
                    // just like the media box.
                    pageContent.CropBoxFrame.X = 0;
                    pageContent.CropBoxFrame.Y = 0;
                    pageContent.CropBoxFrame.Width = 0;
                    pageContent.CropBoxFrame.Height = 0;
                }

                PlistParsing set = null;
                // Once an insets node is found, all four of Bottom, Left, Right and Top are read
                // without key checks, so the node is expected to carry every one of them. When
                // neither spelling exists, nothing is added to pageInsets.
                if (page.ContainsKey("PageInsets"))
                {
                    set = page["PageInsets"];
                    // Insets are stored under fixed names regardless of which key spelling the
                    // page used, so readers of pageInsets only need the capitalised names.
                    pageContent.pageInsets.Add("Bottom", set["Bottom"]);
                    pageContent.pageInsets.Add("Left", set["Left"]);
                    pageContent.pageInsets.Add("Right", set["Right"]);
                    pageContent.pageInsets.Add("Top", set["Top"]);
                }
                else if (page.ContainsKey("pageInsets"))
                {
                    set = page["pageInsets"];
                    pageContent.pageInsets.Add("Bottom", set["Bottom"]);
                    pageContent.pageInsets.Add("Left", set["Left"]);
                    pageContent.pageInsets.Add("Right", set["Right"]);
                    pageContent.pageInsets.Add("Top", set["Top"]);
                }
                else
                {
                    set = null;
                }
                // PageName follows the same two spellings; absence is recorded as null, so
                // consumers of PageName must allow for a null name.
                if (page.ContainsKey("PageName"))
                {
                    pageContent.PageName = page["PageName"];
                }
                else if (page.ContainsKey("pageName"))
                {
                    pageContent.PageName = page["pageName"];
                }
                else
                {
                    pageContent.PageName = null;
                }

                // The widget array is converted from dynamic to List<dynamic> at run time. A value
                // of another type fails that conversion, and the method ends in the catch block.
                List<dynamic> widgets = null;
                if (page.ContainsKey("Widgets"))
                {
                    widgets = page["Widgets"];
                }
                else if (page.ContainsKey("widgets"))
                {
                    widgets = page["widgets"];
                }
                else
                {
                    // A page with no widgets, such as an empty page, gets an empty list.
                    widgets = new List<dynamic>();
                }
                // Widgets are visited in file order and appended in that order, so
                // pageContent.Widgets keeps the plist sequence. A WidgetType that matches none of
                // the branches below is skipped without error and leaves nothing in the result or
                // in the media lists.
                for (int i = 0; i < widgets.Count; i++)
                {
                    // Each element is converted to PlistParsing so that the widget constructors
                    // receive the raw widget node.
                    PlistParsing widget = widgets[i];
                    // The type test compares the WidgetType value with fixed names. Matching is
                    // exact, so a difference in case or spacing falls through to no branch.
                    if (widget["WidgetType"] == "PageLink")
                    {
                        PageLinkWidget pageLink = new PageLinkWidget(widget);
                        pageContent.Widgets.Add(pageLink);

                    }
                    else if (widget["WidgetType"] == "UrlLink")
                    {
                        UrlLinkWidget urllink = new UrlLinkWidget(widget);
                        pageContent.Widgets.Add(urllink);
                    }
                    else if (widget["WidgetType"] == "EmailLink")
                    {
                        EmailLinkWidget emailLink = new EmailLinkWidget(widget);
                        pageContent.Widgets.Add(emailLink);
                    }
                    else if (widget["WidgetType"] == "AudioPlayer")
                    {
                        AudioPlayerWidget audioPlayer = new AudioPlayerWidget(widget);
                        // Audio file names go straight into fileNameMP3 with no extension check,
                        // unlike images and videos, so any name is collected whatever its suffix.
                        fileNameMP3.Add(audioPlayer.AudioFileName);
                        pageContent.Widgets.Add(audioPlayer);
                    }
                    else if (widget["WidgetType"] == "ImageWidget")
                    {
                        ImageWidget imageWidget = new ImageWidget(widget);
                        // The extension is the text after the last dot. Example: "cover.page.jpg"
                        // splits into three parts, and the last one, "jpg", puts the name in
                        // fileNameJPG. "cover" has no dot, yields one part and is not recorded.
                        string[] filenamePng = imageWidget.ImageFileName.Split(new char[] { '.' });
                        if (filenamePng.Length > 1)
                        {
                            // After trimming, the comparison is exact and lower-case, so "JPG" or
                            // "jpeg" match neither branch.
                            if (filenamePng.LastOrDefault().Trim() == "jpg")
                            {
                                fileNameJPG.Add(imageWidget.ImageFileName);
                            }
                            else if (filenamePng.LastOrDefault().Trim() == "png")
                            {
                                fileNamePNG.Add(imageWidget.ImageFileName);
                            }
                        }
                        // The image widget is added to the page whether or not its file name was
                        // recognised as jpg or png.
                        pageContent.Widgets.Add(imageWidget);
                    }
                    else if (widget["WidgetType"] == "SlideshowButton")
                    {
                        SlideshowButtonWidget slide = new SlideshowButtonWidget(widget);
                        ObservableCollection<string> files = slide.ImageFileNames;
                        // Every image name in the slideshow goes through the same last-segment
                        // jpg/png test. The slideshow widget itself is added once, after the loop.
                        for (int j = 0; j < files.Count; j++)
                        {
                            string[] filenamePng = files[j].Split(new char[] { '.' });
                            if (filenamePng.Length > 1)
                            {
                                if (filenamePng.LastOrDefault().Trim() == "jpg")
                                {
                                    fileNameJPG.Add(files[j]);
                                }
                                else if (filenamePng.LastOrDefault().Trim() == "png")
                                {
                                    fileNamePNG.Add(files[j]);
                                }
                            }
                        }
                        pageContent.Widgets.Add(slide);
                    }
                    else if (widget["WidgetType"] == "EmbeddedVideo")
                    {
                        EmbeddedVideoWidget video = new EmbeddedVideoWidget(widget);
                        // For embedded videos, Id is used as the file name and sorted by its last
                        // dot segment into the mp4, mov or avi list. Example: "intro.mov" lands in
                        // fileNameMOV, while an Id with another suffix or no dot is not recorded.
                        string[] filenameMp4 = video.Id.Split(new char[] { '.' });
                        if (filenameMp4.Length > 1)
                        {
                            if (filenameMp4.LastOrDefault().Trim() == "mp4")
                            {
                                fileNameMP4.Add(video.Id);
                            }
                            else if (filenameMp4.LastOrDefault().Trim() == "mov")
                            {
                                fileNameMOV.Add(video.Id);
                            }
                            else if (filenameMp4.LastOrDefault().Trim() == "avi")
                            {
                                fileNameAVI.Add(video.Id);
                            }
                        }
                        pageContent.Widgets.Add(video);
                    }
                    else if (widget["WidgetType"] == "PopupVideoButton")
                    {
                        PopupVideoButtonWidget videoButton = new PopupVideoButtonWidget(widget);
                        // Popup video buttons use VideoFileName with the same three-way suffix
                        // test as embedded videos.
                        string[] filenameMp4 = videoButton.VideoFileName.Split(new char[] { '.' });
                        if (filenameMp4.Length > 1)
                        {
                            if (filenameMp4.LastOrDefault().Trim() == "mp4")
                            {
                                fileNameMP4.Add(videoButton.VideoFileName);
                            }
                            else if (filenameMp4.LastOrDefault().Trim() == "mov")
                            {
                                fileNameMOV.Add(videoButton.VideoFileName);
                            }
                            else if (filenameMp4.LastOrDefault().Trim() == "avi")
                            {
                                fileNameAVI.Add(videoButton.VideoFileName);
                            }
                        }
                        pageContent.Widgets.Add(videoButton);
                    }
                    else if (widget["WidgetType"] == "ImageScrollWidget")
                    {
                        // Children of an image scroll widget are built into slider.Subwidgets, not
                        // pageContent.Widgets, but their media names feed the same page-wide
                        // lists.
                        ImageScrollWidget slider = new ImageScrollWidget(widget);
                        // Subwidgets is read without a ContainsKey check, unlike the optional
                        // page-level keys, so the scroll widget node is expected to carry it.
                        List<dynamic> subwidgets = widget["Subwidgets"];
                        for (int j = 0; j < subwidgets.Count; j++)
                        {
                            // This level recognises the link, audio, image, slideshow, video and
                            // 360-image types. A nested ImageScrollWidget has no branch here, so
                            // it is skipped and its children are not walked.
                            PlistParsing subwidget = subwidgets[j];

                            if (subwidget["WidgetType"] == "PageLink")
                            {
                                slider.Subwidgets.Add(new PageLinkWidget(subwidget));

                            }
                            else if (subwidget["WidgetType"] == "UrlLink")
                            {
                                slider.Subwidgets.Add(new UrlLinkWidget(subwidget));
                            }
                            else if (subwidget["WidgetType"] == "EmailLink")
                            {
                                slider.Subwidgets.Add(new EmailLinkWidget(subwidget));
                            }
                            else if (subwidget["WidgetType"] == "AudioPlayer")
                            {
                                // Audio subwidgets also feed fileNameMP3 without an extension
                                // check.
                                AudioPlayerWidget audioPlayer = new AudioPlayerWidget(subwidget);
                                fileNameMP3.Add(audioPlayer.AudioFileName);
                                slider.Subwidgets.Add(audioPlayer);
                            }
                            else if (subwidget["WidgetType"] == "ImageWidget")
                            {
                                {//it muss be check for old widgetType
                                    // This list starts empty so that the Count test below works
                                    // when the image has no Subwidgets key. An image whose
                                    // Subwidgets key holds an empty list takes the same
                                    // plain-image path.
                                    List<dynamic> existSubwidgetForOldRule = new List<dynamic>();
                                    if (subwidget.ContainsKey("Subwidgets"))
                                    {
                                        existSubwidgetForOldRule = subwidget["Subwidgets"];
                                    }
                                    // An image subwidget with children follows the older layout.
                                    // The image is added first, and each of its children is then
                                    // added directly after it in slider.Subwidgets, which flattens
                                    // two levels into one list.
                                    if (existSubwidgetForOldRule.Count > 0)
                                    {
                                        ImageWidget imageWidget = new ImageWidget(subwidget);
                                        string[] filenamePng = imageWidget.ImageFileName.Split(new char[] { '.' });
                                        if (filenamePng.Length > 1)
                                        {
                                            if (filenamePng.LastOrDefault().Trim() == "jpg")
                                            {
                                                fileNameJPG.Add(imageWidget.ImageFileName);
                                            }
                                            else if (filenamePng.LastOrDefault().Trim() == "png")
                                            {
                                                fileNamePNG.Add(imageWidget.ImageFileName);
                                            }
                                        }
                                        // The image is added before its children, so it comes
                                        // first in slider.Subwidgets and its children follow it in
                                        // plist order.
                                        slider.Subwidgets.Add(imageWidget);
                                        // Children of an old-style image are matched against the
                                        // link, audio, slideshow, video and 360-image types. An
                                        // ImageWidget or ImageScrollWidget child has no branch
                                        // here and is dropped, and the children's own Subwidgets
                                        // are never examined.
                                        for (int k = 0; k < existSubwidgetForOldRule.Count; k++)
                                        {
                                            PlistParsing existSubwidget = existSubwidgetForOldRule[k];
                                            if (existSubwidget["WidgetType"] == "PageLink")
                                            {
                                                slider.Subwidgets.Add(new PageLinkWidget(existSubwidget));

                                            }
                                            else if (existSubwidget["WidgetType"] == "UrlLink")
                                            {
                                                slider.Subwidgets.Add(new UrlLinkWidget(existSubwidget));
                                            }
                                            else if (existSubwidget["WidgetType"] == "EmailLink")
                                            {
                                                slider.Subwidgets.Add(new EmailLinkWidget(existSubwidget));
                                            }
                                            else if (existSubwidget["WidgetType"] == "AudioPlayer")
                                            {
                                                AudioPlayerWidget audioPlayer = new AudioPlayerWidget(existSubwidget);
                                                // Audio found at this depth still goes into the
                                                // page-wide fileNameMP3 list without a suffix check.
                                                fileNameMP3.Add(audioPlayer.AudioFileName);
                                                slider.Subwidgets.Add(audioPlayer);
                                            }
                                            else if (existSubwidget["WidgetType"] == "SlideshowButton")
                                            {
                                                // Slideshow images nested at this depth still go
                                                // into the page-wide jpg and png lists. The loop
                                                // uses index l because j and k belong to the
                                                // enclosing loops.
                                                SlideshowButtonWidget slide = new SlideshowButtonWidget(existSubwidget);
                                                ObservableCollection<string> files = slide.ImageFileNames;
                                                for (int l = 0; l < files.Count; l++)
                                                {
                                                    string[] filenameImg = files[l].Split(new char[] { '.' });
                                                    if (filenameImg.Length > 1)
                                                    {
                                                        if (filenameImg.LastOrDefault().Trim() == "jpg")
                                                        {
                                                            fileNameJPG.Add(files[l]);
                                                        }
                                                        else if (filenameImg.LastOrDefault().Trim() == "png")
                                                        {
                                                            fileNamePNG.Add(files[l]);
                                                        }
                                                    }
                                                }
                                                slider.Subwidgets.Add(slide);
                                            }
                                            else if (existSubwidget["WidgetType"] == "EmbeddedVideo")
                                            {
                                                // Nested embedded video: Id goes through the same
                                                // mp4/mov/avi suffix test as at page level.
                                                EmbeddedVideoWidget video = new EmbeddedVideoWidget(existSubwidget);
                                                string[] filenameMp4 = video.Id.Split(new char[] { '.' });
                                                if (filenameMp4.Length > 1)
                                                {
                                                    if (filenameMp4.LastOrDefault().Trim() == "mp4")
                                                    {
                                                        fileNameMP4.Add(video.Id);
                                                    }
                                                    else if (filenameMp4.LastOrDefault().Trim() == "mov")
                                                    {
                                                        fileNameMOV.Add(video.Id);
                                                    }
                                                    else if (filenameMp4.LastOrDefault().Trim() == "avi")
                                                    {
                                                        fileNameAVI.Add(video.Id);
                                                    }
                                                }
                                                slider.Subwidgets.Add(video);
                                            }
                                            else if (existSubwidget["WidgetType"] == "PopupVideoButton")
                                            {
                                                // Nested popup video button: VideoFileName is sorted
                                                // by suffix into the mp4, mov or avi list.
                                                PopupVideoButtonWidget videoButton = new PopupVideoButtonWidget(existSubwidget);
                                                string[] filenameMp4 = videoButton.VideoFileName.Split(new char[] { '.' });
                                                if (filenameMp4.Length > 1)
                                                {
                                                    if (filenameMp4.LastOrDefault().Trim() == "mp4")
                                                    {
                                                        fileNameMP4.Add(videoButton.VideoFileName);
                                                    }
                                                    else if (filenameMp4.LastOrDefault().Trim() == "mov")
                                                    {
                                                        fileNameMOV.Add(videoButton.VideoFileName);
                                                    }
                                                    else if (filenameMp4.LastOrDefault().Trim() == "avi")
                                                    {
                                                        fileNameAVI.Add(videoButton.VideoFileName);
                                                    }
                                                }
                                                slider.Subwidgets.Add(videoButton);
                                            }
                                            else if (existSubwidget["WidgetType"] == "ImageView360")
                                            {
                                                // A 360-image child adds each name in
                                                // ImageFilenameList to the jpg or png list when the
                                                // last dot segment is exactly "jpg" or "png".
                                                ImageView360Widget imgView360 = new ImageView360Widget(existSubwidget);

                                                ObservableCollection<string> files = imgView360.ImageFilenameList;
                                                for (int l = 0; l < files.Count; l++)
                                                {
                                                    string[] filenameImg = files[l].Split(new char[] { '.' });
                                                    if (filenameImg.Length > 1)
                                                    {
                                                        if (filenameImg.LastOrDefault().Trim() == "jpg")
                                                        {
                                                            fileNameJPG.Add(files[l]);
                                                        }
                                                        else if (filenameImg.LastOrDefault().Trim() == "png")
                                                        {
                                                            fileNamePNG.Add(files[l]);
                                                        }
                                                    }
                                                }
                                                slider.Subwidgets.Add(imgView360);
                                            }

                                        }
                                    }
                                    else
                                    {
                                        // A plain image subwidget without children is handled like
                                        // a page-level ImageWidget but added to the scroll widget.
                                        ImageWidget imageWidget = new ImageWidget(subwidget);
                                        string[] filenamePng = imageWidget.ImageFileName.Split(new char[] { '.' });
                                        if (filenamePng.Length > 1)
                                        {
                                            if (filenamePng.LastOrDefault().Trim() == "jpg")
                                            {
                                                fileNameJPG.Add(imageWidget.ImageFileName);
                                            }
                                            else if (filenamePng.LastOrDefault().Trim() == "png")
                                            {
                                                fileNamePNG.Add(imageWidget.ImageFileName);
                                            }
                                        }
                                        slider.Subwidgets.Add(imageWidget);
                                    }
                                }

                            }
                            else if (subwidget["WidgetType"] == "SlideshowButton")
                            {
                                // A slideshow directly under the scroll widget adds its image
                                // names to the shared jpg and png lists.
                                SlideshowButtonWidget slide = new SlideshowButtonWidget(subwidget);
                                ObservableCollection<string> files = slide.ImageFileNames;
                                for (int k = 0; k < files.Count; k++)
                                {
                                    string[] filenamePng = files[k].Split(new char[] { '.' });
                                    if (filenamePng.Length > 1)
                                    {
                                        if (filenamePng.LastOrDefault().Trim() == "jpg")
                                        {
                                            fileNameJPG.Add(files[k]);
                                        }
                                        else if (filenamePng.LastOrDefault().Trim() == "png")
                                        {
                                            fileNamePNG.Add(files[k]);
                                        }
                                    }
                                }
                                slider.Subwidgets.Add(slide);
                            }
                            else if (subwidget["WidgetType"] == "EmbeddedVideo")
                            {
                                // An embedded video under the scroll widget has its Id sorted into
                                // the mp4, mov or avi list by suffix.
                                EmbeddedVideoWidget video = new EmbeddedVideoWidget(subwidget);
                                string[] filenameMp4 = video.Id.Split(new char[] { '.' });
                                if (filenameMp4.Length > 1)
                                {
                                    if (filenameMp4.LastOrDefault().Trim() == "mp4")
                                    {
                                        fileNameMP4.Add(video.Id);
                                    }
                                    else if (filenameMp4.LastOrDefault().Trim() == "mov")
                                    {
                                        fileNameMOV.Add(video.Id);
                                    }
                                    else if (filenameMp4.LastOrDefault().Trim() == "avi")
                                    {
                                        fileNameAVI.Add(video.Id);
                                    }
                                }
                                slider.Subwidgets.Add(video);
                            }
                            else if (subwidget["WidgetType"] == "PopupVideoButton")
                            {
                                // A popup video under the scroll widget follows the same suffix
                                // rule, applied to VideoFileName.
                                PopupVideoButtonWidget videoButton = new PopupVideoButtonWidget(subwidget);
                                string[] filenameMp4 = videoButton.VideoFileName.Split(new char[] { '.' });
                                if (filenameMp4.Length > 1)
                                {
                                    if (filenameMp4.LastOrDefault().Trim() == "mp4")
                                    {
                                        fileNameMP4.Add(videoButton.VideoFileName);
                                    }
                                    else if (filenameMp4.LastOrDefault().Trim() == "mov")
                                    {
                                        fileNameMOV.Add(videoButton.VideoFileName);
                                    }
                                    else if (filenameMp4.LastOrDefault().Trim() == "avi")
                                    {
                                        fileNameAVI.Add(videoButton.VideoFileName);
                                    }
                                }
                                slider.Subwidgets.Add(videoButton);
                            }
                            else if (subwidget["WidgetType"] == "ImageView360")
                            {
                                // A 360 image under the scroll widget sorts each listed file name
                                // into the jpg or png list.
                                ImageView360Widget imgView360 = new ImageView360Widget(subwidget);

                                ObservableCollection<string> files = imgView360.ImageFilenameList;
                                for (int k = 0; k < files.Count; k++)
                                {
                                    string[] filenamePng = files[k].Split(new char[] { '.' });
                                    if (filenamePng.Length > 1)
                                    {
                                        if (filenamePng.LastOrDefault().Trim() == "jpg")
                                        {
                                            fileNameJPG.Add(files[k]);
                                        }
                                        else if (filenamePng.LastOrDefault().Trim() == "png")
                                        {
                                            fileNamePNG.Add(files[k]);
                                        }
                                    }
                                }
                                slider.Subwidgets.Add(imgView360);
                            }



                        }
                        // The scroll widget is added only after all of its children are built, so
                        // it takes its own position in the page order and holds its children.
                        pageContent.Widgets.Add(slider);
                    }
                    else if (widget["WidgetType"] == "ImageView360")
                    {
                        // A page-level 360 image tests each file name in ImageFilenameList the
                        // same way as slideshow images. The widget is added once, after the loop.
                        ImageView360Widget imgView360 = new ImageView360Widget(widget);

                        ObservableCollection<string> files = imgView360.ImageFilenameList;
                        for (int j = 0; j < files.Count; j++)
                        {
                            string[] filenamePng = files[j].Split(new char[] { '.' });
                            if (filenamePng.Length > 1)
                            {
                                if (filenamePng.LastOrDefault().Trim() == "jpg")
                                {
                                    fileNameJPG.Add(files[j]);
                                }
                                else if (filenamePng.LastOrDefault().Trim() == "png")
                                {
                                    fileNamePNG.Add(files[j]);
                                }
                            }
                        }
                        pageContent.Widgets.Add(imgView360);
                    }
                }
                // This point is reached only when every lookup, conversion and widget constructor
                // above completed without throwing.
                return pageContent;
            }
            catch (Exception e)
            {
                // Any exception from the lookups, the dynamic conversions or the widget
                // constructors is reported by its message only and then swallowed. The media lists
                // keep whatever entries were added before the failure, even though no page is
                // returned.
                MessageBox.Show(e.Message);
            }
            // Null is the caller's only failure signal apart from the message box, so callers must
            // check for it before using the page.
            return null;
        }
    }
}
