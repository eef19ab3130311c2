/*
 * Brings a canvas element in from the parent's right edge along a cubic Bézier to its current
 * position over 3 seconds, while spinning it from 180 degrees back to its present angle. The spin
 * lives in a storyboard held in the element's resources. Movement comes from two path animations
 * over one shared geometry, started and stopped alongside that storyboard. Only the storyboard's
 * completion removes its resource and name and raises Completed. GetRotation supplies the angle
 * the spin returns to.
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
    public class Animation4 : IAnimation
    {
        private readonly Storyboard _storyboard;
        /// <summary>
        /// Path animations for Canvas.Left and Canvas.Top; the constructor replaces these initial
        /// instances with configured ones.
        /// </summary>
        private readonly DoubleAnimationUsingPath _animX = new DoubleAnimationUsingPath();
        private readonly DoubleAnimationUsingPath _animY = new DoubleAnimationUsingPath();
        public Animation4(FrameworkElement animate)
        {
            _storyboard = new Storyboard();
            string sname = "storyboard" + _storyboard.GetHashCode().ToString();
            _storyboard.Name = sname;

            RotateTransform t = (animate.RenderTransform as TransformGroup).GetRotateTransform();
            string targetname = "t" + t.GetHashCode().ToString() + sname;
            animate.RegisterName(targetname, t);

            animate.Resources.Add(sname, _storyboard);

            _storyboard.Completed += (sndr, eargs) =>
            {
                animate.Resources.Remove(sname);
                animate.UnregisterName(targetname);
                OnCompleted(eargs);
            };

            double currentAngle = t.Angle;
            // The angle the spin returns to is taken from GetRotation, which overrides the
            // transform value read just above.
            currentAngle = GetRotation(animate);
            double xPos = (double)animate.GetValue(Canvas.LeftProperty);
            double yPos = (double)animate.GetValue(Canvas.TopProperty);

            DoubleAnimation ax = new DoubleAnimation();
            Duration = new Duration(new TimeSpan(0, 0, 3));
            ax.Duration = Duration;

            _storyboard.Children.Add(ax);
            Storyboard.SetTargetName(ax, targetname);
            Storyboard.SetTargetProperty(ax, new PropertyPath(RotateTransform.AngleProperty));

            // The parent must be a FrameworkElement; its width is the x where the flight starts.
            double parentWidth = (animate.Parent as FrameworkElement).ActualWidth;

            ax.To = currentAngle;
            ax.From = 180;

            // Path markup: the current culture's decimal commas are turned into dots, because the
            // markup separates coordinates with commas.
            string d = "";

            //von Start nach Ziel
            d += "M" + parentWidth.ToString().Replace(",", ".") + "," + yPos.ToString().Replace(",", ".") + " ";

            // Control points lie a quarter of the horizontal distance in from each end and half of
            // yPos further down. Example: parentWidth 800, xPos 400 and yPos 100 give yBendOut
            // 400, yBendOutMiddle 100 and M800,100 C700,150 500,150 400,100.
            double yBendOut = parentWidth - xPos;
            double yBendOutMiddle = yBendOut / 2 / 2;
            //durchwandern
            d += "C" + (parentWidth - yBendOutMiddle).ToString().Replace(",", ".") + "," + ((yPos / 2) + yPos).ToString().Replace(",", ".") + " ";
            d += (xPos + yBendOutMiddle).ToString().Replace(",", ".") + "," + ((yPos / 2) + yPos).ToString().Replace(",", ".") + " ";
            d += xPos.ToString().Replace(",", ".") + "," + yPos.ToString().Replace(",", ".");
             

            StringToPathGeometryConverter converter = new StringToPathGeometryConverter();
            Geometry path = converter.Convert(d);



            TimeSpan begin = TimeSpan.FromSeconds(0);
            TimeSpan duration = TimeSpan.FromSeconds(3);

           
            


            // Both path animations share the geometry and the 3-second timing of the spin, so
            // movement and rotation end together.
            _animX = new DoubleAnimationUsingPath
            {
                BeginTime = begin,
                Duration = duration,
                PathGeometry = path,
                Source = PathAnimationSource.X,
                Target = animate,
                TargetProperty = new PropertyPath("(Canvas.Left)"),
                Tolerance = 1.0
            };


            _animY = new DoubleAnimationUsingPath
            {
                BeginTime = begin,
                Duration = duration,
                PathGeometry = path,
                Source = PathAnimationSource.Y,
                Target = animate,
                TargetProperty = new PropertyPath("(Canvas.Top)"),
                Tolerance = 1.0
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

        /// <summary>
        /// The storyboard and both path animations begin back to back; Completed follows only the
        /// storyboard.
        /// </summary>
        public void Start()
        {
            _storyboard.Begin();
            _animX.Begin();
            _animY.Begin();
        }

        public void Stop()
        {
            _storyboard.Stop();
            _animX.Stop();
            _animY.Stop();
        }

        public void Pause()
        {
            _storyboard.Pause();
        }

        /// <summary>
        /// With a TransformGroup, the last RotateTransform among its children wins; a bare
        /// RotateTransform is read directly; anything else, or any exception, gives 0.
        /// </summary>
        private double GetRotation(UIElement animate)
        {
            try
            {
                double rotate = 0;
                if (animate.RenderTransform is TransformGroup)
                {
                    TransformGroup group = animate.RenderTransform as TransformGroup;

                    foreach (Transform tp in group.Children)
                    {
                        if (tp is RotateTransform)
                        {
                            rotate = (tp as RotateTransform).Angle;
                        }
                    }

                }
                else if (animate.RenderTransform is RotateTransform)
                    rotate = (animate.RenderTransform as RotateTransform).Angle;
                return rotate;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
