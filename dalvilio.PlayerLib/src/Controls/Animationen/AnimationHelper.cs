/*
 * Maps an animation number to a new animation built around the given element. Numbers 1 to 10 each
 * select one class and any other value returns null, so callers must check the result.
 */
using System.Windows;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class AnimationHelper
    {
        /// <summary>
        /// Constructors run immediately, and Animation8 and Animation9 register names and resources
        /// on the element during construction, so create only the animation that will be started.
        /// </summary>
        public static IAnimation GetAnimation(FrameworkElement AnimateObject, int number)
        {
            switch (number)
            {
                case 1:
                    return new Animation1(AnimateObject);
                case 2:
                    return new Animation2(AnimateObject);
                case 3:
                    return new Animation3(AnimateObject);
                case 4:
                    return new Animation4(AnimateObject);
                case 5:
                    return new Animation5(AnimateObject);
                case 6:
                    return new Animation6(AnimateObject);
                case 7:
                    return new Animation7(AnimateObject);
                case 8:
                    return new Animation8(AnimateObject);
                case 9:
                    return new Animation9(AnimateObject);
                case 10:
                    return new Animation10(AnimateObject);
                default:
                    return null;
            }
        }
    }
}
