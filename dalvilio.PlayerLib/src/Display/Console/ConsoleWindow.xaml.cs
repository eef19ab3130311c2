/*
 * Turns closing into hiding: the close is cancelled, ConsoleManager's settings record the window
 * as Dekativ, and the window stays reusable, while updates to the log box scroll the viewer to its
 * end.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using static dalvilio.Extern.Objects.Status;
using NLog;
namespace dalvilio.PlayerLib.Display.Console {
    public partial class ConsoleWindow : Window {
        public ConsoleWindow() {
            InitializeComponent();
            Closing += OnClosing;
        }

        private void OnClosing(object sender, CancelEventArgs cancelEventArgs) {
            cancelEventArgs.Cancel = true;
            ConsoleManager.Instance.Settings.Sichtstatus = FrontState.Dekativ;
            Hide();
        }

        private void LogTbx_TargetUpdated(object sender, DataTransferEventArgs e) {
            if (ConsoleManager.Instance.Settings.Sichtstatus == FrontState.Dekativ) {
                return;
            }
            // Layout runs first so that the scroll extent already includes the new text before the
            // viewer jumps to the end.
            LogSv.UpdateLayout();
            LogSv.ScrollToVerticalOffset(double.MaxValue);
        }

        private static Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
