/*
 * Maps a short to bool; only exactly 1 is true and every other value is false.
 */
namespace dalvilio.Extensions
{
    public static class ShortExtension
    {
        public static bool ToBool(this short pshort)
        {
            if (pshort == 1)
                return true;
            return false;
        }
    }
}
