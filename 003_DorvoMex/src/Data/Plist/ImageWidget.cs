/*
 * Builds an image widget from a parsed plist. The Frame string becomes a RectInteractive through
 * the inherited GetFrame, and the file name, opacity flag and style codes are copied as they are.
 */
using TornemexMeWPF.Utility;
using DorvoMex.Utility;

namespace DorvoMex.Data.Plist
{
    public class ImageWidget : Widgets
    {
        /// <summary>
        /// Holds the raw Frame text, used only between the key lookup and the GetFrame call.
        /// </summary>
        private string _frame;

        public ImageWidget(PlistParsing plist)
        {
            if (plist.ContainsKey("Frame"))
                _frame = plist["Frame"];

            // Runs even when Frame is absent. In that case _frame is null and GetFrame returns a
            // zero rectangle, so Frame is set after construction.
            Frame = GetFrame(_frame);

            if (plist.ContainsKey("ImageFileName"))
                ImageFileName = plist["ImageFileName"];

            if (plist.ContainsKey("Opaque"))
                Opaque = plist["Opaque"];

            if (plist.ContainsKey("VisualStyle"))
                VisualStyle = plist["VisualStyle"];

            if (plist.ContainsKey("ButtonStyle"))
                ButtonStyle = plist["ButtonStyle"];
        }

        public RectInteractive Frame { get; set; }

        public string ImageFileName { get; set; }

        public bool Opaque { get; set; }

        public int VisualStyle { get; set; }

        public int ButtonStyle { get; set; }
    }
}
