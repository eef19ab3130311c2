using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace dalvilio.UI
{
    public static class UiHelper
    {
        /// <summary>
        /// "#RRGGBB", "#AARRGGBB" or a colour name; transparent when empty or unreadable.
        /// </summary>
        public static Color HexColor(this string hex)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(hex)) return Colors.Transparent;
                // ColorConverter also takes short forms such as "#RGB" and names like "Red"; Trim
                // lets surrounding spaces pass.
                return (Color)ColorConverter.ConvertFromString(hex.Trim());
            }
            catch (Exception)
            {
                // Unknown text makes ConvertFromString throw; it gives transparent here.
                return Colors.Transparent;
            }
        }

        /// <summary>
        /// The x/y scale that fits content into available by stretch, limited by direction (as a
        /// Viewbox does). An infinite available side scales by the other one.
        /// </summary>
        public static Size ComputeScaleFactor(Size available, Size content, Stretch stretch, StretchDirection direction)
        {
            double scaleX = 1.0;
            double scaleY = 1.0;
            bool widthInfinite = double.IsPositiveInfinity(available.Width);
            bool heightInfinite = double.IsPositiveInfinity(available.Height);

            // With Stretch.None, or with both sides infinite, the scale stays 1,1.
            if ((stretch == Stretch.Uniform || stretch == Stretch.UniformToFill || stretch == Stretch.Fill)
                && (!widthInfinite || !heightInfinite))
            {
                // A zero content side gives scale 0 instead of a division by zero.
                scaleX = DoubleUtil.IsZero(content.Width) ? 0.0 : available.Width / content.Width;
                scaleY = DoubleUtil.IsZero(content.Height) ? 0.0 : available.Height / content.Height;

                // Example: available ∞×200 and content 100×50 give 4,4.
                if (widthInfinite) scaleX = scaleY;
                else if (heightInfinite) scaleY = scaleX;
                else
                {
                    switch (stretch)
                    {
                        case Stretch.Uniform:
                            // Example: available 400×300 and content 200×100 give 2 and 3; Uniform
                            // takes 2, UniformToFill 3, and Fill keeps 2 and 3.
                            scaleX = scaleY = Math.Min(scaleX, scaleY);
                            break;
                        case Stretch.UniformToFill:
                            scaleX = scaleY = Math.Max(scaleX, scaleY);
                            break;
                    }
                }

                // The direction limit is applied after the stretch rule, so UpOnly can break
                // Uniform's equal scales only toward 1.
                switch (direction)
                {
                    case StretchDirection.UpOnly:
                        if (scaleX < 1.0) scaleX = 1.0;
                        if (scaleY < 1.0) scaleY = 1.0;
                        break;
                    case StretchDirection.DownOnly:
                        if (scaleX > 1.0) scaleX = 1.0;
                        if (scaleY > 1.0) scaleY = 1.0;
                        break;
                }
            }
            return new Size(scaleX, scaleY);
        }
    }
}
