/*
 * A shared base that owns one storyboard, created and hooked to its Completed event in the
 * constructor. It forwards Duration, RepeatBehavior, SpeedRatio and AutoReverse to that storyboard
 * and re-raises its completion as Completed with this object as sender. Start, Stop and Pause call
 * the storyboard directly.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Baseanimation
    {
        /// <summary>
        /// Must not be replaced after construction, because a new storyboard would lack the
        /// Completed subscription and Completed would no longer be raised.
        /// </summary>
        internal Storyboard _storyboard;

        #region basics

        public Baseanimation()
        {
            _storyboard = new Storyboard();
            _storyboard.Completed += StoryboardCompleted;
        }

        /// <summary>
        /// The storyboard's duration bounds its children, so a value shorter than a child's
        /// timeline cuts that child off.
        /// </summary>
        public Duration Duration
        {
            get { return _storyboard.Duration; }
            set { _storyboard.Duration = value; }
        }

        public RepeatBehavior RepeatBehavior
        {
            get { return _storyboard.RepeatBehavior; }
            set { _storyboard.RepeatBehavior = value; }
        }

        public double SpeedRatio
        {
            get { return _storyboard.SpeedRatio; }
            set { _storyboard.SpeedRatio = value; }
        }

        public bool AutoReverse
        {
            get { return _storyboard.AutoReverse; }
            set { _storyboard.AutoReverse = value; }
        }

        public UIElement AnimateElement { get; set; }

        private Transform _origtrans;
        #endregion

        #region events

        public event EventHandler Completed;

        public void OnCompleted(EventArgs e)
        {
            Completed?.Invoke(this, e);
        }

        private void StoryboardCompleted(object sender, EventArgs e)
        {
            OnCompleted(e);
        }

        #endregion




        public void Start()
        {
            _storyboard.Begin();
        }

        public void Stop()
        {
            _storyboard.Stop();
        }

        public void Pause()
        {
            _storyboard.Pause();
        }
    }
}
