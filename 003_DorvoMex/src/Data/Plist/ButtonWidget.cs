/*
 * Builds a button's display settings from parsed plist values in its constructor. Each key that is
 * present is copied into its property, and missing boolean and integer keys keep their type
 * defaults. The frame and colour strings are always converted through GetFrame and ColorConvert,
 * so those calls receive null when a key is missing. The icon anchor text is parsed into WPF
 * vertical and horizontal alignments.
 */
using System.Windows;
using System.Windows.Media;
using TornemexMeWPF.Utility;
using DorvoMex.Utility;

namespace DorvoMex.Data.Plist
{
	public class ButtonWidget : Widgets
	{		
		private string _frame;		
		public RectInteractive Frame { get; set; }
		public int FrameStyle { get; set; }

		/// <summary>
		/// Raw colour strings are kept beside the converted Color values, so ColorConvert receives
		/// null when a key is missing.
		/// </summary>
		private string _frameColor;		
		public Color FrameColor { get; set; }

		private string _backgroundColor;		
		public Color BackgroundColor { get; set; }

		public bool BackgroundInteractable { get; set; }

		private string _pushedBackgroundColor;
		public Color PushedBackgroundColor { get; set; }

		public bool PushedEffectEnabled { get; set; }

		public bool IsToggleButton { get; set; }
		public bool IconVisible { get; set; }		
		public bool IconUserInteractive { get; set; }

		private string IconAnchor { get; set; }		
		public VerticalAlignment IconAnchorVer { get; set; }
		public HorizontalAlignment IconAnchorHor { get; set; }

		/// <summary>
		/// ButtonWidget 생성자
		/// </summary>
		public ButtonWidget(PlistParsing plist)
		{			
			if (plist.ContainsKey("Frame"))
				_frame = plist["Frame"];			
			Frame = GetFrame(_frame);

			if (plist.ContainsKey("FrameStyle"))
				FrameStyle = plist["FrameStyle"];

			if (plist.ContainsKey("FrameColor"))
				_frameColor = plist["FrameColor"];
			FrameColor = ColorConvert(_frameColor);

			if (plist.ContainsKey("BackgroundColor"))
				_backgroundColor = plist["BackgroundColor"];
			BackgroundColor = ColorConvert(_backgroundColor);

			if (plist.ContainsKey("BackgroundInteractable"))
				BackgroundInteractable = plist["BackgroundInteractable"];

			if (plist.ContainsKey("PushedBackgroundColor"))
				_pushedBackgroundColor = plist["PushedBackgroundColor"];
			PushedBackgroundColor = ColorConvert(_pushedBackgroundColor);

			if (plist.ContainsKey("PushedEffectEnabled"))
				PushedEffectEnabled = plist["PushedEffectEnabled"];

			if (plist.ContainsKey("IsToggleButton"))
				IsToggleButton = plist["IsToggleButton"];
			if (plist.ContainsKey("IconUserInteractive"))
				IconUserInteractive = plist["IconUserInteractive"];

			if (plist.ContainsKey("IconAnchor"))
				IconAnchor = plist["IconAnchor"];
			if (plist.ContainsKey("IconVisible"))
				IconVisible = plist["IconVisible"];

			// With no anchor the icon is centred on both axes.
			if (IconAnchor == null)
			{
				IconAnchorVer = VerticalAlignment.Center;
				IconAnchorHor = HorizontalAlignment.Center;
			}
			else
			{
				// Text like "{top, left}" splits into "{top" and " left}", and dropping the first
				// character of one and the last of the other gives "top" and "left". The text
				// needs at least one comma for anchor[1] to exist.
				string[] anchor = IconAnchor.Split(new char[] { ',' });			
				string valueHor = anchor[0].Substring(1).Trim();//{center,
				string valueVer = anchor[1].Substring(0, anchor[1].Length - 1).Trim();//center }				
				
				// The first value sets the vertical alignment, compared case-insensitively, and
				// any word other than center, top or bottom gives Stretch.
				if (valueHor.ToLower() == "center")
					IconAnchorVer = VerticalAlignment.Center;
				else if (valueHor.ToLower() == "top")
					IconAnchorVer = VerticalAlignment.Top;
				else if(valueHor.ToLower() == "bottom")
					IconAnchorVer = VerticalAlignment.Bottom;
				else
					IconAnchorVer = VerticalAlignment.Stretch;

				// The second value sets the horizontal alignment, so "{top, left}" yields Top and
				// Left, and an unknown word gives Stretch.
				if (valueVer.ToLower() == "center")
					IconAnchorHor = HorizontalAlignment.Center;
				else if (valueVer.ToLower() == "left")
					IconAnchorHor = HorizontalAlignment.Left;
				else if(valueVer.ToLower() == "right")
					IconAnchorHor = HorizontalAlignment.Right;
				else
					IconAnchorHor = HorizontalAlignment.Stretch;
			}
		}
	}
}
