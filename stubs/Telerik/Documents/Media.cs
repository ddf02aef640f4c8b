// Stands in for the Telerik Document Processing libraries: the colour type the spreadsheet fills take.
namespace Telerik.Documents.Media
{
    public readonly struct Color
    {
        private Color(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        public static Color FromArgb(byte a, byte r, byte g, byte b) => new Color(a, r, g, b);

        /// <summary>AARRGGBB, as spreadsheet files write colours.</summary>
        internal string ToArgbHex() => $"{A:X2}{R:X2}{G:X2}{B:X2}";
    }

    public static class Colors
    {
        public static Color Transparent => Color.FromArgb(0, 255, 255, 255);
    }
}
