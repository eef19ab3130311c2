using NLog;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace dalvilio.IOEx.Files
{
    /// <summary>
    /// Folder helpers in place of System.IO.Directory inside this namespace. A missing folder is
    /// no error: Delete does nothing and GetFiles gives an empty list.
    /// </summary>
    public static class Directory
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        public static bool Exists(string path)
        {
            return System.IO.Directory.Exists(path);
        }

        public static DirectoryInfo CreateDirectory(string path)
        {
            return System.IO.Directory.CreateDirectory(path);
        }

        public static void Delete(string path, bool recursive)
        {
            if (!System.IO.Directory.Exists(path)) return;
            ClassLogger.Info("Ordner {0} wird gelöscht", path);
            System.IO.Directory.Delete(path, recursive);
        }

        public static List<string> GetFiles(string path, string pattern)
        {
            if (!System.IO.Directory.Exists(path)) return new List<string>();
            return System.IO.Directory.GetFiles(path, pattern).ToList();
        }

        /// <summary>
        /// Deletes the files matching pattern in path (and its subfolders when recursive); the
        /// folders stay.
        /// </summary>
        public static void DeleteFiles(string path, string pattern, bool recursive)
        {
            if (!System.IO.Directory.Exists(path)) return;
            foreach (string file in System.IO.Directory.GetFiles(path, pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly))
            {
                System.IO.File.Delete(file);
            }
        }
    }
}
