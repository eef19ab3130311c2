/*
 * Grows an element from nothing to full size around its centre over 2 seconds by animating ScaleX
 * and ScaleY of the ScaleTransform in its TransformGroup. The constructor registers that transform
 * under a per-instance name and stores the storyboard in the element's resources, so Begin can
 * resolve the name. On completion both are removed and Completed is raised.
 */
using dalvilio.Extensions;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Animation2 : IAnimation
    {
        private readonly Storyboard _storyboard;
        public Animation2(FrameworkElement animate)
        {
            // A centre origin makes the scale grow outward from the middle instead of from the
            // top-left corner.
            animate.RenderTransformOrigin = new Point(0.5, 0.5);
            _storyboard = new Storyboard();
            string sname = "storyboard" + _storyboard.GetHashCode().ToString();
            _storyboard.Name = sname;

            // RenderTransform has to be a TransformGroup containing a ScaleTransform for this
            // lookup; the hash-code name keeps instances on one element apart.
            ScaleTransform t = (animate.RenderTransform as TransformGroup).GetScaleTransform();
            string targetname = "t" + t.GetHashCode().ToString() + sname;
            animate.RegisterName(targetname, t);

            animate.Resources.Add(sname, _storyboard);

            Duration d = new Duration(new TimeSpan(0, 0, 0, 2));

            DoubleAnimation ax = new DoubleAnimation()
            {
                Duration = d
            };
            DoubleAnimation ay = new DoubleAnimation
            {
                Duration = d
            };

            // Both axes start at 0, so the element has no visible size in the first frame, and end
            // at 1, its natural size.
            ax.From = 0;
            ax.To = 1;

            ay.From = 0;
            ay.To = 1;

            _storyboard.Children.Add(ay);
            _storyboard.Children.Add(ax);

            Storyboard.SetTargetName(ax, targetname);
            Storyboard.SetTargetName(ay, targetname);
            Storyboard.SetTargetProperty(ax, new PropertyPath(ScaleTransform.ScaleXProperty));
            Storyboard.SetTargetProperty(ay, new PropertyPath(ScaleTransform.ScaleYProperty));

            // Removing the resource key and name on completion keeps them from colliding with
            // later animations on the same element.
            _storyboard.Completed += (sndr, evtArgs) =>
            {
                animate.Resources.Remove(sname);
                animate.UnregisterName(targetname);
                OnCompleted(evtArgs);
            };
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
