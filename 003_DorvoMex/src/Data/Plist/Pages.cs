/*
 * Holds one page's data: its name, file, advertise type, background colour text, insets, media and
 * crop frames, and the widgets placed on it.
 */
using DorvoMex.Utility;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DorvoMex.Data.Plist
{
    public class Pages
    {
        /// <summary>
        /// Creates the inset map, widget list and both frames here, so callers can fill them right
        /// after construction.
        /// </summary>
        public Pages()
        {
            pageInsets = new Dictionary<string, double>();
            // An ObservableCollection raises collection-change notifications when widgets are
            // added or removed.
            Widgets = new ObservableCollection<Widgets>();
            MediaBoxFrame = new RectInteractive();
            CropBoxFrame = new RectInteractive();
        }

        public int AdvertiseType { get; set; }

        public string Filename { get; set; }

        public Dictionary<string, double> pageInsets { get; set; }

        public string PageName { get; set; }

        public ObservableCollection<Widgets> Widgets { get; set; }

        public string backgroundColor { get; set; }

        public RectInteractive MediaBoxFrame { get; set; }

        public RectInteractive CropBoxFrame { get; set; }
    }
}
