/*
 * Tests plist reading against the sample file BOOK001.plist and against small dictionaries built
 * in memory. The sample file must sit in the test output folder. SampleBook parses that file, and
 * Plist wraps a dict body in a full plist document and parses it from a UTF-8 stream. The parsed
 * PlistParsing goes to PlistObjectParsing or to a widget, and the asserts read the fields that
 * result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DorvoMex.Data.Plist;
using DorvoMex.Utility;
using TornemexMeWPF.Utility;
using TornemexPortable.Tornemex.Enum;
using Xunit;

namespace Reader.Tests
{
    public class PlistTests
    {
        private static PlistParsing SampleBook()
        {
            // The path is built from the app domain's base folder rather than the current
            // directory, which another test class changes while it runs.
            using (Stream stream = File.OpenRead(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "BOOK001.plist")))
                return new PlistParsing(stream);
        }

        private static PlistParsing Plist(string dictBody)
        {
            // The prologue and the plist and dict wrapper are added here, so each test gives only
            // the keys it needs.
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><plist version=\"1.0\"><dict>" + dictBody + "</dict></plist>";
            return new PlistParsing(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
        }

        [Fact]
        public void Parsing_ReadsPageNamesInKeyOrder_TocPageAndPageCount()
        {
            PlistObjectParsing parsing = new PlistObjectParsing(SampleBook());

            // Page names come back in the order their keys appear in the plist, and totalpage
            // counts them, five here.
            Assert.Equal(new[] { "Cover", "Contents", "Gallery", "Video", "Scroll" }, parsing.listIndexPageName);
            Assert.Equal("Contents", parsing.tocPage);
            Assert.Equal(5, parsing.totalpage);
        }

        [Fact]
        public void GetAssetFile_IsNullBeforeAnyPage_ThenListsNonEmptyKindsInFixedOrder()
        {
            PlistObjectParsing parsing = new PlistObjectParsing(SampleBook());
            // Straight after parsing, before any page's files are gathered, GetAssetFile gives
            // null rather than an empty list.
            Assert.Null(parsing.GetAssetFile());

            // MP3 and MOV get empty lists so that the result shows empty kinds are dropped,
            // leaving JPG, MP4, PNG and AVI.
            parsing.fileNameJPG = new List<string> { "a.jpg" };
            parsing.fileNameMP3 = new List<string>();
            parsing.fileNameMP4 = new List<string> { "c.mp4" };
            parsing.fileNameMOV = new List<string>();
            parsing.fileNamePNG = new List<string> { "b.png" };
            parsing.fileNameAVI = new List<string> { "d.avi" };
            var assets = parsing.GetAssetFile();

            Assert.Equal(new[] { AssetExtension.JPG, AssetExtension.MP4, AssetExtension.PNG, AssetExtension.AVI }, assets.Select(a => a.Type).ToArray());
            Assert.All(assets, a => Assert.Equal(AssetType.FILE_ID, a.FileIdType));
            // Index 2 is PNG once MP3 and MOV are dropped. Assert.Same proves the request holds
            // the field's own list, not a copy, so later changes to fileNamePNG show in it.
            Assert.Same(parsing.fileNamePNG, assets[2].FileIds);
        }

        [Fact]
        public void ImageWidget_ReadsItsFrame_AndAMissingFrameIsAllZero()
        {
            ImageWidget widget = new ImageWidget(Plist("<key>Frame</key><string>{{10, 20.5}, {30, 40}}</string><key>ImageFileName</key><string>a.jpg</string>"));
            ImageWidget noFrame = new ImageWidget(Plist("<key>ImageFileName</key><string>a.jpg</string>"));

            // The frame string {{x, y}, {width, height}} gives X 10, Y 20.5, Width 30 and Height
            // 40, so fractional values are kept.
            Assert.Equal(new[] { 10, 20.5, 30, 40 }, new[] { widget.Frame.X, widget.Frame.Y, widget.Frame.Width, widget.Frame.Height });
            Assert.Equal(new double[] { 0, 0, 0, 0 }, new[] { noFrame.Frame.X, noFrame.Frame.Y, noFrame.Frame.Width, noFrame.Frame.Height });
        }

        [Fact]
        public void ImageView360Widget_NamesEveryFrameFromStartToEnd_AndNoneWhenStartIsPastEnd()
        {
            const string format = "<key>ImageFormat</key><string>view_000.jpg</string><key>ImageIdLength</key><integer>3</integer>";
            // Start 9 and end 11, both inclusive, give three names, each number zero-padded to the
            // id length of 3: view_009 to view_011.
            ImageView360Widget view = new ImageView360Widget(Plist(format + "<key>ImageIdStart</key><integer>9</integer><key>ImageIdEnd</key><integer>11</integer>"));
            ImageView360Widget none = new ImageView360Widget(Plist(format + "<key>ImageIdStart</key><integer>5</integer><key>ImageIdEnd</key><integer>4</integer>"));

            Assert.Equal(new[] { "view_009.jpg", "view_010.jpg", "view_011.jpg" }, view.ImageFilenameList);
            // A start of 5 past an end of 4 gives an empty list, not null.
            Assert.Empty(none.ImageFilenameList);
        }
    }
}
