/*
 * The QQ window: signs in to the QQ web service, and while signed in each GetLinks call reads the
 * group messages said since the last call, shows them and returns the web links they hold.
 * Business opens it, waits for IsLogged and calls GetLinks on the window's thread once a second.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace Gallefen.Apps.Taobao
{
    public partial class frmQQ : Form
    {
        /// <summary>
        /// The QQ web service: POST login sets the session cookie, GET poll answers a JSON array of
        /// the messages said since the session's last poll.
        /// </summary>
        internal static string WebsiteAddress = "http://w.qq.com/";
        private const string SESSION_COOKIE = "session";
        private static readonly Regex LinkPattern = new Regex(@"https?://[^\s""'<>]+", RegexOptions.IgnoreCase);

        private HtmlBrowser _browser = new HtmlBrowser() { Cookie = new CookieContainer() };

        public frmQQ()
        {
            InitializeComponent();
        }

        public bool IsLogged { get; private set; }

        public List<string> GetLinks()
        {
            var links = new List<string>();
            if (!IsLogged)
                return links;
            var messages = new JavaScriptSerializer().Deserialize<string[]>(_browser.Get(WebsiteAddress + "poll"));
            foreach (string message in messages)
            {
                lstMessages.Items.Add(message);
                foreach (Match match in LinkPattern.Matches(message))
                {
                    links.Add(match.Value);
                }
            }
            return links;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                _browser.Post(WebsiteAddress + "login", new NameValueCollection()
                    {
                        { "qq", txtQQ.Text.Trim() },
                        { "password", txtPassword.Text }
                    });
                IsLogged = (string)_browser.GetCookie(SESSION_COOKIE) != "";
                lblStatus.Text = IsLogged ? "已登录：" + txtQQ.Text.Trim() : "登录失败";
                btnLogin.Enabled = !IsLogged;
            }
            catch (Exception ex)
            {
                lblStatus.Text = ex.Message;
            }
        }
    }
}
