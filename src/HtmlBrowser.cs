/*
 * Wraps HttpWebRequest as a small stateful web client. GetRequest copies the constructor defaults
 * and caller-set properties onto every request; the Get, Post and GetByStream overloads send it
 * and decode the body with Encoding. The session CookieContainer in Cookie carries from one call
 * to the next. Form data goes out through GetSubmitData, as a query string or a POST body, and
 * GetCookie finds a cookie by name by walking everything the container holds. Set Cookie before
 * the first request, because a null container means no cookies are sent or kept.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Collections.Specialized;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Web;

namespace Gallefen.Apps
{
    internal class HtmlBrowser
    {
        /// <summary>
        /// Defaults mimic a desktop browser posting URL-encoded forms in UTF-8; Headers starts
        /// empty, and Proxy, Referer and Cookie stay null until set.
        /// </summary>
        public HtmlBrowser()
        {
            this.Accept = "text/html, application/xhtml+xml, */*";
            this.UserAgent = "Mozilla/5.0 (Windows NT 6.2; WOW64; Trident/7.0; rv:11.0) like Gecko";
            this.ContentType = "application/x-www-form-urlencoded";
            this.Headers = new WebHeaderCollection();
            this.Encoding = Encoding.UTF8;
        }

        /// <summary>
        /// 客户端预先能接收的MIME类型，默认值："text/html, application/xhtml+xml, */*"。
        /// </summary>
        public string Accept { get; set; }

        /// <summary>
        /// 上一个页面的URL，即来路页面。
        /// </summary>
        public string Referer { get; set; }

        /// <summary>
        /// 客户端浏览器的标识，默认值：Mozilla/5.0 (Windows NT 6.2; WOW64; Trident/7.0; rv:11.0) like Gecko",。
        /// </summary>
        public string UserAgent { get; set; }

        /// <summary>
        /// POST数据使用的类型。默认4:"application/x-www-form-urlencoded"。
        /// </summary>
        public string ContentType { get; set; }

        /// <summary>
        /// 代理
        /// </summary>
        public WebProxy Proxy { get; set; }

        /// <summary>
        /// 编码
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// 会话Cookie
        /// </summary>
        public CookieContainer Cookie { get; set; }

        /// <summary>
        /// 请求附加头部
        /// </summary>
        public WebHeaderCollection Headers { get; private set; }

        /// <summary>
        /// GET
        /// </summary>
        /// <param name="url"></param>
        /// <param name="headers"></param>
        /// <returns></returns>
        public string Get(string url, out NameValueCollection headers)
        {
            // Automatic redirects are off, so a 3xx answer comes back as-is with its Location
            // header intact; ShortUrlHpler.Resolve relies on this.
            var req = this.GetRequest(url);
            req.Method = "GET";
            req.AllowAutoRedirect = false;

            string result;
            var res = (HttpWebResponse)req.GetResponse();
            using (var sr = new StreamReader(res.GetResponseStream(), this.Encoding))
            {
                result = sr.ReadToEnd();
                headers = res.Headers;
            }

            // Stores the same container the request used, so cookies set by the response stay in
            // the session; a null Cookie stays null.
            this.Cookie = req.CookieContainer;
            return result;
        }

        /// <summary>
        /// GET
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string Get(string url, NameValueCollection data = null)
        {
            // Data becomes a query string, so for {q:"a b"} the request goes to url?q=a+b.
            if (data != null && data.Count > 0)
            {
                url = url + "?" + this.GetSubmitData(data);
            }

            var req = this.GetRequest(url);
            req.Method = "GET";

            string result;
            var res = (HttpWebResponse)req.GetResponse();
            using (var sr = new StreamReader(res.GetResponseStream(), this.Encoding))
            {
                result = sr.ReadToEnd();
            }

            this.Cookie = req.CookieContainer;
            return result;
        }

        /// <summary>
        /// POST
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public string Post(string url, NameValueCollection data = null)
        {
            // A null or empty collection becomes a null string, which the other overload sends as
            // an empty body.
            string dataString = null;
            if (data != null && data.Count > 0)
            {
                dataString = this.GetSubmitData(data);
            }

            return this.Post(url, dataString);
        }

        public string Post(string url, string dataString)
        {
            // The body is encoded with the same Encoding used to decode responses, and
            // ContentLength must match the bytes written; a null string gives Content-Length 0.
            var buff = new byte[0];
            if (dataString != null)
            {
                buff = this.Encoding.GetBytes(dataString);
            }

            var req = this.GetRequest(url);
            req.Method = "POST";
            req.ContentType = this.ContentType;
            req.ContentLength = buff.Length;

            using (var stream = req.GetRequestStream())
            {
                stream.Write(buff, 0, buff.Length);
            }

            string result;
            var res = (HttpWebResponse)req.GetResponse();
            using (var sr = new StreamReader(res.GetResponseStream(), this.Encoding))
            {
                result = sr.ReadToEnd();
            }

            this.Cookie = req.CookieContainer;
            return result;
        }

        /// <summary>
        /// GET
        /// </summary>
        /// <param name="url"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public Stream GetByStream(string url, NameValueCollection data = null)
        {
            // Returns the unread response stream, which the caller owns and must close; Cookie is
            // not reassigned here.
            if (data != null && data.Count > 0)
            {
                url = url + "?" + this.GetSubmitData(data);
            }

            var req = this.GetRequest(url);
            req.Method = "GET";

            var res = (HttpWebResponse)req.GetResponse();
            return res.GetResponseStream();
        }

        /// <summary>
        /// Every request method builds its request here, so Proxy, Accept, Referer, UserAgent,
        /// Cookie and each entry in Headers apply to all calls until changed.
        /// </summary>
        private HttpWebRequest GetRequest(string url)
        {
            var req = (HttpWebRequest)HttpWebRequest.Create(new Uri(url));
            req.Proxy = this.Proxy;
            req.Accept = this.Accept;
            req.Referer = this.Referer;
            req.UserAgent = this.UserAgent;
            req.CookieContainer = this.Cookie;

            foreach (var key in this.Headers.Keys)
            {
                req.Headers[(string)key] = this.Headers[(string)key];
            }

            return req;
        }

        /// <summary>
        /// Keys go in as-is, values are URL-encoded, and the trailing ampersand is dropped: {a:"x
        /// y", b:"1"} gives "a=x+y&amp;b=1", and an empty collection gives an empty string. A key
        /// with several values is read through the indexer, which joins them with commas before
        /// encoding.
        /// </summary>
        private string GetSubmitData(NameValueCollection data)
        {
            var result = "";
            foreach (var key in data.Keys)
            {
                result += key + "=" + HttpUtility.UrlEncode(data[(string)key]) + "&";
            }
            if (result.Length > 0)
            {
                result = result.Remove(result.Length - 1, 1);
            }

            return result;
        }

        /// <summary>
        /// 获取Cookie
        /// </summary>
        public object GetCookie(string name)
        {
            // Returns an empty string when Cookie is null or no cookie has that name; the first
            // match across all domains and paths wins.
            var value = "";
            var cookies = this.GetAllCookies(this.Cookie);
            foreach (Cookie ck in cookies)
            {
                if (ck.Name == name)
                {
                    value = ck.Value;
                    break;
                }
            }

            return value;
        }

        private List<Cookie> GetAllCookies(CookieContainer cc)
        {
            var lstCookies = new List<Cookie>();

            if (cc != null)
            {
                // The non-public field m_domainTable is read by reflection to reach cookies for
                // every domain; each value keeps its per-path collections in a non-public
                // SortedList named m_list, read the same way.
                Hashtable table = (Hashtable)cc.GetType().InvokeMember("m_domainTable",
                    BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, cc, new object[] { });

                foreach (var pathList in table.Values)
                {
                    var lstCookieCol = (SortedList)pathList.GetType().InvokeMember("m_list",
                        BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.Instance, null, pathList, new object[] { });
                    foreach (CookieCollection colCookies in lstCookieCol.Values)
                        foreach (Cookie c in colCookies) lstCookies.Add(c);
                }
            }

            return lstCookies;
        }
    }
}
