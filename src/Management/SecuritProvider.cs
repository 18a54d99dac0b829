namespace Gallefen.Apps.Management
{
    /// <summary>
    /// The licence part's texts, the licence service's paths (relative to
    /// Context.WebsiteAddressPrefix) and the layout of the local licence copy.
    /// </summary>
    internal class SecuritProvider
    {
        private static SecuritProvider _instance;

        public readonly string license_tit = "软件授权";
        public readonly string license_appcode_eof = "应用程序编码不能为空";
        public readonly string license_eof = "注册码不能为空";
        public readonly string license_verifying = "正在验证授权，请稍候...";

        public readonly string license_register_url = "license/register";
        public readonly string license_verify_url = "license/verify";
        public readonly string license_unregister_url = "license/unregister";

        /// <summary>
        /// MAC, licence, version and valid date; Verify splits the copy back on ','.
        /// </summary>
        public readonly string license_infomation_format = "{0},{1},{2},{3}";
        public readonly string license_infomation_format_valid = "yyyy-MM-dd";

        public static SecuritProvider Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SecuritProvider();
                }
                return _instance;
            }
        }
    }
}
