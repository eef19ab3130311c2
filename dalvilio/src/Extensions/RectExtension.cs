/*
 * Geometry on WPF Rect: corner and center points, area, scaling about the middle, and several
 * bounds tests of a point or rect against a container rect.
 */
using dalvilio.Extern.Enums;
using System.Collections.Generic;
using System.Windows;

namespace dalvilio.Extensions
{
    public static class RectExtension
    {
        public static Point TopLeft(this Rect rect)
        {
            return new Point(rect.X, rect.Y);
        }

        public static double Area(this Rect rect)
        {
            return rect.Width * rect.Height;
        }

        public static Point RelativeCenter(this Rect rect)
        {
            // Relative to the rect's own top-left, e.g. (10,10,100,50) gives (50,25), whereas
            // Center gives (60,35).
            return new Point(rect.Width / 2, rect.Height / 2);
        }

        public static bool CheckBounds(this Rect rect, Point point)
        {
            // Returns true when the point lies outside. The left and top limits are rect.Left and
            // Top, but the right and bottom limits are Width and Height.
            if (point.X < rect.Left || point.X > rect.Width)
                return true;
            if (point.Y < rect.Top || point.Y > rect.Height)
                return true;
            return false;
        }

        public static bool CheckBounds(this Rect rect, Rect checkrec)
        {
            // True when checkrec lies wholly outside the area 0..Width by 0..Height; merely
            // touching an edge counts as outside.
            if (checkrec.Right <= 0 || checkrec.Left >= rect.Width)
                return true;
            if (checkrec.Bottom <= 0 || checkrec.Top >= rect.Height)
                return true;
            return false;
        }

        public static Rect ScaleFromMiddle(this Rect rect, double scale)
        {
            var width = (rect.Width * scale);
            var height = (rect.Height * scale);

            // The size change is split evenly on both sides, e.g. (10,10,100,50) at scale 0.5
            // gives (35,22.5,50,25) with the center still at (60,35).
            var x = (rect.Width - width) / 2 + rect.Left;

            var y = (rect.Height - height) / 2 + rect.Top;

            return new Rect(x, y, width, height);
        }

        public static Dictionary<Side, double> CheckBoundsComplete(this Rect rect, Rect checkrec, double percent)
        {
            Dictionary<Side, double> sides = new Dictionary<Side, double>();
            // checkrec is first scaled about its middle by percent, and only the scaled rect is
            // tested.
            checkrec = checkrec.ScaleFromMiddle(percent);
            // A side is added only when the scaled rect is entirely beyond that edge of rect.
            if (checkrec.Right < rect.Left)
                sides.Add(Side.Left, checkrec.Right - rect.Right);
            if (checkrec.Left > rect.Right)
                sides.Add(Side.Right, rect.Left);
            if (checkrec.Bottom < rect.Top)
                sides.Add(Side.Bottom, checkrec.Bottom - rect.Bottom);
            if (checkrec.Top > rect.Bottom)
                sides.Add(Side.Top, rect.Top);

            // Side.None with value 0 appears only when no side matched, so it never shares the
            // dictionary with a real side.
            if (sides.Count == 0)
            {
                sides.Add(Side.None, 0);
            }
            return sides;
        }

        public static List<Side> CheckBounds(this Rect rect, Rect checkrec, double percent)
        {
            List<Side> sides = new List<Side>();
            // The margin is a fraction of the container, e.g. Width 200 with percent 0.1 gives 20.
            // Then Right ≤ 20 adds Left and Left ≥ 180 adds Right.
            double widthpercent = (rect.Width * percent);
            double heightpercent = (rect.Height * percent);
            if (checkrec.Right <= widthpercent)
                sides.Add(Side.Left);
            if (checkrec.Left >= (rect.Width - widthpercent))
                sides.Add(Side.Right);
            if (checkrec.Bottom <= heightpercent)
                sides.Add(Side.Bottom);
            if (checkrec.Top >= (rect.Height - heightpercent))
                sides.Add(Side.Top);

            // Several sides can be returned together; None appears only when the list is otherwise
            // empty.
            if (sides.Count == 0)
            {
                sides.Add(Side.None);
            }
            return sides;
        }

        public static Size CheckBoundsSize(this Rect rect, Rect checkrec, double percent)
        {
            Size size = new Size(0, 0);
            double widthpercent = (rect.Width * percent);
            double heightpercent = (rect.Height * percent);
            // The tests match CheckBounds with percent. For Left the width is the overlap into the
            // margin, e.g. margin 20 and Right 5 give 15.
            if (checkrec.Right <= widthpercent)
                size.Width = (widthpercent - checkrec.Right);
            // When both horizontal tests hold, this one overwrites the Left value; the vertical
            // pair behaves the same way.
            if (checkrec.Left >= (rect.Width - widthpercent))
                size.Width = checkrec.Left;
            if (checkrec.Bottom <= heightpercent)
                size.Height = (heightpercent - checkrec.Bottom);
            if (checkrec.Top >= (rect.Height - heightpercent))
                size.Height = checkrec.Top;
            return size;
        }

        public static Point Center(this Rect rect)
        {
            double x = rect.Left + rect.Width / 2;
            double y = rect.Top + rect.Height / 2;
            return new Point(x, y);
        }

        public static Point TopRight(this Rect rect)
        {
            return new Point(rect.X + rect.Width, rect.Y);
        }

        public static Point BottomLeft(this Rect rect)
        {
            return new Point(rect.X, rect.Y + rect.Height);
        }

        public static Point BottomRight(this Rect rect)
        {
            return new Point(rect.X + rect.Width, rect.Y + rect.Height);
        }
    }
}
