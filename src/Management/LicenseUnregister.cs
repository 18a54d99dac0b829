namespace Gallefen.Apps.Management
{
    /// <summary>
    /// Request body for unregistration. It is serialized and encrypted with the shared key before
    /// being posted.
    /// </summary>
    public class LicenseUnregister
    {
        private string _appCode;
        private string _license;
        private string _mac;

        public string AppCode
        {
            get { return _appCode; }
            set { _appCode = value; }
        }

        public string License
        {
            get { return _license; }
            set { _license = value; }
        }

        public string MAC
        {
            get { return _mac; }
            set { _mac = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LicenseUnregister() { }
    }
}
