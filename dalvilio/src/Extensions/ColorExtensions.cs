/*
 * Tests whether a System.Drawing or WPF color counts as near-transparent or near-white under
 * percentage tolerances. The two-argument overloads use one tolerance for both tests.
 */
using System.Drawing;

namespace dalvilio.Extensions;

public static class ColorExtensions
{
    public static bool IsTransparentOrWhite(this Color color, int tolerance, int tolerancealpha)
    {
        // Integer division truncates, so tolerance 90 gives 22950/100 = 229, and each channel must
        // then exceed 229.
        var tolerancepercent = (255 * tolerance) / 100;
        // Higher tolerancealpha lowers this threshold: 90 gives 2550/100 = 25, so alpha 0–25
        // counts as transparent.
        var tolerancepercentalpha = (255 * (100 - tolerancealpha)) / 100;

        if (color.A <= tolerancepercentalpha)
        {
            return true;
        }

        if (color.R > tolerancepercent && color.G > tolerancepercent && color.B > tolerancepercent)
        {
            return true;
        }

        return false;
    }

    public static bool IsTransparentOrWhite(this Color color, int tolerance)
    {
        return color.IsTransparentOrWhite(tolerance, tolerance);
    }

    public static bool IsTransparentOrWhite(this System.Windows.Media.Color color, int tolerance, int tolerancealpha)
    {
        // Same thresholds as the System.Drawing overload.
        var tolerancepercent = (255 * tolerance) / 100;
        var tolerancepercentalpha = (255 * (100 - tolerancealpha)) / 100;

        if (color.A <= tolerancepercentalpha)
        {
            return true;
        }

        if (color.R > tolerancepercent && color.G > tolerancepercent && color.B > tolerancepercent)
        {
            return true;
        }

        return false;
    }

    public static bool IsTransparentOrWhite(this System.Windows.Media.Color color, int tolerance)
    {
        return color.IsTransparentOrWhite(tolerance, tolerance);
    }
}
