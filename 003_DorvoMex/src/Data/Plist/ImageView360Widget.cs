/*
 * Builds an image view widget's settings from parsed plist values and expands a filename pattern
 * into one name per image id. The constructor reads the format and id range first because
 * AddImagesFileName uses them to fill ImageFilenameList straight away.
 */
using System;
using System.Collections.ObjectModel;
using TornemexMeWPF.Utility;
using DorvoMex.Utility;

namespace DorvoMex.Data.Plist
{
	public class ImageView360Widget : Widgets
	{
		private string ImageView360Frame;		
		public ImageView360Widget(PlistParsing plist)
		{
			ImageFilenameList = new ObservableCollection<string>();

			if (plist.ContainsKey("ImageFormat"))
			{				
				ImageFormat = plist["ImageFormat"];
			}
			if (plist.ContainsKey("ImageIdLength"))
				ImageIdLength = plist["ImageIdLength"];
			if (plist.ContainsKey("ImageIdStart"))
				ImageIdStart = plist["ImageIdStart"];
			if (plist.ContainsKey("ImageIdEnd"))
				ImageIdEnd = plist["ImageIdEnd"];
			if (plist.ContainsKey("Frame"))
				ImageView360Frame = plist["Frame"];
			Frame = GetFrame(ImageView360Frame);

			AddImagesFileName(ImageFormat, ImageIdLength, ImageIdStart, ImageIdEnd);

			if (plist.ContainsKey("VisualStyle"))
				VisualStyle = plist["VisualStyle"];
			if (plist.ContainsKey("ButtonStyle"))
				ButtonStyle = plist["ButtonStyle"];
		}
		public ObservableCollection<string> ImageFilenameList { get; set; }		
		public string ImageFormat { get; set; }
		public int ImageIdLength { get; set; }
		public int ImageIdStart { get; set; }
		public int ImageIdEnd { get; set; }
		public RectInteractive Frame { get; set; }
		public int VisualStyle { get; set; }
		public int ButtonStyle { get; set; }

		/// <summary>
		/// For each id from ImageIdStart to ImageIdEnd inclusive, the id is zero-padded to
		/// ImageIdLength. It then replaces every occurrence of the text after the first underscore,
		/// up to the next dot or underscore. For example, format "spin_000.jpg" with length 3 and
		/// ids 1 to 2 gives "spin_001.jpg" and "spin_002.jpg". A start above the end adds nothing.
		/// </summary>
		public void AddImagesFileName(string ImageFormat, int ImageIdLength, int ImageIdStart, int ImageIdEnd)
		{
			string id = string.Empty;			
			for (int i=ImageIdStart; i<=ImageIdEnd; i++)
			{
				id = i.ToString().PadLeft(ImageIdLength, '0');

				string[] word = ImageFormat.Split(new char[] { '_' });
				string[] realword = word[1].Split(new char[] { '.' });

				string value = ImageFormat.Replace(realword[0], id);
				ImageFilenameList.Add(value);
			}
		}
	}
}
