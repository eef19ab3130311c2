// Stand-in for the WpfAnimatedGif library's ImageBehavior (animated GIF sources for WPF Images), which is
// not served as a package. Nothing here sets an animated source, so no Image has an animation controller.
using System;
using System.Windows.Controls;

namespace dalvilio.PlayerLib.WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static ImageAnimationController GetAnimationController(Image image)
        {
            return null;
        }
    }

    public class ImageAnimationController : IDisposable
    {
        public void Pause()
        {
        }

        public void Dispose()
        {
        }
    }
}
