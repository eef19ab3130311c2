using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace dalvilio.Settings.AppKennung
{
    /// <summary>
    /// Zeigt die Kennung groß über dem Player, bis sie ausgeblendet wird. Nur auf dem UI-Thread.
    /// </summary>
    internal class KennungWindow : Window
    {
        /// <summary>
        /// At most one window at a time; ShowKennung closes the previous one first.
        /// </summary>
        private static KennungWindow _current;

        private KennungWindow(Guid kennung)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            // WPF allows AllowsTransparency only with WindowStyle.None, otherwise showing the
            // window throws.
            AllowsTransparency = true;
            // Alpha 200 of 255, about 78 % opaque black.
            Background = new SolidColorBrush(Color.FromArgb(200, 0, 0, 0));
            Topmost = true;
            ShowInTaskbar = false;
            // The player window keeps the focus when this one opens.
            ShowActivated = false;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            Content = new TextBlock
            {
                Text = "Kennung\n" + kennung,
                Foreground = Brushes.White,
                FontSize = 48,
                TextAlignment = TextAlignment.Center,
                Margin = new Thickness(40)
            };
        }

        public static void ShowKennung(Guid kennung)
        {
            CloseKennung();
            _current = new KennungWindow(kennung);
            _current.Show();
        }

        public static void CloseKennung()
        {
            _current?.Close();
            _current = null;
        }
    }
}
