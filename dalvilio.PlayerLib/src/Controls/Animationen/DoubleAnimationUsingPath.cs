using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PathAnimationSource = dalvilio.PlayerLib.Controls.Animationen.PathAnimation.PathAnimationSource;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    /// <summary>
    /// Moves one property of Target along PathGeometry (its X, Y or angle, after Source). Begin,
    /// Stop and Pause drive its own storyboard; CreateStory gives a storyboard of its own for the
    /// caller to drive.
    /// </summary>
    public class DoubleAnimationUsingPath
    {
        private Storyboard _story;

        public TimeSpan? BeginTime { get; set; } = TimeSpan.Zero;

        public Duration Duration { get; set; } = Duration.Automatic;

        public Geometry PathGeometry { get; set; }

        public PathAnimationSource Source { get; set; }

        public DependencyObject Target { get; set; }

        public PropertyPath TargetProperty { get; set; }

        /// <summary>
        /// Largest distance of the flattened path from the curve.
        /// </summary>
        public double Tolerance { get; set; } = 1.0;

        public Storyboard CreateStory()
        {
            var animation = new System.Windows.Media.Animation.DoubleAnimationUsingPath
            {
                BeginTime = BeginTime,
                Duration = Duration,
                PathGeometry = PathGeometry?.GetFlattenedPathGeometry(Tolerance, ToleranceType.Absolute),
                Source = (System.Windows.Media.Animation.PathAnimationSource) Source
            };
            Storyboard.SetTarget(animation, Target);
            Storyboard.SetTargetProperty(animation, TargetProperty);
            var story = new Storyboard();
            story.Children.Add(animation);
            return story;
        }

        public void Begin()
        {
            _story = CreateStory();
            if (Target is FrameworkElement element)
                _story.Begin(element, true);
            else
                _story.Begin();
        }

        public void Stop()
        {
            if (_story == null) return;
            if (Target is FrameworkElement element) _story.Stop(element);
            else _story.Stop();
        }

        public void Pause()
        {
            if (_story == null) return;
            if (Target is FrameworkElement element) _story.Pause(element);
            else _story.Pause();
        }
    }

    /// <summary>
    /// Reads path markup ("M0,0 C10,10 20,20 30,30") into a Geometry.
    /// </summary>
    public class StringToPathGeometryConverter
    {
        public Geometry Convert(string path)
        {
            return Geometry.Parse(path);
        }
    }
}
