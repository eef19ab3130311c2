/*
 * Shakes an element into place by keyframing the X of the TranslateTransform in its TransformGroup
 * over 2 seconds. X jumps out to the parent's width, slides back to 1, then swings to -50 and 50
 * before settling at 1. Completed is raised through StoryboardCompleted, while a second handler
 * removes the storyboard resource and the registered name. The element must be a FrameworkElement
 * whose parent is a FrameworkElement too.
 */
using dalvilio.Extensions;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Animation5 : IAnimation
    {
        private readonly Storyboard _storyboard;
        public Animation5(UIElement animate)
        {
            animate.RenderTransformOrigin = new Point(0.5, 0.5);
            _storyboard = new Storyboard();

            string sname = "storyboard" + _storyboard.GetHashCode().ToString();
            _storyboard.Name = sname;
            // This handler is attached before the cleanup handler below, so Completed is raised
            // before the resource and name are removed.
            _storyboard.Completed += StoryboardCompleted;

            TranslateTransform t = (animate.RenderTransform as TransformGroup).GetTranslateTransform();
            string targetname = "t" + t.GetHashCode().ToString() + sname;
            (animate as FrameworkElement).RegisterName(targetname, t);

            (animate as FrameworkElement).Resources.Add(sname, _storyboard);

            Duration d = new Duration(new TimeSpan(0, 0, 0, 2));

            DoubleAnimationUsingKeyFrames ax = new DoubleAnimationUsingKeyFrames()
            {
                Duration = d
            };
            double parentWidth = ((animate as FrameworkElement).Parent as FrameworkElement).ActualWidth;

            // The frame at time 0 sets X to the parent's width at once, placing the element that
            // far right of its layout position before it travels back.
            ax.KeyFrames.Add(new LinearDoubleKeyFrame(parentWidth, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 0))));
            // A SplineDoubleKeyFrame without a KeySpline interpolates linearly, so each swing is a
            // straight move between the listed values at 0.75, 1, 1.25, 1.5 and 2 seconds.
            ax.KeyFrames.Add(new SplineDoubleKeyFrame(1, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 750))));
            ax.KeyFrames.Add(new SplineDoubleKeyFrame(-50, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 1, 0))));
            ax.KeyFrames.Add(new SplineDoubleKeyFrame(1, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 1, 250))));
            ax.KeyFrames.Add(new SplineDoubleKeyFrame(50, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 1, 500))));
            ax.KeyFrames.Add(new SplineDoubleKeyFrame(1, KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 2, 0))));
            _storyboard.Children.Add(ax);

            Storyboard.SetTargetName(ax, targetname);
            Storyboard.SetTargetProperty(ax, new PropertyPath(TranslateTransform.XProperty));

            // This handler only cleans up; Completed itself comes from the StoryboardCompleted
            // handler attached earlier.
            _storyboard.Completed += (sndr, evtArgs) =>
            {
                (animate as FrameworkElement).Resources.Remove(sname);
                (animate as FrameworkElement).UnregisterName(targetname);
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
