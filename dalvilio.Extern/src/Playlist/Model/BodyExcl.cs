using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Timers;
using System.Xml;
using System.Xml.Serialization;
using dalvilio.Extern.Objects;
using NLog;

namespace dalvilio.Extern.Playlist.Model
{
    [Serializable]
    public class BodyExcl
    {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        #region EventHandlers

        public delegate void ExclusiveEndedEventHandler(BodyExcl sender);
        public delegate void ExclusiveStartedEventHandler(BodyExcl sender);

        #endregion

        #region Events
        public event ExclusiveStartedEventHandler ExclusiveStarted;

        public void InvokeExclusiveStarted()
        {

            if (ExclusiveStarted != null)
                ExclusiveStarted(this);
        }

        public event ExclusiveEndedEventHandler ExclusiveEnded;

        public void InvokeExclusiveEnded()
        {

            if (ExclusiveEnded != null)
                ExclusiveEnded(this);
        }

        #endregion



        #region Fields
        /// <summary>
        /// Field for List <see cref="Pars"/>
        /// </summary>
        private List<BodyExclPar> _mListParsValue = new List<BodyExclPar>();

        /// <summary>
        /// Field for property <see cref="Begin"/>
        /// </summary>
        private Time _mDtBeginValue = Time.Now;

        /// <summary>
        /// Field for property <see cref="End"/>
        /// </summary>
        private Time _mDtEndValue = Time.Now;

        /// <summary>
        /// Field for property <see cref="Duration"/>
        /// </summary>
        private TimeSpan _mTsDurationValue = TimeSpan.Zero;

        /// <summary>
        /// Field for timer
        /// </summary>
        [NonSerialized] private readonly Timer _mDtStartTimer = new Timer();

        /// <summary>
        /// Neither timer is serialized, so a deserialized instance has both set to null, and Stop
        /// would then throw.
        /// </summary>
        [NonSerialized] private readonly Timer _mDtEndTimer = new Timer();

        /// <summary>
        /// Nothing in this class reads or writes the field.
        /// </summary>
        private bool _isStarted;

        #endregion



        #region Properties

        /// <summary>
        /// Gets or sets list of childs
        /// </summary>
        /// <value>The Par list.</value>
        public List<BodyExclPar> Pars
        {
            get { return _mListParsValue; }
            set { _mListParsValue = value; }
        }

        public Time Begin
        {
            get { return _mDtBeginValue; }
            set { _mDtBeginValue = value; }
        }

        public Time End
        {
            get { return _mDtEndValue; }
            set { _mDtEndValue = value; }
        }

        [XmlIgnore]
        public TimeSpan Duration
        {
            get { return _mTsDurationValue; }
            set { _mTsDurationValue = value; }
        }

        /// <summary>
        /// Gets or Sets Duration attribute (Hidden for Designer) to and from a string
        /// </summary>
        [Browsable(false)]
        [XmlElement(DataType = "duration", ElementName = "Duration")]
        public string DurationString
        {
            // XmlConvert writes ISO 8601 durations. For example, 90 seconds becomes "PT1M30S".
            get { return XmlConvert.ToString(Duration); }
            set
            {
                // An empty or missing element maps to a zero duration. Malformed text throws
                // FormatException from XmlConvert.
                Duration = string.IsNullOrEmpty(value)
                    ? TimeSpan.Zero
                    : XmlConvert.ToTimeSpan(value);
            }
        }

        #endregion

        /// <summary>
        /// Index von pars
        /// </summary>
        private int _intIndexPars;

        /// <summary>
        /// Gibt den nächsten Index für die For- Schleife zurück. Der Index wurde als Funktion implementiert, damit 
        /// er nicht serialisiert werden muss und man dynamisch von irgendwo aus den Index iterieren kann.
        /// </summary>
        /// <returns>Gibt den nächsten Index für die For- Schleife zurück</returns>
        private int GetNextIndex()
        {
            // Wraps back to 0 after the last par and also repairs negative values, so the cycle is
            // 0,1,…,Count-1,0.
            if (_intIndexPars >= Pars.Count)
            {
                _intIndexPars = 0;
            }
            if (_intIndexPars < 0)
            {
                _intIndexPars = 0;
            }
            // Returns the current index and then advances it, which is post-increment semantics.
            // With an empty list this returns 0, and GetPar then yields null.
            int ret = _intIndexPars;
            _intIndexPars++;
            return ret;
        }

        public BodyExclPar GetNextPar()
        {
            return GetPar(GetNextIndex());
        }

        /// <summary>
        /// Gibt das Par mit dem übergebenen Index zurück
        /// </summary>
        /// <param name="pIntIndex"></param>
        /// <returns></returns>
        public BodyExclPar GetPar(int pIntIndex)
        {
            logger.Debug("Par mit dem Index {0} zurückgeben", pIntIndex);
            try
            {
                // An index out of range is logged as an error and returns null instead of
                // throwing.
                return Pars[pIntIndex];
            }
            catch (Exception e)
            {
                logger.Error(e);
                return null;
            }
        }

        /// <summary>
        /// Prüft, ob das Par mit der übergebenen Id vorhanden ist.
        /// </summary>
        /// <param name="pStrId">Die Id, welche geprüft werden soll.</param>
        /// <returns>Gibt true zurück, sobald die Id vorhanden ist.</returns>
        public bool ParExists(string pStrId)
        {
            logger.Debug("Prüfung ob das par {0} existiert", pStrId);
            var par = Pars.Where(x => x.Id == pStrId);
            if (par.Any())
            {
                logger.Debug("Par existiert");
                return true;
            }
            logger.Info("Par existiert nicht");
            return false;
        }


        /// <summary>
        /// Uses ordinal string comparison, and the first par with that id wins.
        /// </summary>
        public BodyExclPar GetPar(string pStrId)
        {
            logger.Debug("Par mit der id {0} zurückgeben",pStrId);
            IEnumerable<BodyExclPar> par = Pars.Where(x => x.Id == pStrId);
            if (par.Any())
            {
                logger.Debug("Par wird zurückgegeben");
                return par.First();
            }
            logger.Info("Par konnte nicht gefunden werden");
            return null;
        }
        /// <summary>
        /// End is always recomputed from Begin plus Duration, which overwrites any End that was
        /// loaded. For example, a Begin at 10:00 with PT30M gives 10:30. With a zero duration, End
        /// equals Begin.
        /// </summary>
        public void SetEnd()
        {
            try
            {
                End = Begin.AddSeconds(Duration.TotalSeconds);
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        /// <summary>
        /// Unhooks and disposes Begin and End. Start reuses the same Time objects, so they cannot
        /// be started again after this.
        /// </summary>
        public void Stop()
        {
            _mDtStartTimer.Stop();
            _mDtEndTimer.Stop();
            if (Begin != null)
            {
                Begin.TimeEvent -= BeginOnTimeEvent;
                Begin.Dispose();
            }
            if (End != null)
            {
                End.TimeEvent -= EndOnTimeEvent;
                End.Dispose();
            }
        }

        public void Start()
        {
            logger.Debug("Exclusive start");
            // End has to be derived first, because the expiry check below depends on it.
            SetEnd();
            // An exclusive that is already over gets no handlers and raises nothing.
            if (End.IsBeforeNow)
                return;
            End.Activate();
            Begin.TimeEvent += BeginOnTimeEvent;
            End.TimeEvent += EndOnTimeEvent;
            // Sequences are reset before the start event is raised, so handlers that run
            // synchronously start from the reset state, as on the timer path.
            Pars.ForEach(par => par.Sequenzen.ForEach(seq => seq.Reset()));
            // If the exclusive is already running, the start event is raised at once instead of
            // waiting for Begin's timer.
            if (Begin.IsBeforeNow)
            {
                InvokeExclusiveStarted();
            }
            else
            {
                Begin.Activate();
            }
        }

        private void EndOnTimeEvent(object sender)
        {
            InvokeExclusiveEnded();
        }

        private void BeginOnTimeEvent(object sender)
        {
            InvokeExclusiveStarted();
        }
    }
}
