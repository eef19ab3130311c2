/*
 * Scales WPF points by multiplying or dividing X and Y by per-axis factors. The Size and
 * single-factor overloads delegate to the two-factor methods, so ScaleInverse undoes Scale with
 * the same nonzero factors.
 */
using NLog;
using System.Windows;

namespace dalvilio.Extensions
{
    public static class PointExtension
    {

        private static ILogger logger = LogManager.GetCurrentClassLogger();

        public static Point Scale(this Point point, double scalex, double scaley)
        {
            // For example, (2, 3) scaled by 1.5 and 2 gives (3, 6), and ScaleInverse with 1.5 and
            // 2 turns (3, 6) back into (2, 3).
            return new Point(point.X * scalex, point.Y * scaley);
        }

        public static Point ScaleInverse(this Point point, double scalex, double scaley)
        {
            // A scale of zero gives infinity or NaN.
            return new Point(point.X / scalex, point.Y / scaley);
        }
        public static Point Scale(this Point point, Size scale)
        {
            // Width scales X and Height scales Y.
            return Scale(point, scale.Width, scale.Height);
        }
        public static Point ScaleInverse(this Point point, Size scale)
        {
            return ScaleInverse(point, scale.Width, scale.Height);
        }
        /// <summary>
        /// One factor for both axes keeps the point's aspect ratio.
        /// </summary>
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
