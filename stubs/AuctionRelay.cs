/*
 * Stand-in for the auction server (Args Host:Port): a TCP server that relays each line one client
 * sends (a JSON SendOrderCell) to every other connected client.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIns
{
    public class AuctionRelay
    {
        private readonly TcpListener _listener;
        private readonly List<StreamWriter> _clients = new List<StreamWriter>();
        private bool _isStopped;

        public AuctionRelay(IPAddress address, int port)
        {
            _listener = new TcpListener(address, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client;
                    try { client = _listener.AcceptTcpClient(); }
                    catch (Exception) { return; }
                    var writer = new StreamWriter(client.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
                    lock (_clients)
                    {
                        if (_isStopped)
                        {
                            client.Close();
                            return;
                        }
                        _clients.Add(writer);
                    }
                    new Thread(() => Relay(client, writer)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
            lock (_clients)
            {
                _isStopped = true;
                foreach (var client in _clients) client.Close();
                _clients.Clear();
            }
        }

        private void Relay(TcpClient client, StreamWriter writer)
        {
            try
            {
                var reader = new StreamReader(client.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lock (_clients)
                    {
                        foreach (var other in _clients)
                        {
                            if (other == writer) continue;
                            try { other.WriteLine(line); }
                            catch (Exception) { }
                        }
                    }
                }
            }
            catch (Exception) { }
            finally
            {
                lock (_clients) _clients.Remove(writer);
                client.Close();
            }
        }
    }
}
