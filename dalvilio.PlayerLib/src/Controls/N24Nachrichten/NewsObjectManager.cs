using NLog;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;

namespace dalvilio.PlayerLib.Controls.N24Nachrichten
{
    /// <summary>
    /// Liefert Instanzen der NewsObjects zurück
    /// </summary>
    static class NewsObjectManager
    {
        #region Methoden

        /// <summary>
        /// Liefert die Newsobjekte zu einer Datacontent.xml zurück
        /// </summary>
        /// <param name="puri">Xmldatei zu der die Objectinstanzen erstellt werden sollen</param>
        /// <returns>eine Liste der Newsobjekte</returns>
        public static List<NewsObject> GetNewsObjects(Uri puri)
        {
            _logger.Debug("GetNewsObjects start");
            try
            {
                // Any load or parse error is logged and gives an empty list, so callers cannot
                // tell a missing file from a feed without entries.
                XElement mydoc = XElement.Load(puri.ToString());
                IEnumerable<XElement> newslist = mydoc.Elements();

                _logger.Info("Durchlaufe alle Newseinträge und erstelle die NewsObjekte");
                // One NewsObject per direct child of the root, in document order, whatever the
                // child's name; ToList builds them all inside the try.
                var res = (from notice in newslist select new NewsObject(notice, puri)).ToList();
                _logger.Debug("GetNewsObjects ende");
                return res;
            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler bei GetNewsObjects", e);
                return new List<NewsObject>();
            }
        }
        #endregion

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
