/*
 * Runs startup in order: the start-up check on APP_CODE decides whether anything else happens,
 * then unhandled exceptions are logged, the updater gets the code and is shown, and Form1 runs the
 * message loop.
 */
using Gallefen.Apps.Management;
using Gallefen.Apps.Taobao;
using System;
using System.Windows.Forms;

namespace Gallefen.Apps
{
    static class Program
    {
        public const string APP_CODE = "106";
        public const string APP_NAME = "淘宝秒拍分单器";

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (!Context.Instance.IsStartApplication(Program.APP_CODE))
            {
                return;
            }

            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
            {
                Logger.Instance.Write(e.ExceptionObject.ToString());
            };

            UpdateContext.Instance.AppCode = Program.APP_CODE;
            UpdateContext.Instance.UpdateView();

            Application.Run(new Form1());
        }
    }
}
