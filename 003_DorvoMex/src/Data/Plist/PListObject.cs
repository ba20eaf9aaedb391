/*
 * Holds the description of a document: its name and description, display defaults such as
 * background color, single-page alignment and cover page, and a string-keyed Pages dictionary,
 * which the constructor creates empty.
 */
using System.Collections.Generic;

namespace DorvoMex.Data.Plist
{
    public class PlistObject
    {
        public PlistObject()
        {
            Pages = new Dictionary<string, Pages>();
        }

        public string DefaultPageBackgroundColor { get; set; }
        public int DefaultSinglePageAlignment { get; set; }
        public string Description { get; set; }
        public bool HasSingleCoverPage { get; set; }
        public string Name { get; set; }
        public Dictionary<string, Pages> Pages { get; set; }
        public string TableOfContentPageName { get; set; }
    }
}
