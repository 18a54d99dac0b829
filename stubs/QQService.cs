/*
 * Stand-in for the QQ web service that frmQQ speaks to (a sign-in service is not rebuilt):
 *   POST login (form fields qq, password): any non-empty QQ number signs in and gets the cookie
 *        "session"; an empty one gets "fail" and no cookie.
 *   GET  poll: a JSON array of the group messages said since that session's last poll.
 *   POST say (form field text): says a message in the group, for a person or a test.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;

namespace StandIns
{
    public class QQService : HttpStandIn
    {
        private readonly List<string> _messages = new List<string>();
        /// <summary>
        /// Session id -> how many messages that session has been given.
        /// </summary>
        private readonly Dictionary<string, int> _sessions = new Dictionary<string, int>();

        public QQService(string prefix)
            : base(prefix)
        { }

        protected override void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath.TrimEnd('/');
            lock (_messages)
            {
                if (path == "/login")
                {
                    string qq = HttpUtility.ParseQueryString(ReadBody(context))["qq"];
                    if (string.IsNullOrEmpty(qq))
                    {
                        Write(context, "fail");
                        return;
                    }
                    string session = Guid.NewGuid().ToString("N");
                    _sessions[session] = _messages.Count;
                    context.Response.AppendHeader("Set-Cookie", "session=" + session + "; path=/");
                    Write(context, "ok");
                }
                else if (path == "/say")
                {
                    _messages.Add(HttpUtility.ParseQueryString(ReadBody(context))["text"]);
                    Write(context, "ok");
                }
                else if (path == "/poll")
                {
                    Cookie cookie = context.Request.Cookies["session"];
                    int seen;
                    if (cookie == null || !_sessions.TryGetValue(cookie.Value, out seen))
                    {
                        context.Response.StatusCode = 403;
                        Write(context, "not signed in");
                        return;
                    }
                    _sessions[cookie.Value] = _messages.Count;
                    Write(context, new JavaScriptSerializer().Serialize(_messages.GetRange(seen, _messages.Count - seen)));
                }
                else
                {
                    context.Response.StatusCode = 404;
                    Write(context, "not found");
                }
            }
        }
    }
}
