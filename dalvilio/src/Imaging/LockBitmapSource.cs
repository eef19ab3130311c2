using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace dalvilio.Imaging
{
    /// <summary>
    /// Holds a private copy of a bitmap's pixels so individual pixels can be read by coordinate
    /// after construction.
    /// </summary>
    public class LockBitmapSource
    {
        public LockBitmapSource(ref BitmapSource source)
        {
            try
            {
                this.Width = source.PixelWidth;
                this.Height = source.PixelHeight;

                this.Depth = source.Format.BitsPerPixel;

                if (Depth != 8 && Depth != 24
                    && Depth != 32)
                {
                    throw new ArgumentException(
                        "Only 8, 24 and 32 bpp images are supported.");
                }
                // Rows are packed with no padding, so a 3-pixel-wide 24 bpp image gives a stride
                // of 9 bytes.
                this.Stride = source.PixelWidth * (source.Format.BitsPerPixel / 8);

                // Copy the data into a one-dimensional array.
                Pixels = new byte[source.PixelHeight * Stride];
                // The buffer size must equal height times stride, or CopyPixels throws.
                source.CopyPixels(Pixels, Stride, 0);
            }
            catch(Exception e)
            {
                throw e;
            }
        }

        public byte[] Pixels { get; set; }
        public int Depth { get; private set; }
        public double Width { get; private set; }
        public double Height { get; private set; }
        public int Stride { get; set; }

        public Color GetPixel(int x, int y)
        {
            Color clr = Colors.Transparent;

            // Get the address of the first pixel.
            int i = (y * Stride) + x * (Depth / 8);

            if (Depth == 32) // For 32 bpp get Red, Green, Blue and Alpha
            {
                // Pixels are stored blue first: byte order is B, G, R, A at offsets 0 to 3.
                return Color.FromArgb(
                    Pixels[i + 3], Pixels[i + 2], Pixels[i + 1], Pixels[i]);
            }
            else if (Depth == 24) // For 24 bpp get Red, Green and Blue
            {
                return Color.FromArgb(
                    255, Pixels[i + 2], Pixels[i + 1], Pixels[i]);
            }
            else if (Depth == 8) // For 8 bpp get color value (Red, Green and Blue values are the same)
            {
                // At 8 bpp the single byte is used as a grey level for all three channels.
                byte clrBigPalette = Pixels[i];
                return Color.FromArgb(255, clrBigPalette, clrBigPalette, clrBigPalette);
            }
            else
            {
                return clr;
            }
        }

        public bool IsTransparentOrWhite(int x, int y, int tolerance, int tolerancealpha)
        {
            // Tolerance is a percentage of 255; for example 90 gives (int)(255 * 90 * 0.01) = 229,
            // so all three channels must exceed 229.
            int tol = (int)((255 * tolerance) * 0.01); // calc absolute value from percent

            // Get color information; GetPixel reads as many bytes as the depth has.
            Color clr = GetPixel(x, y);
            if (clr.R > tol
                    && clr.G > tol
                    && clr.B > tol)
            {
                return true;
            }

            // The alpha limit is the complement of the percentage; 80 gives (int)(255 * 20 * 0.01)
            // = 51, so alpha of 51 or less counts as transparent.
            var alpha = (int)((255 * (100 - tolerancealpha)) * 0.01);
            // Only 32 bpp has an alpha byte; 8 and 24 bpp pixels are opaque (255).
            if (clr.A <= alpha)
            {
                return true;
            }
            return false;
        }
    }
}
