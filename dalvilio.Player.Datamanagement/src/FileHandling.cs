using System;
using System.Collections.Generic;
using dalvilio.Extern.PlayerService;
using dalvilio.IOEx.Files;
using NLog;

namespace dalvilio.Player.Datamanagement
{
    /// <summary>
    /// Turns the file entries of an update into download jobs and checks a finished download.
    /// </summary>
    public static class FileHandling
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// FilePath carries placeholders such as "#contentroot#" that ReplacePath resolves. The
        /// temp copy lies under "#temproot#" with the same name. The Mandant id is the zip password.
        /// </summary>
        public static List<File> HandleFileJobs(List<DataServiceGetUpdateFile> files, string mandant, List<KeyValuePair<string, string>> replacePath)
        {
            var jobs = new List<File>();
            if (files == null) return jobs;
            var temproot = Resolve("#temproot#", replacePath);
            System.IO.Directory.CreateDirectory(temproot);
            foreach (var updateFile in files)
            {
                try
                {
                    var name = updateFile.FileName ?? string.Empty;
                    var path = Resolve(updateFile.FilePath ?? string.Empty, replacePath);
                    jobs.Add(new File
                    {
                        Path = path,
                        Name = System.IO.Path.GetFileNameWithoutExtension(name),
                        Extension = System.IO.Path.GetExtension(name),
                        Url = updateFile.FileUrl,
                        ZipPass = mandant,
                        Hashkey = updateFile.FileHashKey,
                        TempPath = System.IO.Path.Combine(temproot, name)
                    });
                }
                catch (Exception ex)
                {
                    ClassLogger.Error(ex, "Fehler bei FileJob {0}", updateFile);
                }
            }
            return jobs;
        }

        /// <summary>
        /// afterDownload false: true when the final file is already there with the right MD5 (a
        /// .xap is unpacked when its folder is missing). afterDownload true: the temp file must
        /// match the MD5; it is then moved to the final path and a .xap is unpacked.
        /// </summary>
        public static bool HandleDownload(File file, bool afterDownload)
        {
            try
            {
                var isXap = string.Equals(file.Extension, ".xap", StringComparison.OrdinalIgnoreCase);
                if (!afterDownload)
                {
                    if (!File.Exists(file.FullPath) || !IOEx.Files.Hashkey.Check(file.FullPath, file.Hashkey)) return false;
                    if (isXap && !XapFile.Exists(file.FullPath)) file.DeCompress();
                    return true;
                }
                if (!File.Exists(file.TempPath) || !IOEx.Files.Hashkey.Check(file.TempPath, file.Hashkey))
                {
                    ClassLogger.Warn("Hashkey von {0} stimmt nicht", file.Url);
                    return false;
                }
                file.CreatePath();
                if (File.Exists(file.FullPath)) File.Delete(file.FullPath);
                System.IO.File.Move(file.TempPath, file.FullPath);
                if (isXap)
                {
                    file.DeleteZipDir();
                    file.DeCompress();
                }
                return true;
            }
            catch (Exception ex)
            {
                ClassLogger.Error(ex, "Fehler bei HandleDownload {0}", file);
                return false;
            }
        }

        private static string Resolve(string path, List<KeyValuePair<string, string>> replacePath)
        {
            foreach (var pair in replacePath)
            {
                path = path.Replace(pair.Key, pair.Value ?? string.Empty);
            }
            // The service sends Windows paths.
            return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
        }
    }
}
