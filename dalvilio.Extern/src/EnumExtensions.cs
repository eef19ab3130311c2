/*
 * Classifies a Direction by axis; members outside the six axis values, such as All or None, make
 * both methods return false.
 */
namespace dalvilio.Extern
{
    public static class EnumExtensions
    {
        public static bool IsHorizontal(this Enums.Direction dir)
        {
            return (dir == Enums.Direction.Left || dir == Enums.Direction.Right || dir == Enums.Direction.Horizontal);
        }
        public static bool IsVertical(this Enums.Direction dir)
        {
            return (dir == Enums.Direction.Up || dir == Enums.Direction.Down || dir == Enums.Direction.Vertical);
        }
    }
}
