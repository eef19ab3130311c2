/*
 * Maps a nullable int to bool: only a value of exactly 1 is true; null and every other value give
 * false.
 */
namespace dalvilio.Extensions
{
    public static class NullableIntExtension
    {
        public static bool ToBool(this int? pint)
        {
            if (pint.HasValue)
            {
                if (pint.Value == 1)
                    return true;
            }
            return false;
        }
    }
}
