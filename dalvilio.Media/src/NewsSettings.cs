/*
 * Holds news ticker messages and their display settings, and reads and writes them in two XML
 * formats. The legacy pair, LoadSettingsOld and SaveSettingsOld(string), builds a News root by
 * hand from a Settings element and raw LiquidRichText elements. Save and Load serialize the whole
 * object through Serializing instead. SaveSettingsOld(Version, string) chooses between the two
 * formats by version. Each load and save catches and logs its own errors, so a caller sees only a
 * fallback result or a file that was not written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Linq;
using dalvilio.Extensions;
using dalvilio.IOEx.Serializing;
using NLog;

namespace dalvilio.Media
{
    public class NewsSettings
    {
        public enum ETickerType
        {
            Scroll = 0x1,
            Rotate = 0x2
        }

        /// <summary>
        /// One ticker message; GueltigVon and GueltigBis both start at the same fixed constructor
        /// date, and IsEnabled treats that pair as valid at any time.
        /// </summary>
        public class SingleNews
        {
            public string NewsText { get; set; }
            public string NewsTitle { get; set; }
            public DateTime GueltigVon { get; set; }
            public DateTime GueltigBis { get; set; }
            public DateTime InsDat { get; set; }
            public DateTime UpdDat { get; set; }
            public SingleNews()
            {
                this.NewsText = string.Empty;
                this.GueltigBis = new DateTime(1900, 1, 1);
                this.GueltigVon = new DateTime(1900, 1, 1);
                this.NewsTitle = string.Empty;
                this.InsDat = DateTime.Now;
                this.UpdDat = DateTime.Now;
            }

            public bool IsEnabled()
            {
                return this.IsEnabled(DateTime.Now);
            }

            public bool IsEnabled(DateTime checktime)
            {
                // The check is skipped only while both bounds still hold the constructor default;
                // otherwise both bounds are inclusive. For example, with GueltigVon at day 1 00:00
                // and GueltigBis at day 31 00:00, a checktime of day 31 00:00 is enabled but day
                // 31 12:00 is not.
                if (this.GueltigBis == this.GueltigVon && this.GueltigBis == new DateTime(1900, 1, 1))
                    return true;
                else
                {
                    return checktime >= this.GueltigVon && checktime <= this.GueltigBis;
                }
                
            }
        }

        /// <summary>
        /// Legacy settings block with Direction 4 and Duration 5 by default; the legacy load and
        /// save use these three fields, and this Seperator is separate from the outer Seperator
        /// property.
        /// </summary>
        public class CSettings
        {
            public int Direction = 4;
            public int Duration = 5;
            public string Seperator = string.Empty;
        }

        /// <summary>
        /// SaveSettingsOld writes these strings verbatim between Settings and the closing News tag;
        /// LoadSettingsOld fills them with the full markup of each LiquidRichText element, so each
        /// entry must already be well-formed XML.
        /// </summary>
        List<string> _nachrichten = new List<string>();
        /// <summary>
        /// The constructor does not create this, so Settings is null until assigned;
        /// SaveSettingsOld(string) then throws inside its try, logs, and writes nothing.
        /// </summary>
        CSettings _settingsfield;
        List<SingleNews> _Newsfield = new List<SingleNews>();
        string _Seperatorfield = string.Empty;
        ETickerType _Tickertypefield = ETickerType.Scroll;


        private static Logger logger = LogManager.GetCurrentClassLogger();

        public List<string> Nachrichten
        {
            get
            {
                return this._nachrichten;
            }
            set
            {
                this._nachrichten = value;
            }
        }

        public List<SingleNews> News
        {
            get
            {
                return this._Newsfield;
            }
            set
            {
                if (!object.ReferenceEquals(value, this._Newsfield))
                {
                    this._Newsfield = value;
                }
            }
        }

        public CSettings Settings
        {
            get
            {
                return this._settingsfield;
            }
            set
            {
                if (!object.ReferenceEquals(value, this._settingsfield))
                {
                    this._settingsfield = value;
                }
            }
        }

        public string Seperator
        {
            get
            {
                return this._Seperatorfield;
            }
            set
            {
                if (value != this._Seperatorfield)
                {
                    this._Seperatorfield = value;
                }
            }
        }

        public ETickerType Tickertype
        {
            get
            {
                return this._Tickertypefield;
            }
            set
            {
                if (!value.Equals(this._Tickertypefield))
                {
                    this._Tickertypefield = value;
                }
            }
        }

        public bool ShowScrollSeperator { get; set; }
        public bool ShowRotateSeperator { get; set; }

        public NewsSettings()
        {
            ShowScrollSeperator = true;
            ShowRotateSeperator = false;
        }

        /// <summary>
        /// Reads the legacy format with LINQ to XML. The first News/Settings element supplies the
        /// settings, and each LiquidRichText child of News becomes both a SingleNews and a
        /// Nachrichten entry. A missing file, Settings element or child element throws inside the
        /// try, which logs and returns a new NewsSettings with empty lists and null Settings rather
        /// than null.
        /// </summary>
        [Obsolete("Please use Load instead. this is a 'Knigge'")]
        public static NewsSettings LoadSettingsOld(string pstrpath)
        {
            try
            {
                XDocument doc = XDocument.Load(pstrpath);
                var settings = (from setting in doc.Descendants("News").Descendants("Settings")
                    select new
                    {
                        direction = setting.Element("Direction"),
                        duration = setting.Element("Duration"),
                        seperator = setting.Element("Seperator")
                    }).FirstOrDefault();
                // Only LiquidRichText elements directly under News are taken, and their ToString
                // is the element's full markup, tags included.
                var messages = doc.Descendants("News").Elements("LiquidRichText");
                List<SingleNews> news = (from element in messages
                    select new SingleNews()
                        {NewsText = element.ToString()}).ToList();
                List<string> nachrichten = (from element in messages select element.ToString()).ToList();
                return new NewsSettings()
                {
                    Settings = new CSettings()
                    {
                        Direction = settings.direction.Value.ToInt(),
                        Duration = settings.duration.Value.ToInt(),
                        Seperator = settings.seperator.Value
                    },
                    Nachrichten = nachrichten,
                    News = news
                };
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler bei Settingsauslesen", ex);
                return new NewsSettings();
            }

        }

        public void SaveSettingsOld(Version v, string pstrpath)
        {
            if (v > new Version("1.0.10"))
                this.Save(pstrpath);
            else
                this.SaveSettingsOld(pstrpath);

        }

        [Obsolete("Please use Save instead. this is a 'Knigge'")]
        public void SaveSettingsOld(string pstrpath)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("<News>");
                sb.AppendLine("<Settings>");
                sb.AppendLine(string.Format("<Direction>{0}</Direction>", this.Settings.Direction));
                sb.AppendLine(string.Format("<Duration>{0}</Duration>", this.Settings.Duration));
                // The separator is escaped, so "<" or "&" in it still give valid XML.
                sb.AppendLine(string.Format("<Seperator>{0}</Seperator>", System.Security.SecurityElement.Escape(this.Settings.Seperator)));
                sb.AppendLine("</Settings>");
                foreach (var message in this.Nachrichten)
                {
                    sb.Append(message);
                }
                sb.AppendLine("</News>");
                // UTF-8, which the legacy reader assumes for a file without an encoding declaration.
                System.IO.File.WriteAllText(pstrpath, sb.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler bei Save Settings Old", ex);
            }
        }

        public void Save(string pstrpath)
        {
            try
            {
                string xmlstring = Serializing.Serialize(this);
                // WriteAllText without an encoding writes UTF-8 without a byte order mark; errors
                // are only logged, so the caller cannot tell whether the file was written.
                System.IO.File.WriteAllText(pstrpath, xmlstring);
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler bei Save.", ex);
            }
        }
        public static NewsSettings Load(string pstrpath)
        {
            try
            {
                string stringFile = System.IO.File.ReadAllText(pstrpath);
                // Returns null on any read or deserialize error, unlike LoadSettingsOld, which
                // returns a new instance.
                return Serializing.Deserialize<NewsSettings>(stringFile);
            }
            catch (Exception ex)
            {
                logger.ErrorException("Fehler bei Load.", ex);
                return null;
            }
        }


    }
}
