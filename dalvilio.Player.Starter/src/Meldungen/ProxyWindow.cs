using System.Windows;
using System.Windows.Controls;

namespace dalvilio.Player.Starter.Meldungen
{
    /// <summary>
    /// Dialog der Proxyeinstellungen (Strg+Alt+P). Die Werte werden beim Schließen vom Aufrufer
    /// übernommen.
    /// </summary>
    public class ProxyWindow : Window
    {
        private readonly CheckBox _useProxy = new CheckBox { Content = "Proxy verwenden", Margin = new Thickness(4) };
        private readonly TextBox _server = new TextBox();
        private readonly TextBox _port = new TextBox();
        private readonly TextBox _domaene = new TextBox();
        private readonly TextBox _userName = new TextBox();
        private readonly PasswordBox _password = new PasswordBox();

        private int _portAlt;

        public ProxyWindow()
        {
            Title = "Proxyeinstellungen";
            Width = 420;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            var grid = new Grid { Margin = new Thickness(10) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            AddRow(grid, null, _useProxy);
            AddRow(grid, "Server", _server);
            AddRow(grid, "Port", _port);
            AddRow(grid, "Domäne", _domaene);
            AddRow(grid, "Benutzer", _userName);
            AddRow(grid, "Passwort", _password);

            var ok = new Button { Content = "OK", IsDefault = true, Width = 80, Margin = new Thickness(4) };
            ok.Click += (sender, args) => Close();
            ok.HorizontalAlignment = HorizontalAlignment.Right;
            AddRow(grid, null, ok);

            Content = grid;
        }

        public bool UseProxy
        {
            get { return _useProxy.IsChecked == true; }
            set { _useProxy.IsChecked = value; }
        }

        public string ProxyServer
        {
            get { return _server.Text; }
            set { _server.Text = value ?? string.Empty; }
        }

        /// <summary>
        /// Eine ungültige Eingabe behält den bisherigen Port.
        /// </summary>
        public int ProxyPort
        {
            get { return int.TryParse(_port.Text, out var port) ? port : _portAlt; }
            set { _port.Text = value.ToString(); _portAlt = value; }
        }

        public string ProxyDomaene
        {
            get { return _domaene.Text; }
            set { _domaene.Text = value ?? string.Empty; }
        }

        public string ProxyUserName
        {
            get { return _userName.Text; }
            set { _userName.Text = value ?? string.Empty; }
        }

        public string ProxyPassword
        {
            get { return _password.Password; }
            set { _password.Password = value ?? string.Empty; }
        }

        private static void AddRow(Grid grid, string label, UIElement element)
        {
            var row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            if (label != null)
            {
                var text = new TextBlock { Text = label, Margin = new Thickness(4), VerticalAlignment = VerticalAlignment.Center };
                Grid.SetRow(text, row);
                grid.Children.Add(text);
            }
            if (element is Control control && !(element is CheckBox) && !(element is Button))
            {
                control.Margin = new Thickness(4);
            }
            Grid.SetRow(element, row);
            Grid.SetColumn(element, label == null ? 0 : 1);
            if (label == null)
            {
                Grid.SetColumnSpan(element, 2);
            }
            grid.Children.Add(element);
        }
    }
}
