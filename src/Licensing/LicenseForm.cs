using System;
using System.Threading;
using System.Windows.Forms;
using Gallefen.Apps.Management;

namespace Licensing
{
    /// <summary>
    /// Asks for a licence code: register runs mode 1, trial mode 2 of
    /// LicenseContext.RunLicenseViewThread behind a ToastForm, as LicenseView does; when the
    /// service accepts, the dialog closes with OK.
    /// </summary>
    public partial class LicenseForm : Form
    {
        public LicenseForm()
        {
            InitializeComponent();
            txtLicense.Text = LicenseContext.Instance.License;
        }

        private void btnRegister_Click(object sender, EventArgs e)
        {
            Run(1);
        }

        private void btnTrial_Click(object sender, EventArgs e)
        {
            Run(2);
        }

        private void Run(int registerOrTrial)
        {
            LicenseContext.Instance.License = txtLicense.Text.Trim();
            var thread = new Thread(LicenseContext.Instance.RunLicenseViewThread);
            var frm = new Dialogs.ToastForm();
            object[] param = new object[3];
            param[0] = frm;
            param[1] = registerOrTrial;
            thread.Start(param);

            frm.ShowDialog();
            thread.Abort();

            if ((bool)param[2])
            {
                this.DialogResult = DialogResult.OK;
            }
        }
    }
}
