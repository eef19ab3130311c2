using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Timers;
using dalvilio.Extern.Objects;
using NLog;

// ReSharper disable ArrangeBraces_using

namespace dalvilio.Extern.Playlist.Model
{
    /// <summary>
    /// Klasse für den Container der Adhoc Dateien
    /// </summary>
    [Serializable]
    public class AdHocContainer
    {
        /// <summary>
        /// ClassLogger records failures, while the named "AdhocLogger" records the start sequence,
        /// so the ad-hoc flow can be routed to its own target.
        /// </summary>
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();
        private static readonly Logger AdHocLogger = LogManager.GetLogger("AdhocLogger");
        [NonSerialized] private Timer _startTimer;
        private Action<AdHocContainer> Callback;

        /// <summary>
        /// Container der Fertigen AdHoc Files
        /// </summary>
        public AdHocContainer()
        {
            // The timer is created once and reused across StartListen calls. It fires once per
            // StartListen (AutoReset off), so a slow subscriber is not run twice.
            _startTimer = new Timer { AutoReset = false };
            _startTimer.Elapsed += StartTimerOnElapsed;
        }

        /// <summary>
        /// The timer is not serialized, so a container that came over the pipe or from the service gets a new one.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            _startTimer = new Timer { AutoReset = false };
            _startTimer.Elapsed += StartTimerOnElapsed;
        }

        public Guid AdHocContainerId { get; set; }

        public Time CanStartTime { get; set; }
        public Time NeedStartTime { get; set; }

        public int Day { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }

        private string _SektorIdfield = string.Empty;
        public string SektorId{
            get { return _SektorIdfield; }
            set { _SektorIdfield = value; }
        }
        public List<CommercialBlock> Containers { get; set; }


        /// <summary>
        /// Raised from the timer thread, not from the thread that called StartListen.
        /// </summary>
        public event CanStarthandler CanStart;

        /// <summary>
        /// Exceptions thrown by subscribers are caught and logged, so one failing handler never
        /// stops the timer callback.
        /// </summary>
        public void RaiseCanStart(CanStartArgs args)
        {
            try
            {
                var handler = CanStart;
                if (handler != null)
                {
                    handler(this, args);
                }

            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }

        /// <summary>
        /// The event fires first, then the callback, and then the timer is stopped. The timer fires
        /// once, so an exception in the callback does not make it fire again.
        /// </summary>
        private void StartTimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            try{
                AdHocLogger.Info("Try Start Event");
                RaiseCanStart(new CanStartArgs());               
                if (Callback != null){
                    Callback(this);
                }
                AdHocLogger.Info("AdHoc Start Event Send");
                StopListen();
            }
            catch (Exception e){
                ClassLogger.Warn(e);
            }
        }
        /// <summary>
        /// Safe to call repeatedly, because Stop on a stopped timer does nothing.
        /// </summary>
        public void StopListen()
        {
            AdHocLogger.Trace("Stop listen for Container {0}", AdHocContainerId);
            if (_startTimer == null)
                return;

            _startTimer.Stop();
        }
        public void StartListen(Action<AdHocContainer> callback)
        {
            try
            {
                AdHocLogger.Trace("Start listen for Container {0}", AdHocContainerId);
                // The timer only starts while some content is still unplayed. If Containers is
                // null, it throws, and the exception is caught and logged, so listening silently
                // does not start.
                if (Containers.Any(block => block.ContentList.Any(content => !content.HasPlayed))){
                    AdHocLogger.Trace("CanStarttime = {0}", CanStartTime.ToString());
                    // The interval comes from the range of CanStartTime. A range of zero or less
                    // makes Interval throw, which is caught below.
                    _startTimer.Interval = CanStartTime.GetRange().TotalMilliseconds;
                    AdHocLogger.Trace("Timer Intervall = {0}", _startTimer.Interval);
                    // Replaces any earlier callback. Passing null clears it.
                    Callback = callback;
                    _startTimer.Start();
                }
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }
        public void StartListen()
        {
            try
            {
                StartListen(null);
            }
            catch (Exception e)
            {
                ClassLogger.Warn(e);
            }
        }


        /// <summary>
        /// A group of commercials within an ad-hoc container.
        /// </summary>
        [Serializable]
        public class CommercialBlock
        {
            /// <summary>
            /// Id des Blocks
            /// </summary>
            public Guid Id { get; set; }

            /// <summary>
            /// Liste der Contents
            /// </summary>
            private List<Content> _contentListfield = new List<Content>();

            public List<Content> ContentList{
                get { return _contentListfield; }
                set { _contentListfield = value; }
            }
        }


        /// <summary>
        /// HasPlayed decides whether StartListen still arms the timer for this content.
        /// </summary>
        [Serializable]
        public class Content
        {
            /// <summary>
            /// Id des Content
            /// </summary>
            public Guid Id { get; set; }
            
            /// <summary>
            /// Ob Content bereits gepspielt wurde
            /// </summary>
            private bool _HasPlayedfield = false;

            public bool HasPlayed{
                get { return _HasPlayedfield; }
                set { _HasPlayedfield = value; }
            }


            /// <summary>
            /// An welcher Position der Content abgesetzt werden soll
            /// </summary>
            public int PositionIndex { get; set; }

            public BodyExclParSeqXap Xap { get; set; }
        }

        #region Event Args

        public class CanStartArgs : EventArgs
        {
        }

        public delegate void CanStarthandler(AdHocContainer sender, CanStartArgs args);

        #endregion
    }
}
