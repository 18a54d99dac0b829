using System;
using System.Windows.Forms;

namespace Dialogs
{
    /// <summary>
    /// Small status window shown while a worker thread runs; the worker waits for IsLoaded, then
    /// sets the text through Invoke and closes the window when it is done.
    /// </summary>
    public partial class ToastForm : Form
    {
        private volatile bool _isLoaded;

        public ToastForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True once the window has its handle and is shown.
        /// </summary>
        public bool IsLoaded
        {
            get { return _isLoaded; }
        }

        public void SetStatus(string text)
        {
            lblStatus.Text = text;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            _isLoaded = true;
        }
    }
}
