using System;
using System.Windows.Media.Animation;
using System.Windows;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    /// <summary>
    /// Class which represents an Animation.
    /// </summary>
    public class Animation1 : IAnimation 
    {
        /// <summary>
        /// initialize class with the default values
        /// </summary>
        /// <param name="animate">the framework element to animate</param>
        public Animation1(FrameworkElement animate)
        {
            //Originopacity muss von hier kommen, da sonst der Wert von 0 aus der Animation genommen wird.
            double originopacity = animate.Opacity; 

            // The storyboard goes into the element's resources and its target is registered by
            // name, so both need unique keys; they are built from the hash codes of the storyboard
            // and the element.
            _storyboard = new Storyboard();

            var sname = "storyboard" + _storyboard.GetHashCode();
            _storyboard.Name = sname;
            var targetname = "t" + animate.GetHashCode() + sname;
            // The target name also carries the storyboard's key, so a second instance for the same
            // element before this one completes registers its own name, and each Completed removes
            // only its own.
            animate.RegisterName(targetname, animate);
            animate.Resources.Add(sname, _storyboard);

            // Resource entry, name registration and opacity are cleaned up only when the
            // storyboard completes.
            _storyboard.Completed += (sndr, eargs) =>
            {
                animate.Resources.Remove(sname);
                animate.UnregisterName(targetname);
                animate.Opacity = originopacity;
                OnCompleted(eargs);
            }; //added animation complete to propagate the event further.


            // Fixed at 4 seconds. The value is copied into the DoubleAnimation below, so setting
            // Duration after construction does not change the fade.
            Duration = new Duration(new TimeSpan(0, 0, 4));

            DoubleAnimation animateopacity = new DoubleAnimation { Duration = Duration };
            _storyboard.Children.Add(animateopacity);
            Storyboard.SetTargetName(animateopacity, targetname);
            Storyboard.SetTargetProperty(animateopacity, new PropertyPath(UIElement.OpacityProperty));
            // Fades from fully transparent to the opacity the element had at construction, e.g.
            // 0.8 gives 0 to 0.8 over 4 s.
            animateopacity.To = originopacity;
            animateopacity.From = 0;
        }

        /// <summary>
        /// specifies and event which will be executed if the animation ends
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// throws the Completed event
        /// </summary>
        /// <param name="e"></param>
        public void OnCompleted(EventArgs e)
        {
            Completed?.Invoke(this, e);
        }

        /// <summary>
        /// this method will transfer the StoryBoardCompleted event further.
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">eventargs of the event</param>
        public void StoryboardCompleted(object sender, EventArgs e)
        {
            OnCompleted(e);
        }


        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        /// <value>The duration.</value>
        public Duration Duration { get; set; }


        /// <summary>
        /// Gets or sets the repeat behavior.
        /// </summary>
        /// <value>The repeat behavior.</value>
        public RepeatBehavior RepeatBehavior { get; set; }


        /// <summary>
        /// Gets or sets the speed ratio.
        /// </summary>
        /// <value>The speed ratio.</value>
        public double SpeedRatio { get; set; }


        /// <summary>
        /// Gets or sets a property indicating if the animation is reversed after it is finished
        /// </summary>
        /// <value><c>true</c> if [automatic reverse]; otherwise, <c>false</c>.</value>
        public bool AutoReverse { get; set; }


        /// <summary>
        /// Starts this animation.
        /// </summary>
        public void Start()
        {
            // Each Begin restarts the fade from opacity 0.
            _storyboard.Begin();
        }

        /// <summary>
        /// Stops this animation.
        /// </summary>
        public void Stop()
        {
            _storyboard.Stop();
        }

        /// <summary>
        /// Pauses this animation.
        /// </summary>
        public void Pause()
        {
            _storyboard.Pause();
        }

        private readonly Storyboard _storyboard;
    }
}
