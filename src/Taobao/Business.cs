/*
 * Coordinates link sharing and buying on one worker thread. Start spawns Proc, which connects an
 * AuctionClient to the configured server and opens the frmQQ window on the UI thread. It waits for
 * a login, then loops every 100 ms: once a second it polls the window for links and pushes each
 * through SendUrl, it reconnects when disconnected, and it pops queued links to open in the
 * browser. Links from other users arrive through client_Receive. Both paths share a history of
 * seen links and an order queue guarded by locks, and every event is posted to the Dispatcher
 * control, which must be set before Start.
 */
using System;
using System.Xml.Serialization;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
namespace Gallefen.Apps.Taobao
{
    sealed class Business
    {
        /// <summary>
        /// A queued link and the moment it was queued, used to drop entries older than
        /// ReceiveTimeoutSeconds.
        /// </summary>
        private class OrderItem
        {
            public string Url;
            public DateTime Time;
        }
        /// <summary>
        /// Worker running Proc; set by Start and cleared only in Proc's finally block.
        /// </summary>
        private Thread _thread;
        private AuctionClient client = null;
        /// <summary>
        /// Created on the UI thread by Proc; closed and set back to null when Proc ends.
        /// </summary>
        public frmQQ frmQQ = null;
        private EventHandler<EventArgs<string>> _output;
        private EventHandler _stopped;
        private EventHandler _started;
        private EventHandler _changed;
        /// <summary>
        /// Every link seen, sent or received, capped at 3000 entries; used to reject repeats.
        /// </summary>
        private List<string> _histories = new List<string>();
        /// <summary>
        /// Links waiting to be opened, newest at index 0.
        /// </summary>
        private List<OrderItem> _orders = new List<OrderItem>();
        private static Business _instance;
        /// <summary>
        /// When set, the loop opens the next queued link at once instead of waiting out the
        /// BuySeconds gap; the loop clears it after opening one.
        /// </summary>
        private bool _isBuyed;
        private int _sendCount;
        private int _receCount;
        /// <summary>
        /// Control whose thread runs all event handlers and every frmQQ call; Proc and the On
        /// methods call into it without a null check.
        /// </summary>
        private Control _dispatcher;


        private Business()
        { }

        public bool IsBuyed
        {
            get { return _isBuyed; }
            set { _isBuyed = value; }
        }


        public bool IsStarted
        {
            get { return _thread != null; }
        }

        public int SendCount
        {
            get { return _sendCount; }
            private set { _sendCount = value; }
        }

        public int ReceCount
        {
            get { return _receCount; }
            private set { _receCount = value; }
        }

        public Control Dispatcher
        {
            get { return _dispatcher; }
            set { _dispatcher = value; }
        }
        
        /// <summary>
        /// Each accessor uses a compare-and-swap loop. It combines the handler into a snapshot and
        /// publishes the result only if the field still holds that snapshot; otherwise it retries
        /// with the newer value, so concurrent subscribers never lose each other's handlers.
        /// </summary>
        public event EventHandler<EventArgs<string>> Output
        {
            add
            {
                EventHandler<EventArgs<string>> ie;
                EventHandler<EventArgs<string>> e = this._output;
                do
                {
                    ie = e;
                    EventHandler<EventArgs<string>> ae = (EventHandler<EventArgs<string>>)Delegate.Combine(ie, value);
                    e = System.Threading.Interlocked.CompareExchange(ref this._output, ae, ie);
                }
                while ((object)e != (object)ie);
            }
            remove
            {
                EventHandler<EventArgs<string>> ie;
                EventHandler<EventArgs<string>> e = this._output;
                do
                {
                    ie = e;
                    EventHandler<EventArgs<string>> ae = (EventHandler<EventArgs<string>>)Delegate.Remove(ie, value);
                    e = System.Threading.Interlocked.CompareExchange(ref this._output, ae, ie);
                }
                while ((object)e != (object)ie);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscription pattern as Output.
        /// </summary>
        public event EventHandler Stopped
        {
            add
            {
                EventHandler ie;
                EventHandler e = this._stopped;
                do
                {
                    ie = e;
                    EventHandler ae = (EventHandler)Delegate.Combine(ie, value);
                    e = System.Threading.Interlocked.CompareExchange(ref this._stopped, ae, ie);
                }
                while ((object)e != (object)ie);
            }
            remove
            {
                EventHandler ie;
                EventHandler e = this._stopped;
                do
                {
                    ie = e;
                    EventHandler ae = (EventHandler)Delegate.Remove(ie, value);
                    e = System.Threading.Interlocked.CompareExchange(ref this._stopped, ae, ie);
                }
                while ((object)e != (object)ie);
            }
        }

        public event EventHandler Started
        {
            add
            {
                EventHandler ie;
                EventHandler e = this._started;
                do
                {
                    ie = e;
                    EventHandler ae = (EventHandler)Delegate.Combine(ie, value);
                    e = System.Threading.Interlocked.CompareExchange(ref this._started, ae, ie);
                }
                while ((object)e != (object)ie);
            }
            remove
            {
                EventHandler ie;
                EventHandler e = this._started;
                do
                {
                    ie = e;
                    EventHandler ae = (EventHandler)Delegate.Remove(ie, value);
                    e = System.Threading.Interlocked.CompareExchange(ref this._started, ae, ie);
                }
                while ((object)e != (object)ie);
            }
        }

        public event EventHandler Changed
        {
            add
            {
                EventHandler ie;
                EventHandler e = this._changed;
                do
                {
                    ie = e;
                    EventHandler ae = (EventHandler)Delegate.Combine(ie, value);
                    e = System.Threading.Interlocked.CompareExchange(ref this._changed, ae, ie);
                }
                while ((object)e != (object)ie);
            }
            remove
            {
                EventHandler ie;
                EventHandler e = this._changed;
                do
                {
                    ie = e;
                    EventHandler ae = (EventHandler)Delegate.Remove(ie, value);
                    e = System.Threading.Interlocked.CompareExchange(ref this._changed, ae, ie);
                }
                while ((object)e != (object)ie);
            }
        }

        /// <summary>
        /// Posts the text to the Dispatcher's thread with BeginInvoke, so the worker never waits on
        /// the UI; an event with no subscribers is skipped.
        /// </summary>
        private void OnOutput(string text)
        {
            if (_output != null)
            {
                Dispatcher.BeginInvoke((Action<string>)(arg =>
                {
                    _output.Invoke(this, new EventArgs<string>(arg));
                }), new object[] { text });
            }
        }

        /// <summary>
        /// Same non-blocking posting pattern as OnOutput.
        /// </summary>
        private void OnStopped()
        {
            if (_stopped != null)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    _stopped.Invoke(this, EventArgs.Empty);
                }));
            }
        }

        private void OnStarted()
        {
            if (_started != null)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    _started.Invoke(this, EventArgs.Empty);
                }));
            }
        }

        private void OnChanged()
        {
            if (_changed != null)
            {
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    _changed.Invoke(this, EventArgs.Empty);
                }));
            }
        }

        /// <summary>
        /// Does nothing while a worker exists; a new one can start only after Proc's finally block
        /// has cleared _thread.
        /// </summary>
        public void Start()
        {
            if (_thread == null)
            {
                _thread = new Thread(new ThreadStart(Proc));
                _thread.Start();
            }
        }

        /// <summary>
        /// Aborts the worker; Proc rethrows the ThreadAbortException from its inner catch, so the
        /// finally block still disconnects, closes the window and raises Stopped.
        /// </summary>
        public void Stop()
        {
            if (_thread != null)
            {
                _thread.Abort();
            }
        }

        /// <summary>
        /// Handles a link picked up locally: expand it if short, drop it if it matches no rule,
        /// drop it if already seen, then send it to the server, queue it for buying, count it and
        /// notify. Example: with one rule whose prefix the resolved link lacks, IsFilter returns
        /// true and nothing is sent or counted. Proc calls this inside Dispatcher.Invoke, so it
        /// runs on the UI thread.
        /// </summary>
        public void SendUrl(string urlString)
        {
            if (IsShortUrl(urlString))
            {
                // Resolving before the history check means the history stores the expanded form of
                // the link.
                urlString = ShortUrlHpler.Resolve(urlString);
            }
            if (IsFilter(urlString))
                return;
            // Recorded as seen before sending, so a later poll returning the same link is
            // rejected.
            if (!AppendHistory(urlString))
                return;
            client.Send(new Protocol.SendOrderCell()
                {
                    Url = urlString,
                    Desc = ""
                });
            AppendOrders(urlString);
            SendCount++;
            OnChanged();
            OnOutput(urlString);
        }
        
        /// <summary>
        /// Two deadlines drive the loop: buyDeadline gates both buying and reconnect attempts,
        /// pollDeadline gates polling the window at one-second intervals.
        /// </summary>
        private void Proc()
        {
            DateTime buyDeadline = DateTime.Now;
            DateTime pollDeadline = DateTime.Now;
            try
            {
                OnStarted();
                ClearOrders();
                client = new AuctionClient()
                {
                    HostName = Args.Instance.Host,
                    HostPort = Args.Instance.Port
                };
                client.Receive += new EventHandler<DataEventArgs>(client_Receive);
                Dispatcher.Invoke((Action)(() =>
                {
                    this.frmQQ = new frmQQ();
                    this.frmQQ.Show();
                }));
                // Waits for the window to report a login; closing the window instead skips the
                // main loop and goes straight to cleanup.
                while (!frmQQ.IsLogged && !frmQQ.IsDisposed)
                {
                    Thread.Sleep(100);
                }
                while (!frmQQ.IsDisposed)
                {
                    try
                    {
                        // Popped items that are stale or not http/https links are discarded
                        // without being opened. Example: with ReceiveTimeoutSeconds at 120, a link
                        // queued 130 seconds ago is popped and dropped, and a later pass pops the
                        // next one.
                        if (buyDeadline <= DateTime.Now || IsBuyed)
                        {
                            OrderItem item = GetOrderItem();
                            if (item != null && IsWebUrl(item.Url) && (DateTime.Now - item.Time).TotalSeconds < Args.Instance.ReceiveTimeoutSeconds)
                            {
                                Process.Start(item.Url);
                                // Opening a link pushes buyDeadline forward by BuySeconds, for
                                // example 30 seconds, which also delays the reconnect check below.
                                buyDeadline = DateTime.Now.AddSeconds(Args.Instance.BuySeconds);
                                IsBuyed = false;
                            }
                        }
                        // Reconnects share buyDeadline, so after a Connect call both the next
                        // attempt and the next purchase wait 8 seconds.
                        if (buyDeadline <= DateTime.Now && !client.IsConnected)
                        {
                            buyDeadline = DateTime.Now.AddMilliseconds(8000);
                            client.Connect();
                            OnOutput("连接拍G服务器中...");
                        }
                        if (pollDeadline <= DateTime.Now)
                        {
                            // GetLinks must run on the window's thread, so SendUrl, including the
                            // short-link resolve and the server send, runs there too.
                            Dispatcher.Invoke((Action)(() =>
                            {
                                foreach (string item in this.frmQQ.GetLinks())
                                {
                                    SendUrl(item);
                                }
                            }));
                            pollDeadline = DateTime.Now.AddSeconds(1);
                        }
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (Exception ex)
                    {
                        OnOutput(ex.Message);
                    }
                    Thread.Sleep(100);
                }
            }
            finally
            {
                // Runs both when the window is closed and on abort; detaches the receive handler
                // before disconnecting.
                if (client != null)
                {
                    client.Receive -= new EventHandler<DataEventArgs>(client_Receive);
                    client.Disconnect();
                    client = null;
                }
                if (frmQQ != null)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        frmQQ.Close();
                    }));
                    frmQQ = null;
                }
                // Clearing _thread makes IsStarted read false and lets Start launch a new worker.
                _thread = null;
                this.OnStopped();
            }
        }

        /// <summary>
        /// Handles links sent by other users. They are ignored while IsReceive is off, and any
        /// other cell type is ignored as well. Unlike SendUrl, received links are neither expanded
        /// nor checked against Rules; they are only deduplicated against the shared history and
        /// queued.
        /// </summary>
        void client_Receive(object sender, DataEventArgs e)
        {
            if (!Args.Instance.IsReceive)
                return;
            Protocol.SendOrderCell cell = e.Cell as Protocol.SendOrderCell;
            if (cell != null)
            {
                if(AppendHistory(cell.Url))
                {
                    AppendOrders(cell.Url);
                    ReceCount++;
                    OnChanged();
                }
            }
        }
        
        /// <summary>
        /// Linear search over up to 3000 entries; returns true only for a new link. Adding the
        /// 3001st entry evicts the oldest, so a link seen long ago can be accepted again.
        /// </summary>
        private bool AppendHistory(string url)
        {
            lock (_histories)
            {
                if (_histories.Contains(url))
                    return false;
                _histories.Add(url);
                if (_histories.Count > 3000)
                {
                    _histories.RemoveAt(0);
                }
                return true;
            }
        }

        /// <summary>
        /// With IsBuy off nothing is queued, though callers still record the link in the history
        /// and count it. Inserting at index 0 makes the queue last-in-first-out, so the newest link
        /// is opened first.
        /// </summary>
        private void AppendOrders(string url)
        {
            if (!Args.Instance.IsBuy)
                return;
            lock (_orders)
            {
                _orders.Insert(0, new OrderItem()
                    {
                        Url = url,
                        Time = DateTime.Now
                    });
            }
        }

        /// <summary>
        /// Called at each start of Proc so links left from a previous run are not opened.
        /// </summary>
        private void ClearOrders()
        {
            lock (_orders)
            {
                _orders.Clear();
            }
        }

        /// <summary>
        /// Pops the newest item, or returns null when the queue is empty; the lock matters because
        /// client_Receive can add items at the same time.
        /// </summary>
        private OrderItem GetOrderItem()
        {
            OrderItem item = null;
            lock (_orders)
            {
                if (_orders.Count > 0)
                {
                    item = _orders[0];
                    _orders.RemoveAt(0);
                }
            }
            return item;
        }

        private bool IsFilter(string urlString)
        {
            if (Args.Instance.Rules.Length != 0)
            {
                urlString = urlString.ToLower();
                foreach(string item in Args.Instance.Rules)
                {
                    if (urlString.StartsWith(item))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lowercases the link and reports whether it starts with any ShortUrls prefix.
        /// </summary>
        private bool IsShortUrl(string urlString)
        {
            urlString = urlString.ToLower();
            foreach (string item in Args.Instance.ShortUrls)
            {
                if (urlString.StartsWith(item))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Accepts only absolute http or https links, so queued entries with other schemes are
        /// never handed to Process.Start.
        /// </summary>
        private static bool IsWebUrl(string urlString)
        {
            Uri uri;
            return Uri.TryCreate(urlString, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// Created on first access without locking; the private constructor means this is the only
        /// way to obtain an instance.
        /// </summary>
        public static Business Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new Business();
                }
                return _instance;
            }
        }
    }
}
