/*
 * Builds an audio-player widget from a parsed plist dictionary. It copies each known key into a
 * property and wraps the nested Button entry in a ButtonWidget.
 */
using TornemexMeWPF.Utility;

namespace DorvoMex.Data.Plist
{
    public class AudioPlayerWidget : Widgets
    {
        public AudioPlayerWidget(PlistParsing plist)
        {
            // Every key is optional. A missing key leaves its property at the default: null for
            // the name and button, false for RunWhenActive.
            if (plist.ContainsKey("AudioFileName"))
                AudioFileName = plist["AudioFileName"];

            if (plist.ContainsKey("Button"))
                Button = new ButtonWidget(plist["Button"]);

            if (plist.ContainsKey("RunWhenActive"))
                RunWhenActive = plist["RunWhenActive"];
        }

        public string AudioFileName { get; set; }

        public ButtonWidget Button { get; set; }

        public bool RunWhenActive { get; set; }
    }
}
