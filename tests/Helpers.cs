/*
 * Shared test helpers. Ui starts a single STA thread that runs a message loop and owns a hidden
 * control, and Run marshals delegates onto that thread through Control.Invoke, so code that needs
 * a UI thread works the way it does in the program. WaitFor polls a condition from the caller's
 * thread. Util finds free loopback ports, reads and writes non-public fields by reflection, and
 * makes fresh temporary folders. The assembly attribute runs the tests one after another, because
 * they share singletons.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Business, Args, Context and the licence and update contexts are single instances.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// One UI thread with a message loop for the whole run, as the program has.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// The control is created on the UI thread, so Invoke on it runs delegates on that thread.
        /// </summary>
        private static Control _control;

        /// <summary>
        /// The constructor blocks until CreateControl has run. Control.Invoke needs a created
        /// handle, so the first Run would fail without this wait.
        /// </summary>
        static Ui()
        {
            // The thread must not touch Ui's fields while this constructor runs.
            var ready = new ManualResetEvent(false);
            Control control = null;
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            _control = control;
        }

        public static T Run<T>(Func<T> func)
        {
            // Control.Invoke blocks until func has run on the UI thread and rethrows any exception
            // it throws.
            return (T)_control.Invoke(func);
        }

        public static void Run(Action action)
        {
            _control.Invoke(action);
        }

        /// <summary>
        /// The condition is checked at least once and then every 50 ms. The method returns false
        /// once the given number of seconds has passed without the condition holding.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }
    }

    static class Util
    {
        /// <summary>
        /// Binding to port 0 makes the system pick an unused port. The port is read and then
        /// released so that a server can bind to it.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static string FreePrefix()
        {
            return "http://127.0.0.1:" + FreePort() + "/";
        }

        /// <summary>
        /// Type.GetField looks only at the runtime type, so private fields declared in a base class
        /// are not found. A missing field makes Find return null and the call throw.
        /// </summary>
        public static object Field(object target, string name)
        {
            return Find(target.GetType(), name).GetValue(target);
        }

        /// <summary>
        /// The type is given explicitly so that the field is looked up on the declaring class. Pass
        /// null as the target for a static field.
        /// </summary>
        public static void SetField(Type type, object target, string name, object value)
        {
            Find(type, name).SetValue(target, value);
        }

        /// <summary>
        /// GetMethod throws AmbiguousMatchException when name has overloads.
        /// </summary>
        public static object Call(object target, string name, params object[] args)
        {
            return target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        public static string TempDir()
        {
            // Each call gives a new folder named by a GUID. The folder is not deleted afterwards.
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static FieldInfo Find(Type type, string name)
        {
            return type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        }
    }
}
