/*
 * Gives a Uri's absolute form with its query string removed; any fragment stays.
 */
using System;

namespace dalvilio.Extensions
{
    public static class UriExtension
    {
        public static string BaseUrl(this Uri url)
        {
            return string.IsNullOrEmpty(url.Query) ? url.AbsoluteUri : url.AbsoluteUri.Replace(url.Query, "");
        }
    }
}
