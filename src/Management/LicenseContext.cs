/*
 * Holds the app code, licence key, version and expiry date for one process, and talks to a licence
 * server to register, verify or unregister this machine, which is identified by the MAC value from
 * Context.Instance. Each server call serializes a request object, encrypts it with
 * Context.Instance.initialValue and posts it to WebsiteAddressPrefix plus a path from
 * SecuritProvider. It then decrypts and deserializes a LicenseResponse, and throws
 * LicenseException on any code other than success. A successful Register or Verify writes an
 * encrypted copy of the state to license.dat, and Verify falls back to that file when the online
 * call fails for any reason other than a LicenseException. LicenseView runs Verify on a worker
 * thread while a modal toast is shown, and opens LicenseForm if that fails.
 */
using System;
using System.IO;
using System.Management;
using System.Threading;
using System.Windows.Forms;

namespace Gallefen.Apps.Management
{
    public class LicenseContext
    {
        /// <summary>
        /// Full path of license.dat. Verify's offline fallback reads it, SaveLocalLicense writes
        /// it, and Unregister deletes it.
        /// </summary>
        private string _filePath;
        /// <summary>
        /// Key for encrypting and decrypting the local file, taken in the constructor from
        /// Context.Instance.initialValue, which is the same value used for server messages.
        /// </summary>
        private string _errorKey;
        /// <summary>
        /// Created lazily by Instance; the constructor is private, so Instance is the only way to
        /// get an object.
        /// </summary>
        private static LicenseContext _instance;

        private string _appCode;
        private string _license;
        private int _version;
        /// <summary>
        /// Null means no expiry date; both the offline check in Verify and SaveLocalLicense handle
        /// it that way.
        /// </summary>
        private DateTime? _validDate;

        /// <summary>
        /// The local licence copy lies beside the exe, encrypted with the shared key.
        /// </summary>
        private LicenseContext()
        {
            // Appended directly onto BaseDirectory, so the file sits in the application folder
            // beside the executable.
            _filePath = AppDomain.CurrentDomain.BaseDirectory + "license.dat";
            _errorKey = Context.Instance.initialValue;
        }

        /// <summary>
        /// Not stored here: each read goes to Context.Instance. The same value is sent to the
        /// server, saved in the local file and compared against it.
        /// </summary>
        public string MAC
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Context.Instance.MAC; }
        }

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

        public int Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Only server responses in Register or Verify, or the local file, set this; callers can
        /// only read it.
        /// </summary>
        public DateTime? ValidDate
        {
            get { return _validDate; }
            private set { _validDate = value; }
        }

        /// <summary>
        /// Sends this machine's MAC, AppCode and License to the register endpoint; with isTrial
        /// true an empty License is allowed. On success the server's License replaces the local
        /// one, so a trial request receives its key here, and Version, ValidDate and license.dat
        /// are updated. Argument checks run before any network call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Register(bool isTrial)
        {
            if (string.IsNullOrEmpty(AppCode))
            {
                throw new ArgumentNullException(SecuritProvider.Instance.license_appcode_eof);
            }
            //申请免费试用可以为空
            if (!isTrial && string.IsNullOrEmpty(License))
            {
                throw new ArgumentNullException(SecuritProvider.Instance.license_eof);
            }

            LicenseRegister register = new LicenseRegister();
            register.MAC = this.MAC;
            register.AppCode = this.AppCode;
            register.License = this.License;
            register.IsTrial = isTrial;

            // Serialize, encrypt with the shared value, post, decrypt, deserialize: the same steps
            // in the same order in all three server calls, so the reply must be encrypted with the
            // same value.
            string jsonRegister = LicenseMessageCodec.Serialize(register);
            string encryptUrlPara = LicenseMessageCodec.Encrypt(Context.Instance.initialValue, jsonRegister);

            string resReg = new HtmlBrowser().Post(
                            Context.Instance.WebsiteAddressPrefix + SecuritProvider.Instance.license_register_url,
                            encryptUrlPara);
            string jsonResp = LicenseMessageCodec.Decrypt(Context.Instance.initialValue, resReg);
            LicenseResponse response = LicenseMessageCodec.Deserialize<LicenseResponse>(jsonResp);
            // Any code other than SUCCESS (0) becomes a LicenseException carrying the server's
            // code and description, and leaves the fields and the file unchanged.
            if (response.BackCode != LicenseResponse.SUCCESS)
            {
                throw new LicenseException(response.BackCode, response.BackDesc);
            }

            this.License = response.License;
            this.Version = response.Version;
            this.ValidDate = response.ValidDate;

            // SaveLocalLicense swallows write failures, so registration still counts as done
            // without the local copy.
            SaveLocalLicense();
        }

        /// <summary>
        /// Asks the server whether License is still valid for this MAC and AppCode. On success it
        /// refreshes Version and ValidDate, keeps License, and rewrites license.dat. A
        /// LicenseException, meaning the server answered with a rejection, is rethrown as is, so a
        /// refused key never falls back to the local file. Any other failure, such as no connection
        /// or an unreadable reply, triggers the offline check.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Verify()
        {
            if (string.IsNullOrEmpty(AppCode))
            {
                throw new ArgumentNullException(SecuritProvider.Instance.license_appcode_eof);
            }
            if (string.IsNullOrEmpty(License))
            {
                throw new ArgumentNullException(SecuritProvider.Instance.license_eof);
            }

            try
            {
                LicenseVerify verify = new LicenseVerify();
                verify.MAC = this.MAC;
                verify.AppCode = this.AppCode;
                verify.License = this.License;

                string jsonVerify = LicenseMessageCodec.Serialize(verify);
                string encryptUrlPara = LicenseMessageCodec.Encrypt(Context.Instance.initialValue, jsonVerify);

                string resVer = new HtmlBrowser().Post(
                                Context.Instance.WebsiteAddressPrefix + SecuritProvider.Instance.license_verify_url,
                                encryptUrlPara);
                string jsonResp = LicenseMessageCodec.Decrypt(Context.Instance.initialValue, resVer);
                LicenseResponse response = LicenseMessageCodec.Deserialize<LicenseResponse>(jsonResp);
                if (response.BackCode != LicenseResponse.SUCCESS)
                {
                    throw new LicenseException(response.BackCode, response.BackDesc);
                }

                this.Version = response.Version;
                this.ValidDate = response.ValidDate;
                SaveLocalLicense();
            }
            catch (LicenseException)
            {
                throw;
            }
            catch (Exception)
            {
                // Offline fallback: the decrypted text is split on commas and read as MAC,
                // licence, version and an optional date; a field missing from the split throws and
                // lands in the empty catch.
                try
                {
                    //如果在线验证失败，检查是否存在本地验证结果，如果有本地验证结果，并且验证结果正确，则继续使用存在的序列号
                    using (StreamReader sr = new StreamReader(this._filePath))
                    {
                        string encryptStr = sr.ReadToEnd();
                        string licenseStr = LicenseMessageCodec.Decrypt(_errorKey, encryptStr);
                        string[] fields = licenseStr.Split(new char[] { ',' });
                        string mac = fields[0];
                        string license = fields[1];
                        int version = int.Parse(fields[2]);
                        DateTime? validDate = string.IsNullOrEmpty(fields[3]) ? (DateTime?)null : DateTime.Parse(fields[3]);

                        // Accepted only when the stored MAC and licence both match the current
                        // ones and the date is absent or not before today. For example, a stored
                        // date equal to today passes, while yesterday's fails.
                        if (mac == this.MAC && license == this.License && (!validDate.HasValue || DateTime.Today <= validDate.Value))
                        {
                            this.License = license;
                            this.Version = version;
                            this.ValidDate = validDate;
                            return;
                        }
                    }
                }
                catch { }
                // Rethrows the original online failure when the file is missing, unreadable or
                // does not match.
                throw;
            }
        }

        /// <summary>
        /// Tells the server to release this licence from this machine; on success the local file is
        /// deleted. The in-memory License, Version and ValidDate are left as they were.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Unregister()
        {
            if (string.IsNullOrEmpty(AppCode))
            {
                throw new ArgumentNullException(SecuritProvider.Instance.license_appcode_eof);
            }
            if (string.IsNullOrEmpty(License))
            {
                throw new ArgumentNullException(SecuritProvider.Instance.license_eof);
            }

            LicenseUnregister unregister = new LicenseUnregister();
            unregister.MAC = this.MAC;
            unregister.AppCode = this.AppCode;
            unregister.License = this.License;

            string jsonVerify = LicenseMessageCodec.Serialize(unregister);
            string encryptUrlPara = LicenseMessageCodec.Encrypt(Context.Instance.initialValue, jsonVerify);

            string resUnr = new HtmlBrowser().Post(
                            Context.Instance.WebsiteAddressPrefix + SecuritProvider.Instance.license_unregister_url,
                            encryptUrlPara);
            string jsonResp = LicenseMessageCodec.Decrypt(Context.Instance.initialValue, resUnr);
            LicenseResponse response = LicenseMessageCodec.Deserialize<LicenseResponse>(jsonResp);
            if (response.BackCode != LicenseResponse.SUCCESS)
            {
                throw new LicenseException(response.BackCode, response.BackDesc);
            }

            // File.Delete does nothing if the file does not exist; any other delete error is
            // ignored.
            try { File.Delete(this._filePath); }
            catch { }
        }

        /// <summary>
        /// 打开授权信息对话框
        /// </summary>
        /// <returns>返回授权信息对话框返回值</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool RegisterView()
        {
            // Returns true only when the form closes with DialogResult.OK.
            Licensing.LicenseForm view = new Licensing.LicenseForm();
            return view.ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// With a License already set, verifies it in the background while a ToastForm is shown
        /// modally. If that fails, or if no License is set, LicenseForm is shown instead, and the
        /// result is whether it closed with OK.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool LicenseView()
        {
            if (!string.IsNullOrEmpty(License))
            {//有注册序列号,弹出启动框
                var thread = new Thread(this.RunLicenseViewThread);
                var frm = new Dialogs.ToastForm();
                // Shared with the worker thread: slot 0 is the toast, slot 1 is the mode (0
                // verify, 1 register, 2 trial register), and slot 2 is filled in by the worker
                // with the outcome.
                object[] param = new object[3];
                param[0] = frm;
                param[1] = 0;//验证
                thread.Start(param);

                // Blocks until the worker closes the form from its finally block, which sets
                // param[2] first.
                frm.ShowDialog();
                thread.Abort();

                if ((bool)param[2])
                    return true;
                else
                    return new Licensing.LicenseForm().ShowDialog() == DialogResult.OK;
            }
            else
            {//跳出注册窗口
                return new Licensing.LicenseForm().ShowDialog() == DialogResult.OK;
            }
        }

        /// <summary>
        /// Worker for LicenseView. It waits until the toast is loaded before calling Invoke on it,
        /// shows the verifying status, then runs Verify or Register, and always records the outcome
        /// in param[2] before closing the toast on the UI thread.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void RunLicenseViewThread(object arg)
        {
            var param = (object[])arg;
            Dialogs.ToastForm frm = (Dialogs.ToastForm)param[0];
            int registerOrVerify = (int)param[1];
            bool isValid = false;

            try
            {
                // Polls every millisecond until the toast reports IsLoaded, so the Invoke calls
                // below target a form that is ready.
                while (!frm.IsLoaded)
                    Thread.Sleep(1);

                frm.Invoke(new Action(() => frm.SetStatus(SecuritProvider.Instance.license_verifying)));

                // 0 verifies; any other value registers, as a trial only when it is 2.
                if (registerOrVerify == 0)
                    this.Verify();
                else
                    this.Register(registerOrVerify == 2);
                isValid = true;
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                // LicenseException messages are shown without logging, while any other error is
                // logged first; either way the message box is raised from this worker thread.
                if (!(ex is LicenseException))
                    Logger.Instance.Write(ex);
                MessageBox.Show(ex.Message, SecuritProvider.Instance.license_tit, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            finally
            {
                // Written before the close is invoked, so it is already set when ShowDialog
                // returns on the UI thread.
                param[2] = isValid;
                frm.Invoke(new Action(() => frm.Close()));
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Alear(int days = 3)
        {
        }


        /// <summary>
        /// 保存本地存储的注册码
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SaveLocalLicense()
        {
            // Formats MAC, License, Version and ValidDate (empty when null) with the format
            // strings from SecuritProvider, encrypts the text with _errorKey, and overwrites
            // license.dat. Verify reads this back by splitting on commas, so the format must keep
            // four comma-separated fields in that order. Any I/O or encryption error is swallowed.
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(this._filePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(this._filePath));
                }
                using (StreamWriter sw = new StreamWriter(this._filePath))
                {
                    string licenseStr = string.Format(SecuritProvider.Instance.license_infomation_format,
                        this.MAC,
                        this.License,
                        this.Version,
                        (!this.ValidDate.HasValue ? "" : this.ValidDate.Value.ToString(SecuritProvider.Instance.license_infomation_format_valid))
                        );
                    string encryptStr = LicenseMessageCodec.Encrypt(_errorKey, licenseStr);
                    sw.Write(encryptStr);
                }
            }
            catch { }
        }

        /// <summary>
        /// Created on the first read and reused afterwards, so every caller shares one licence
        /// state.
        /// </summary>
        public static LicenseContext Instance
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (_instance == null)
                {
                    _instance = new LicenseContext();
                }
                return _instance;
            }
        }


    }
}
