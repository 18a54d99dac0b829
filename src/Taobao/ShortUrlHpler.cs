/*
 * Resolves a short link with one request that does not follow redirects, taking the target from
 * the Location header.
 */
namespace Gallefen.Apps.Taobao
{
    public static class ShortUrlHpler
    {
        public static string Resolve(string url)
        {
            var client = new HtmlBrowser()
            {
                Cookie = new System.Net.CookieContainer()
            };
            System.Collections.Specialized.NameValueCollection headers;
            client.Get(url, out headers);

            // With no Location header, the input URL is returned unchanged.
            if (string.IsNullOrEmpty(headers["Location"]))
            {
                return url;
            }

            return headers["Location"];
        }
    }
}
