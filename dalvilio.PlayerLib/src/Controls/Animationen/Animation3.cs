/*
 * Slides a canvas element in from the right over 2 seconds: Canvas.Left runs from the parent's
 * width minus the element's width back to the element's current left. The storyboard is kept in
 * the element's resources under a per-instance name. When it completes, the resource and the
 * registered name are removed, and then Completed is raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Animation3 : IAnimation
    {
        private readonly Storyboard _storyboard;
        public Animation3(FrameworkElement animate)
        {
            _storyboard = new Storyboard();
            string sname = "storyboard" + _storyboard.GetHashCode().ToString();
            _storyboard.Name = sname;

            string targetname = "t" + animate.GetHashCode().ToString() + sname;
            animate.RegisterName(targetname, animate);

            animate.Resources.Add(sname, _storyboard);

            _storyboard.Completed += (sndr, eargs) =>
            {
                animate.Resources.Remove(sname);
                animate.UnregisterName(targetname);
                OnCompleted(eargs);
            };

            // Positions and sizes are read once here, so the element should already be laid out on
            // its canvas; before layout ActualWidth is 0, and the slide would start at the
            // parent's right edge.
            double x = (double)animate.GetValue(Canvas.LeftProperty);
            double leftMove = animate.ActualWidth;
            Duration = new Duration(new TimeSpan(0, 0, 2));
            DoubleAnimation ax = new DoubleAnimation()
            {
                Duration = Duration
            };
            _storyboard.Children.Add(ax);
            Storyboard.SetTarget(ax, animate);
            Storyboard.SetTargetProperty(ax, new PropertyPath("(Canvas.Left)"));
            ax.To = x;
            // The parent must be a FrameworkElement. Example: parent width 800, element width 100
            // and left 50 give a slide from 700 to 50.
            ax.From = (animate.Parent as FrameworkElement).ActualWidth - leftMove;
        }
        public Duration Duration { get; set; }

        public RepeatBehavior RepeatBehavior { get; set; }

        public double SpeedRatio { get; set; }

        public bool AutoReverse { get; set; }

        public event EventHandler Completed;

        public void OnCompleted(EventArgs e)
        {
            EventHandler handler = Completed;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public void StoryboardCompleted(object sender, EventArgs e)
        {
            OnCompleted(e);
        }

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
