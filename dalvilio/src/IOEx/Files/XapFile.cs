using NLog;
using System;
using System.IO;

namespace dalvilio.IOEx.Files {
    public class XapFile {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// "C:\apps\demo.xap" is checked as the folder "C:\apps\demo", a path without extension as
        /// itself. A null path returns false.
        /// </summary>
        public static bool Exists(string xapsource) {
            try {
                return Directory.Exists(Path.ChangeExtension(xapsource, null));
            } catch (Exception ex) {
                logger.ErrorException("Fehler bei Exists", ex);
                return false;
            }
        }
    }
}
