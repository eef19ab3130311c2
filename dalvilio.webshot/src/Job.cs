using System;
using System.Collections.Generic;
using System.Windows;
using dalvilio.IOEx.Files;
using NLog;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace dalvilio.webshot
{
    /// <summary>
    /// The Job serves as a packet for data exchange between Ipc Server and Client
    /// </summary>
    [Serializable]
    public class Job
    {
        /// <summary>
        /// The id of the job
        /// </summary>
        public Guid ID = Guid.NewGuid();

        /// <summary>
        /// the Url of the webpage
        /// </summary>
        public List<Uri> WebSource = new List<Uri>();

        /// <summary>
        /// the downsize for the webpage size
        /// </summary>
        public System.Windows.Size StartSize = new System.Windows.Size(10, 10);

        /// <summary>
        /// Rendersize setting of the webpage
        /// </summary>
        public SizingSettings HorizontalSizing = SizingSettings.All;

        /// <summary>
        /// Rendersize setting of the webpage
        /// </summary>
        public SizingSettings VerticalSizing = SizingSettings.All;

        /// <summary>
        /// Makes background transparent of the old way is used
        /// </summary>
        public bool IsTransparent = true;

        /// <summary>
        /// should the images be saved to png
        /// </summary>
        public bool SavePng = false;

        /// <summary>
        /// the images should be saved to this folder
        /// </summary>
        public string SavePngPath = string.Empty;

        /// <summary>
        /// the rendered images
        ///<a> is empty on ouside the ipc communication and filled in thee service</a>  
        /// </summary>
        public List<ImageData> PageImages = new List<ImageData>();

        /// <summary>
        /// Saves the images
        /// </summary>
        public void SaveRender()
        {
            // With SavePng off, nothing is written even if a path is set.
            if (!SavePng)
            {
                return;
            }
            // Each image writes under its own tick-based name; an empty path skips saving
            // silently.
            PageImages.ForEach(data => data.SaveRender(SavePngPath));
        }

        /// <inheritdoc />
        /// <summary>
        /// Overloaded to get infos of a finished job
        /// </summary>
        /// <returns>The job infos as string</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("dalvilio.webshot.Job {");
            sb.AppendFormat("Id={0},", ID);
            sb.AppendLine();
            sb.AppendFormat("WebSource[");
            sb.AppendLine();
            foreach (Uri uri in WebSource)
            {
                sb.AppendFormat("{0},", uri);
                sb.AppendLine();
            }
            sb.AppendFormat("],");
            sb.AppendLine();
            sb.AppendFormat("StartSize={0}", StartSize);
            sb.AppendLine();
            sb.AppendFormat("HorizontalSizing={0}", HorizontalSizing);
            sb.AppendLine();
            sb.AppendFormat("VerticalSizing={0}", VerticalSizing);
            sb.AppendLine();
            sb.AppendFormat("IsTransparent={0}", IsTransparent);
            sb.AppendLine();
            sb.AppendFormat("SavePng={0}", SavePng);
            sb.AppendLine();
            sb.AppendFormat("SavePngPath={0}", SavePngPath);
            sb.AppendLine();
            return sb.ToString();
        }
    }

    /// <summary>
    /// Class to serialize render images
    /// </summary>
    [Serializable]
    public struct ImageData
    {
        /// <summary>
        /// The logger instance
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// the single images as byte array png format
        /// </summary>
        public readonly byte[] ImageBytes;

        /// <summary>
        /// The pixel format of the image<remarks> only uased in the server according to the server bug</remarks>
        /// </summary>
        public System.Windows.Media.PixelFormat format;

        /// <summary>
        /// The stride of the image<remarks> only uased in the server according to the server bug</remarks>
        /// </summary>
        public int stride;

        /// <summary>
        /// The width of the image<remarks> only uased in the server according to the server bug</remarks>
        /// </summary>
        public int width;

        /// <summary>
        /// The height of the image<remarks> only uased in the server according to the server bug</remarks>
        /// </summary>
        public int height;

        /// <summary>
        /// The name of the image for saving<remarks> only uased in the server according to the server bug</remarks>
        /// </summary>
        public string name;

        /// <summary>
        /// The constructor where the render image is converted to png byte array
        /// </summary>
        /// <param name="bmap">The image as BitmapSource</param>
        public ImageData(BitmapSource bmap)
        {
            // Null if encoding failed, and saving then fails and logs.
            ImageBytes = SaveToPngByte(bmap);
            format = bmap.Format;
            // Width and Height are in device-independent units; they equal pixels only at 96 dpi,
            // as the render bitmaps use.
            width = (int) bmap.Width;
            height = (int) bmap.Height;
            // Bytes per row, for example 800 pixels at 32 bits gives 3200.
            stride = (width * bmap.Format.BitsPerPixel) / 8;
            // Ticks name the file; two images made within one tick get the same name and the later
            // save overwrites the earlier.
            name = $"{DateTime.Now.Ticks}.png";
        }

        /// <summary>
        /// Saves the image to file system
        /// </summary>
        /// <param name="path">the Pathe where the image should be saved</param>
        public void SaveRender(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path))
                    return;
                // Creates the folder if missing before the file is written.
                IOEx.Files.Directory.CreateDirectory(path);
                string spath = Path.Combine(path, name);
                // The PNG bytes are decoded and encoded again rather than written directly.
                using (Image img = Image.FromStream(new MemoryStream(ImageBytes)))
                {
                    img.Save(spath, ImageFormat.Png);
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        /// <summary>
        /// Converts  the image to png format to create bytes
        /// </summary>
        /// <param name="bmp">The as BitmapSource</param>
        /// <returns>the byte array</returns>
        private static byte[] SaveToPngByte(BitmapSource bmp)
        {
            try
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bmp));
                using (MemoryStream stream = new MemoryStream())
                {
                    encoder.Save(stream);
                    return stream.ToArray();
                }
            }
            catch (Exception)
            {
                // Any encoding error gives null instead of throwing, so construction always
                // succeeds.
                return null;
            }
        }
    }
}
