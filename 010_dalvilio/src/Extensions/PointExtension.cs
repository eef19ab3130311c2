using NLog;
using System.Windows;

namespace dalvilio.Extensions
{
    public static class PointExtension
    {

        private static ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The parameter order is y first, then x.
        /// </summary>
        public static Point Scale(this Point point, double scaley, double scalex)
        {
            return new Point(point.X * scalex, point.Y * scaley);
        }

        public static Point ScaleInverse(this Point point, double scaley, double scalex)
        {
            // A scale of zero gives infinity or NaN.
            return new Point(point.X / scalex, point.Y / scaley);
        }
        public static Point Scale(this Point point, Size scale)
        {
            // Width scales X and Height scales Y.
            return Scale(point, scale.Height, scale.Width);
        }
        public static Point ScaleInverse(this Point point, Size scale)
        {
            return ScaleInverse(point, scale.Height, scale.Width);
        }
        public static Point Scale(this Point point, double scale)
        {
            return Scale(point, scale, scale);
        }
        public static Point ScaleInverse(this Point point, double scale)
        {
            return ScaleInverse(point, scale, scale);
        }
    }
}
