/*
 * Flies a canvas element along a cubic Bézier from the canvas's left edge (x = 0) to its current
 * position while spinning it from 180 degrees back to its present angle, then shakes it sideways.
 * Start runs three storyboards in parallel. Two drive Canvas.Left and Canvas.Top from one shared
 * path geometry, and the rotation storyboard carries both the spin and the later shake. Only the
 * rotation storyboard's completion clears the registered names and resource, restores the original
 * angle and raises Completed.
 */
using dalvilio.Extensions;
using dalvilio.PlayerLib.Controls.Animationen.PathAnimation;
using PathAnimationSource = dalvilio.PlayerLib.Controls.Animationen.PathAnimation.PathAnimationSource;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Animation10 : IAnimation
    {
        private readonly Storyboard sbCurveX;
        private readonly Storyboard sbCurveY;
        private readonly Storyboard sbRotate;
        public Animation10(FrameworkElement animate)
        {
            // Path markup built below: a move to (0, yPos), then one cubic Bézier ending at the
            // element's current position. ToString follows the current culture, so any decimal
            // comma is replaced with a dot, because the markup separates coordinates with commas.
            string d = "";
            double currentAngle = animate.GetRotateTransform().Angle;
            double xPos = (double)animate.GetValue(Canvas.LeftProperty);
            double yPos = (double)animate.GetValue(Canvas.TopProperty);

            sbRotate = new Storyboard();
            sbCurveX = new Storyboard();
            sbCurveY = new Storyboard();

            TimeSpan beginRotate = TimeSpan.FromSeconds(0);
            TimeSpan beginCurveX = TimeSpan.FromSeconds(0);
            TimeSpan beginCurveY = TimeSpan.FromSeconds(0);

            TimeSpan beginRotate2 = TimeSpan.FromSeconds(0);
            TimeSpan beginCurveX2 = TimeSpan.FromSeconds(0);
            TimeSpan beginCurveY2 = TimeSpan.FromSeconds(0);

            // The storyboards last 4 seconds while the path and spin animations inside them take
            // 2, so the flight and spin finish halfway and the shake fills the second half.
            TimeSpan durationRotate = TimeSpan.FromSeconds(4);
            TimeSpan durationCurveX = TimeSpan.FromSeconds(4);
            TimeSpan durationCurveY = TimeSpan.FromSeconds(4);

            TimeSpan durationRotate2 = TimeSpan.FromSeconds(2);
            TimeSpan durationCurveX2 = TimeSpan.FromSeconds(2);
            TimeSpan durationCurveY2 = TimeSpan.FromSeconds(2);

            //von Start nach Ziel
            d += "M" + (0.0).ToString().Replace(",", ".") + "," + yPos.ToString().Replace(",", ".") + " ";

            // Each control point lies a quarter of the horizontal distance in from its end and
            // half of yPos further down. Example: xPos 200 and yPos 100 give yBendOut -200,
            // yBendOutMiddle -50 and the markup M0,100 C50,150 150,150 200,100, a dip below the
            // straight line.
            double yBendOut = 0 - xPos;
            double yBendOutMiddle = yBendOut / 2 / 2;
            //durchwandern
            d += "C" + (0 - yBendOutMiddle).ToString().Replace(",", ".") + "," + ((yPos / 2) + yPos).ToString().Replace(",", ".") + " ";
            d += (xPos + yBendOutMiddle).ToString().Replace(",", ".") + "," + ((yPos / 2) + yPos).ToString().Replace(",", ".") + " ";
            d += xPos.ToString().Replace(",", ".") + "," + yPos.ToString().Replace(",", ".");

            StringToPathGeometryConverter converter = new StringToPathGeometryConverter();
            Geometry path = converter.Convert(d);

            TimeSpan startRotate = TimeSpan.FromSeconds(2);

            // Samples the path's X over the first 2 seconds into Canvas.Left; the Y animation
            // below reads the same geometry, so both axes stay in step.
            DoubleAnimationUsingPath doubleAnimationX = new DoubleAnimationUsingPath
            {
                BeginTime = beginCurveX2,
                Duration = durationCurveY2,
                PathGeometry = path,
                Source = PathAnimationSource.X,
                Target = animate,
                TargetProperty = new PropertyPath("(Canvas.Left)"),
                Tolerance = 1.0
            };


            // CreateStory yields the storyboard that Start, Stop and Pause use for the X axis,
            // replacing the empty one created above.
            sbCurveX = doubleAnimationX.CreateStory();
            sbCurveX.BeginTime = beginCurveX;
            sbCurveX.Duration = new Duration(durationCurveY);


            DoubleAnimationUsingPath doubleAnimationY = new DoubleAnimationUsingPath
            {
                BeginTime = beginCurveY2,
                Duration = durationCurveY2,
                PathGeometry = path,
                Source = PathAnimationSource.Y,
                Target = animate,
                TargetProperty = new PropertyPath("(Canvas.Top)"),
                Tolerance = 1.0
            };

            sbCurveY = doubleAnimationY.CreateStory();
            sbCurveY.BeginTime = beginCurveY;
            sbCurveY.Duration = new Duration(durationCurveY);

            // Names built from hash codes give each instance its own resource key and target
            // names; a name already in use would make RegisterName or Resources.Add throw.
            string sname = "storyboard" + sbRotate.GetHashCode().ToString();
            sbRotate.Name = sname;

            // RenderTransform must be a TransformGroup holding rotate and translate transforms for
            // these casts and lookups to work; organgle is kept so the angle can be restored on
            // completion.
            RotateTransform t = (animate.RenderTransform as TransformGroup).GetRotateTransform();
            double organgle = t.Angle;
            TranslateTransform tt = (animate.RenderTransform as TransformGroup).GetTranslateTransform();

            string targetname = "t" + t.GetHashCode().ToString() + sname;
            string targetnametranslate = "t" + tt.GetHashCode().ToString() + sname;
            animate.RegisterName(targetname, t);
            animate.RegisterName(targetnametranslate, tt);
            // Holding the storyboard in the element's resources lets Begin, called without
            // arguments, resolve the names registered on the element.
            animate.Resources.Add(sname, sbRotate);

            // Fires after the rotation storyboard's full 4 seconds; it swaps in a fresh rotate
            // transform at the original angle, so the animated one no longer applies.
            sbRotate.Completed += (sndr, eargs) =>
            {
                animate.Resources.Remove(sname);
                animate.UnregisterName(targetname);
                animate.UnregisterName(targetnametranslate);
                animate.SetRotateTransform(new RotateTransform(organgle));
                OnCompleted(eargs);
            };
            DoubleAnimation ax = new DoubleAnimation
            {
                BeginTime = beginRotate2,
                Duration = new Duration(durationRotate2)
            };
            Storyboard.SetTargetName(ax, targetname);
            Storyboard.SetTargetProperty(ax, new PropertyPath(RotateTransform.AngleProperty));
            ax.To = currentAngle;
            ax.From = 180;
            sbRotate.Children.Add(ax);

            sbRotate.BeginTime = beginRotate;
            sbRotate.Duration = new Duration(durationRotate);

            // The shake begins at 2 seconds, after the flight and spin, and swings
            // TranslateTransform.X over its own 2 seconds.
            DoubleAnimationUsingKeyFrames aw = new DoubleAnimationUsingKeyFrames
            {
                Duration = durationRotate2,
                BeginTime = startRotate
            };

            Storyboard.SetTargetName(aw, targetnametranslate);
            Storyboard.SetTargetProperty(aw, new PropertyPath(TranslateTransform.XProperty));
            // Initialize key frames
            EasingDoubleKeyFrame keyFrame1 = new EasingDoubleKeyFrame();
            EasingDoubleKeyFrame keyFrame2 = new EasingDoubleKeyFrame();
            EasingDoubleKeyFrame keyFrame3 = new EasingDoubleKeyFrame();

            // Set key time for each keyframe
            keyFrame1.KeyTime = (new TimeSpan(0, 0, 0, 1, 0)); // 1 seconds
            keyFrame2.KeyTime = (new TimeSpan(0, 0, 0, 1, 500)); // 1.5 seconds
            keyFrame3.KeyTime = (new TimeSpan(0, 0, 0, 2, 0)); // 2 seconds

            // Set value for each keyframe
            keyFrame1.Value = 50;
            // Key times count from the shake's begin, so on the storyboard clock X reaches 50 at 3
            // s, -50 at 3.5 s and 1 at 4 s; with no easing function each segment is linear.
            keyFrame2.Value = -50;
            keyFrame3.Value = 1;

            // Add keyframes to the dedicated animation
            aw.KeyFrames.Add(keyFrame1);
            aw.KeyFrames.Add(keyFrame2);
            aw.KeyFrames.Add(keyFrame3);

            sbRotate.Children.Add(aw);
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
            // None of the storyboards waits on another; their order in time comes only from the
            // BeginTime and Duration values set in the constructor.
            sbRotate.Begin();
            sbCurveX.Begin();
            sbCurveY.Begin();
        }

        public void Stop()
        {
            sbRotate.Stop();
            sbCurveX.Stop();
            sbCurveY.Stop();
        }

        public void Pause()
        {
            sbRotate.Pause();
            sbCurveX.Pause();
            sbCurveY.Pause();
        }
    }
}
