/*
 * Provides one shared Context, created on first access to Instance, that exposes machine and
 * application facts and a few helpers. The MAC address is read once through WMI and cached, and
 * the version comes from the Windows Forms product version. Extract unpacks a zip archive into a
 * folder with SharpZipLib and reports success as a bool instead of throwing. IsStartApplication
 * tells whether the caller is the only running process with a given name, and OpenUrl passes a URL
 * to Process.Start and ignores any failure.
 */
using System;
using System.Management;
using ICSharpCode.SharpZipLib.Zip;

namespace Gallefen.Apps.Management
{
    /// <summary>
    /// 系统上下文
    /// </summary>
    public class Context
    {
        /// <summary>
        /// Caches the MAC lookup: null means not yet queried, and an empty string means queried
        /// with no IP-enabled adapter found.
        /// </summary>
        private string _mac;

        internal string initialValue;

        private static Context _instance;

        /// <summary>
        /// 构造函数
        /// </summary>
        private Context()
        {
            initialValue = "PARENT_SECURITY_KEY_PLACEHOLDER";

            WebsiteAddressPrefix = "http://www.vendor.example/";
        }

        /// <summary>
        /// 获取MAC地址
        /// </summary>
        public string MAC
        {
            get {
                // _mac is set to empty before the WMI query, so if no adapter qualifies, or the
                // query throws on the first read, later reads return the empty string without
                // querying again.
                if (_mac == null) {
                    _mac = "";
                    ManagementClass mc;
                    mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
                    ManagementObjectCollection moc = mc.GetInstances();
                    foreach (ManagementObject mo in moc) {
                        // Takes the first IP-enabled adapter in enumeration order and stops there.
                        if ((bool)mo["IPEnabled"] == true) {
                            _mac = mo["MacAddress"].ToString();
                            break;
                        }
                        mo.Dispose();
                    }
                }

                return _mac;
            }
        }

        /// <summary>
        /// 当前版本
        /// </summary>
        public string Version
        {
            get {
                return System.Windows.Forms.Application.ProductVersion;
            }
        }

        /// <summary>
        /// 网站地址前缀
        /// </summary>
        public string WebsiteAddressPrefix { get; set; }

        /// <summary>
        /// 解压
        /// </summary>
        /// <param name="file"></param>
        /// <param name="dir"></param>
        /// <returns></returns>
        public bool Extract(string file, string dir)
        {
            try {
                // A missing archive gives false rather than an exception.
                if (!System.IO.File.Exists(file)) return false;

                // Separators become backslashes and a trailing one is added so that dir plus an
                // entry name forms a child path, e.g. out/x becomes out\x\.
                dir = dir.Replace("/", @"\");

                if (!dir.EndsWith(@"\")) dir += @"\";

                if (!System.IO.Directory.Exists(dir)) System.IO.Directory.CreateDirectory(dir);

                // The absolute form of dir is the bound that each entry's resolved target is
                // checked against.
                string baseFullPath = System.IO.Path.GetFullPath(dir);
                //读取压缩文件(zip文件)，准备解压缩
                using (ZipInputStream s = new ZipInputStream(System.IO.File.OpenRead(file))) {
                    ZipEntry theEntry;
                    while ((theEntry = s.GetNextEntry()) != null) {

                        string targetPath = System.IO.Path.GetFullPath(dir + theEntry.Name);
                        // Entries whose resolved path does not start with the base path, such as
                        // names climbing out with ..\, are skipped rather than extracted.
                        if (!targetPath.StartsWith(baseFullPath, StringComparison.OrdinalIgnoreCase)) continue;

                        string directoryName = System.IO.Path.GetDirectoryName(theEntry.Name);
                        string fileName = System.IO.Path.GetFileName(theEntry.Name);

                        // The entry's subfolders are created first so File.Create has a parent; an
                        // entry with no file name only creates its folder.
                        if (directoryName != String.Empty)
                            System.IO.Directory.CreateDirectory(dir + directoryName);

                        if (fileName != String.Empty) {
                            //解压文件到指定的目录
                            using (System.IO.FileStream streamWriter = System.IO.File.Create(targetPath)) {

                                // Copies the current entry in 2048-byte chunks; Read returns 0 at
                                // the end of that entry, not of the whole archive.
                                int size = 2048;
                                byte[] data = new byte[size];
                                while (true) {
                                    //size现在等于解压后的字节大小
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0) {
                                        //从data中，把size写入文件流中.
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else {
                                        //全部写完，跳出循环.
                                        break;
                                    }
                                }
                                streamWriter.Close();
                            }
                        }
                    }
                    s.Close();
                }

                return true;
            }
            catch (Exception) {
                // Any failure is reported as false; files already written before the failure stay
                // in place.
                return false;
            }
        }

        /// <summary>
        /// 是否启动指定应用程序
        /// </summary>
        /// <param name="appName"></param>
        /// <returns></returns>
        public bool IsStartApplication(string appName)
        {
            // Returns false whenever the current process is not named appName.
            if (System.Diagnostics.Process.GetCurrentProcess().ProcessName != appName) {
                return false;
            }

            // The count includes the current process, so one running copy gives 1 and returns
            // true, while a second copy gives 2 and returns false.
            int count = System.Diagnostics.Process.GetProcessesByName(appName).Length;

            if (count > 1) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 打开网页
        /// </summary>
        /// <param name="url"></param>
        public void OpenUrl(string url)
        {
            try {
                // Failures to launch the URL are ignored.
                System.Diagnostics.Process.Start(url);
            }
            catch {
            }
        }
    
        /// <summary>
        /// 唯一实例
        /// </summary>
        public static Context Instance
        {
            get {
                // Created on first access without locking; later reads return the same object.
                if (_instance == null) {
                    _instance = new Context();
                }
                return _instance;
            }
        }
    }
}
