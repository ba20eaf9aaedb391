/*
 * Gathers book-wide metadata from a parsed plist dictionary. The constructor stores the parser and
 * then calls Parsing, so the page names, table-of-contents name and page count are filled in once
 * construction ends.
 */
using DorvoMex.Data.Plist;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using TornemexMeWPF.Utility;

namespace DorvoMex.Utility
{
    public partial class PlistObjectParsing
    {
        /// <summary>
        /// Holds the page count as a boxed int, equal to listIndexPageName.Count.
        /// </summary>
        public Object totalpage { get; set; }

        public String tocPage { get; set; }
        public List<String> listIndexPageName { get; set; }

        public PlistObject plistObject { get; set; }
        public TornemexMeWPF.Utility.PlistParsing plParsing { get; set; }
        public PlistObjectParsing(TornemexMeWPF.Utility.PlistParsing pl) {
            plParsing = pl;
            Parsing();
        }

        /// <summary>
        /// Reads the book-wide values: the page names in the numeric order of the keys of
        /// "Pages", the table-of-contents page and the page count.
        /// </summary>
        public void Parsing()
        {
            PlistParsing pages = plParsing["Pages"];
            listIndexPageName = new List<String>();
            // Sorting numerically puts keys "10", "2", "1" in the order 1, 2, 10 rather than 1,
            // 10, 2; int.Parse throws on a non-numeric key.
            foreach (KeyValuePair<string, object> page in pages.OrderBy(p => int.Parse(p.Key)))
            {
                PlistParsing content = (PlistParsing)page.Value;
                // A page's "PageName" entry is preferred, and "pageName" is used only when it is
                // absent.
                listIndexPageName.Add(content.ContainsKey("PageName") ? content["PageName"] : content["pageName"]);
            }
            tocPage = plParsing["TableOfContentPageName"];
            totalpage = listIndexPageName.Count;
        }

    }
}
