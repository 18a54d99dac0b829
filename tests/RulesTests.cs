/*
 * Checks two rules on live objects: Business's private URL history, driven by reflection, and how
 * an AuctionClient sees its link once the relay it joined stops.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Gallefen.Apps.Taobao;
using StandIns;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Rules the sharing rests on: the history's limit and the relay link's state.
    /// </summary>
    public class RulesTests
    {
        [Fact]
        public void HistoryRefusesRepeatsAndForgetsTheOldestPast3000()
        {
            var business = Business.Instance;
            var history = (List<string>)Util.Field(business, "_histories");
            // Business is a shared singleton, so URLs from earlier tests are cleared first, under
            // a lock on the list itself.
            lock (history) history.Clear();
            Func<string, bool> append = url => (bool)Util.Call(business, "AppendHistory", url);
            Assert.True(append("u0"));
            Assert.False(append("u0"));
            // u1 to u3000 make 3001 distinct entries, so a count of 3000 means u0, the oldest, was
            // dropped: u3000 is still refused, while u0 is accepted again.
            for (int i = 1; i <= 3000; i++) append("u" + i);
            Assert.Equal(3000, history.Count);
            Assert.False(append("u3000"));
            Assert.True(append("u0"));
        }

        [Fact]
        public void AuctionClientNoticesADroppedLink()
        {
            var relay = new AuctionRelay(IPAddress.Loopback, 0);
            relay.Start();
            var client = new AuctionClient() { HostName = "127.0.0.1", HostPort = relay.Port };
            client.Connect();
            Assert.True(client.IsConnected);
            relay.Stop();
            // After the relay stops, Send must refuse with InvalidOperationException and a fresh
            // Connect must fail with a socket error.
            Assert.True(Ui.WaitFor(() => !client.IsConnected, 5));
            Assert.Throws<InvalidOperationException>(() => client.Send(new Gallefen.Apps.Taobao.Protocol.SendOrderCell()));
            Assert.Throws<System.Net.Sockets.SocketException>(() => client.Connect());
        }
    }
}
