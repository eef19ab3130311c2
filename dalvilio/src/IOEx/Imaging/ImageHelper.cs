/*
 * Static helpers for image files and for moving pictures between System.Drawing and WPF imaging.
 * CropImageFile and SavePicture load a file, draw or resample it into a new bitmap and write it as
 * JPEG, logging and returning false on any exception. Sharpen runs a 5x5 convolution over a copy
 * of a Bitmap. The conversion methods pass the picture through an in-memory stream that is rewound
 * before it is read. The methods share only the logger and need no particular call order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.IO;

namespace dalvilio.IOEx.Imaging
{
    using System;
    using System.Windows.Media.Imaging;

    /// <summary>
    /// Klasse mit Funktionen zum Bild verarbeiten
    /// </summary>
    public class ImageHelper
    {
        #region Statische Member

        /// <summary>
        /// Shared by every method here that logs; the two stream conversion methods at the end do
        /// not log and let exceptions reach the caller.
        /// </summary>
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        #endregion

        #region Statische Methoden

        /// <summary>
        /// Die Image-Datei im system auf ein bestimmten Ausschnitt kürzen
        /// </summary>
        /// <param name="sImagePath">Der Speicherort der Bilddatei</param>
        /// <param name="sImagePathNeu">Der Speicherort der Neuen Bilddatei</param>
        /// <param name="rec">Der Bereich der in der neuen Datei übergeben wird</param>
        /// <returns>Bestätigung der Datei-Erstellung</returns>
        public static bool CropImageFile(string sImagePath, string sImagePathNeu, Rectangle rec)
        {
            try
            {
                Logger.Info("Crop Imagefile Imagepath={0} , Imagepathnew={1}", sImagePath, sImagePathNeu);

                Image image = Image.FromFile(sImagePath);
                // The target bitmap has exactly the size of the cut-out, so rec decides both which
                // part of the source is taken and the output dimensions.
                Bitmap b = new Bitmap(rec.Width, rec.Height, PixelFormat.Format24bppRgb);
                b.SetResolution(72, 72);

                Graphics g = Graphics.FromImage(b);

                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.PixelOffsetMode = PixelOffsetMode.HighQuality;

                // Copies the source area starting at rec.X, rec.Y into the origin of the new
                // bitmap at a 1:1 pixel scale, so nothing is stretched.
                g.DrawImage(image, new Rectangle(0, 0, rec.Width, rec.Height), rec.X, rec.Y, rec.Width, rec.Height, GraphicsUnit.Pixel);

                // Written as JPEG whatever extension sImagePathNeu has.
                b.Save(sImagePathNeu, ImageFormat.Jpeg);
                image.Dispose();
                b.Dispose();
                g.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }


        /// <summary>
        /// Die Image-Datei im System verkleinert Speichern
        /// </summary>
        /// <param name="sImagePath">Der Speicherort der Bilddatei</param>
        /// <param name="sImagePathNeu">Der Speicherort der Neuen Bilddatei</param>
        /// <param name="iBreiteNeu">Die Neue Breite des Bilds</param>
        /// <param name="iMaxHoehe">Die Maximale Höhe des Bilds (Falls das Bild zu breit zum verkleinern ist wird auch die 
        ///                         größe der Höhe angepasst)</param>
        /// <param name="bDeleteOriginal">Legt fest, ob die Orginalbilddatei nach der Änderung daraus gelöscht werden soll</param>
        /// <returns>Bestätigung der Datei-Erstellung</returns>
        public static bool SavePicture(string sImagePath, string sImagePathNeu, int iBreiteNeu,
                                        int iMaxHoehe, bool bDeleteOriginal)
        {
            try
            {
                Logger.Info("Bild abspeichern, Imagepath={0} ImagepathNew={1}", sImagePath, sImagePathNeu);

                Image image = Image.FromFile(sImagePath);

                // The requested width is clamped to the source width, so pictures are only ever
                // shrunk, never enlarged.
                if (image.Width < iBreiteNeu)
                {
                    iBreiteNeu = image.Width;
                }

                // Height keeps the aspect ratio. Example: a 2000x1000 source with iBreiteNeu 800
                // gives 800 * 0.5 = 400.
                int iHoeheNeu = (int)(iBreiteNeu * ((double)image.Height / (double)image.Width));

                // With iMaxHoehe 300, the 400 from that example is capped to 300 and the width
                // recomputed as 300 * 2 = 600, so the ratio is still kept.
                if (iHoeheNeu > iMaxHoehe)
                {
                    iHoeheNeu = iMaxHoehe;
                    iBreiteNeu = (int)(iHoeheNeu * ((double)image.Width / (double)image.Height));
                }

                Bitmap bitmap = new Bitmap(image, iBreiteNeu, iHoeheNeu);
                bitmap.Save(sImagePathNeu, ImageFormat.Jpeg);

                // Image.FromFile keeps the source file locked until the image is disposed, so this
                // must happen before the delete below.
                image.Dispose();
                bitmap.Dispose();

                // A failed delete is only logged; the resized file already exists, so the method
                // still returns true.
                try
                {
                    if (bDeleteOriginal && File.Exists(sImagePath))
                    {
                        File.Delete(sImagePath);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return false;
            }
        }

        public static BitmapImage GetBitmapImageFromBitmap(Bitmap b, ImageFormat saveformat)
        {
            try
            {
                Logger.Info("Bitmap in BitmapImage umwandeln");

                MemoryStream ms = new MemoryStream();

                Logger.Info("Bitmap in Stream speichern. Format = {0}", saveformat);

                b.Save(ms, saveformat);
                // Rewinds the stream after saving so that the BitmapImage reads the encoded data
                // from its first byte.
                ms.Position = 0;

                Logger.Info("Bitmapimage erstellen");

                BitmapImage bimg = new BitmapImage();
                bimg.BeginInit();
                bimg.StreamSource = ms;
                // With the default cache option the BitmapImage can go on reading from
                // StreamSource after EndInit, which is why the stream has to stay open.
                bimg.EndInit();

                Logger.Info("Bitmap erstellt. Ressourcen freigeben.");

                // Wichtig die .Dispose Methode muss ausgelasst werden. Daher auch das Using nicht verwenden!

                Logger.Info("BitmapImage zurückgeben");

                return bimg;
            }
            catch (Exception ex)
            {
                Logger.ErrorException("Fehler bei GetBitmapImageFromBitmap", ex);

                return null;
            }
        }

        public static Bitmap Sharpen(Image image, double strength)
        {
            // The using block disposes the passed-in image when it is a Bitmap; any other Image
            // type returns null at the end.
            using (var bitmap = image as Bitmap)
            {
                if (bitmap != null)
                {
                    var sharpenImage = bitmap.Clone() as Bitmap;

                    int width = image.Width;
                    int height = image.Height;

                    // sharpening filter kernel
                    double[,] filter = new double[5, 5]
                    {
                        { -1, -1, -1, -1, -1 },
                        { -1,  2,  2,  2, -1 },
                        { -1,  2, 16,  2, -1 },
                        { -1,  2,  2,  2, -1 },
                        { -1, -1, -1, -1, -1 }
                    };

                    // The output is strength/16 times the kernel sum plus (1 - strength) times the
                    // original. The kernel weights add up to 16, so on a flat area of value v this
                    // gives strength*v + (1 - strength)*v = v, and only edges change.
                    double factor = 1.0 - strength;
                    double bias = strength / 16.0;


                    // Results are gathered here first so that every pixel is convolved from the
                    // unmodified bytes and not from neighbours already written back.
                    Color[,] result = new Color[image.Width, image.Height];

                    if (sharpenImage != null)
                    {
                        // lock image bits for read/write
                        BitmapData pbits = sharpenImage.LockBits(
                            new Rectangle(0, 0, width, height),
                            ImageLockMode.ReadWrite,
                            PixelFormat.Format24bppRgb);

                        // declare an array to hold the bytes of the bitmap
                        int bytes = pbits.Stride * height;
                        // The locked buffer is read as 3 bytes per pixel in B, G, R order, with
                        // rows Stride bytes apart.
                        byte[] rgbValues = new byte[bytes];

                        // copy the RGB values into the array
                        System.Runtime.InteropServices.Marshal.Copy(pbits.Scan0, rgbValues, 0, bytes);

                        int rgb;

                        // The loops skip a 2-pixel border, so the outer two rows and columns keep
                        // their original colours.
                        for (int x = 2; x < width - 2; x++)
                        {
                            for (int y = 2; y < height - 2; y++)
                            {
                                double red = 0.0, green = 0.0, blue = 0.0;


                                for (int filterX = -2; filterX < 3; filterX++)
                                    for (int filterY = -2; filterY < 3; filterY++)
                                    {
                                        // Within these loop bounds, x + filterX stays between 0
                                        // and width - 1, so the modulo wrap-around never changes
                                        // the index.
                                        int calcX = (x + filterX + width) % width;
                                        int calcY = (y + filterY + height) % height;

                                        rgb = calcY * pbits.Stride + 3 * calcX;

                                        red += rgbValues[rgb + 2] * filter[filterX + 2, filterY + 2];
                                        green += rgbValues[rgb + 1] * filter[filterX + 2, filterY + 2];
                                        blue += rgbValues[rgb + 0] * filter[filterX + 2, filterY + 2];
                                    }

                                rgb = y * pbits.Stride + 3 * x;

                                // Each channel is clamped to 0..255 because the negative kernel
                                // weights can push the sum out of byte range.
                                int iR = Math.Min(Math.Max((int)(bias * red + factor * rgbValues[rgb + 2]), 0), 255);
                                int iG = Math.Min(Math.Max((int)(bias * green + factor * rgbValues[rgb + 1]), 0), 255);
                                int iB = Math.Min(Math.Max((int)(bias * blue + factor * rgbValues[rgb + 0]), 0), 255);

                                result[x, y] = System.Drawing.Color.FromArgb(iR, iG, iB);
                            }
                        }

                        // Second pass: writes the buffered colours back into the byte array before
                        // it is copied into the locked bits.
                        for (int x = 2; x < width - 2; x++)
                        {
                            for (int y = 2; y < height - 2; y++)
                            {
                                rgb = y * pbits.Stride + 3 * x;
                                rgbValues[rgb + 2] = result[x, y].R;
                                rgbValues[rgb + 1] = result[x, y].G;
                                rgbValues[rgb + 0] = result[x, y].B;

                            }
                        }
                        // Copy the RGB values back to the bitmap
                        System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, pbits.Scan0, bytes);
                        // Unlock the bits.
                        sharpenImage.UnlockBits(pbits);
                    }

                    return sharpenImage;
                }
            }

            return null;
        }

        public static BitmapSource BitmapToBitmapSource(Bitmap value)
        {
            MemoryStream memoryStream = new MemoryStream();
            // The stream holds a BMP encoding of the bitmap and is left open, since the
            // BitmapImage reads from it as its source.
            value.Save(memoryStream, ImageFormat.Bmp);
            BitmapImage bitmapImage = new BitmapImage();
            bitmapImage.BeginInit();
            // The position must be reset after Save, otherwise the BitmapImage would start reading
            // at the end of the data.
            memoryStream.Seek(0, SeekOrigin.Begin);
            bitmapImage.StreamSource = memoryStream;
            bitmapImage.EndInit();
            return bitmapImage;
        }

        /// <summary>
        /// Goes through PNG so that alpha is kept. The intermediate Image is copied into a new
        /// Bitmap because Image.FromStream needs the stream to remain open, and the stream is
        /// closed right after the copy.
        /// </summary>
        public static Image BitmapSourceToBitmap(BitmapSource srs)
        {
            BitmapEncoder encoder = new PngBitmapEncoder();
            MemoryStream memoryStream = new MemoryStream();
            encoder.Frames.Add(BitmapFrame.Create(srs));
            encoder.Save(memoryStream);
            // Rewinds the stream so that Image.FromStream decodes the PNG from its start.
            memoryStream.Seek(0, SeekOrigin.Begin);
            System.Drawing.Image image = System.Drawing.Image.FromStream(memoryStream);
            Bitmap bitmap = new Bitmap(image);
            memoryStream.Close();
            memoryStream.Dispose();

            return bitmap;
        }

        #endregion Statische Methoden
    }
}
