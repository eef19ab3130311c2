namespace dalvilio.Extensions
{
    public static class BoolExtension
    {
        public static int ToInt(this bool pbool)
        {
            return pbool ? 1 : 0;
        }
    }
}
