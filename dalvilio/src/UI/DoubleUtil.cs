using System;
using System.Linq;

namespace dalvilio.UI
{
    public static class DoubleUtil
    {
        private const double Epsilon = 2.2204460492503131e-016;

        public static bool IsZero(double value)
        {
            return Math.Abs(value) < 10.0 * Epsilon;
        }

        /// <summary>
        /// True when any value is zero, NaN or infinite.
        /// </summary>
        public static bool IsZeroOrNanOrInfinity(params double[] values)
        {
            return values.Any(v => IsZero(v) || double.IsNaN(v) || double.IsInfinity(v));
        }

        /// <summary>
        /// True when any value is NaN or infinite.
        /// </summary>
        public static bool IsNanOrInfinity(params double[] values)
        {
            return values.Any(v => double.IsNaN(v) || double.IsInfinity(v));
        }
    }
}
