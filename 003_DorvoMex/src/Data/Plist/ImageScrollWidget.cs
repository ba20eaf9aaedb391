/*
 * Builds a scrolling container widget from a parsed plist dictionary and holds the child widgets
 * placed inside it. The constructor copies Frame, Opaque, ScrollDirection, VisualStyle and
 * ButtonStyle when their keys exist, and leaves defaults otherwise. Child widgets are not read
 * from the plist here; callers supply them afterwards through Add.
 */
using System.Collections.ObjectModel;
using System.Windows;
using DorvoMex.Utility;
using TornemexMeWPF.Utility;
namespace DorvoMex.Data.Plist
{
	public class ImageScrollWidget : Widgets
    {        
		private string _frame;
		
		public ImageScrollWidget(PlistParsing plist)
        {
        
            // Created before any key is read, so Add works on a widget built from any plist, even
            // one with no keys.
            Subwidgets = new ObservableCollection<Widgets>();
			
			if (plist.ContainsKey("Frame"))
	        { 
	            _frame = plist["Frame"];
	        }
            // GetFrame is called whether or not Frame exists, so it may be passed null.
            Frame = GetFrame(_frame);
			
			
			
			if (plist.ContainsKey("Opaque"))
	        { 
	            Opaque = plist["Opaque"];
	        }
			
			
			
			if (plist.ContainsKey("ScrollDirection"))
	        { 
	            ScrollDirection = plist["ScrollDirection"];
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
		
        public RectInteractive Frame { get; set; }
		
        public bool Opaque { get; set; }
		
        public int ScrollDirection { get; set; }
		
        public ObservableCollection<Widgets> Subwidgets { get; set; }
		
        public int VisualStyle { get; set; }
        public int ButtonStyle { get; set; }

        public void Add(Widgets w)
        {
            Subwidgets.Add(w);
        }
    }
}
