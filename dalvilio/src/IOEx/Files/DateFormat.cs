using NLog;
using System;
using System.Collections.Generic;
using System.IO;

namespace dalvilio.IOEx.Files
{
    /// <summary>
    /// Finds files whose name starts with a date followed by an underscore, such as
    /// "2020-05-01_report.txt".
    /// </summary>
    public class DateFormat
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Gets all Files in folder corresponding to the given path.
        /// Only if their file name starts with a date.
        /// </summary>
        /// <param name="path">The path which to search in.</param>
        /// <returns>A list of DateFormattedFile.</returns>
        public static List<DateFormattedFile> GetDateformattedFiles(string path)
        {
            // Any error yields an empty list, never null. A missing folder also yields an empty
            // list.
            try
            {
                List<DateFormattedFile> datelist = new List<DateFormattedFile>();

                logger.Info("Alle Datumsformatierten Dateien aus Ordner {0} suchen.", path);

                DirectoryInfo di = new DirectoryInfo(path);

                if (di.Exists)
                {
                    logger.Info("Files aus dem Verzeichniss auslesen");

                    foreach (FileInfo fi in di.GetFiles())
                    {
                        logger.Info("Prüfung der Datei: {0}", fi.Name);

                        // Only the text before the first underscore is parsed, using the current
                        // culture, so a name like "01.02.2020_x" is read differently under
                        // different cultures.
                        int i = fi.Name.IndexOf("_");

                        if (i >= 0)
                        {
                            logger.Info("Es wurde ein unterstrich gefunden. Es wird versucht das Datum zu lesen");

                            string datestring = fi.Name.Substring(0, i);
                            DateTime dt = new DateTime();

                            logger.Info("Datum als string: {0}", datestring);

                            if (DateTime.TryParse(datestring, out dt))
                            {
                                logger.Info("Datei kann gelesen werden.");

                                DateFormattedFile dff = new DateFormattedFile(fi, dt);
                                datelist.Add(dff);
                            }
                            else
                            {
                                logger.Info("Es konnte kein Datum aus dem string erstellt werden. string={0}", datestring);
                            }
                        }
                        else
                        {
                            logger.Info("Es wurde kein unterstrich im Dateinamen gefunden. Datei: {0}", fi.Name);
                        }
                    }
                }

                return datelist;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                return new List<DateFormattedFile>();
            }
        }


        /// <summary>
        /// Gets the most recent Datefilename based on the given path.
        /// </summary>
        /// <param name="path">The path which to search in.</param>
        /// <returns>
        /// A <see cref="FileInfo"/> object containing the information about the most recent Datefilename, or
        /// null if any error occures or no Datefilename can be found.
        /// </returns>
        public static FileInfo GetLastFile(string path)
        {
            try
            {
                FileInfo lastfile = null;

                logger.Info("Letzte Datei suchen in Ordner {0}", path);

                // Starting at MinValue means any parsed date wins. Among equal dates the first
                // file listed is kept, because the comparison is strict.
                DateTime currdate = DateTime.MinValue;

                foreach (DateFormattedFile dff in GetDateformattedFiles(path))
                {
                    if (dff.FileDate > currdate)
                    {
                        currdate = dff.FileDate;
                        lastfile = dff.Fileinformation;
                    }
                }

                return lastfile;
            }
            catch (Exception ex)
            {
                // Fehler
                logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the current Datefilename based on the given path.
        /// </summary>
        /// <param name="path">The path which to search in.</param>
        /// <returns>
        /// A <see cref="FileInfo"/> object containing the information about the current Datefilename, or
        /// null if any error occures or no Datefilename can be found.
        /// </returns>
        public static FileInfo GetCurrentFile(string path)
        {
            try
            {
                FileInfo lastfile = null;

                logger.Info("Letzte Datei suchen in Ordner {0}", path);

                // Compares calendar days only, ignoring time. If several files share today's date,
                // the last one enumerated is returned.
                DateTime currdate = DateTime.Now;

                foreach (DateFormattedFile dff in GetDateformattedFiles(path))
                {
                    if (dff.FileDate.ToString("dd.MM.yyyy") == currdate.ToString("dd.MM.yyyy"))
                    {
                        lastfile = dff.Fileinformation;
                    }
                }

                return lastfile;
            }
            catch (Exception ex)
            {
                // Fehler
                logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the only file in the folder based on the given path.
        /// </summary>
        /// <param name="path">The path which to search in.</param>
        /// <returns>
        /// A <see cref="FileInfo"/> object containing the information about the only file in the folder, or
        /// null if any error occures or no file can be found.
        /// </returns>
        public static FileInfo GetFile(string path)
        {
            try
            {
                // Despite the summary, this returns the first file GetFiles lists even when
                // several exist, and no name check is applied.
                DirectoryInfo di = new DirectoryInfo(path);

                if (di.Exists)
                {
                    FileInfo[] fis = di.GetFiles();

                    if (fis.Length > 0)
                    {
                        return fis[0];
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                // Fehler
                logger.Error(ex);
                return null;
            }
        }

        /// <summary>
        /// Gets the follow up file name based on the given path.
        /// </summary>
        /// <param name="path">The path which to search in.</param>
        /// <returns>
        /// A <see cref="FileInfo"/> object containing the information about the follow up file name, or
        /// null if any error occures or no file name can be found.
        /// </returns>
        public static FileInfo GetNextFile(string path)
        {
            try
            {
                FileInfo lastfile = null;

                logger.Info("Letzte Datei suchen in Ordner {0}", path);

                // Tomorrow is relative to the local clock. Among matching files the last one
                // enumerated wins.
                DateTime currdate = DateTime.Now;

                foreach (DateFormattedFile dff in GetDateformattedFiles(path))
                {
                    if (dff.FileDate.ToString("dd.MM.yyyy") == currdate.AddDays(1).ToString("dd.MM.yyyy"))
                    {
                        lastfile = dff.Fileinformation;
                    }
                }

                return lastfile;
            }
            catch (Exception ex)
            {
                // Fehler
                logger.Error(ex);
                return null;
            }
        }
    }
}
