/*
 * Builds one news item from an XML element and the location of the XML file it came from, filling
 * string properties for headline, subline, source, message, publication time and media paths. The
 * constructor takes the category from the file name in the URI, then walks the element's children,
 * matching their names case-insensitively. Media paths are resolved against the folder that holds
 * the XML file. Errors are logged and never thrown, so a failing child leaves its property unset
 * (null, or false for HasVideo) while the rest are still read.
 */
using NLog;
using System;
using System.Xml.Linq;
using System.IO;
using System.Globalization;

namespace dalvilio.PlayerLib.Controls.N24Nachrichten
{
    /// <summary>
    /// Stellt ein einzelnes Newsobjekt aus der DataContentKGA.xml dar
    /// </summary>
    internal class NewsObject
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();

        #region Konstruktoren

        /// <summary>
        /// Erstellt ein neues Newsobjekt
        /// </summary>
        /// <param name="newsXmlElement">XML Schnipsel aus dem die Daten ausgelesen werden sollen</param>
        /// <param name="puri">Uri der DataContentKGA.xml</param>
        public NewsObject(XElement newsXmlElement, Uri puri)
        {
            _logger.Debug("Konstruktur NewsObject start");
            try
            {
                _logger.Info("Ermittle die Kategorie der Nachricht");
                // The category depends only on the URI, so it is set before the children are read
                // and even when the element has no children.
                Category = GetCategory(puri);

                _logger.Info("Befülle alle Properties mit den Daten aus dem XMLElement");
                // Children with any other name are ignored. A repeated name overwrites the earlier
                // value, so the last one wins.
                foreach (XElement notice in newsXmlElement.Elements())
                {
                    // Each child has its own try, so a bad value such as an unparsable date loses
                    // only that property and the loop goes on.
                    try
                    {
                        // The name is lower-cased first, so "HeadLine" and "headline" both match.
                        switch (notice.Name.ToString().ToLower())
                        {
                            case ("subline"):
                                Subline = notice.Value;
                                _logger.Info("Subline = {0}", notice.Value);
                                break;
                            case ("headline"):
                                Headline = notice.Value;
                                _logger.Info("Headline = {0}", notice.Value);
                                break;
                            case ("source"):
                                Source = notice.Value;
                                _logger.Info("Source = {0}", notice.Value);
                                break;
                            case ("textmessage"):
                                Message = notice.Value;
                                _logger.Info("Message = {0}", notice.Value);
                                break;
                            case ("published"):
                                // DateTime.Parse uses the current culture, and so does the output:
                                // the long date, a space, then the short time.
                                var pdate = DateTime.Parse(notice.Value);
                                Published = string.Format("{0} {1}", pdate.ToLongDateString(), pdate.ToShortTimeString());
                                _logger.Info("Published = {0}", Published);
                                break;
                            case ("video"):
                                // An empty video element sets VideoFile to an empty string and
                                // leaves HasVideo false. Only a non-empty value sets HasVideo to
                                // true.
                                if (notice.Value != string.Empty)
                                {
                                    _logger.Info("Videoelement vorhanden. Ermittle daher den Pfad zur Videodatei, und setze HasVideo auf True");
                                    VideoFile = Path.Combine(GetMediaFolder(puri), notice.Value);
                                    HasVideo = true;
                                    _logger.Info("Videopfad = {0}", VideoFile);
                                }
                                else
                                {
                                    _logger.Info("Kein Video zur Nachricht vorhanden.");
                                    VideoFile = string.Empty;
                                }
                                break;
                            case ("image"):
                                _logger.Info("Ermittle den Pfad zur Imagedatei");
                                // Unlike video, an image is combined even when empty; Path.Combine
                                // then returns just the folder. A null folder makes Path.Combine
                                // throw, and the inner catch logs it.
                                ImageFile = Path.Combine(GetMediaFolder(puri), notice.Value);
                                _logger.Info("Imagepfad = {0}", ImageFile);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        //Das sollte eigentlich nie passieren!
                        _logger.Error(e);
                    }
                }
            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler im NewsObject Konstruktur", e);
            }
            _logger.Debug("Konstruktur NewsObject ende");
        }
        #endregion

        #region Eigenschaften

        /// <summary>
        /// Ermittelt die Dachzeile der Nachricht (Subline)
        /// </summary>
        public string Subline { get; private set; }

        /// <summary>
        /// Liefert die Kategorie der Nachricht
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Schlagzeile der Nachricht (Headline)
        /// </summary>
        public string Headline { get; private set; }

        /// <summary>
        /// Ermittelt die Quelle, von der die Nachricht Stammt
        /// </summary>
        public string Source { get; private set; }

        /// <summary>
        /// Enthält den Text der Nachricht
        /// </summary>
        public string Message { get; private set; }

        /// <summary>
        /// Ermittelt die Veröffentlichungszeit der Nachricht
        /// </summary>
        public string Published { get; private set; }

        /// <summary>
        /// Pfad zur Videodatei des Newsobjects
        /// </summary>
        public string VideoFile { get; private set; }

        /// <summary>
        /// Pfad zur Bilddatei des Newsobjects
        /// </summary>
        public string ImageFile { get; private set; }

        /// <summary>
        /// Ermittelt in der die Medieninformationen gültig sind, oder nicht. Default ist false
        /// </summary>
        public bool HasVideo { get; private set; }
        #endregion

        #region Methoden

        private string GetCategory(Uri puri)
        {
            _logger.Debug("GetCategory start");
            try
            {
                // The last URI segment is the file name. Every ".xml" in it is removed
                // (case-sensitive), and the rest is upper-cased; for example "…/sport.xml" becomes
                // "SPORT". On error the category is an empty string.
                return puri.Segments[puri.Segments.GetLength(0) - 1].Replace(".xml", string.Empty).ToUpper(CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler beim Ermitteln der Kategorie", e);
                return string.Empty;
            }
        }

        private string GetMediaFolder(Uri puri)
        {
            _logger.Debug("GetMediaFolder start");
            try
            {
                // LocalPath turns a file URI into a file-system path. Its directory is the base
                // for the media file names, and null is returned if this throws.
                return Path.GetDirectoryName(puri.LocalPath);
            }
            catch (Exception e)
            {
                _logger.ErrorException("Fehler beim ermitteln des MediaFolders", e);
                return null;
            }
        }
        #endregion
    }
}
