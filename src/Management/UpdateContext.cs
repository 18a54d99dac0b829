/*
 * Checks a server for a newer build of the running application, downloads the package, swaps it
 * into the exe's folder and restarts. A single shared instance carries state between steps: Detect
 * fills Information, Download uses it and records downloadedFilePath, and Updating needs that
 * path. Calls must therefore run in the order Detect, Download, Updating, Restart. UpdateView
 * drives the whole sequence on a worker thread while a toast window stays on the UI thread. Every
 * UI action from the worker is marshalled through Invoke on that window.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Dialogs;
using Microsoft.Win32;
using Gallefen.Apps.Management;
using AppUpdate;
using AppConfig;

namespace Gallefen.Apps.Management
{
    public class UpdateContext
    {
        /// <summary>
        /// Must be set before Detect, which throws ArgumentNullException when it is null or empty.
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// Null until Detect runs; Download refuses to work without it.
        /// </summary>
        public UpdateResponse Information { get; private set; }
        private string appFolderName;
        private string baseDirectory;
        private string installDirectory;
        /// <summary>
        /// Set only by Download; Updating throws while it is still empty.
        /// </summary>
        private string downloadedFilePath;
        private static UpdateContext instance;

        /// <summary>
        /// Installs into the exe's folder; downloads go to the work folder inside it, which the
        /// update leaves in place.
        /// </summary>
        private UpdateContext()
        {
            // The concatenation below relies on BaseDirectory ending in a separator. For example,
            // "C:\App\" gives a work folder of "C:\App\Update\".
            SetInstallDirectory(AppDomain.CurrentDomain.BaseDirectory);
            SetBaseDirectory(GetInstallDirectory() + "Update" + Path.DirectorySeparatorChar);
            // Holds the same path as the work folder; Updating compares install subfolders against
            // it.
            SetAppFolderName(GetBaseDirectory());
        }

        internal string GetAppFolderName()
        {
            return appFolderName;
        }
        private void SetAppFolderName(string value)
        {
            appFolderName = value;
        }
        internal string GetBaseDirectory()
        {
            return baseDirectory;
        }
        private void SetBaseDirectory(string value)
        {
            baseDirectory = value;
        }
        internal string GetInstallDirectory()
        {
            return installDirectory;
        }
        private void SetInstallDirectory(string value)
        {
            installDirectory = value;
        }
        /// <summary>
        /// The request is encrypted with Context's initial value, posted to the site prefix, and
        /// the reply is decrypted and deserialized into Information. Any version that differs from
        /// the running one counts as an update, not only a higher one: server "1.2" against local
        /// "1.3" still returns true.
        /// </summary>
        public bool Detect()
        {
            string responseEncrypted;
            if (string.IsNullOrEmpty(AppCode))
            {
                throw new ArgumentNullException(FeatureFlags.GetString(16992));
            }
            UpdateRequest request = new UpdateRequest { AppCode = AppCode };
            string jsonRequest = LicenseMessageCodec.Serialize(request);
            string requestEncrypted = LicenseMessageCodec.Encrypt(Context.Instance.initialValue, jsonRequest);
            responseEncrypted = new HtmlBrowser().Post(Context.Instance.WebsiteAddressPrefix + FeatureFlags.GetString(17010), requestEncrypted);
            string jsonDecrypt = LicenseMessageCodec.Decrypt(Context.Instance.initialValue, responseEncrypted);
            Information = LicenseMessageCodec.Deserialize<UpdateResponse>(jsonDecrypt);
            if (Information != null && !string.IsNullOrEmpty(Information.Version))
                return Information.Version != Context.Instance.Version;
            else
                return false;
        }
        public void Download()
        {
            if (Information == null || string.IsNullOrEmpty(Information.FileAddress))
            {
                throw new Exception(FeatureFlags.GetString(17036));
            }
            // The local name is the last path segment of FileAddress, so an address ending in
            // "pkg.zip" lands at the work folder plus "pkg.zip".
            downloadedFilePath = GetBaseDirectory() + Path.GetFileName(Information.FileAddress);
            if (!Directory.Exists(Path.GetDirectoryName(downloadedFilePath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(downloadedFilePath));
            }
            using (System.Net.WebClient webclient = new WebClient())
            {
                webclient.DownloadFile(new Uri(Information.FileAddress), downloadedFilePath);
            }
        }
        public void Updating()
        {
            if (string.IsNullOrEmpty(downloadedFilePath))
            {
                throw new Exception(FeatureFlags.GetString(17060));
            }
            string extractPath = "";
            // Only a download with the matching extension is extracted into a work subfolder. Any
            // other file leaves extractPath empty and is later moved into the install folder as it
            // is.
            if (Path.GetExtension(downloadedFilePath).ToLower() == FeatureFlags.GetString(17082))
            {
                extractPath = GetBaseDirectory() + FeatureFlags.GetString(17094);
                if (!Context.Instance.Extract(downloadedFilePath, extractPath))
                {
                    throw new Exception(FeatureFlags.GetString(17106));
                }
            }


            // The backup folder sits inside the work folder, so the work folder itself must not be
            // among the folders moved into it.
            string backPath = GetBaseDirectory() + FeatureFlags.GetString(17118);
            if (!Directory.Exists(backPath))
            {
                Directory.CreateDirectory(backPath);
            }
            string directory;
            string fileName;
            // Every move is noted, so that a failure partway puts each one back, the last first.
            List<string[]> moved = new List<string[]>();
            try
            {
                string[] directories = Directory.GetDirectories(GetInstallDirectory());
                for (int i = 0; i < directories.Length; i++)
                {
                    directory = directories[i];
                    // A subfolder is skipped when its lower-cased path plus the FeatureFlags
                    // suffix equals the lower-cased work-folder path. This keeps the downloads and
                    // backup from being moved into themselves.
                    if (directory.ToLower() + FeatureFlags.GetString(17132) == GetAppFolderName().ToLower())
                    {
                        continue;
                    }
                    Directory.Move(directory, backPath + Path.GetFileName(directory));
                    moved.Add(new[] { directory, backPath + Path.GetFileName(directory) });
                }
                directories = Directory.GetFiles(GetInstallDirectory());
                for (int i = 0; i < directories.Length; i++)
                {
                    fileName = directories[i];
                    File.Move(fileName, backPath + Path.GetFileName(fileName));
                    moved.Add(new[] { fileName, backPath + Path.GetFileName(fileName) });
                }



                // The extracted subfolders and files are moved up into the install folder, which
                // is empty now apart from the work folder.
                if (extractPath != "")
                {
                    directories = Directory.GetDirectories(extractPath);
                    for (int i = 0; i < directories.Length; i++)
                    {
                        directory = directories[i];
                        Directory.Move(directory, GetInstallDirectory() + Path.GetFileName(directory));
                        moved.Add(new[] { directory, GetInstallDirectory() + Path.GetFileName(directory) });
                    }
                    directories = Directory.GetFiles(extractPath);
                    for (int i = 0; i < directories.Length; i++)
                    {
                        fileName = directories[i];
                        File.Move(fileName, GetInstallDirectory() + Path.GetFileName(fileName));
                        moved.Add(new[] { fileName, GetInstallDirectory() + Path.GetFileName(fileName) });
                    }
                }
                else
                {
                    File.Move(downloadedFilePath, GetInstallDirectory() + Path.GetFileName(downloadedFilePath));
                }
            }
            catch
            {
                // Reverse order matters when a new item has the same name as an old one. The new
                // copy must leave the install folder before the backed-up original moves back.
                // Whether the destination is a directory decides which Move call undoes each
                // entry.
                for (int i = moved.Count - 1; i >= 0; i--)
                {
                    if (Directory.Exists(moved[i][1]))
                        Directory.Move(moved[i][1], moved[i][0]);
                    else
                        File.Move(moved[i][1], moved[i][0]);
                }
                // Rethrows with the original stack so RunUpdate can log it and report it.
                throw;
            }
        }
        public void Restart()
        {
            // Application.Restart starts a new instance. Kill then ends this process at once,
            // without a normal shutdown.
            Application.Restart();

            Process.GetCurrentProcess().Kill();
        }
        public void UpdateView()
        {
            ToastForm frm = new ToastForm();
            Thread t = new Thread(RunUpdate);
            t.Start(frm);
            // Blocks the UI thread until RunUpdate's finally block, or the user, closes the
            // window.
            frm.ShowDialog();
            // Stops the worker if it is still running after the window closes. RunUpdate swallows
            // the resulting ThreadAbortException.
            t.Abort();
        }
        /// <summary>
        /// Update线程方法
        /// </summary>
        /// <param name="state">更新窗体</param>
        private void RunUpdate(object state)
        {
            ToastForm frm = (ToastForm)state;
            bool isUpdate = false;
            try
            {
                // Polls until the form is loaded, since Invoke needs the window to exist.
                while (!frm.IsLoaded)
                {
                    Thread.Sleep(1);
                }
                frm.Invoke(new Action(() =>
                {
                    frm.SetStatus(FeatureFlags.GetString(17628));
                }));

                if (!Detect())
                    return;
                frm.Invoke(new Action(() =>
                {
                    // Invoke is synchronous, so isUpdate is already set when the worker reads it.
                    // A mandatory update skips the info dialog.
                    if (Information.IsMustUpdate || new UpdateInfoForm(Information).ShowDialog() == DialogResult.OK)
                    {
                        isUpdate = true;
                    }
                }));
                if (!isUpdate)
                    return;
                frm.Invoke(new Action(() =>
                {
                    frm.SetStatus(FeatureFlags.GetString(17650));
                }));


                // Download and Updating run on the worker thread so the toast window keeps
                // repainting during file work.
                Download();
                Updating();
                frm.Invoke(new Action(() =>
                {
                    Restart();
                }));
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                Logger.Instance.Write(ex);
                // A message box appears only after the user has committed to updating. A failure
                // during detection is only logged.
                if (isUpdate)
                    frm.Invoke(new Action(() =>
                    {
                        MessageBox.Show(frm, "更新失败：" + ex.Message);
                    }));
            }
            finally
            {
                // The user may have closed the window already; then there is nothing left to close.
                try
                {
                    // Closing the form ends ShowDialog in UpdateView, which then aborts this
                    // thread.
                    frm.Invoke(new Action(() =>
                    {
                        frm.Close();
                    }));
                }
                catch (InvalidOperationException)
                {
                }
            }
        }
        /// <summary>
        /// Created on first access and reused afterwards, so Information and downloadedFilePath
        /// persist between calls.
        /// </summary>
        public static UpdateContext Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UpdateContext();
                }
                return UpdateContext.instance;
            }
        }
    }
}
