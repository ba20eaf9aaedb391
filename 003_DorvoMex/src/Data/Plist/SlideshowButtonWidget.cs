/*
 * Builds a button widget that opens a popup slideshow, reading its settings from a parsed plist
 * dictionary. The constructor first creates an empty ImageFileNames list and then copies each
 * present key into its property. PopupFrame goes through the inherited GetFrame into a
 * RectInteractive. The two color strings go through ColorConvert into WPF Color values. Keys that
 * are absent leave their properties at their defaults.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;
using DorvoMex.Utility;
using TornemexMeWPF.Utility;

namespace DorvoMex.Data.Plist
{
    public class SlideshowButtonWidget : Widgets
    {      
        private string _frame;
        public SlideshowButtonWidget(PlistParsing plist)
        {
           
			ImageFileNames = new ObservableCollection<string>();
            
			
			if (plist.ContainsKey("PopupStyle"))
	        { 
	            PopupStyle = plist["PopupStyle"];
	        }
			
			
			
			if (plist.ContainsKey("PopupFrame"))
	        { 
	            _frame = plist["PopupFrame"];
	        }
            // Called even without a PopupFrame key, so GetFrame may be passed null.
            Frame = GetFrame(_frame);
			
			
			
			
			if (plist.ContainsKey("MaskBackgroundColor"))
	        {
	            	_maskBackgroundColor = plist["MaskBackgroundColor"];
	        }
            // ColorConvert runs whether or not the key exists, and without the key the private
            // string is null.
            MaskBackgroundColor = ColorConvert(_maskBackgroundColor);
			
			
			
			if (plist.ContainsKey("ContentBackgroundColor"))
	        {
	            	_contentBackgroundColor = plist["ContentBackgroundColor"];
	        }
            ContentBackgroundColor = ColorConvert(_contentBackgroundColor);
			
			
			
			if (plist.ContainsKey("HasBackgroundShade"))
	        { 
	            HasBackgroundShade = plist["HasBackgroundShade"];
	        }
			
			
			
			
			
			if (plist.ContainsKey("CloseButtonVisible"))
	        { 
	            CloseButtonVisible = plist["CloseButtonVisible"];
	        }
			
			
			
			if (plist.ContainsKey("ImageFileNames"))
	        {
	            // The entry is read as a list of objects, and each item is cast to string; an item
	            // that is some other type throws InvalidCastException.
	            List<object> theFrames = plist["ImageFileNames"];
	            for (int i = 0; i < theFrames.Count; i++)
	                        {
	                            ImageFileNames.Add((string)theFrames[i]);
	                        }
	        }
			
			
			
			if (plist.ContainsKey("Button"))
	        {
	            Button = new ButtonWidget(plist["Button"]);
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
		
        public int PopupStyle { get; set; }
		
        public RectInteractive Frame { get; set; }
        /// <summary>
        /// These raw color strings are used only as input to ColorConvert in the constructor.
        /// </summary>
        private string _maskBackgroundColor { get; set;}  
        private string _contentBackgroundColor { get; set;}
        
        public System.Windows.Media.Color MaskBackgroundColor { get; set; }
        public System.Windows.Media.Color ContentBackgroundColor { get; set; }
        public bool HasBackgroundShade { get; set; }
		
        public bool CloseButtonVisible { get; set; }		
        public ObservableCollection<string> ImageFileNames { get; set; }
		
        public ButtonWidget Button { get; set; }
        public int VisualStyle { get; set; }
        public int ButtonStyle { get; set; }
    }
}
