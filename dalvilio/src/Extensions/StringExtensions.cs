using System;
using System.Globalization;
using System.Text;

namespace dalvilio.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Whole number; "12.6" gives 13; text that is no number gives 0.
        /// </summary>
        public static int ToInt(this string pstring)
        {
            int result;
            if (int.TryParse(pstring, NumberStyles.Integer, CultureInfo.InvariantCulture, out result)) return result;
            return pstring.ToDouble().ToInt();
        }

        /// <summary>
        /// Reads "1.5" and "1,5" alike; text that is no number gives 0.
        /// </summary>
        public static double ToDouble(this string pstring)
        {
            double result;
            if (pstring != null && double.TryParse(pstring.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out result)) return result;
            return 0.0;
        }

        /// <summary>
        /// "true" (any case) and "1" give true.
        /// </summary>
        public static bool ToBool(this string pstring)
        {
            if (pstring == null) return false;
            string value = pstring.Trim();
            return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Guid.Empty when the text is no Guid.
        /// </summary>
        public static Guid ToGuid(this string pstring)
        {
            Guid result;
            return Guid.TryParse(pstring, out result) ? result : Guid.Empty;
        }

        public static bool IsNullOrEmptyOrWhiteSpace(this string pstring)
        {
            return string.IsNullOrWhiteSpace(pstring);
        }

        /// <summary>
        /// Base64 of the UTF-8 bytes with '-' and '_' for '+' and '/', without padding.
        /// </summary>
        public static string ToBase64UrlSafe(this string pstring)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(pstring ?? string.Empty)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// UTF-8 bytes; ByteArrayExtensions.ToByteString is the other end.
        /// </summary>
        public static byte[] ToByte(this string pstring)
        {
            return pstring == null ? null : Encoding.UTF8.GetBytes(pstring);
        }
    }
}
