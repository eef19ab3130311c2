/*
 * Double helpers: rounding to int, and a test that treats NaN, infinity and values near zero
 * alike.
 */
using System;

namespace dalvilio.Extensions
{
    public static class DoubleExtension
    {
        public static int ToInt(this double pdouble)
        {
            // Math.Round defaults to banker's rounding, so 2.5 gives 2 and 3.5 gives 4.
            return (int)Math.Round(pdouble, 0);
        }

        public static bool IsNullOrNanOrInfinity(this double pdouble, double tolerance = 0.0001)
        {
            if (Double.IsNaN(pdouble)) return true;
            if (Double.IsInfinity(pdouble)) return true;
            // Any magnitude below tolerance counts as zero, e.g. 0.00005 returns true with the
            // default.
            return (Math.Abs(pdouble) < tolerance);
        }
    }
}
