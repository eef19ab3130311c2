/*
 * Slides an element in from the left over two seconds by animating its Canvas.Left from minus its
 * own width to the position it held at construction. Start, Stop and Pause drive one storyboard,
 * whose Completed event is re-raised with this object as sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Animation7 : IAnimation
    {
        private readonly Storyboard _storyboard;

        public Animation7(UIElement animate)
        {
            _storyboard = new Storyboard();
            _storyboard.Completed += StoryboardCompleted;

            // The left position is read once here and becomes the target, so the element ends
            // where it was placed.
            var endvalue = (double) animate.GetValue(Canvas.LeftProperty);


            Duration = new Duration(new TimeSpan(0, 0, 2));

            var animL = new DoubleAnimation {Duration = Duration};
            animL.To = endvalue;
            // The element must be a FrameworkElement; e.g. a width of 200 starts it at -200, fully
            // left of the canvas origin.
            animL.From = -1 * (animate as FrameworkElement).ActualWidth;
            _storyboard.Children.Add(animL);
            Storyboard.SetTarget(animL, animate);
            Storyboard.SetTargetProperty(animL, new PropertyPath("(Canvas.Left)"));
        }

        public Duration Duration { get; set; }

        public RepeatBehavior RepeatBehavior { get; set; }

        public double SpeedRatio { get; set; }

        public bool AutoReverse { get; set; }
        public event EventHandler Completed;

        public void OnCompleted(EventArgs e)
        {
            Completed?.Invoke(this, e);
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
