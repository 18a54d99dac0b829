/*
 * Speaks to the auction server over TCP, one JSON SendOrderCell a line. Connect starts a reader
 * thread that raises Receive for each cell the server relays from another user; when the link
 * drops IsConnected turns false, so Business connects again.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace Gallefen.Apps.Taobao
{
    /// <summary>
    /// Carries one cell received from the auction server.
    /// </summary>
    public class DataEventArgs : EventArgs
    {
        public DataEventArgs(object cell)
        {
            this.Cell = cell;
        }

        public object Cell { get; private set; }
    }

    class AuctionClient
    {
        private TcpClient _tcp;
        private StreamWriter _writer;
        private volatile bool _isConnected;

        public string HostName { get; set; }
        public int HostPort { get; set; }

        public bool IsConnected
        {
            get { return _isConnected; }
        }

        public event EventHandler<DataEventArgs> Receive;

        /// <summary>
        /// Throws when the server cannot be reached; Business shows the message and tries again later.
        /// </summary>
        public void Connect()
        {
            Disconnect();
            var tcp = new TcpClient();
            tcp.Connect(HostName, HostPort);
            var stream = tcp.GetStream();
            _writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true };
            _tcp = tcp;
            _isConnected = true;
            new Thread(() => Read(tcp, new StreamReader(stream, Encoding.UTF8))) { IsBackground = true }.Start();
        }

        public void Disconnect()
        {
            _isConnected = false;
            if (_tcp != null)
            {
                _tcp.Close();
                _tcp = null;
            }
        }

        public void Send(Protocol.SendOrderCell cell)
        {
            if (!_isConnected)
            {
                throw new InvalidOperationException("未连接拍G服务器");
            }
            lock (_writer)
            {
                _writer.WriteLine(new JavaScriptSerializer().Serialize(cell));
            }
        }

        /// <summary>
        /// Lines that are no cell are skipped; the loop ends when the link drops or is closed.
        /// </summary>
        private void Read(TcpClient tcp, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    Protocol.SendOrderCell cell = null;
                    try
                    {
                        cell = new JavaScriptSerializer().Deserialize<Protocol.SendOrderCell>(line);
                    }
                    catch (Exception)
                    { }
                    var receive = Receive;
                    if (cell != null && receive != null)
                    {
                        receive(this, new DataEventArgs(cell));
                    }
                }
            }
            catch (Exception)
            { }
            finally
            {
                if (_tcp == tcp)
                {
                    _isConnected = false;
                }
                tcp.Close();
            }
        }
    }
}
