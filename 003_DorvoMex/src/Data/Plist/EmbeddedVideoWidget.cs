/*
 * Builds an embedded video widget from a parsed plist dictionary by copying each key that is
 * present into the property of the same meaning. Keys that are absent leave their property at its
 * default: null, false or 0. The VideoFrame string is turned into a RectInteractive through the
 * inherited GetFrame. A nested Button entry becomes its own ButtonWidget.
 */
using System.Windows;
using DorvoMex.Utility;
using TornemexMeWPF.Utility;

namespace DorvoMex.Data.Plist
{
    public class EmbeddedVideoWidget : Widgets
    {       
        private string _frame;
        public EmbeddedVideoWidget(PlistParsing plist)
        {
            
			if (plist.ContainsKey("Id"))
	        { 
	            Id = plist["Id"];
	        }
			
			
			
			if (plist.ContainsKey("VideoFrame"))
	        { 
	            _frame = plist["VideoFrame"];
	        }
            // GetFrame runs even when VideoFrame is missing, and in that case it is passed null.
            Frame = GetFrame(_frame);
			
			
			
			if (plist.ContainsKey("Button"))
	        {
	            Button = new ButtonWidget(plist["Button"]);
	        }
			
			
			
			if (plist.ContainsKey("RunWhenActive"))
	        { 
	            RunWhenActive = plist["RunWhenActive"];
	        }
			
			
			
			if (plist.ContainsKey("VisualStyle"))
	        { 
	            VisualStyle = plist["VisualStyle"];
	        }
			
			
			
			if (plist.ContainsKey("ButtonStyle"))
	        { 
	            ButtonStyle = plist["ButtonStyle"];
	        }
        }	 
		
        public string Id { get; set; }
        public RectInteractive Frame { get; set; }
		
        public ButtonWidget Button { get; set; }
		
        public bool RunWhenActive { get; set; }
		
        public int VisualStyle { get; set; }
        public int ButtonStyle { get; set; }
    }
}
