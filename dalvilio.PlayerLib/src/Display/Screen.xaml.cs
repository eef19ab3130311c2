/*
 * Hosts a layout's sectors on a canvas and manages the screen's size, background and lifecycle.
 * Sectors passed to AddSektor are kept in Sektoren and placed on the screenroot canvas. Start and
 * Stop run the layout timer and forward the call to every sector, and Dispose stops everything
 * before removing the sectors on the UI thread. Most public methods catch and log their own
 * exceptions instead of passing them to the caller.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using dalvilio.Extensions;
using dalvilio.UI;
using NLog;

namespace dalvilio.PlayerLib.Display
{
    /// <summary>
    /// Interaktionslogik für Screen.xaml
    /// </summary>
    public partial class Screen
    {
        private static readonly Logger ClassLogger = LogManager.GetCurrentClassLogger();

        public Screen()
        {
            InitializeComponent();
        }

        public virtual Canvas ScreenRoot
        {
            get { return screenroot; }
        }

        /// <summary>
        /// Gives the control and its canvas the same size; SetBackImage(string) later passes Width
        /// to the image load, so the size should be set before that call.
        /// </summary>
        public virtual void SetOriginSize(double pWidth, double pHeight)
        {
            Width = pWidth;
            Height = pHeight;
            screenroot.Width = pWidth;
            screenroot.Height = pHeight;
        }

        public virtual void AddSektor(BaseSektor pSek)
        {
            try
            {
                // A null sector is ignored; any other goes into Sektoren, which Start and Stop
                // walk, and onto the canvas so it is drawn.
                if (pSek == null) return;
                Sektoren.Add(pSek);
                screenroot.Children.Add(pSek);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        public override void Dispose()
        {
            try
            {
                base.Dispose();
                Stop();
                ThreadManager.OnUi(() =>
                {
                    try
                    {
                        lock (Sektoren)
                        {
                            foreach (BaseSektor sektor in Sektoren)
                            {
                                // RemoveSektor leaves Sektoren untouched, so enumerating it here
                                // does not fail, and Clear empties it once every sector is gone.
                                RemoveSektor(sektor);
                            }
                            Sektoren.Clear();
                        }
                    }
                    catch (Exception e)
                    {
                        ClassLogger.Warn(e);
                    }
                });
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }
        public virtual void RemoveSektor(BaseSektor pSek)
        {
            try
            {
                // Disposes the sector before detaching it; the Contains check turns the removal of
                // a sector that is not on the canvas into a no-op.
                pSek.Dispose();
                if (screenroot.Children.Contains(pSek))
                {
                    screenroot.Children.Remove(pSek);
                }
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        public virtual void SetBackColor(Color pCol)
        {
            try
            {
                // The colour goes on the control itself, while SetBackImage paints the canvas, so
                // an image lies over the colour rather than replacing it.
                this.Background = new SolidColorBrush(pCol);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        public void SetBackColor(string pCol)
        {
            try
            {
                // A malformed string makes HexColor throw; the error is only logged and the
                // background stays as it was.
                Color col = pCol.HexColor();
                SetBackColor(col);
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        public virtual void SetBackImage(BitmapSource im)
        {
            try
            {
                screenroot.Background = new ImageBrush { ImageSource = im };
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }

        public void SetBackImage(string im)
        {
            try
            {
                if (string.IsNullOrEmpty(im)) return;
                // The string must be an absolute URI, otherwise the Uri constructor throws and the
                // error is logged; the image loads asynchronously and is applied on the UI thread
                // once ready.
                ThreadManager.ContinueOnUi(new Uri(im, UriKind.Absolute).GetUnlockedTask(Width.ToInt()), bi =>
                {
                    try
                    {
                        SetBackImage(bi);
                    }
                    catch (Exception e)
                    {
                        ClassLogger.Warn(e);
                    }
                });
            }
            catch (Exception e)
            {
                ClassLogger.Error(e);
            }
        }
        public virtual void ClearBackColor()
        {
            // Uses a transparent brush rather than null, so the control keeps a background brush.
            this.Background = new SolidColorBrush(Colors.Transparent);
        }

        public override void Start()
        {
            // The layout's duration runs out into Ended, which shows the next layout; a layout
            // without a duration stays.
            if (Duration > TimeSpan.Zero) StartTimer(false);
            foreach (BaseSektor sektor in Sektoren.Where(sektor => sektor != null))
            {
                sektor.Start();
            }
        }
        public override void Stop()
        {
            ClassLogger.Info("Screen stoppen");
            StopTimer();
            Sektoren.ForEach(sektor => sektor.Stop());
        }


    }
}
