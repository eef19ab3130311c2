using System;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace dalvilio.PlayerLib.WpfAnimatedGif
{
    /// <summary>
    /// The animation of an Image's GIF source. SetAnimationController registers one; an Image
    /// without an animated source has none (GetAnimationController gives null).
    /// </summary>
    public static class ImageBehavior
    {
        private static readonly ConditionalWeakTable<Image, ImageAnimationController> Controllers =
            new ConditionalWeakTable<Image, ImageAnimationController>();

        public static ImageAnimationController GetAnimationController(Image image)
        {
            return image != null && Controllers.TryGetValue(image, out var controller) ? controller : null;
        }

        public static void SetAnimationController(Image image, ImageAnimationController controller)
        {
            Controllers.Remove(image);
            if (controller != null) Controllers.Add(image, controller);
        }
    }

    /// <summary>
    /// Drives the frame animation of one Image.
    /// </summary>
    public class ImageAnimationController : IDisposable
    {
        private readonly Image _image;
        private readonly AnimationClock _clock;

        public ImageAnimationController(Image image, AnimationClock clock)
        {
            _image = image;
            _clock = clock;
        }

        public void Play() => _clock?.Controller?.Resume();

        public void Pause() => _clock?.Controller?.Pause();

        public void Dispose()
        {
            _clock?.Controller?.Stop();
            ImageBehavior.SetAnimationController(_image, null);
        }
    }
}
