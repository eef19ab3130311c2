/*
 * Holds the exclusives and text items of a playlist body and passes on the start and end of each
 * exclusive. Start subscribes Body to every exclusive's ExclusiveStarted and ExclusiveEnded events
 * and then starts each exclusive, so those events reach Body's own events with the exclusive as
 * sender. Stop stops each exclusive and removes the subscriptions. The lookup methods pick an
 * exclusive by time or a text item by region, and return null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using dalvilio.Extern.Objects;

// ReSharper disable ArrangeBraces_if

namespace dalvilio.Extern.Playlist.Model
{
    [Serializable]
    public class Body
    {
        #region EventHandlers

        public delegate void ExclusiveStartedEventHandler(BodyExcl sender);
        public delegate void ExclusiveEndedEventHandler(BodyExcl sender);

        #endregion

        #region Events

        public event ExclusiveStartedEventHandler ExclusiveStarted;
        /// <summary>
        /// Raises ExclusiveStarted with the given exclusive; with no subscriber nothing happens.
        /// </summary>
        public void InvokeExclusiveStarted(BodyExcl pObjExcl)
        {
 
            if (ExclusiveStarted != null)
                ExclusiveStarted(pObjExcl);
        }

        public event ExclusiveEndedEventHandler ExclusiveEnded;
        public void InvokeExclusiveEnded(BodyExcl pObjExcl)
        {

            if (ExclusiveEnded != null)
                ExclusiveEnded(pObjExcl);
        }

        #endregion

        #region Fields

        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private List<BodyExcl> _lstExclusivesValue = new List<BodyExcl>();
        private List<BodySmilText> _mLobjtextValue = new List<BodySmilText>();

        #endregion

        #region Constructor
        /// <summary>
        /// Replaces the field-initialized lists with new empty ones through the properties, so a
        /// new Body starts with no exclusives and no text.
        /// </summary>
        public Body()
        {
            this.Text = new List<BodySmilText>();
            this.Exclusives = new List<BodyExcl>();
        }
        #endregion

        #region Properties

        /// <summary>
        /// List of exclusives
        /// </summary>
        public List<BodyExcl> Exclusives
        {
            get { return _lstExclusivesValue; }
            set { _lstExclusivesValue = value; }
        }


        public List<BodySmilText> Text
        {
            get { return _mLobjtextValue; }
            set { _mLobjtextValue = value; }
        }

        #endregion

        #region Public
        /// <summary>
        /// Returns the first exclusive in list order whose Begin reports IsBeforeNow and whose End
        /// reports IsAfterNow; if two overlap, the earlier list entry wins, and none gives null.
        /// </summary>
        public BodyExcl GetActExclusive()
        {
            logger.Debug("Exclusive auslesen die aktuell gültig ist für DateTime: {0}", DateTime.Now);
            var actExclusive = Exclusives.Where(x => x.Begin.IsBeforeNow && x.End.IsAfterNow).FirstOrDefault();
            logger.Debug("exclusive wurde ausgelesen und wird zurückgegeben");

            return actExclusive;
        }

        /// <summary>
        /// A null exc throws on the log line. Contains compares references, because BodyExcl does
        /// not override Equals. Otherwise exc is last when no exclusive's End is after its End, so
        /// a tie counts: with ends at 10:00 and 12:00 and exc ending at 12:00, the result is true.
        /// </summary>
        public bool IsLastExclusive(BodyExcl exc)
        {
            logger.Debug("Prüfen ob exclusive die letzte ist. ende: {0}", exc.End);
            if (Exclusives.Contains(exc))
            {
                logger.Debug("Übergebene exclusive ist in den vorhandenen enthalten");
                return Exclusives.All(bodyExcl => !bodyExcl.End.IsAfter(exc.End));
            }
            return false;
        }
        public BodyExcl GetExclusive(DateTime pDtDate)
        {
            logger.Debug("Exclusive für Datum ausgeben: {0}", pDtDate);
            return Exclusives.Where(x => x.Begin.IsBefore(pDtDate) && x.End.IsAfter(pDtDate)).FirstOrDefault();
        }

        public BodySmilText GetText(string pStrRegion)
        {
            logger.Debug("Text für Region {0} auslesen", pStrRegion);
            return Text.Where(x => x.Region == pStrRegion).FirstOrDefault();
        }

        private void ObjExclExclusiveStarted(BodyExcl sender)
        {
            InvokeExclusiveStarted(sender);
        }

        private void ObjExclExclusiveEnded(BodyExcl sender)
        {
            InvokeExclusiveEnded(sender);
        }

        /// <summary>
        /// Handlers are added before any exclusive starts, because BodyExcl.Start raises
        /// ExclusiveStarted at once when Begin is already past. Calling Start twice without Stop
        /// adds them twice, so each event is passed on twice.
        /// </summary>
        public void Start()
        {
            foreach (BodyExcl itmExcl in Exclusives)
            {
                itmExcl.ExclusiveEnded += ObjExclExclusiveEnded;
                itmExcl.ExclusiveStarted += ObjExclExclusiveStarted;
            }
            if (Exclusives.Count > 0)
            {
                logger.Debug("Es werden alle Exclusives gestartet");
                foreach (BodyExcl objexcl in _lstExclusivesValue)
                {
                    objexcl.Start();
                }
            }
        }

        public void Stop()
        {
            foreach (BodyExcl itmExcl in Exclusives)
            {
                itmExcl.Stop();
                itmExcl.ExclusiveEnded -= ObjExclExclusiveEnded;
                itmExcl.ExclusiveStarted -= ObjExclExclusiveStarted;               
            }

        }

        #endregion
    }
}
