namespace DorvoMex.Utility
{
    /// <summary>
    /// A widget's frame or a page box in page points: X and Y of its corner, Width and Height.
    /// </summary>
    public class RectInteractive
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }
}
