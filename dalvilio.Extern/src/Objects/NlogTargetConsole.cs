using NLog;
using NLog.Targets;

namespace dalvilio.Extern.Objects
{
    /// <summary>
    /// NLog-Ziel, das jede Logzeile über das statische Ereignis <see cref="Update"/> an die Konsole weitergibt.
    /// </summary>
    [Target("NlogTargetConsole")]
    public class NlogTargetConsole : TargetWithLayout
    {
        public delegate void UpdateHandler(object sender, string text);

        public static event UpdateHandler Update;

        protected override void Write(LogEventInfo logEvent)
        {
            Update?.Invoke(this, Layout.Render(logEvent) + System.Environment.NewLine);
        }
    }
}
