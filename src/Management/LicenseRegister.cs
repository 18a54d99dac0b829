/*
 * Request data for registration: LicenseContext.Register fills MAC, AppCode, License and IsTrial,
 * and LicenseMessageCodec serializes it before encryption.
 */
namespace Gallefen.Apps.Management
{
    public class LicenseRegister
    {
        private string _appCode;
        private string _license;
        private string _mac;
        private bool _isTrial;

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

        /// <summary>
        /// True asks for a free trial, in which case License may be empty.
        /// </summary>
        public bool IsTrial
        {
            get { return _isTrial; }
            set { _isTrial = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LicenseRegister() { }
    }
}
