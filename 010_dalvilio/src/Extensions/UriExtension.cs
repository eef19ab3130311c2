using System;

namespace dalvilio.Extensions
{
    public static class UriExtension
    {
        public static string BaseUrl(this Uri url)
        {
            return url.AbsoluteUri.Replace(url.Query, "");
        }
    }
}
