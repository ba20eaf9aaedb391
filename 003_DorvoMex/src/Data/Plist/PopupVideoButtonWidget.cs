/*
 * Builds a button widget that refers to a video file, reading VideoFileName, Button,
 * RunWhenActive, VisualStyle and ButtonStyle from a parsed plist dictionary when each key exists.
 * It reads no frame of its own, and it passes the Button entry to a new ButtonWidget.
 */
using System.Windows;
using DorvoMex.Utility;
using TornemexMeWPF.Utility;

namespace DorvoMex.Data.Plist
{
    public class PopupVideoButtonWidget : Widgets
    {      
		
        public PopupVideoButtonWidget(PlistParsing plist)
        {
           
			
			if (plist.ContainsKey("VideoFileName"))
	        { 
	            VideoFileName = plist["VideoFileName"];
	        }
			
			
			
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
		
        /// <summary>
        /// Null when the plist has no VideoFileName key.
        /// </summary>
        public string VideoFileName { get; set; }
		
        public ButtonWidget Button { get; set; }
		
        public bool RunWhenActive { get; set; }
		
        public int VisualStyle { get; set; }
        public int ButtonStyle { get; set; }
    }
}
