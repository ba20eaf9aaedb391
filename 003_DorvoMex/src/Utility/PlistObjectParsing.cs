using DorvoMex.Data.Plist;
using DorvoMex.Services;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using TornemexMeWPF.Utility;

namespace DorvoMex.Utility
{
    public partial class PlistObjectParsing
    {
        public List<String> fileNameJPG { get; set; }
        public List<String> fileNameMP3 { get; set; }

        public List<String> fileNameMP4 { get; set; }

        public List<String> fileNameMOV { get; set; }

        public List<String> fileNamePNG { get; set; }

        public List<String> fileNameAVI { get; set; }

        /// <summary>
        /// Typed as Object, so readers must cast it before using it as a number.
        /// </summary>
        public Object totalpage { get; set; }

        public String tocPage { get; set; }
        public List<String> listIndexPageName { get; set; }

        public PlistObject plistObject { get; set; }
        public TornemexMeWPF.Utility.PlistParsing plParsing { get; set; }
        /// <summary>
        /// Stores the reader before calling Parsing, so Parsing can use plParsing; swapping these
        /// two lines would leave it null during parsing.
        /// </summary>
        public PlistObjectParsing(TornemexMeWPF.Utility.PlistParsing pl) {
            plParsing = pl;
            Parsing();
        }

    }
}
