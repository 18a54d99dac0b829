/*
 * Reply object that LicenseMessageCodec deserializes from the server's decrypted text for
 * register, verify and unregister calls. LicenseContext treats a BackCode equal to SUCCESS as
 * success and otherwise throws LicenseException with BackCode and BackDesc; on success it reads
 * License, Version and ValidDate.
 */
using System;

namespace Gallefen.Apps.Management
{
    public class LicenseResponse
    {
        #region 响应码
        /// <summary>
        /// 执行成功
        /// </summary>
        public const int SUCCESS = 0x00;
        /// <summary>
        /// 验证内容格式时有误
        /// </summary>
        public const int INVALID_DATA = 0x01;
        /// <summary>
        /// 注册码无效
        /// </summary>
        public const int LICENSE_INVALID = 0x02;
        /// <summary>
        /// 注册码已过期
        /// </summary>
        public const int LICENSE_EXPIRED = 0x03;
        /// <summary>
        /// 注册码禁用(注销)
        /// </summary>
        public const int LICENSE_DISABLED = 0x04;
        /// <summary>
        /// 注册码换机注册
        /// </summary>
        public const int LICENSE_REGISTER = 0x05;
        /// <summary>
        /// 拥有试用信息,无法再申请免费试用
        /// </summary>
        public const int HAS_TRIAL = 0x06;
        /// <summary>
        /// 非试用注册码不支持免费申请
        /// </summary>
        public const int NOT_SUP_TRIAL = 0x07;
        /// <summary>
        /// 免费注册码不支持注销
        /// </summary>
        public const int NOT_SUP_UN_REGISTER = 0x08;
        #endregion

        private string _appCode;
        private string _license;
        private string _mac;
        private int _version;
        private bool _isTrial;
        private DateTime? _validDate;
        private int _backCode;
        private string _backDesc;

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

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public bool IsTrial
        {
            get { return _isTrial; }
            set { _isTrial = value; }
        }

        /// <summary>
        /// Null means the licence has no end date; LicenseContext keeps it as null and saves an
        /// empty field locally.
        /// </summary>
        public DateTime? ValidDate
        {
            get { return _validDate; }
            set { _validDate = value; }
        }

        public int BackCode
        {
            get { return _backCode; }
            set { _backCode = value; }
        }

        /// <summary>
        /// Server-supplied text, passed to LicenseException together with BackCode when a call
        /// fails.
        /// </summary>
        public string BackDesc
        {
            get { return _backDesc; }
            set { _backDesc = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public LicenseResponse() { }
    }
}
