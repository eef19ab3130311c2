using NLog;
using System;
using System.IO;

namespace dalvilio.IOEx.Files {
    public class XapFile {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// "C:\apps\demo.xap" is checked as the folder "C:\apps\demo". A null path throws here, is
        /// caught, and returns false.
        /// </summary>
        public static bool Exists(string xapsource) {
            try {
                return Directory.Exists(xapsource.Replace(Path.GetExtension(xapsource), string.Empty));
            } catch (Exception ex) {
                XapFile.logger.ErrorException("Fehler bei Exists", ex);
                return false;
            }
        }
    }
}
