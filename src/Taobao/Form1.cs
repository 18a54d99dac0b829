/*
 * The main window: shows and saves the settings (Args), starts and stops the sharing (Business)
 * and shows its output, counts and state, and holds the global hotkey Ctrl+Alt+B that makes
 * Business open the next queued link at once.
 */
using System;
using System.Windows.Forms;

namespace Gallefen.Apps.Taobao
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Holds the id that Hotkey.Register returned. A value of 0 means registration failed (see
        /// OnLoad), and the same value is passed to Hotkey.Unregister when the form finally closes.
        /// </summary>
        private int _hotkeyId;
        /// <summary>
        /// Set when the window is closed while sharing runs: it closes again once Business stopped.
        /// </summary>
        private bool _isClosing;

        /// <summary>
        /// Copies Args.Instance into the controls and subscribes to the single Business instance.
        /// The handlers stay attached until OnFormClosing runs with Business stopped, where they
        /// are removed again.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            this.Text = Program.APP_NAME;

            var args = Args.Instance;
            txtHost.Text = args.Host;
            numPort.Value = args.Port;
            // A null Rules or ShortUrls list shows as an empty box.
            txtRules.Lines = args.Rules ?? new string[0];
            txtShortUrls.Lines = args.ShortUrls ?? new string[0];
            chkReceive.Checked = args.IsReceive;
            chkBuy.Checked = args.IsBuy;
            // NumericUpDown.Value throws when set outside the control's Minimum..Maximum, so saved
            // values must lie inside the ranges set for these controls.
            numReceiveTimeout.Value = args.ReceiveTimeoutSeconds;
            numBuySeconds.Value = args.BuySeconds;

            Business.Instance.Dispatcher = this;
            Business.Instance.Output += Business_Output;
            Business.Instance.Started += Business_Started;
            Business.Instance.Stopped += Business_Stopped;
            Business.Instance.Changed += Business_Changed;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The callback only sets Business.Instance.IsBuyed. It runs when WndProc hands the
            // hotkey message to Hotkey.Process.
            _hotkeyId = Hotkey.Register(this.Handle, HotKeyModifiers.Control | HotKeyModifiers.Alt, Keys.B, () =>
            {
                Business.Instance.IsBuyed = true;
            });
            if (_hotkeyId == 0)
            {
                AppendOutput("热键 Ctrl+Alt+B 注册失败");
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Messages that Hotkey.Process reports as handled never reach the base WndProc. All
            // other messages go on to it as usual.
            if (!Hotkey.Process(m))
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// While Business runs, the close is cancelled and Business is stopped. _isClosing makes
        /// Business_Stopped call Close again, and only a pass with Business stopped unregisters the
        /// hotkey and detaches the handlers.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (Business.Instance.IsStarted)
            {
                _isClosing = true;
                e.Cancel = true;
                Business.Instance.Stop();
                return;
            }
            Hotkey.Unregister(_hotkeyId);
            Business.Instance.Output -= Business_Output;
            Business.Instance.Started -= Business_Started;
            Business.Instance.Stopped -= Business_Stopped;
            Business.Instance.Changed -= Business_Changed;
        }

        /// <summary>
        /// Values are trimmed, blank lines are dropped and the decimal control values are cast to
        /// int before Args.Save writes them.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            var args = Args.Instance;
            args.Host = txtHost.Text.Trim();
            args.Port = (int)numPort.Value;
            args.Rules = SplitLines(txtRules.Lines);
            args.ShortUrls = SplitLines(txtShortUrls.Lines);
            args.IsReceive = chkReceive.Checked;
            args.IsBuy = chkBuy.Checked;
            args.ReceiveTimeoutSeconds = (int)numReceiveTimeout.Value;
            args.BuySeconds = (int)numBuySeconds.Value;
            args.Save();
            AppendOutput("设置已保存");
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            Business.Instance.Start();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            Business.Instance.Stop();
        }

        private void Business_Output(object sender, EventArgs<string> e)
        {
            AppendOutput(e.Data);
        }

        private void Business_Started(object sender, EventArgs e)
        {
            SetState(true);
        }

        private void Business_Stopped(object sender, EventArgs e)
        {
            SetState(false);
            // Finishes a close that OnFormClosing cancelled so that Business could stop first.
            if (_isClosing)
            {
                Close();
            }
        }

        /// <summary>
        /// The counts are read from Business itself, because the event carries no data.
        /// </summary>
        private void Business_Changed(object sender, EventArgs e)
        {
            lblSendCount.Text = "发送：" + Business.Instance.SendCount;
            lblReceCount.Text = "接收：" + Business.Instance.ReceCount;
        }

        private void SetState(bool isStarted)
        {
            btnStart.Enabled = !isStarted;
            btnStop.Enabled = isStarted;
            lblState.Text = isStarted ? "运行中" : "已停止";
        }

        /// <summary>
        /// Newest lines go to the top, for example "09:05:03 设置已保存" at index 0.
        /// </summary>
        private void AppendOutput(string text)
        {
            lstOutput.Items.Insert(0, DateTime.Now.ToString("HH:mm:ss") + " " + text);
        }

        /// <summary>
        /// One entry a line; blank lines are dropped.
        /// </summary>
        private static string[] SplitLines(string[] lines)
        {
            // For example, { " a ", "", "   ", "b" } gives { "a", "b" }.
            return Array.FindAll(Array.ConvertAll(lines, line => line.Trim()), line => line.Length > 0);
        }
    }
}
