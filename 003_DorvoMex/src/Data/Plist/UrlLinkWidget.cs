/*
 * Builds a URL-link widget from a parsed plist: the target address, the OpenInExternalApp flag, an
 * optional nested ButtonWidget and two integer style codes.
 */
using TornemexMeWPF.Utility;

namespace DorvoMex.Data.Plist
{
    public class UrlLinkWidget : Widgets
    {
        public UrlLinkWidget(PlistParsing plist)
        {
            // Each key is optional. Missing ones leave TargetURL and Button null,
            // OpenInExternalApp false and the style codes 0.
            if (plist.ContainsKey("TargetURL"))
                TargetURL = plist["TargetURL"];

            if (plist.ContainsKey("Button"))
                Button = new ButtonWidget(plist["Button"]);

            if (plist.ContainsKey("OpenInExternalApp"))
                OpenInExternalApp = plist["OpenInExternalApp"];

            if (plist.ContainsKey("VisualStyle"))
                VisualStyle = plist["VisualStyle"];

            if (plist.ContainsKey("ButtonStyle"))
                ButtonStyle = plist["ButtonStyle"];
        }

        public string TargetURL { get; set; }

        public bool OpenInExternalApp { get; set; }

        public ButtonWidget Button { get; set; }

        public int VisualStyle { get; set; }

        public int ButtonStyle { get; set; }
    }
}
