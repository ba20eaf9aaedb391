/*
 * Reads an email-link widget from a parsed plist: recipient, subject and body text, an optional
 * nested ButtonWidget, and two integer style codes.
 */
using TornemexMeWPF.Utility;

namespace DorvoMex.Data.Plist
{
    public class EmailLinkWidget : Widgets
    {
        public EmailLinkWidget(PlistParsing plist)
        {
            // Each key is checked on its own, so a plist missing any of them still builds. Missing
            // strings and Button stay null, and the style codes stay 0.
            if (plist.ContainsKey("Body"))
                Body = plist["Body"];

            if (plist.ContainsKey("Subject"))
                Subject = plist["Subject"];

            if (plist.ContainsKey("Recipient"))
                Recipient = plist["Recipient"];

            if (plist.ContainsKey("Button"))
                Button = new ButtonWidget(plist["Button"]);

            if (plist.ContainsKey("VisualStyle"))
                VisualStyle = plist["VisualStyle"];

            if (plist.ContainsKey("ButtonStyle"))
                ButtonStyle = plist["ButtonStyle"];
        }

        public string Recipient { get; set; }

        public string Subject { get; set; }

        public string Body { get; set; }

        public ButtonWidget Button { get; set; }

        public int VisualStyle { get; set; }

        public int ButtonStyle { get; set; }
    }
}
