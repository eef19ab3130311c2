/*
 * Flies a Canvas-placed element in from the right edge of its parent canvas, along a cubic curve
 * that bows downward, back to where it stands now. At the same time it spins the element from 180
 * degrees to its current angle, then shakes it sideways. The constructor builds three storyboards:
 * two share one PathGeometry and drive Canvas.Left and Canvas.Top, and the third drives the
 * RotateTransform angle and the TranslateTransform X. Start, Stop and Pause act on all three
 * together. Completed is raised only when the rotate storyboard finishes, after it removes the
 * resource and names it registered.
 */
#region USING

using System;
using dalvilio.Extensions;
using dalvilio.PlayerLib.Controls.Animationen.PathAnimation;
using PathAnimationSource = dalvilio.PlayerLib.Controls.Animationen.PathAnimation.PathAnimationSource;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;


#endregion


namespace dalvilio.PlayerLib.Controls.Animationen
{
    public class Animation6 : IAnimation
    {
        #region FIELDS

        /// <summary>
        /// Replaced in the constructor by the storyboards built from the path animations, so these
        /// initial instances are dropped.
        /// </summary>
        private readonly Storyboard _sbCurveX = new Storyboard();
        private readonly Storyboard _sbCurveY = new Storyboard();
        /// <summary>
        /// Kept as constructed; its 4-second length decides when Completed fires.
        /// </summary>
        private readonly Storyboard _sbRotate = new Storyboard();

        #endregion


        #region CTOR

        public Animation6(FrameworkElement animate)
        {
            var path = "";
            // Read before anything animates; it becomes the To value of the spin.
            var rotate = GetRotation(animate);
            var startX = (double)animate.GetValue(System.Windows.Controls.Canvas.LeftProperty);
            var startY = (double)animate.GetValue(System.Windows.Controls.Canvas.TopProperty);
            // The parent must be a FrameworkElement, and its ActualWidth is zero until layout has
            // run, which would start the curve at the left edge.
            var canvas = (FrameworkElement)animate.Parent;
            var endX = canvas.ActualWidth;
            // The start and end share one Y, so the curve leaves and returns at the same height.
            var endY = startY;

            var animate1BeginTime = TimeSpan.FromSeconds(0);
            var animate2BeginTime = TimeSpan.FromSeconds(0);
            var animate3BeginTime = TimeSpan.FromSeconds(0);
            var animate4BeginTime = TimeSpan.FromSeconds(0);
            var animate5BeginTime = TimeSpan.FromSeconds(0);
            // All storyboards begin at 0. The curve and spin take 2 seconds, and the wobble starts
            // at 2 seconds for 2 seconds, so it ends exactly at the 4-second storyboard length.
            var animate6BeginTime = TimeSpan.FromSeconds(2);


            var animate1Duration = TimeSpan.FromSeconds(0);
            var animate2Duration = TimeSpan.FromSeconds(0);
            var animate3Duration = TimeSpan.FromSeconds(4);
            var animate4Duration = TimeSpan.FromSeconds(4);
            var animate5Duration = TimeSpan.FromSeconds(4);
            var animate6Duration = TimeSpan.FromSeconds(4);
            var animate7Duration = TimeSpan.FromSeconds(2);
            var animate8Duration = TimeSpan.FromSeconds(2);
            var animate9Duration = TimeSpan.FromSeconds(2);
            var animate10Duration = TimeSpan.FromSeconds(2);

            #region QUADRATIC CURVE ANIMATION

            // Numbers get a dot decimal separator because the path parser reads commas as
            // coordinate separators. For startX=100, startY=200 and a width of 500 this builds
            // "M500,200 C400,300 200,300 100,200".
            path = path + "M" + endX.ToString().Replace(',', '.') + "," + endY.ToString().Replace(',', '.') + " ";
            var dX = endX - startX;
            // A quarter of the horizontal distance pulls each control point inward from its end.
            var dX2 = (dX / 2) / 2;
            // The control points sit at 1.5 times startY; Canvas Y grows downward, so the curve
            // dips below the start.
            path = path + "C" + ((endX) - dX2).ToString().Replace(',', '.') + "," + ((startY / 2) + startY).ToString().Replace(',', '.') + " ";
            path = path + ((startX) + dX2).ToString().Replace(',', '.') + "," + ((startY / 2) + startY).ToString().Replace(',', '.') + " ";
            path = path + startX.ToString().Replace(',', '.') + "," + startY.ToString().Replace(',', '.');

            var c = new StringToPathGeometryConverter();
            var p = c.Convert(path);


            // Canvas.Left follows the path's X for 2 seconds, the first half of its 4-second
            // storyboard.
            var da3 = new DoubleAnimationUsingPath
            {
                BeginTime = animate2BeginTime,
                Duration = animate10Duration,
                PathGeometry = p,
                Source = PathAnimationSource.X,
                Target = animate,
                TargetProperty = new PropertyPath("(Canvas.Left)"),
                Tolerance = 1
            };

            _sbCurveX = da3.CreateStory();
            _sbCurveX.BeginTime = animate5BeginTime;
            _sbCurveX.Duration = animate4Duration;

            // Canvas.Top follows the same geometry's Y on the same timing, so the two together
            // trace the curve.
            var da4 = new DoubleAnimationUsingPath
            {
                BeginTime = animate3BeginTime,
                Duration = animate9Duration,
                PathGeometry = p,
                Source = PathAnimationSource.Y,
                Target = animate,
                TargetProperty = new PropertyPath("(Canvas.Top)"),
                Tolerance = 1
            };


            _sbCurveY = da4.CreateStory();
            _sbCurveY.BeginTime = animate4BeginTime;
            _sbCurveY.Duration = animate6Duration;

            #endregion

            #region ROTATE ANIMATION

            // The hash code sets this storyboard's resource key apart, so several animations on
            // one element don't share a key.
            var sname = "storyboard" + _sbRotate.GetHashCode();
            _sbRotate.Name = sname;

            var myRotateTransform = (animate.RenderTransform as TransformGroup).GetRotateTransform();
            var myTranslateTransform = (animate.RenderTransform as TransformGroup).GetTranslateTransform();

            // Each name joins the transform's hash to the storyboard name, so the registrations
            // stay tied to this storyboard.
            var targetname = "t" + myRotateTransform.GetHashCode() + sname;
            var targetnametranslate = "t" + myTranslateTransform.GetHashCode() + sname;

            // Registered on the element so SetTargetName below can resolve the transforms.
            animate.RegisterName(targetname, myRotateTransform);
            animate.RegisterName(targetnametranslate, myTranslateTransform);

            animate.Resources.Add(sname, _sbRotate);
            _sbRotate.Completed += (sndr, eargs) =>
            {
                // Remove storyboard and name associations else memory leak
                animate.Resources.Remove(sname);
                animate.UnregisterName(targetname);
                animate.UnregisterName(targetnametranslate);
                // Raised after cleanup; the curve storyboards report nothing.
                OnCompleted(eargs);
            };

            var db = new DoubleAnimation
            {
                BeginTime = animate5BeginTime,
                Duration = new Duration(animate7Duration),
            };

            Storyboard.SetTargetName(db, targetname);
            Storyboard.SetTargetProperty(db, new PropertyPath(RotateTransform.AngleProperty));
            // For a current angle of 30, the element turns from 180 down to 30 over the first 2
            // seconds.
            db.To = rotate;
            db.From = 180;


            _sbRotate.Children.Add(db);

            _sbRotate.BeginTime = animate1BeginTime;
            _sbRotate.Duration = animate3Duration;

            var db2 = new DoubleAnimationUsingKeyFrames
            {
                Duration = animate8Duration,
                BeginTime = animate6BeginTime,
            };

            // The wobble shifts the translate X, not Canvas.Left, so it adds to the final position
            // without moving it.
            Storyboard.SetTargetName(db2, targetnametranslate);
            Storyboard.SetTargetProperty(db2, new PropertyPath(TranslateTransform.XProperty));


            var d1 = new EasingDoubleKeyFrame();
            var d2 = new EasingDoubleKeyFrame();
            var d3 = new EasingDoubleKeyFrame();


            // Key times count from db2's 2-second BeginTime. The element is at 50 at 3 s, at -50
            // at 3.5 s and at 1 at 4 s, moving linearly since no easing function is set.
            d1.KeyTime = new TimeSpan(0, 0, 0, 1);
            d2.KeyTime = new TimeSpan(0, 0, 0, 1, 500);
            d3.KeyTime = new TimeSpan(0, 0, 0, 2);


            d1.Value = 50;
            d2.Value = -50;
            d3.Value = 1;

            db2.KeyFrames.Add(d1);
            db2.KeyFrames.Add(d2);
            db2.KeyFrames.Add(d3);

            _sbRotate.Children.Add(db2);

            #endregion
        }

        #endregion


        #region PROPERTIES

        public Duration Duration { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }
        public double SpeedRatio { get; set; }
        public bool AutoReverse { get; set; }

        #endregion


        #region EVENTS

        public event EventHandler Completed;

        #endregion


        #region METHODS

        /// <summary>
        /// With no subscribers the call does nothing.
        /// </summary>
        public void OnCompleted(EventArgs e)
        {
            if (Completed != null)
                Completed(this, e);
        }

        /// <summary>
        /// Matches the EventHandler signature, so it can be attached to a storyboard's Completed
        /// and forwards it.
        /// </summary>
        public void StoryboardCompleted(object sender, EventArgs e)
        {
            OnCompleted(e);
        }

        /// <summary>
        /// All three begin together; the staggering comes only from their BeginTime values.
        /// </summary>
        public void Start()
        {
            _sbRotate.Begin();
            _sbCurveX.Begin();
            _sbCurveY.Begin();
        }

        public void Stop()
        {
            _sbRotate.Stop();
            _sbCurveX.Stop();
            _sbCurveY.Stop();
        }

        public void Pause()
        {
            _sbRotate.Pause();
            _sbCurveX.Pause();
            _sbCurveY.Pause();
        }

        /// <summary>
        /// With a TransformGroup the last RotateTransform in it wins. A lone RotateTransform gives
        /// its own angle. Anything else, including no transform or a thrown exception, yields 0.
        /// </summary>
        private double GetRotation(FrameworkElement animate)
        {
            try
            {
                double rotate = 0;
                if (animate.RenderTransform is TransformGroup)
                {
                    var trans = animate.RenderTransform as TransformGroup;

                    foreach (Transform t in trans.Children)
                    {
                        if (t is RotateTransform)
                        {
                            rotate = (t as RotateTransform).Angle;
                        }
                    }
                }
                else if (animate.RenderTransform is RotateTransform)
                {
                    rotate = (animate.RenderTransform as RotateTransform).Angle;
                }
                return rotate;

            }
            catch (Exception)
            {
                return 0;
            }
        }
        #endregion
    }
}
