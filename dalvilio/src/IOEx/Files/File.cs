using ICSharpCode.SharpZipLib.Zip;
using NLog;
using System;
using System.IO;

namespace dalvilio.IOEx.Files
{
    /// <summary>
    /// A content file: folder Path, Name without and Extension with the dot, the Url it is
    /// downloaded from into TempPath, and for archives (.xap/.zip) the ZipPass. Two files are
    /// equal when their FullPath is. The static members stand in for System.IO.File inside this
    /// namespace.
    /// </summary>
    public class File
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        #region Properties
        public string Path { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Extension { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;
        public string TempPath { get; set; } = string.Empty;
        public string ZipPass { get; set; } = string.Empty;
        /// <summary>Expected MD5 (lowercase hex) of the file, empty when unknown.</summary>
        public string Hashkey { get; set; } = string.Empty;
        public long Length { get; set; }
        public int DownloadCount { get; set; }
        public bool IsDownloading { get; set; }

        public string FullPath
        {
            get { return System.IO.Path.Combine(Path ?? string.Empty, (Name ?? string.Empty) + (Extension ?? string.Empty)); }
        }

        /// <summary>
        /// The folder an archive is unpacked into: the full path without the extension.
        /// </summary>
        public string ZipDir
        {
            get { return System.IO.Path.Combine(Path ?? string.Empty, Name ?? string.Empty); }
        }
        #endregion

        #region Instance
        public bool Exists()
        {
            return System.IO.File.Exists(FullPath);
        }

        public void Delete()
        {
            Delete(FullPath);
        }

        public void CreatePath()
        {
            if (!string.IsNullOrEmpty(Path)) System.IO.Directory.CreateDirectory(Path);
        }

        public void DeleteTemp()
        {
            if (!string.IsNullOrEmpty(TempPath)) Delete(TempPath);
        }

        public void DeleteZipDir()
        {
            Directory.Delete(ZipDir, true);
        }

        /// <summary>
        /// Unpacks the archive into ZipDir, overwriting what is there. When that fails the partly
        /// unpacked folder is removed, so XapFile.Exists does not take it for unpacked.
        /// </summary>
        public bool DeCompress()
        {
            if (DeCompress(ZipDir, true)) return true;
            Directory.Delete(ZipDir, true);
            return false;
        }

        /// <summary>
        /// Unpacks the archive (with ZipPass when set) into dest. False, logged, when that fails.
        /// </summary>
        public bool DeCompress(string dest, bool overwrite)
        {
            try
            {
                ClassLogger.Info("Entpacke {0} nach {1}", FullPath, dest);
                var zip = new FastZip();
                if (!string.IsNullOrEmpty(ZipPass)) zip.Password = ZipPass;
                System.IO.Directory.CreateDirectory(dest);
                zip.ExtractZip(FullPath, dest, overwrite ? FastZip.Overwrite.Always : FastZip.Overwrite.Never, null, null, null, true);
                return true;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler beim Entpacken von {0}", FullPath);
                return false;
            }
        }

        public override bool Equals(object obj)
        {
            var other = obj as File;
            return other != null && string.Equals(FullPath, other.FullPath, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return StringComparer.OrdinalIgnoreCase.GetHashCode(FullPath);
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", FullPath, Url);
        }
        #endregion

        #region Static
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        public static FileStream OpenRead(string path)
        {
            return System.IO.File.OpenRead(path);
        }

        /// <summary>
        /// A missing file is no error.
        /// </summary>
        public static void Delete(string path)
        {
            if (System.IO.File.Exists(path)) System.IO.File.Delete(path);
        }

        public static void Copy(string source, string dest, bool overwrite)
        {
            System.IO.File.Copy(source, dest, overwrite);
        }

        public static string ReadAllText(string path)
        {
            return System.IO.File.ReadAllText(path);
        }

        public static void WriteAllText(string path, string text)
        {
            System.IO.File.WriteAllText(path, text);
        }
        #endregion
    }
}
