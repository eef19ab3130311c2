// Stand-in for CefSharp (the Chromium browser engine for WPF, assembly CefSharp.Wpf): the settings, the
// scheme registration and Cef.Initialize the player calls. No browser engine runs: Initialize only keeps
// the settings.
using System.Collections.Generic;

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

    /// <summary>Serves the files of a folder under scheme://host/.</summary>
    public class FolderSchemeHandlerFactory : ISchemeHandlerFactory
    {
        public FolderSchemeHandlerFactory(string rootFolder, string schemeName = null, string hostName = null)
        {
            RootFolder = rootFolder;
            SchemeName = schemeName;
            HostName = hostName;
        }

        public string RootFolder { get; }
        public string SchemeName { get; }
        public string HostName { get; }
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
        public List<CefCustomScheme> Schemes { get; } = new List<CefCustomScheme>();

        public void RegisterScheme(CefCustomScheme scheme) => Schemes.Add(scheme);
    }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }
        public static CefSettings Settings { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            if (IsInitialized) return false;
            Settings = settings;
            IsInitialized = true;
            return true;
        }
    }
}
