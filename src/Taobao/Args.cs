/*
 * Holds the program's settings as one lazily loaded object that is stored as XML in a file under
 * the application's base directory. The Instance getter reads and deserializes the file on first
 * access. If that fails for any reason, it falls back to a new object with default values. Save
 * writes the current values back, creating the folder first. Callers read settings through
 * Instance, so edits take effect in memory at once but are kept only after Save.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Text;
namespace Gallefen.Apps.Taobao
{
    public class Args
    {
        /// <summary>
        /// Resolves to a file named Args.xml in a Resource folder beside the executable.
        /// </summary>
        private static string _path = AppDomain.CurrentDomain.BaseDirectory + "Resource//Args.xml";
        /// <summary>
        /// Cached result of Instance; null until the first access.
        /// </summary>
        private static Args _instance;

        private string _host;
        private int _port;
        /// <summary>
        /// Prefixes matched against the lowercased link by Business.IsFilter; an empty array lets
        /// every link through.
        /// </summary>
        private string[] _rules;
        /// <summary>
        /// Prefixes matched against the lowercased link by Business.IsShortUrl; a match makes
        /// SendUrl expand the link through ShortUrlHpler.Resolve before filtering.
        /// </summary>
        private string[] _shortUrls;
        private bool _isRemind;
        private bool _isReceive;
        private bool _isBuy;
        private int _receiveTimeoutSeconds;
        private int _buySeconds;
        

        /// <summary>
        /// These defaults apply when the file is missing or unreadable. XmlSerializer also runs
        /// this constructor before it assigns stored values, so any property absent from the file
        /// keeps the value set here. Host, Rules and ShortUrls stay null.
        /// </summary>
        public Args()
        {
            Port = 6888;
            IsBuy = true;
            IsReceive = true;
            ReceiveTimeoutSeconds = 120;
            BuySeconds = 30;
        }

        public string Host
        {
            get { return _host; }
            set { _host = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string[] Rules
        {
            get { return _rules; }
            set { _rules = value; }
        }

        public string[] ShortUrls
        {
            get { return _shortUrls; }
            set { _shortUrls = value; }
        }

        public bool IsRemind
        {
            get { return _isRemind; }
            set { _isRemind = value; }
        }

        public bool IsReceive
        {
            get { return _isReceive; }
            set { _isReceive = value; }
        }
        
        public bool IsBuy
        {
            get { return _isBuy; }
            set { _isBuy = value; }
        }

        /// <summary>
        /// Maximum age in seconds a queued link may reach before the buying loop drops it instead
        /// of opening it.
        /// </summary>
        public int ReceiveTimeoutSeconds
        {
            get { return _receiveTimeoutSeconds; }
            set { _receiveTimeoutSeconds = value; }
        }

        /// <summary>
        /// Seconds the buying loop waits after opening one link before it opens the next, unless
        /// Business.IsBuyed is set.
        /// </summary>
        public int BuySeconds
        {
            get { return _buySeconds; }
            set { _buySeconds = value; }
        }

        /// <summary>
        /// Overwrites the whole file with every public property, using the system default code page
        /// to match the reader in Instance. Any I/O or serialization error is caught and ignored,
        /// so the caller gets no signal of failure.
        /// </summary>
        public void Save()
        {
            try
            {
                if (!Directory.Exists(Path.GetDirectoryName(_path)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_path));
                }
                using (StreamWriter sw = new StreamWriter(_path, false, Encoding.Default))
                {
                    new XmlSerializer(typeof(Args)).Serialize(sw, this);
                }
            }
            catch
            { }
        }

        /// <summary>
        /// A missing file or malformed XML yields a default Args rather than an exception. The
        /// object loaded here is then reused for the life of the process.
        /// </summary>
        public static Args Instance
        {
            get
            {
                if (_instance == null)
                {
                    try
                    {
                        using (StreamReader sr = new StreamReader(_path, Encoding.Default))
                        {
                            _instance = (Args)new XmlSerializer(typeof(Args)).Deserialize(sr);
                        }
                    }
                    catch
                    {
                        _instance = new Args();
                    }
                }
                return _instance;
            }
        }
    }
}
