/*
 * Slides an element in from the left and lets it wobble before settling by keyframing the X offset
 * of the translate transform in its TransformGroup over two seconds. The transform is registered
 * on the element under a generated name and the storyboard is kept in its resources, so the
 * storyboard can target it by name. Both are removed when the storyboard completes, just before
 * Completed is raised. The timing properties pass straight through to the storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using dalvilio.Extensions;

namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Animation9 : IAnimation
    {
        private readonly Storyboard _storyboard;

        public Animation9(FrameworkElement animate)
        {
            _storyboard = new Storyboard();

            // Centres the origin for every transform in the group; the translation itself does not
            // depend on it.
            animate.RenderTransformOrigin = new Point(0.5, 0.5);

            var sname = "storyboard" + _storyboard.GetHashCode();

            _storyboard.Name = sname;

            var group = animate.RenderTransform as TransformGroup;

            var trans = group.GetTranslateTransform();

            var targetname = "t" + trans.GetHashCode() + sname;

            // Both calls throw if the generated name or key is already in use on this element.
            animate.RegisterName(targetname, trans);
            animate.Resources.Add(sname, _storyboard);

            _storyboard.Completed += (sndr, eargs) =>
            {
                animate.Resources.Remove(sname);
                animate.UnregisterName(targetname);
                OnCompleted(eargs);
            };

            var endvalue = (double) animate.GetValue(Canvas.LeftProperty);
            var actualwidth = animate.ActualWidth;


            // Duration forwards to the storyboard, so this sets the storyboard's length; a shorter
            // Duration set later cuts off the final keyframes.
            Duration = new Duration(new TimeSpan(0, 0, 2));

            var animL = new DoubleAnimationUsingKeyFrames {Duration = Duration};
            _storyboard.Children.Add(animL);
            Storyboard.SetTargetName(animL, targetname);
            Storyboard.SetTargetProperty(animL, new PropertyPath(TranslateTransform.XProperty));


            var key1 = new EasingDoubleKeyFrame();
            var key2 = new EasingDoubleKeyFrame();
            var key3 = new EasingDoubleKeyFrame();
            var key4 = new EasingDoubleKeyFrame();
            var key5 = new EasingDoubleKeyFrame();
            var key6 = new EasingDoubleKeyFrame();


            // The offset is relative to Canvas.Left, so e.g. Left 300 and width 100 give -400,
            // drawing the element from -100 to 0, just left of the canvas origin.
            var drk = 0 - (endvalue + actualwidth);

            key1.KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 000));
            key1.Value = drk;
            
            // With no easing function, each keyframe is reached linearly: the element arrives at
            // 0.75 s, swings to +50 and -50 pixels, and rests at an offset of 1 at 2 s.
            key2.KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 0, 750));
            key2.Value = 1;

            key3.KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 1, 000));
            key3.Value = 50;

            key4.KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 1, 250));
            key4.Value = 1;

            key5.KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 1, 500));
            key5.Value = -50;

            key6.KeyTime = KeyTime.FromTimeSpan(new TimeSpan(0, 0, 0, 2, 000));
            key6.Value = 1;


            animL.KeyFrames.Add(key1);
            animL.KeyFrames.Add(key2);
            animL.KeyFrames.Add(key3);
            animL.KeyFrames.Add(key4);
            animL.KeyFrames.Add(key5);
            animL.KeyFrames.Add(key6);
        }

        public Duration Duration { get => _storyboard.Duration; set => _storyboard.Duration = value; }

        public RepeatBehavior RepeatBehavior { get => _storyboard.RepeatBehavior; set => _storyboard.RepeatBehavior = value; }

        public double SpeedRatio { get => _storyboard.SpeedRatio; set => _storyboard.SpeedRatio = value; }

        public bool AutoReverse { get => _storyboard.AutoReverse; set => _storyboard.AutoReverse = value; }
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
