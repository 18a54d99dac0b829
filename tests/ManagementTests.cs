/*
 * Tests the management part against a VendorService on a free local prefix. xUnit builds a new
 * instance for each test, so every test gets its own vendor, its own release-file folder, the
 * vendor address set in Context, a fixed MAC and AppCode "106". Dispose stops the vendor. The
 * release file does not exist until Release writes it, so until then the vendor's update answer
 * carries no version.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using AppConfig;
using Dialogs;
using Gallefen.Apps;
using Gallefen.Apps.Management;
using ICSharpCode.SharpZipLib.Zip;
using StandIns;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The management part: start-up check, update and licence against the vendor stand-in,
    /// Extract, Logger and Dispatcher.
    /// </summary>
    public class ManagementTests : IDisposable
    {
        /// <summary>
        /// This value is written into Context's _mac field, and the offline licence copies below
        /// are checked against it.
        /// </summary>
        private const string MAC = "00-16-3E-00-00-01";
        private readonly string _prefix = Util.FreePrefix();
        /// <summary>
        /// The file is only named here, not created.
        /// </summary>
        private readonly string _release = Path.Combine(Util.TempDir(), "release.txt");
        private readonly VendorService _vendor;

        public ManagementTests()
        {
            // Context.Instance.initialValue is used as the vendor key so that both sides encrypt
            // and decrypt with the same key.
            _vendor = new VendorService(_prefix, Context.Instance.initialValue, _release);
            _vendor.Start();
            Context.Instance.WebsiteAddressPrefix = _prefix;
            // WMI does not exist under Mono: stand in for the adapter lookup.
            Util.SetField(typeof(Context), Context.Instance, "_mac", MAC);
            LicenseContext.Instance.AppCode = "106";
        }

        public void Dispose()
        {
            _vendor.Stop();
        }

        /// <summary>
        /// Writes the zip beside the release file, because the vendor serves files/&lt;name&gt;
        /// from that folder. bool.ToString gives "True" or "False", both of which bool.Parse
        /// accepts.
        /// </summary>
        private void Release(string version, bool mustUpdate = false)
        {
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(_release), "106-new.zip"), "new build");
            File.WriteAllLines(_release, new[] { "Version=" + version, "Description=fixes", "ReleaseDate=2026-12-01", "IsMustUpdate=" + mustUpdate, "File=106-new.zip" });
        }

        [Fact]
        public void StartRefusesAnotherProcessName()
        {
            UpdateContext.Instance.AppCode = null;
            // Main runs inside the test runner. The assertions require it to return before
            // UpdateContext.AppCode is set, and IsStartApplication(APP_CODE) to be false in this
            // process.
            typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
            Assert.Null(UpdateContext.Instance.AppCode);
            Assert.False(Context.Instance.IsStartApplication(Program.APP_CODE));
        }

        [Fact]
        public void UpdateFindsANewerReleaseAndDownloadsIt()
        {
            var update = UpdateContext.Instance;
            update.AppCode = Program.APP_CODE;
            Assert.False(update.Detect());

            Release(Context.Instance.Version);
            Assert.False(update.Detect());

            Release("9.9.9.9");
            Assert.True(update.Detect());
            Assert.Equal("fixes", update.Information.Description);
            // The assertion requires the date to come back as a value whose ToLocalTime is the
            // local midnight written by Release.
            Assert.Equal(new DateTime(2026, 12, 1), update.Information.ReleaseDate.ToLocalTime());
            // The trailing slash matters, because the paths are joined by plain concatenation, as
            // work + "106-new.zip" below shows.
            string app = Util.TempDir() + "/", work = Util.TempDir() + "/";
            Util.SetField(typeof(UpdateContext), update, "installDirectory", app);
            Util.SetField(typeof(UpdateContext), update, "baseDirectory", work);
            Util.SetField(typeof(UpdateContext), update, "appFolderName", work);
            update.Download();
            Assert.Equal("new build", File.ReadAllText(work + "106-new.zip"));

            // A failure partway puts back what was moved: an earlier update's backup holds a name.
            Directory.CreateDirectory(app + "data");
            File.WriteAllText(app + "106.exe", "old build");
            File.WriteAllText(work + FeatureFlags.GetString(17118) + "106.exe", "older build");
            // Updating must throw IOException, and afterwards the data folder and the old 106.exe
            // must be back in the app folder.
            Assert.Throws<IOException>(() => update.Updating());
            Assert.True(Directory.Exists(app + "data"));
            Assert.Equal("old build", File.ReadAllText(app + "106.exe"));
        }

        /// <summary>
        /// A required update whose download fails is shown to the user, not only logged.
        /// </summary>
        [Fact]
        public void UpdateViewTellsOfAFailedUpdate()
        {
            UpdateContext.Instance.AppCode = Program.APP_CODE;
            Release("9.9.9.9", true);
            // With the zip deleted, the vendor answers 404 for the download of a required update.
            File.Delete(Path.Combine(Path.GetDirectoryName(_release), "106-new.zip"));
            // UpdateView runs on the UI thread, but it is started from its own thread, so this
            // test thread can poll for the message form. Any open form that is not a ToastForm
            // counts as that message. Closing it must let UpdateView return within 20 seconds.
            var view = new Thread(() => Ui.Run(() => UpdateContext.Instance.UpdateView()));
            view.Start();
            Form message = null;
            Assert.True(Ui.WaitFor(() => (message = Ui.Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => !(f is ToastForm)))) != null));
            Ui.Run(() => message.Close());
            Assert.True(view.Join(20000));
        }

        [Fact]
        public void LicenceIsRefused()
        {
            var licence = LicenseContext.Instance;
            // An empty licence fails with ArgumentNullException for Register(false) and Verify. A
            // trial passes that check and reaches the vendor, which refuses every request carrying
            // MAC with LICENSE_INVALID; its BackDesc becomes the exception message.
            licence.License = "";
            Assert.Throws<ArgumentNullException>(() => licence.Register(false));
            Assert.Throws<ArgumentNullException>(() => licence.Verify());

            var trial = Assert.Throws<LicenseException>(() => licence.Register(true));
            Assert.Equal(LicenseResponse.LICENSE_INVALID, trial.Code);
            licence.License = "ABCD-EFGH";
            var refused = Assert.Throws<LicenseException>(() => licence.Register(false));
            Assert.Equal("注册码无效", refused.Message);
            Assert.Throws<LicenseException>(() => licence.Verify());
            Assert.Throws<LicenseException>(() => licence.Unregister());
            // ValidDate stays null after all of these refusals.
            Assert.Null(licence.ValidDate);
        }

        /// <summary>
        /// With the service unreachable Verify falls back to the local copy, which must be for this
        /// MAC and this licence and not past its date; otherwise the network error stands.
        /// </summary>
        [Theory]
        [InlineData("00-16-3E-00-00-02,ABCD-EFGH,1,")]
        [InlineData(MAC + ",OTHER,1,")]
        [InlineData(MAC + ",ABCD-EFGH,1,2020-01-01")]
        [InlineData(MAC + ",ABCD-EFGH")]
        public void VerifyOfflineRefusesABadLocalCopy(string copy)
        {
            var licence = LicenseContext.Instance;
            licence.License = "ABCD-EFGH";
            // Nothing listens on this fresh prefix, so the request fails with WebException. The
            // test then requires each local copy to be rejected: one for another MAC, one for
            // another licence, one with a past date and one with only two fields.
            Context.Instance.WebsiteAddressPrefix = Util.FreePrefix();
            string file = (string)Util.Field(licence, "_filePath");
            // The copy is encrypted with the licence's _errorKey and written to _filePath. The
            // finally block deletes it so that later tests do not find it.
            File.WriteAllText(file, LicenseMessageCodec.Encrypt((string)Util.Field(licence, "_errorKey"), copy));
            try
            {
                Assert.Throws<WebException>(() => licence.Verify());
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ExtractSkipsEntriesThatEscapeTheFolder()
        {
            // "../escaped.txt" would land in dir itself. The test requires Extract to skip that
            // entry while still extracting the other two and returning true. A missing zip must
            // give false, not an exception.
            string dir = Util.TempDir();
            string zip = Path.Combine(dir, "a.zip");
            using (var s = new ZipOutputStream(File.Create(zip)))
            {
                foreach (var name in new[] { "a.txt", "sub/b.txt", "../escaped.txt" })
                {
                    s.PutNextEntry(new ZipEntry(name));
                    var data = System.Text.Encoding.UTF8.GetBytes(name);
                    s.Write(data, 0, data.Length);
                }
            }
            string target = Path.Combine(dir, "out");
            Assert.True(Context.Instance.Extract(zip, target));
            Assert.Equal("a.txt", File.ReadAllText(Path.Combine(target, "a.txt")));
            Assert.Equal("sub/b.txt", File.ReadAllText(Path.Combine(target, "sub", "b.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "escaped.txt")));
            Assert.False(Context.Instance.Extract(Path.Combine(dir, "missing.zip"), target));
        }

        [Fact]
        public void LoggerWritesTheDatedFile()
        {
            // The "log" folder does not exist yet, so Logger must create it. The file name is
            // "logger" plus the date in yyyy-MM-dd format plus ".log".
            string dir = Path.Combine(Util.TempDir(), "log");
            new Logger(dir).Write(new InvalidOperationException("boom"));
            string text = File.ReadAllText(Path.Combine(dir, "logger" + DateTime.Today.ToString("yyyy-MM-dd") + ".log"));
            Assert.Contains("System.InvalidOperationException: boom", text);
        }

        [Fact]
        public void DispatcherRunsCallsOnItsThread()
        {
            // The Dispatcher is built on the UI thread. Invoke must run there, return the value
            // and rethrow exceptions, and BeginInvoke must also run there, without blocking the
            // caller.
            var dispatcher = Ui.Run(() => new Dispatcher());
            int uiThread = Ui.Run(() => Thread.CurrentThread.ManagedThreadId);
            Assert.Equal(uiThread, dispatcher.Invoke((Func<int>)(() => Thread.CurrentThread.ManagedThreadId)));
            Assert.Throws<InvalidOperationException>(() => dispatcher.Invoke((Action)(() => { throw new InvalidOperationException(); })));
            var done = new ManualResetEvent(false);
            int ran = 0;
            dispatcher.BeginInvoke((Action)(() => { ran = Thread.CurrentThread.ManagedThreadId; done.Set(); }));
            Assert.True(done.WaitOne(5000));
            Assert.Equal(uiThread, ran);
        }
    }
}
