using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;

namespace dalvilio.Extensions
{
    public static class BitmapImageExtension
    {
        /// <summary>
        /// Loads the image in the background, decoded to width/height when given (0 keeps the
        /// size). A file is read into memory first, so it stays unlocked; the bitmap is frozen so
        /// the UI thread can use it.
        /// </summary>
        public static Task<BitmapSource> GetUnlockedTask(this Uri uri, int width = 0, int height = 0, CancellationToken token = default(CancellationToken))
        {
            return Task.Factory.StartNew(() =>
            {
                token.ThrowIfCancellationRequested();
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                if (uri.IsFile)
                    image.StreamSource = new MemoryStream(System.IO.File.ReadAllBytes(uri.LocalPath));
                else
                    image.UriSource = uri;
                if (width > 0) image.DecodePixelWidth = width;
                if (height > 0) image.DecodePixelHeight = height;
                image.EndInit();
                image.Freeze();
                token.ThrowIfCancellationRequested();
                return (BitmapSource)image;
            }, token, TaskCreationOptions.None, TaskScheduler.Default);
        }
    }
}
