/*
 * The base media file type. Its constructor gives each property it sets an empty or zero default,
 * ToString turns the instance into XML through Serializing, and the static FromString and FromFile
 * family turns XML text or files back into objects. FromString(sXml, sType) picks the concrete
 * subclass from a type name, while the untyped overloads leave the type to the deserializer.
 * ToFile and FromFile both use Encoding.Default, so a file written by one is read back with the
 * same encoding. Most helpers log errors through NLog and return false or null; ToString, the
 * generic overloads and the final deserialize step of FromString(sXml, sType) let exceptions
 * through.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using dalvilio.Extern.Enums;
using dalvilio.Extern.Media;
using dalvilio.Extensions;
using dalvilio.IOEx.Serializing;
using NLog;

namespace dalvilio.Media
{
    public class File : MediaFileBase
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();

        public File()
            : base()
        {
            // Id starts as Guid.Empty and StartDate and EndDate as DateTime.MinValue, while InsDat
            // and UpdDat take the time of construction; AutoLoop is the only flag here that starts
            // true.
            this.Id = Guid.Empty;
            this.Title = string.Empty;
            this.Duration = new MediaTimeSpan(0, 0, 0);
            this.StartDate = DateTime.MinValue;
            this.EndDate = DateTime.MinValue;
            this.OriginalWidth = 0;
            this.OriginalHeight = 0;
            this.PreviewImageFileName = string.Empty;
            this.ThumbnailImageFileName = string.Empty;
            this.Priority = 0;
            this.StartFileName = string.Empty;
            this.FileNameList = new List<string>();
            this.Attachments = new List<string>();
            this.PageCount = 0;
            this.DurationPerPage = new MediaTimeSpan(0, 0, 0);
            this.Fill = eFill.None;
            this.AutoLoop = true;
            this.Crop = false;
            this.CropRectangle = new System.Drawing.Rectangle();
            this.InsDat = DateTime.Now;
            this.UpdDat = DateTime.Now;
            this.Reflow = false;
            this.PlayFullContent = false;
        }

        public override string ToString()
        {
            try
            {
                // A serializer failure is rethrown as a new Exception with the original as
                // InnerException; ToFile depends on this throw to return false.
                return Serializing.SerializeSerObject(this);
            }
            catch (Exception e)
            {
                throw new Exception("Fehler beim Erzeugen vom XML", e);
            }
        }

        public static Type[] GetMediaTypes()
        {
            // Returns these thirteen types in this order; subclasses not listed here, such as
            // AdHoc, News or WebUntis, are absent from the result.
            List<Type> ltypes = new List<Type>();
            try
            {
                ltypes.Add(typeof(Excel));
                ltypes.Add(typeof(File));
                ltypes.Add(typeof(Html));
                ltypes.Add(typeof(Image));
                ltypes.Add(typeof(ImageSlideShow));
                ltypes.Add(typeof(Pdf));
                ltypes.Add(typeof(Powerpoint));
                ltypes.Add(typeof(SpotEditor));
                ltypes.Add(typeof(Stream));
                ltypes.Add(typeof(Url));
                ltypes.Add(typeof(Video));
                ltypes.Add(typeof(Word));
                ltypes.Add(typeof(Xps));
                return ltypes.ToArray();
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return ltypes.ToArray();
            }
        }

        public static File FromString(string sXml, string sType)
        {
            Type type;
            try
            {
                // Type.GetType resolves full type names and returns null for short ones such as
                // "PDF", which then go to GetFileType; the lowered "pdf" there yields Pdf. If
                // GetType throws on a malformed name, the error is logged and the same lookup is
                // used. sType must not be null.
                type = Type.GetType(sType) ?? GetFileType(sType);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                type = GetFileType(sType);
            }

            // The cast requires the resolved type to derive from File; errors from this step are
            // not caught and reach the caller.
            return (File)Serializing.Deserialize(sXml, type);
        }

        public static T FromString<T>(string sXml)
        {
            return Serializing.Deserialize<T>(sXml);
        }

        public static object FromString(string sXml)
        {
            try
            {
                return Serializing.DeserializeSerObject(sXml);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Matching is case-insensitive because the name is lowered first; any name without its own
        /// case, "file" included, maps to File.
        /// </summary>
        private static Type GetFileType(string psType)
        {
            switch (psType.ToLower())
            {
                case "excel":
                    return typeof(Excel);
                case "html":
                    return typeof(Html);
                case "image":
                    return typeof(Image);
                case "imageslideshow":
                    return typeof(ImageSlideShow);
                case "pdf":
                    return typeof(Pdf);
                case "powerpoint":
                    return typeof(Powerpoint);
                case "spoteditor":
                    return typeof(SpotEditor);
                case "stream":
                    return typeof(Stream);
                case "url":
                    return typeof(Url);
                case "video":
                    return typeof(Video);
                case "word":
                    return typeof(Word);
                case "xps":
                    return typeof(Xps);
                default:
                    return typeof(File);
            }
        }

        public bool ToFile(string psPath)
        {
            try
            {
                System.IO.File.WriteAllText(psPath, this.ToString(), Encoding.Default);
                return true;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return false;
            }
        }

        public static object FromFile(string sXmlPath)
        {
            try
            {
                if (System.IO.File.Exists(sXmlPath))
                {
                    // Returns null both when the file is missing and when reading or deserializing
                    // fails, since the untyped FromString also logs and returns null.
                    return Media.File.FromString(System.IO.File.ReadAllText(sXmlPath, Encoding.Default));
                }
                return null;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return null;
            }
        }

        public static Task<object> FromFileTask(string sXmlPath)
        {
            // Runs the same steps as FromFile inside a task started by Task.Factory.StartNew;
            // failures inside the try are logged, and the task completes with null instead of
            // faulting.
            return Task<object>.Factory.StartNew(() =>
            {
                try
                {
                    if (System.IO.File.Exists(sXmlPath))
                    {
                        return Media.File.FromString(System.IO.File.ReadAllText(sXmlPath, Encoding.Default));
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                    return null;
                }
            });
        }

        public static T FromFile<T>(string sXmlPath)
        {
            // A missing file gives default(T), which is null for reference types; errors from
            // reading or deserializing are not caught.
            if (System.IO.File.Exists(sXmlPath))
            {
                StreamReader reader = new StreamReader(sXmlPath, Encoding.Default);
                string xmlfile = reader.ReadToEnd();
                reader.Close();
                return Media.File.FromString<T>(xmlfile);
            }
            else
                return default(T);
        }
    }
}
