/*
 * Appends timestamped text entries to a per-day log file inside a folder given at construction.
 * The static Instance points that folder at Externalinformation under the application base
 * directory, and the exception overload passes its text to the string writer.
 */
using System;
using System.IO;

namespace Gallefen.Apps
{
    public class Logger
    {
        /// <summary>
        /// 唯一实例
        /// </summary>
        private static Logger _instance;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dir">额外信息文件夹</param>
        public Logger(string dir)
        {
            Dir = dir;
        }

        /// <summary>
        /// 额外信息文件夹
        /// </summary>
        public string Dir { get; private set; }

        /// <summary>
        /// 写入额外信息
        /// </summary>
        /// <param name="message"></param>
        public void Write(string message)
        {
            // Locking the instance keeps concurrent callers of the same Logger from interleaving
            // entries; any IO failure is swallowed, so a failed write just loses that entry.
            lock (this) {
                try {
                    if (!Directory.Exists(Dir)) {
                        Directory.CreateDirectory(Dir);
                    }
                    // Opened in append mode, so every entry written on one calendar day goes to
                    // the same file, named logger followed by the yyyy-MM-dd date.
                    using (StreamWriter w = new StreamWriter(Dir + @"/logger" + DateTime.Today.ToString("yyyy-MM-dd") + ".log", true)) {
                        w.WriteLine(DateTime.Now.ToString("HH:mm:ss"));
                        w.WriteLine(message);
                        w.WriteLine();
                    }
                }
                catch {
                }
            }
        }

        /// <summary>
        /// 写入异常堆栈信息
        /// </summary>
        /// <param name="e"></param>
        public void Write(Exception e)
        {
            // Exception.ToString includes the type, message and stack trace, so the whole text
            // becomes one entry.
            Write(e.ToString());
        }

        public static Logger Instance
        {
            get {
                if (_instance == null) {
                    _instance = new Logger(AppDomain.CurrentDomain.BaseDirectory + "/Externalinformation");
                }
                return _instance;
            }
        }
    }
}
