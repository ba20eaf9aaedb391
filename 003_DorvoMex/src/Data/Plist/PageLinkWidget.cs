/*
 * Reads a widget that links to another page by name from a parsed plist, with an optional nested
 * ButtonWidget and two integer style codes.
 */
using TornemexMeWPF.Utility;

namespace DorvoMex.Data.Plist
{
    public class PageLinkWidget : Widgets
    {
        public PageLinkWidget(PlistParsing plist)
        {
            // Absent keys leave PageName and Button null and both style codes 0.
            if (plist.ContainsKey("PageName"))
                PageName = plist["PageName"];

            if (plist.ContainsKey("Button"))
                Button = new ButtonWidget(plist["Button"]);

            if (plist.ContainsKey("VisualStyle"))
                VisualStyle = plist["VisualStyle"];

            if (plist.ContainsKey("ButtonStyle"))
                ButtonStyle = plist["ButtonStyle"];
        }

        public string PageName { get; set; }

        public ButtonWidget Button { get; set; }

        public int VisualStyle { get; set; }

        public int ButtonStyle { get; set; }
    }
}
