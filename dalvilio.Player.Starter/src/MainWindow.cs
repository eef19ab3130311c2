using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace dalvilio.Player.Starter
{
    /// <summary>
    /// Vollbildfenster des Players (primärer Bildschirm, ohne Rahmen). Über dem Inhalt liegt die
    /// Verbindungslampe, die bei einem Verbindungsfehler des Datenmanagers rot leuchtet.
    /// </summary>
    public class MainWindow : Window
    {
        private readonly Grid _root = new Grid();
        private readonly Ellipse _lamp;

        public MainWindow()
        {
            Title = "dalvilio Player";
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            Background = Brushes.Black;
            Topmost = true;
            Left = 0;
            Top = 0;
            Width = SystemParameters.PrimaryScreenWidth;
            Height = SystemParameters.PrimaryScreenHeight;
            WindowState = WindowState.Maximized;

            _lamp = new Ellipse
            {
                Width = 16,
                Height = 16,
                Fill = Brushes.Red,
                Margin = new Thickness(8),
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Bottom,
                Visibility = Visibility.Collapsed
            };
            Panel.SetZIndex(_lamp, 1);
            _root.Children.Add(_lamp);
            Content = _root;
        }

        public void SetContent(UIElement content)
        {
            _root.Children.Insert(0, content);
        }

        public void ShowConnectionLamp(bool show)
        {
            _lamp.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
