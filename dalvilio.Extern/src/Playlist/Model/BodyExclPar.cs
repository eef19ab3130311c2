/*
 * Describes one par: its Id, its in and out transitions, and its list of sequences. The lookup
 * methods search the sequences by Id, Name or Region and take the first match in list order. Reset
 * passes a reset to every sequence. The Get methods turn any exception during the search into a
 * logged error and a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using NLog;

namespace dalvilio.Extern.Playlist.Model
{
    [Serializable]
    public class BodyExclPar
    {
        #region fields
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Not serialized and readonly; an instance restored by the binary formatter has this field
        /// null, since field initializers do not run on that path.
        /// </summary>
        [NonSerialized]
        private readonly XNamespace _mObjNameSpace = "http://www.w3.org/XML/1998/namespace";
        
        /// <summary>
        /// Id, TransIn and TransOut start as empty strings rather than null, so a lookup for an
        /// empty id matches a par whose Id was never set.
        /// </summary>
        private string _mStrIdValue = string.Empty;
        
        private string _mStrTransInValue = string.Empty;
        
        private string _mStrTransOutValue = string.Empty;
        
        /// <summary>
        /// Starts as an empty list. The setter accepts null, after which SeqExistsId, SeqExistsName
        /// and Reset throw, while the Get methods catch the error and return null.
        /// </summary>
        private List<BodyExclParSeq> _mListSequenzenValue = new List<BodyExclParSeq>();

        #endregion

        #region properties
        public string Id
        {
            get { return _mStrIdValue; }
            set { _mStrIdValue = value; }
        }

        public string TransIn
        {
            get { return _mStrTransInValue; }
            set { _mStrTransInValue = value; }
        }

        public string TransOut
        {
            get { return _mStrTransOutValue; }
            set { _mStrTransOutValue = value; }
        }

        public List<BodyExclParSeq> Sequenzen
        {
            get { return _mListSequenzenValue; }
            set { _mListSequenzenValue = value; }
        }

        #endregion
     
        #region public methods

        /// <summary>
        /// Precisely for AdHocContainer - Process. It Searches for a compound with the Par defined as in ID. 
        /// </summary>
        /// <param name="pStrId">Gibt die Id zurück bzw eine sequence wird gegeben an name</param>
        /// <returns></returns>
        public bool SeqExistsId(string pStrId)
        {
            logger.Debug("Prüfen ob Sequenz vorhanden ist: {0}", pStrId);
            // String equality here is ordinal and case-sensitive; several sequences with the same
            // Id still give true.
            var exists = Sequenzen.Any(x => x.Id == pStrId);
            if (exists)
            {
                logger.Debug("Sequenz ist vorhanden");
                return true;
            }
            logger.Info("Sequenz konnte nicht gefunden werden {0}", pStrId);
            return false;
        }

        /// <summary>
        /// Precisely for AdHocContainer - Process. It searches for a sequence with the par defined in the name.
        /// </summary>
        /// <param name="pstrName">Gibt den Namen zurück.</param>
        /// <returns></returns>
        public bool SeqExistsName(string pstrName)
        {
            logger.Debug("Prüfen ob Sequenz vorhanden ist: {0}", pstrName);
            var exists = Sequenzen.Any(x => x.Name == pstrName);
            if (exists)
            {
                logger.Debug("Sequenz ist vorhanden");
                return true;
            }
            logger.Debug("Sequenz konnte nicht gefunden werden {0}", pstrName);
            return false;
        }

        /// <summary>
        /// AdHocContainer returns a sequence - Processor.
        /// </summary>
        /// <param name="pStrId"></param>
        /// <returns></returns>
        public BodyExclParSeq GetSeqById(string pStrId)
        {
            try
            {
                logger.Debug("Sequenz {0} zurückgeben", pStrId);
                // FirstOrDefault gives null when no Id matches. The catch covers a null list or a
                // null entry, so a caller sees null in every failing case.
                return Sequenzen.Where(x => x.Id == pStrId).FirstOrDefault();
            }
            catch (Exception e)
            {
                logger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// AdHocContainer returns a sequence - Processor.
        /// </summary>
        /// <param name="pstrName"></param>
        /// <returns></returns>
        public BodyExclParSeq GetSeqByName(string pstrName)
        {
            try
            {
                logger.Debug("Sequenz {0} zurückgeben", pstrName);
                return Sequenzen.Where(x => x.Name == pstrName).FirstOrDefault();
            }
            catch (Exception e)
            {
                logger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Resets all sequences.
        /// </summary>
        public void Reset()
        {
            // With an empty list nothing is reset; BodyExcl.Start resets the same sequences
            // through its own loop.
            foreach (BodyExclParSeq objSeq in Sequenzen)
            {
                objSeq.Reset();
            }
        }
        #endregion

        /// <summary>
        /// Same search as GetSeqById but on Region, and without the debug log; a null pStrRegion
        /// matches a sequence whose Region is null.
        /// </summary>
        public BodyExclParSeq GetSeqByRegion(string pStrRegion)
        {
            try
            {
                return Sequenzen.Where(x => x.Region == pStrRegion).FirstOrDefault();
            }
            catch (Exception e)
            {
                logger.Error(e);
                return null;
            }
        }
    }
}
