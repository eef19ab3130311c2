using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace dalvilio.IOEx
{
    /// <summary>
    /// Finds resources of the calling assembly.
    /// </summary>
    public static class ResourceManager
    {
        /// <summary>
        /// The full manifest name of the calling assembly's embedded resource whose name ends
        /// with name ("Resources.NLog.config" finds "dalvilio.PlayerLib.Resources.NLog.config"),
        /// or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetEmbeddedResourceString(string name)
        {
            Assembly assembly = Assembly.GetCallingAssembly();
            return assembly.GetManifestResourceNames()
                .FirstOrDefault(res => res.Equals(name, StringComparison.OrdinalIgnoreCase) || res.EndsWith("." + name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The pack URI of a WPF resource of the calling assembly, e.g. "Images/Logo.png" gives
        /// pack://application:,,,/dalvilio.PlayerLib;component/Images/Logo.png.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Uri GetResourceUriFullPath(string path)
        {
            string assembly = Assembly.GetCallingAssembly().GetName().Name;
            // Touching PackUriHelper registers the pack:// scheme with Uri.
            string scheme = System.IO.Packaging.PackUriHelper.UriSchemePack;
            return new Uri(string.Format("{0}://application:,,,/{1};component/{2}", scheme, assembly, path.TrimStart('/')), UriKind.Absolute);
        }
    }
}
