using System.Linq;
using System.Windows.Media;

namespace dalvilio.Extensions
{
    /// <summary>
    /// The first transform of a kind in the group, or null (also for a null group).
    /// </summary>
    public static class TransformGroupExtension
    {
        public static RotateTransform GetRotateTransform(this TransformGroup group)
        {
            return group?.Children.OfType<RotateTransform>().FirstOrDefault();
        }

        public static TranslateTransform GetTranslateTransform(this TransformGroup group)
        {
            return group?.Children.OfType<TranslateTransform>().FirstOrDefault();
        }

        public static ScaleTransform GetScaleTransform(this TransformGroup group)
        {
            return group?.Children.OfType<ScaleTransform>().FirstOrDefault();
        }
    }
}
