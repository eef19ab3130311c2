/*
 * Flies an element in along a curve while spinning it. A storyboard turns the element's rotate
 * transform from 180 degrees to its current angle over three seconds, while two path animations
 * move Canvas.Left and Canvas.Top along one cubic Bezier from just left of the origin to the
 * placed position. The rotate transform is registered under a generated name and the storyboard is
 * kept in the element's resources. When the storyboard completes, both are removed, the original
 * angle is restored and Completed is raised.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using dalvilio.Extensions;
using dalvilio.PlayerLib.Controls.Animationen.PathAnimation;
using PathAnimationSource = dalvilio.PlayerLib.Controls.Animationen.PathAnimation.PathAnimationSource;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Animation8 : IAnimation
    {
        private readonly Storyboard _storyboard;
        /// <summary>
        /// Replaced in the constructor, so these initial instances are never started.
        /// </summary>
        private DoubleAnimationUsingPath _animX = new DoubleAnimationUsingPath();
        private DoubleAnimationUsingPath _animY = new DoubleAnimationUsingPath();

        public Animation8(FrameworkElement animate)
        {
            _storyboard = new Storyboard();

            // RegisterName and Resources.Add both throw if the name or key is already in use, so
            // these hash-based names must not repeat on the same element.
            var sname = "storyboard" + _storyboard.GetHashCode();

            _storyboard.Name = sname;

            // RenderTransform must be a TransformGroup holding a rotate transform, otherwise group
            // is null here.
            var group = animate.RenderTransform as TransformGroup;

            var rot = group.GetRotateTransform();
            var orgrotate = rot.Angle;

            var targetname = "t" + rot.GetHashCode() + sname;


            animate.RegisterName(targetname, rot);
            animate.Resources.Add(sname, _storyboard);

            _storyboard.Completed += (sndr, eargs) =>
            {
                animate.Resources.Remove(sname);
                animate.UnregisterName(targetname);
                // Sets a new transform with the angle read before the animation, so the element's
                // rotation returns to its starting state.
                animate.SetRotateTransform(new RotateTransform(orgrotate));
                OnCompleted(eargs);
            };


            var actualangle = animate.GetRotateTransform().Angle;

            var endX = (double) animate.GetValue(Canvas.LeftProperty);
            var endY = (double) animate.GetValue(Canvas.TopProperty);

            var animR = new DoubleAnimation();


            Duration = new Duration(new TimeSpan(0, 0, 3));
            animR.Duration = Duration;

            _storyboard.Children.Add(animR);
            Storyboard.SetTargetName(animR, targetname);
            Storyboard.SetTargetProperty(animR, new PropertyPath(RotateTransform.AngleProperty));
            var startx = -1 * animate.ActualWidth;
            var starty = endY;
            animR.To = actualangle;
            animR.From = 180;

            #region animationpath

            var path = "";
            // ToString follows the current culture, so decimal commas are turned into points for
            // the path syntax, which uses commas between coordinates.
            path = path + "M" + startx.ToString().Replace(",", ".") + "," + starty.ToString().Replace(",", ".") + " ";

            // e.g. width 100, Left 300, Top 200: start -100,200, span -400, quarter -100, control
            // points -200,300 and 400,300, end 300,200.
            var szenbreite = startx - endX;
            var quartersz = szenbreite / 2 / 2;

            path = path + "C" + (startx + quartersz).ToString().Replace(",", ".") +
                   "," + (endY / 2 + endY).ToString().Replace(",", ".") +
                   " "
                   + (endX - quartersz).ToString().Replace(",", ".") +
                   "," + (endY / 2 + endY).ToString().Replace(",", ".")
                   + " " + endX.ToString().Replace(",", ".") +
                   "," + endY.ToString().Replace(",", ".");

            var converter = new StringToPathGeometryConverter();
            var pathg = converter.Convert(path);


            // Three seconds matches the rotation, so movement and spin finish together; cleanup
            // runs only when the storyboard completes.
            var beginTime = TimeSpan.FromSeconds(0);
            var duration = TimeSpan.FromSeconds(3);

            _animX = new DoubleAnimationUsingPath
            {
                BeginTime = beginTime,
                Duration = duration,
                PathGeometry = pathg,
                Source = PathAnimationSource.X,
                Target = animate,
                TargetProperty = new PropertyPath("(Canvas.Left)"),
                Tolerance = 1
            };


            _animY = new DoubleAnimationUsingPath
            {
                BeginTime = beginTime,
                Duration = duration,
                PathGeometry = pathg,
                Source = PathAnimationSource.Y,
                Target = animate,
                TargetProperty = new PropertyPath("(Canvas.Top)"),
                Tolerance = 1
            };

            #endregion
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

        /// <summary>
        /// The path animations are separate from the storyboard, so each of them is started,
        /// stopped and paused explicitly alongside it.
        /// </summary>
        public void Start()
        {
            _animX.Begin();
            _animY.Begin();
            _storyboard.Begin();
        }

        public void Stop()
        {
            _animX.Stop();
            _animY.Stop();
            _storyboard.Stop();
        }

        public void Pause()
        {
            _animX.Pause();
            _animY.Pause();
            _storyboard.Pause();
        }
    }
}
