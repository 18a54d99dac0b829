using Gallefen.Apps.Management;
using System.Windows.Forms;

namespace AppUpdate
{
    /// <summary>
    /// Shows a release the update service offers; OK updates now, Cancel leaves it for later.
    /// </summary>
    public partial class UpdateInfoForm : Form
    {
        public UpdateInfoForm(UpdateResponse information)
        {
            InitializeComponent();
            lblName.Text = information.AppName;
            lblVersion.Text = "新版本：" + information.Version;
            lblDate.Text = "发布日期：" + information.ReleaseDate.ToLocalTime().ToString("yyyy-MM-dd");
            txtDescription.Text = information.Description;
        }
    }
}
