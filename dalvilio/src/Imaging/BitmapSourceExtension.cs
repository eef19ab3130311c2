using System.IO;
using System.Windows.Media.Imaging;

namespace dalvilio.Imaging
{
    public static class BitmapSourceExtension
    {
        public static void SaveToPng(this BitmapSource source, string fileName)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            // GetFullPath makes a bare name like "a.png" resolve to the current folder instead of
            // an empty directory name. FileMode.Create overwrites an existing file.
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            using (var stream = new FileStream(fileName, FileMode.Create))
            {
                encoder.Save(stream);
            }
        }
    }
}
