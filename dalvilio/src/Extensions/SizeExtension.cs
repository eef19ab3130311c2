/*
 * Size helpers: the midpoint of a size, and the offset that centers a second size inside the
 * first, e.g. 100×100 and 40×20 give (30, 40).
 */
using System.Windows;

namespace dalvilio.Extensions
{
    public static class SizeExtension
    {
        public static Point Center(this Size s)
        {
            return new Point(s.Width / 2, s.Height / 2);
        }

        public static Point Center(this Size s, Size s2)
        {
            return new Point(s.Center().X - s2.Center().X, s.Center().Y - s2.Center().Y);
        }
    }
}
