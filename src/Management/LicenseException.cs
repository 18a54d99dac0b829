using System;

namespace Gallefen.Apps.Management
{
    /// <summary>
    /// A refusal by the licence service: Code is its BackCode, Message its BackDesc.
    /// </summary>
    public class LicenseException : Exception
    {
        public LicenseException(int code, string desc)
            : base(desc)
        {
            this.Code = code;
        }

        public int Code { get; private set; }
    }
}
