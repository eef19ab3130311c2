// Stand-in for CefSharp (the Chromium browser engine for WPF, assembly CefSharp.Wpf): the settings, the
// scheme registration and Cef.Initialize the player calls. No browser engine runs: Initialize only marks
// the engine as started.

namespace CefSharp
{
    public enum CefState
    {
        Default,
        Enabled,
        Disabled
    }

    public interface ISchemeHandlerFactory
    {
    }

    public class FolderSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public FolderSchemeHandlerFactory(string rootFolder, string schemeName = null, string hostName = null)
        {
        }
    }

    public class CefCustomScheme
    {
        public string SchemeName { get; set; }
        public ISchemeHandlerFactory SchemeHandlerFactory { get; set; }
    }

    public class CefSettings
    {
        public string CachePath { get; set; }
        public string LogFile { get; set; }
        public string Locale { get; set; }

        public void RegisterScheme(CefCustomScheme scheme) { }
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized) return false;
            IsInitialized = true;
            return true;
        }
    }
}
