namespace Gallefen.Apps.Taobao
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.lblHost = new System.Windows.Forms.Label();
            this.txtHost = new System.Windows.Forms.TextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.numPort = new System.Windows.Forms.NumericUpDown();
            this.lblRules = new System.Windows.Forms.Label();
            this.txtRules = new System.Windows.Forms.TextBox();
            this.lblShortUrls = new System.Windows.Forms.Label();
            this.txtShortUrls = new System.Windows.Forms.TextBox();
            this.chkReceive = new System.Windows.Forms.CheckBox();
            this.chkBuy = new System.Windows.Forms.CheckBox();
            this.lblReceiveTimeout = new System.Windows.Forms.Label();
            this.numReceiveTimeout = new System.Windows.Forms.NumericUpDown();
            this.lblBuySeconds = new System.Windows.Forms.Label();
            this.numBuySeconds = new System.Windows.Forms.NumericUpDown();
            this.btnSave = new System.Windows.Forms.Button();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.lblState = new System.Windows.Forms.Label();
            this.lblSendCount = new System.Windows.Forms.Label();
            this.lblReceCount = new System.Windows.Forms.Label();
            this.lstOutput = new System.Windows.Forms.ListBox();
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numReceiveTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBuySeconds)).BeginInit();
            this.SuspendLayout();
            // 
            // lblHost
            // 
            this.lblHost.Location = new System.Drawing.Point(12, 15);
            this.lblHost.Name = "lblHost";
            this.lblHost.Size = new System.Drawing.Size(75, 20);
            this.lblHost.Text = "服务器：";
            // 
            // txtHost
            // 
            this.txtHost.Location = new System.Drawing.Point(90, 12);
            this.txtHost.Name = "txtHost";
            this.txtHost.Size = new System.Drawing.Size(200, 21);
            // 
            // lblPort
            // 
            this.lblPort.Location = new System.Drawing.Point(12, 43);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(75, 20);
            this.lblPort.Text = "端口：";
            // 
            // numPort
            // 
            this.numPort.Location = new System.Drawing.Point(90, 40);
            this.numPort.Name = "numPort";
            this.numPort.Size = new System.Drawing.Size(80, 21);
            this.numPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            // 
            // lblRules
            // 
            this.lblRules.Location = new System.Drawing.Point(12, 71);
            this.lblRules.Name = "lblRules";
            this.lblRules.Size = new System.Drawing.Size(75, 20);
            this.lblRules.Text = "规则：";
            // 
            // txtRules
            // 
            this.txtRules.Location = new System.Drawing.Point(90, 68);
            this.txtRules.Name = "txtRules";
            this.txtRules.Size = new System.Drawing.Size(200, 80);
            this.txtRules.Multiline = true;
            this.txtRules.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // lblShortUrls
            // 
            this.lblShortUrls.Location = new System.Drawing.Point(12, 157);
            this.lblShortUrls.Name = "lblShortUrls";
            this.lblShortUrls.Size = new System.Drawing.Size(75, 20);
            this.lblShortUrls.Text = "短网址：";
            // 
            // txtShortUrls
            // 
            this.txtShortUrls.Location = new System.Drawing.Point(90, 154);
            this.txtShortUrls.Name = "txtShortUrls";
            this.txtShortUrls.Size = new System.Drawing.Size(200, 80);
            this.txtShortUrls.Multiline = true;
            this.txtShortUrls.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // chkReceive
            // 
            this.chkReceive.Location = new System.Drawing.Point(90, 242);
            this.chkReceive.Name = "chkReceive";
            this.chkReceive.Size = new System.Drawing.Size(200, 22);
            this.chkReceive.Text = "接收他人分享的链接";
            // 
            // chkBuy
            // 
            this.chkBuy.Location = new System.Drawing.Point(90, 267);
            this.chkBuy.Name = "chkBuy";
            this.chkBuy.Size = new System.Drawing.Size(200, 22);
            this.chkBuy.Text = "自动打开链接抢拍";
            // 
            // lblReceiveTimeout
            // 
            this.lblReceiveTimeout.Location = new System.Drawing.Point(12, 298);
            this.lblReceiveTimeout.Name = "lblReceiveTimeout";
            this.lblReceiveTimeout.Size = new System.Drawing.Size(75, 20);
            this.lblReceiveTimeout.Text = "超时(秒)：";
            // 
            // numReceiveTimeout
            // 
            this.numReceiveTimeout.Location = new System.Drawing.Point(90, 295);
            this.numReceiveTimeout.Name = "numReceiveTimeout";
            this.numReceiveTimeout.Size = new System.Drawing.Size(80, 21);
            this.numReceiveTimeout.Maximum = new decimal(new int[] { 86400, 0, 0, 0 });
            // 
            // lblBuySeconds
            // 
            this.lblBuySeconds.Location = new System.Drawing.Point(12, 326);
            this.lblBuySeconds.Name = "lblBuySeconds";
            this.lblBuySeconds.Size = new System.Drawing.Size(75, 20);
            this.lblBuySeconds.Text = "间隔(秒)：";
            // 
            // numBuySeconds
            // 
            this.numBuySeconds.Location = new System.Drawing.Point(90, 323);
            this.numBuySeconds.Name = "numBuySeconds";
            this.numBuySeconds.Size = new System.Drawing.Size(80, 21);
            this.numBuySeconds.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            // 
            // btnSave
            // 
            this.btnSave.Location = new System.Drawing.Point(90, 355);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(75, 25);
            this.btnSave.Text = "保存设置";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(310, 10);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 25);
            this.btnStart.Text = "开始";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(395, 10);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 25);
            this.btnStop.Enabled = false;
            this.btnStop.Text = "停止";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // lblState
            // 
            this.lblState.Location = new System.Drawing.Point(480, 15);
            this.lblState.Name = "lblState";
            this.lblState.Size = new System.Drawing.Size(130, 20);
            this.lblState.Text = "已停止";
            // 
            // lblSendCount
            // 
            this.lblSendCount.Location = new System.Drawing.Point(310, 43);
            this.lblSendCount.Name = "lblSendCount";
            this.lblSendCount.Size = new System.Drawing.Size(120, 20);
            this.lblSendCount.Text = "发送：0";
            // 
            // lblReceCount
            // 
            this.lblReceCount.Location = new System.Drawing.Point(440, 43);
            this.lblReceCount.Name = "lblReceCount";
            this.lblReceCount.Size = new System.Drawing.Size(120, 20);
            this.lblReceCount.Text = "接收：0";
            // 
            // lstOutput
            // 
            this.lstOutput.Location = new System.Drawing.Point(310, 68);
            this.lstOutput.Name = "lstOutput";
            this.lstOutput.Size = new System.Drawing.Size(300, 316);
            // 
            // Form1
            // 
            this.ClientSize = new System.Drawing.Size(622, 392);
            this.Controls.Add(this.lblHost);
            this.Controls.Add(this.txtHost);
            this.Controls.Add(this.lblPort);
            this.Controls.Add(this.numPort);
            this.Controls.Add(this.lblRules);
            this.Controls.Add(this.txtRules);
            this.Controls.Add(this.lblShortUrls);
            this.Controls.Add(this.txtShortUrls);
            this.Controls.Add(this.chkReceive);
            this.Controls.Add(this.chkBuy);
            this.Controls.Add(this.lblReceiveTimeout);
            this.Controls.Add(this.numReceiveTimeout);
            this.Controls.Add(this.lblBuySeconds);
            this.Controls.Add(this.numBuySeconds);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.lblState);
            this.Controls.Add(this.lblSendCount);
            this.Controls.Add(this.lblReceCount);
            this.Controls.Add(this.lstOutput);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            ((System.ComponentModel.ISupportInitialize)(this.numPort)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numReceiveTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numBuySeconds)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblHost;
        private System.Windows.Forms.TextBox txtHost;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.NumericUpDown numPort;
        private System.Windows.Forms.Label lblRules;
        private System.Windows.Forms.TextBox txtRules;
        private System.Windows.Forms.Label lblShortUrls;
        private System.Windows.Forms.TextBox txtShortUrls;
        private System.Windows.Forms.CheckBox chkReceive;
        private System.Windows.Forms.CheckBox chkBuy;
        private System.Windows.Forms.Label lblReceiveTimeout;
        private System.Windows.Forms.NumericUpDown numReceiveTimeout;
        private System.Windows.Forms.Label lblBuySeconds;
        private System.Windows.Forms.NumericUpDown numBuySeconds;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Label lblSendCount;
        private System.Windows.Forms.Label lblReceCount;
        private System.Windows.Forms.ListBox lstOutput;
    }
}
