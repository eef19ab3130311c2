using System.Diagnostics;

namespace dalvilio.SystemEx.Processes
{
    /// <summary>
    /// The program's own process.
    /// </summary>
    public class ProcessLocal
    {
        public Process Process { get; } = Process.GetCurrentProcess();
    }
}
