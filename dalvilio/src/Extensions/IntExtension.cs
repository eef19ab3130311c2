/*
 * Maps an int to bool where only exactly 1 is true; 2 or -1 give false.
 */
using System;

namespace dalvilio.Extensions
{
    public static class IntExtension
    {
        public static Boolean ToBool(this int pint)
        {
            if (pint == 1) return true;
            else return false;
        }
    }
}
