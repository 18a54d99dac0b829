using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Gallefen.Apps;
using Gallefen.Apps.Taobao;
using Gallefen.Apps.Taobao.Protocol;
using StandIns;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Answers every GET with a redirect to the shop link whose id is the path's last part.
    /// </summary>
    class ShortLinks : HttpStandIn
    {
        public ShortLinks(string prefix) : base(prefix) { }

        /// <summary>
        /// With the prefix ending in "s/", a request for "/s/&lt;id&gt;-short" has the segments
        /// "/", "s/" and "&lt;id&gt;-short". Segments[2] is therefore "&lt;id&gt;-short", and the
        /// redirect points to the shop link with that id.
        /// </summary>
        protected override void Handle(HttpListenerContext context)
        {
            context.Response.StatusCode = 302;
            context.Response.RedirectLocation = "https://item.taobao.com/item.htm?id=" + context.Request.Url.Segments[2];
            // The 302 goes out with an empty body, so the client has only the Location header to
            // follow.
            Write(context, "");
        }
    }

    /// <summary>
    /// The main window, Business and frmQQ against the QQ and relay stand-ins.
    /// </summary>
    public class SharingTests : IDisposable
    {
        private readonly QQService _qq;
        private readonly string _qqPrefix = Util.FreePrefix();
        private readonly ShortLinks _shortLinks;
        /// <summary>
        /// The trailing "s/" gives short links a first path segment of their own, which ShortLinks
        /// relies on when it picks Segments[2].
        /// </summary>
        private readonly string _shortPrefix = Util.FreePrefix() + "s/";
        private readonly AuctionRelay _relay = new AuctionRelay(IPAddress.Loopback, 0);
        private readonly ConcurrentQueue<string> _output = new ConcurrentQueue<string>();
        private readonly ConcurrentQueue<string> _relayed = new ConcurrentQueue<string>();
        /// <summary>
        /// Business keeps its history across tests and refuses URLs it has already seen, so every
        /// test builds its links from a fresh id.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N");
        private readonly Form1 _form;
        private AuctionClient _other;

        public SharingTests()
        {
            _qq = new QQService(_qqPrefix);
            _qq.Start();
            // The "s/" is cut off, so the listener serves the bare prefix and each short link's
            // path begins with "s/".
            _shortLinks = new ShortLinks(_shortPrefix.Substring(0, _shortPrefix.Length - 2));
            _shortLinks.Start();
            _relay.Start();
            frmQQ.WebsiteAddress = _qqPrefix;
            var args = Args.Instance;
            args.Host = "127.0.0.1";
            args.Port = _relay.Port;
            // Only links starting with this prefix may be shared; the other.example link in
            // SharesLinksSaidInTheGroup is meant to fail this rule.
            args.Rules = new[] { "https://item.taobao.com/" };
            args.ShortUrls = new[] { _shortPrefix };
            args.IsReceive = true;
            args.IsBuy = true;
            args.ReceiveTimeoutSeconds = 120;
            // IsBuyed is singleton state that HotkeyOpensTheNextLinkAtOnce and
            // OpensQueuedWebLinksOnly set to true, so each test resets it.
            Business.Instance.IsBuyed = false;
            _form = Ui.Run(() =>
            {
                var form = new Form1();
                form.Show();
                return form;
            });
            // Output is subscribed only after the window exists, and it is removed first in
            // Dispose because Business outlives every test.
            Business.Instance.Output += Business_Output;
        }

        public void Dispose()
        {
            Business.Instance.Output -= Business_Output;
            Business.Instance.Stop();
            Assert.True(Ui.WaitFor(() => !Business.Instance.IsStarted));
            Ui.Run(() => _form.Close());
            if (_other != null) _other.Disconnect();
            _relay.Stop();
            _qq.Stop();
            _shortLinks.Stop();
        }

        private void Business_Output(object sender, EventArgs<string> e)
        {
            _output.Enqueue(e.Data);
        }

        /// <summary>
        /// Buttons are private fields, found by name and clicked on the UI thread.
        /// </summary>
        private static void Click(Form form, string button)
        {
            Ui.Run(() => ((Button)Util.Field(form, button)).PerformClick());
        }

        private static string Text(Form form, string control)
        {
            return Ui.Run(() => ((Control)Util.Field(form, control)).Text);
        }

        private string Link(string suffix)
        {
            return "https://item.taobao.com/item.htm?id=" + _id + suffix;
        }

        /// <summary>
        /// Start in the main window, sign in in the QQ window, wait for the relay link; another
        /// relay client stands for the other users.
        /// </summary>
        private void StartSharing()
        {
            Click(_form, "btnStart");
            Assert.True(Ui.WaitFor(() => Business.Instance.frmQQ != null));
            var qq = Business.Instance.frmQQ;
            Ui.Run(() => ((TextBox)Util.Field(qq, "txtQQ")).Text = "");
            Click(qq, "btnLogin");
            Assert.False(qq.IsLogged);
            Ui.Run(() => ((TextBox)Util.Field(qq, "txtQQ")).Text = "12345");
            Click(qq, "btnLogin");
            Assert.True(qq.IsLogged);
            Assert.Equal("运行中", Text(_form, "lblState"));
            Assert.True(Ui.WaitFor(() => _output.Contains("连接拍G服务器中...")));
            _other = new AuctionClient() { HostName = "127.0.0.1", HostPort = _relay.Port };
            // Every cell this client receives is taken to be a SendOrderCell, and its Url is
            // queued in arrival order.
            _other.Receive += (s, e) => _relayed.Enqueue(((SendOrderCell)e.Cell).Url);
            _other.Connect();
        }

        private void Say(string text)
        {
            new HtmlBrowser().Post(_qqPrefix + "say", new NameValueCollection() { { "text", text } });
        }

        private int Orders()
        {
            // Reads the count of Business's private order collection under a lock on the
            // collection itself.
            var orders = (System.Collections.ICollection)Util.Field(Business.Instance, "_orders");
            lock (orders) return orders.Count;
        }

        [Fact]
        public void SharesLinksSaidInTheGroup()
        {
            StartSharing();
            int sent = Business.Instance.SendCount;
            // The short link "<prefix>s/<id>-short" is redirected by ShortLinks to Link("-short").
            // The second message then repeats that link and Link(""), so only Link("-end") is new.
            string message = "快抢 http://other.example/" + _id + " " + _shortPrefix + _id + "-short " + Link("");
            Say(message);
            Say(Link("-short") + " " + Link("") + " " + Link("-end"));

            Assert.True(Ui.WaitFor(() => _relayed.Count >= 3));
            // Not matching Rules: dropped; short: expanded, then sent; a link seen before: dropped.
            Assert.Equal(new[] { Link("-short"), Link(""), Link("-end") }, _relayed.ToArray());
            Assert.Equal(sent + 3, Business.Instance.SendCount);
            Assert.True(Ui.WaitFor(() => _output.Contains(Link("-end"))));
            // The send-count label must follow SendCount after three sends.
            Assert.Equal("发送：" + (sent + 3), Text(_form, "lblSendCount"));
            var messages = Ui.Run(() => ((ListBox)Util.Field(Business.Instance.frmQQ, "lstMessages")).Items.Contains(message));
            Assert.True(messages);

            // Stopping must close the QQ window as well, which leaves frmQQ null.
            Click(_form, "btnStop");
            Assert.True(Ui.WaitFor(() => !Business.Instance.IsStarted));
            Assert.Null(Business.Instance.frmQQ);
            Assert.True(Ui.WaitFor(() => Text(_form, "lblState") == "已停止"));
        }

        [Fact]
        public void ReceivesLinksOfOtherUsers()
        {
            StartSharing();
            int received = Business.Instance.ReceCount;
            _other.Send(new SendOrderCell() { Url = Link("") });
            Assert.True(Ui.WaitFor(() => Business.Instance.ReceCount == received + 1));
            Assert.True(Ui.WaitFor(() => Text(_form, "lblReceCount") == "接收：" + (received + 1)));

            Args.Instance.IsReceive = false;
            _other.Send(new SendOrderCell() { Url = Link("-off") });
            // With receiving off there is no event to wait for, so the test waits a fixed second
            // and then checks the count stayed the same.
            Thread.Sleep(1000);
            Assert.Equal(received + 1, Business.Instance.ReceCount);
        }

        [Fact]
        public void OpensQueuedWebLinksOnly()
        {
            StartSharing();
            int received = Business.Instance.ReceCount;
            // The link still counts as received, but with buying off no order is queued.
            Args.Instance.IsBuy = false;
            _other.Send(new SendOrderCell() { Url = Link("-nobuy") });
            Assert.True(Ui.WaitFor(() => Business.Instance.ReceCount == received + 1));
            Assert.Equal(0, Orders());

            Args.Instance.IsBuy = true;
            int lines = _output.Count;
            Business.Instance.IsBuyed = true;
            // A link that is not http or https is counted as received but queued as no order.
            _other.Send(new SendOrderCell() { Url = "ftp://item.taobao.com/" + _id });
            Assert.True(Ui.WaitFor(() => Business.Instance.ReceCount == received + 2 && Orders() == 0));
            // A timeout of 0 makes the next link stale on arrival, so it is counted and dropped.
            Args.Instance.ReceiveTimeoutSeconds = 0;
            _other.Send(new SendOrderCell() { Url = Link("-stale") });
            Assert.True(Ui.WaitFor(() => Business.Instance.ReceCount == received + 3 && Orders() == 0));
            // The pause gives any late output time to appear; neither dropped link may have
            // written a line.
            Thread.Sleep(500);
            Assert.Equal(lines, _output.Count);

            // A web link in time is opened; Mono cannot open a browser and says so in the output.
            Args.Instance.ReceiveTimeoutSeconds = 120;
            _other.Send(new SendOrderCell() { Url = Link("-buy") });
            Assert.True(Ui.WaitFor(() => _output.Count > lines));
            Assert.Equal(0, Orders());
        }

        [Fact]
        public void HotkeyOpensTheNextLinkAtOnce()
        {
            int id = (int)Util.Field(_form, "_hotkeyId");
            Assert.NotEqual(0, id);
            // 0x0312 is the Windows WM_HOTKEY message. It carries the id Form1 registered, and the
            // protected WndProc is invoked through reflection.
            var hotkey = Message.Create(Ui.Run(() => _form.Handle), 0x0312, (IntPtr)id, IntPtr.Zero);
            Ui.Run(() => typeof(Form1).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(_form, new object[] { hotkey }));
            Assert.True(Business.Instance.IsBuyed);

            Business.Instance.IsBuyed = false;
            Ui.Run(() => _form.Close());
            // Once the window has closed, the hotkey must no longer be handled and must leave
            // IsBuyed unchanged.
            Assert.False(Hotkey.Process(hotkey));
            Assert.False(Business.Instance.IsBuyed);
        }

        [Fact]
        public void SavesTheSettings()
        {
            Ui.Run(() =>
            {
                ((TextBox)Util.Field(_form, "txtHost")).Text = " relay.example ";
                ((NumericUpDown)Util.Field(_form, "numPort")).Value = 7000;
                ((TextBox)Util.Field(_form, "txtRules")).Lines = new[] { "https://a/", "", " https://b/ " };
                ((TextBox)Util.Field(_form, "txtShortUrls")).Lines = new string[0];
                ((CheckBox)Util.Field(_form, "chkReceive")).Checked = false;
                ((NumericUpDown)Util.Field(_form, "numBuySeconds")).Value = 5;
            });
            // The host and the rules carry spaces and a blank line to check that saving trims them
            // and drops empty rules.
            Click(_form, "btnSave");

            // Clearing the cached instance makes the next Args.Instance build a fresh object. Its
            // values must equal what was saved: IsBuy stays true from the constructor, and
            // BuySeconds takes its value from numBuySeconds.
            Util.SetField(typeof(Args), null, "_instance", null);
            var args = Args.Instance;
            Assert.Equal("relay.example", args.Host);
            Assert.Equal(7000, args.Port);
            Assert.Equal(new[] { "https://a/", "https://b/" }, args.Rules);
            Assert.Empty(args.ShortUrls);
            Assert.False(args.IsReceive);
            Assert.True(args.IsBuy);
            Assert.Equal(5, args.BuySeconds);
        }
    }
}
