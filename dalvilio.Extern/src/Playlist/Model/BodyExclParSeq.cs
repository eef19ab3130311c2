/*
 * Holds one sequence of Xaps from a playlist, read and written through XmlSerializer: the
 * attributes title, id and region, plus "body" and "adhoccontent" lists. On top of the Xap list it
 * keeps a private cursor, _mIntIndexXaps. GetXap(int), GetNextXap and GetLastXap move it,
 * GetActIndex reads it and Reset clears it. Stepping wraps around the ends of Content and skips
 * Xaps marked IsDefect. When no usable Xap exists, the cursor becomes -1 and the lookup returns
 * null.
 */
namespace dalvilio.Extern.Playlist.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using NLog;

    /// <summary> Eine Sequenz von Xaps </summary>
    [NameSpace(ProgramId.Namespace.Xap1_0)]
    [Serializable]
    public class BodyExclParSeq
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Holds the standard XML namespace URI. [NonSerialized] keeps it out of binary
        /// serialization of this [Serializable] class.
        /// </summary>
        [NonSerialized]private readonly XNamespace _mObjNameSpace = "http://www.w3.org/XML/1998/namespace";
        private static readonly Logger AdHocLogger = LogManager.GetLogger("AdhocLogger");
        /// <summary>
        /// Zero-based position of the last Xap handed out. -1 means "before the first", so the next
        /// forward step lands on index 0.
        /// </summary>
        private int _mIntIndexXaps = -1;
        private string _Namefield = string.Empty;
        private string _mStrIdValue = string.Empty;
        private string _mStrRegionValue = string.Empty;
        /// <summary>
        /// Serialized as the "body" array with "xap" items. Every index-based lookup below reads
        /// this list.
        /// </summary>
        private List<BodyExclParSeqXap> _mListContentValue = new List<BodyExclParSeqXap>();
        private List<AdHocContainer> _mListAdHocContentValue = new List<AdHocContainer>();

        private Action<AdHocContainer> AdhocCallback;

        /// <summary>Beschreibung der Sequenz </summary>
        [XmlAttribute("title", Namespace = ProgramId.Namespace.Xap1_0)]
        public string Name
        {
            get
            {
                return _Namefield;
            }

            set
            {
                if (value != _Namefield)
                {
                    _Namefield = value;
                }
            }
        }

        /// <summary> Sequenz ID </summary>
        [XmlAttribute("id", Namespace = ProgramId.Namespace.Xap1_0)]
        public string Id
        {
            get
            {
                return _mStrIdValue;
            }

            set
            {
                _mStrIdValue = value;
            }
        }

        /// <summary> Region der Sequenz (Symbiont mäßig) </summary>
        [XmlAttribute("region", Namespace = ProgramId.Namespace.Xap1_0)]
        public string Region
        {
            get
            {
                return _mStrRegionValue;
            }

            set
            {
                _mStrRegionValue = value;
            }
        }

        /// <summary> Liste der Xaps einer BodyExclParSeq (Relevant um z.B. festzustellen ob ein Xap in einer Sequenz mehrfach existiert) </summary>
        [XmlArray("body")]
        [XmlArrayItem("xap")]
        public List<BodyExclParSeqXap> Content
        {
            get
            {
                return _mListContentValue;
            }

            set
            {
                _mListContentValue = value;
            }
        }

        /// <summary> Liste der Xaps einer BodyExclParSeq (Relevant um z.B. festzustellen ob ein Xap in einer Sequenz mehrfach existiert) </summary>
        [XmlArray("adhoccontent")]
        [XmlArrayItem("adhoc")]
        public List<AdHocContainer> AdHocContent
        {
            get
            {
                return _mListAdHocContentValue;
            }

            set
            {
                _mListAdHocContentValue = value;
            }
        }

        /// <summary> Liefert den aktuellen Index. </summary>
        public int GetActIndex()
        {
            return _mIntIndexXaps + 1;
        }

        /// <summary> Zurücksetzen des Index. </summary>
        public void Reset()
        {
            // Setting the cursor to -1 makes the next GetNextXap start at index 0. It also makes
            // the next GetLastXap start at the final index.
            logger.Trace("Index wird zurückgesetzt");
            _mIntIndexXaps = -1;
        }

        /// <summary>Liefert die Anzahl der Xaps in der Sequenz. </summary>
        public int XapCount()
        {
            try
            {
                // Counts only Xaps not marked IsDefect. If a lookup fails (for example, a null
                // list), it logs and returns 0 instead of throwing.
                logger.Trace("Anzahl vorhandener Xaps zurückgeben.");
                var validXaps = _mListContentValue.Where(x => !x.IsDefect).ToList();
                logger.Debug("{0} valid Xaps found.", validXaps.Count);
                return validXaps.Count();
            }
            catch(Exception e)
            {
                logger.Error(e, "Fehler bei XapCount.");
                return 0;
            }
        }
        /// <summary> Gibt {@code true} wenn der Xap in der Sequenz vorhanden ist. ansonsten {@code false}. </summary>
        public bool XapExists(string pStrId)
        {
            logger.Debug("Prüfen ob Xap {0} existiert", pStrId);

            // Matches Source exactly, so the comparison is case-sensitive. Any number of matches
            // counts as present.
            if(Content.Where(x => x.Source == pStrId).Count() > 0)
            {
                logger.Info("Xap existiert");
                return true;
            }
            logger.Warn("Xap konnte nicht gefunden werden. {0}", pStrId);
            return false;
        }

        /// <summary> Liefert die Xap zur angegebenen Id </summary>
        public BodyExclParSeqXap GetXap(string pStrId)
        {
            logger.Info("Xap {0} zurückgeben", pStrId);
            // With duplicate Source values, the first one in list order wins. Returns null when
            // none match.
            IEnumerable<BodyExclParSeqXap> xap = Content.Where(x => x.Source == pStrId);

            if(xap.Count() > 0)
            {
                logger.Debug("Xap wird zurückgegeben");
                return xap.First();
            }

            logger.Warn("Xap konnte nicht gefunden werden");
            return null;
        }

        /// <summary>
        /// Liefert die Xap anhand des Source.
        /// </summary>
        /// <param name="pStrId">Die Source der Datei einer Xap.</param>
        /// <returns>Xap Item.</returns>
        public BodyExclParSeqXap GetXapFromSource(string pStrId)
        {
            logger.Info("Xap {0} zurückgeben", pStrId);
            // Both sides are lower-cased, so the FileSource comparison ignores case, unlike the
            // Source lookup above.
            IEnumerable<BodyExclParSeqXap> xap = Content.Where(x => x.FileSource.ToLower() == pStrId.ToLower());

            if(xap.Count() > 0)
            {
                logger.Debug("Xap wird zurückgegeben");
                return xap.First();
            }

            logger.Warn("Xap konnte nicht gefunden werden");
            return null;
        }

        /// <summary>Liefert die Xap zum angegebenen Index. </summary>
        public BodyExclParSeqXap GetXap(int pIntIndex)
        {
            try
            {
                logger.Debug("Xap mit dem Index {0} zurückgeben", pIntIndex);
                int index = pIntIndex;
                // The count of non-defect Xaps only decides whether anything is returned. The
                // actual lookup below indexes the full Content list.
                List<BodyExclParSeqXap> xaps = Content.Where(x => !x.IsDefect).ToList();

                BodyExclParSeqXap xap = null;
                if(xaps.Count > 0)
                {
                    // Out-of-range indexes wrap around. With three Xaps, -1 becomes 2 and 3
                    // becomes 0, which lets the neighbour lookups step past either end.
                    if(index < 0)
                    {
                        index = Content.Count - 1;
                    }

                    if(index >= Content.Count)
                    {
                        index = 0;
                    }

                    xap = Content[index];
                    // Stores a one-based position on the Xap. GetNextXap(current) and
                    // GetLastXap(current) later derive neighbours from it.
                    xap.ActualIndex = index + 1;
                }

                // The cursor is updated even when nothing is returned. After an unsuccessful
                // GetNextIndex it therefore stays at -1.
                _mIntIndexXaps = index;
                logger.Debug("Es wird die Xap an dem Index {0} zurückgegeben", index);
                return xap;
            }
            catch(Exception e)
            {
                // Any failure during the lookup is logged and turns into a null result instead of
                // an exception.
                logger.ErrorException("Fehler bei GetXap", e);
                logger.Trace("ende GetXap(int)");
                return null;
            }
        }

        /// <summary> Liefert die als nächstes vorgesehene Xap zurück. </summary>
        public BodyExclParSeqXap GetNextXap()
        {
            logger.Debug("Die nächte Xap wird zurückgegeben");
            // GetNextIndex moves the cursor first. GetXap then reads the Xap at that position and
            // stores the same index back.
            return GetXap(GetNextIndex());
        }

        /// <summary> Liefert die als nächstes vorgesehene Xap von hinten zurück. </summary>
        public BodyExclParSeqXap GetLastXap()
        {
            logger.Debug("Die Letzte Xap wird zurückgegeben");
            return GetXap(GetLastIndex());
        }

        /// <summary> Liefert die als nächstes vorgesehene Xap zurück. </summary>
        public BodyExclParSeqXap GetNextXap(BodyExclParSeqXap current)
        {
            // ActualIndex is one-based, so using it directly as a zero-based index gives the
            // following Xap. With three Xaps, ActualIndex 3 gives index 3, which wraps to 0.
            return GetXap(current.ActualIndex);
        }

        /// <summary> Liefert die als nächstes vorgesehene Xap von hinten zurück. </summary>
        public BodyExclParSeqXap GetLastXap(BodyExclParSeqXap current)
        {
            // Subtracting 2 turns the one-based ActualIndex into the zero-based index of the
            // previous Xap. ActualIndex 1 gives -1, which GetXap wraps to the last Xap.
            var index = current.ActualIndex - 2;
            return GetXap(index);
        }

        /// <summary> Erzeugen des nächsten Index und socketzur ausgabe der Nächsten Xap. </summary>
        private int GetNextIndex()
        {
            logger.Debug("Der nächste Index wird zurückgegeben");
            // The list size is taken once before the loop and used as the wrap limit for this
            // search.
            int tmpXapCounter = Content.Count;
            bool tmpIndexSearch = true;
            int tmpCheckCount = 0;

            while(tmpIndexSearch)
            {
                // An empty list forces tmpCheckCount past Content.Count, so the check at the end
                // of the loop sets the cursor to -1 and stops.
                if(Content.Count == 0)
                {
                    logger.Warn("Es sind keine Xaps vorhanden für GetNextIndex.");
                    tmpIndexSearch = false;
                    tmpCheckCount = tmpXapCounter + 1;
                }
                else
                {
                    // Advances the cursor one step, wraps to 0 at the end, and repeats until a
                    // non-defect Xap is found. With three Xaps where index 1 is defect and the
                    // cursor at 0, the loop tries 1, then 2, and returns 2.
                    _mIntIndexXaps++;
                    tmpCheckCount++;

                    // Only reachable if the cursor was below -1 before the increment. It is pulled
                    // back to the first Xap.
                    if(_mIntIndexXaps < 0)
                    {
                        _mIntIndexXaps = 0;
                    }

                    if(_mIntIndexXaps >= tmpXapCounter)
                    {
                        _mIntIndexXaps = 0;
                    }

                    try
                    {
                        BodyExclParSeqXap xap = Content[_mIntIndexXaps];
                        if(xap != null && !xap.IsDefect)
                        {
                            tmpIndexSearch = false;
                        }
                    }
                    catch(Exception e)
                    {
                        // A failed read at this index is logged and the search moves on.
                        // tmpCheckCount still grows, so the loop stays bounded.
                        logger.WarnException("Fehler bei Indexsuche. ", e);
                    }
                }

                // Once every position has been tried (Count + 1 attempts), the search gives up.
                // The cursor becomes -1, which GetXap then treats as "nothing found" when no
                // usable Xap exists.
                if(tmpCheckCount > Content.Count)
                {
                    logger.Info("Es konnte kein Index für eine Xap gefunden werden.");
                    _mIntIndexXaps = -1;
                    tmpIndexSearch = false;
                }
            }

            var xapIndex = _mIntIndexXaps;
            logger.Debug(string.Format("Index der zurückgegeben wird: {0}", xapIndex));
            return xapIndex;
        }

        /// <summary> Erzeugen des letzten Index und socketzur ausgabe der letzten Xap. </summary>
        private int GetLastIndex()
        {
            logger.Trace("start GetLastIndex");
            logger.Info("Der letzte Index wird zurückgegeben");
            int tmpXapCounter = Content.Count;
            bool tmpIndexSearch = true;
            int tmpCheckCount = 0;

            while(tmpIndexSearch)
            {
                if(Content.Count == 0)
                {
                    logger.Warn("Es sind keine Xaps vorhanden für GetLastIndex.");
                    tmpIndexSearch = false;
                    tmpCheckCount = tmpXapCounter + 1;
                }
                else
                {
                    // Mirror of GetNextIndex, stepping backwards instead of forwards. Starting
                    // from the reset value -1, the first step gives -2, which wraps to Count - 1,
                    // so the first call after Reset yields the last Xap.
                    _mIntIndexXaps--;
                    tmpCheckCount++;

                    if(_mIntIndexXaps < 0)
                    {
                        _mIntIndexXaps = tmpXapCounter - 1;
                    }

                    // Catches a cursor left past the end, for example after Content was replaced
                    // by a shorter list. It is clamped to the last index.
                    if(_mIntIndexXaps >= tmpXapCounter)
                    {
                        _mIntIndexXaps = tmpXapCounter - 1;
                    }

                    try
                    {
                        BodyExclParSeqXap xap = Content[_mIntIndexXaps];
                        if(xap != null && !xap.IsDefect)
                        {
                            tmpIndexSearch = false;
                        }
                    }
                    catch(Exception e)
                    {
                        // Logged and skipped, like in GetNextIndex. The attempt still counts
                        // toward the limit.
                        logger.WarnException("Fehler bei Indexsuche. ", e);
                    }
                }

                // After Count + 1 attempts without a usable Xap, the cursor is set to -1. This is
                // the same "not found" signal GetNextIndex produces.
                if(tmpCheckCount > Content.Count)
                {
                    logger.Info("Es konnte kein Index für eine Xap gefunden werden.");
                    _mIntIndexXaps = -1;
                    tmpIndexSearch = false;
                }
            }

            var xapIndex = _mIntIndexXaps;
            logger.Info(string.Format("Index der zurückgegeben wird: {0}", xapIndex));
            logger.Trace("ende GetNextIndex");
            return xapIndex;
        }
    }
}
