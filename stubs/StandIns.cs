/*
 * Runs the stand-ins for the program's outside services until it is stopped:
 *   mono StandIns.exe VENDOR_PREFIX RELEASE_FILE QQ_PREFIX RELAY_HOST:RELAY_PORT
 * e.g. http://www.vendor.example:80/ stubs/release/release.txt http://w.qq.com:80/ 127.0.0.1:6888
 */
using System;
using System.Net;
using System.Threading;

namespace StandIns
{
    static class Program
    {
        /// <summary>
        /// The key the vendor service shares with the program (Context.initialValue).
        /// </summary>
        private const string VENDOR_KEY = "PARENT_SECURITY_KEY_PLACEHOLDER";

        static void Main(string[] args)
        {
            new VendorService(args[0], VENDOR_KEY, args[1]).Start();
            new QQService(args[2]).Start();
            string[] relay = args[3].Split(':');
            new AuctionRelay(IPAddress.Parse(relay[0]), int.Parse(relay[1])).Start();
            Console.WriteLine("stand-ins running: vendor " + args[0] + ", QQ " + args[2] + ", relay " + args[3]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
