using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using p2pclient;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The engine stand-in (stubs/native/lnp2pnative.c) driven through P2PClientManager as 002
    /// wraps it. The engine is one per process, so the whole session runs in one test, and the
    /// collection keeps other engine tests from running beside it.
    /// </summary>
    [Collection("engine")]
    public class P2PEngineTests
    {
        /// <summary>
        /// Each test gets a new instance, so the lists start empty.
        /// </summary>
        private readonly List<string> events = new List<string>();
        private readonly List<string> packets = new List<string>();

        [Fact]
        public void SessionStartsOpensRoutesClosesAndStops()
        {
            // The delegates live in locals that are used again at the end (GC.KeepAlive), so the
            // native function pointers stay valid for the whole session.
            var listener = new P2PListener(
                (id, s) => events.Add("license_error"),
                (p, c, e, a) => events.Add("new_connection " + p),
                (p, c) => events.Add("close_connection " + p + " " + c),
                () => events.Add("lost_server"),
                () => events.Add("restore_server"),
                f => events.Add("terminate " + f),
                () => events.Add("terminated"));
            var adapter = new P2PAdapterListener(
                () => events.Add("opened"),
                (ip, mask, gw, metric) => true,
                () => events.Add("closed"));
            var progress = new List<string>();
            var handler = new P2PConnPgrsHandler(
                () => progress.Add("new_try"),
                max => progress.Add("max " + max),
                () => progress.Add("next"),
                () => progress.Add("done"),
                (cls, code, s) => progress.Add("error " + s),
                () => progress.Add("encryption_none"),
                e => progress.Add("encryption_error"),
                () => progress.Add("connected"));
            IncomingPacketProc inPkt = (buf, n, peer) =>
            {
                var data = new byte[n];
                Marshal.Copy(buf, data, 0, n);
                packets.Add(peer + ":" + BitConverter.ToString(data));
            };

            // The one engine of the process.
            P2PClientManager mgr = P2PClientManager.GetInstance();
            try
            {
                // A negative result from Init means the engine did not start.
                Assert.True(mgr.Init() >= 0);
                // PEER_HOST sets this client's own address, read back by GetIp() after Start.
                P2PClientManager.SetParam(P2PClientManager.PARAM_PEER_HOST, "10.11.12.13");
                P2PClientManager.SetParam(P2PClientManager.PARAM_DEBUG, P2PClientManager.DEBUG_NONE);
                mgr.SetP2PParam(P2PClientManager.P2PPARAM_ENCRYPTION, 0);

                // The adapter's opened callback is checked at once, so Start delivers it before it
                // returns.
                Assert.Equal(0, mgr.Start("me", "secret", listener, adapter));
                Assert.Contains("opened", events);
                Assert.Equal("10.11.12.13", mgr.GetIp());

                // An open connection to a peer at a known address: progress up to connected, and
                // a tunnel IP while it is up.
                mgr.SetP2PParam("peer_ip_alice", "127.0.0.2");
                Assert.Equal(0, mgr.OpenConn("alice", handler));
                // Progress callbacks have all arrived by the time OpenConn returns, starting with
                // new_try.
                Assert.Equal("new_try", progress[0]);
                Assert.Contains("done", progress);
                Assert.Equal("connected", progress[progress.Count - 1]);
                Assert.False(string.IsNullOrEmpty(mgr.GetIp("alice")));
                Assert.True(string.IsNullOrEmpty(mgr.GetIp("bob")));

                Assert.Equal(0, mgr.CloseConn("alice"));
                // An unnamed connection is reported with an empty name after the space.
                Assert.Contains("close_connection alice ", events);
                Assert.True(string.IsNullOrEmpty(mgr.GetIp("alice")));

                // A named connection, with the tunnel IP given by parameter.
                progress.Clear();
                // For bob, peer_ip_ gives the tunnel IP that GetIp returns.
                mgr.SetP2PParam("peer_ip_bob", "10.0.0.7");
                Assert.Equal(0, mgr.OpenNamedConn("bob", "share1", handler));
                Assert.Equal("connected", progress[progress.Count - 1]);
                Assert.Equal("10.0.0.7", mgr.GetIp("bob"));

                // Route rules: a packet to our own name reaches the inbound rule's callback once;
                // one to a peer with no open connection is dropped; with the rules switched off
                // nothing arrives.
                mgr.AddRouteRule(null, 0, P2PClientManager.ROUTER_PEER_IP, 80, P2PClientManager.PROTOCOL_TCP,
                    P2PClientManager.ROUTER_OUTDIRECTION, "me");
                mgr.AddRouteRule("0.0.0.1", 3074, "255.255.255.255", 0, P2PClientManager.PROTOCOL_UDP,
                    P2PClientManager.ROUTER_INDIRECTION, "me", inPkt);
                mgr.AddRouteRule("0.0.0.1", 3074, "0.0.0.1", 3074, P2PClientManager.PROTOCOL_UDP,
                    P2PClientManager.ROUTER_INDIRECTION, "me", inPkt);
                mgr.ApplyRouteRules(true);
                mgr.SendP2PPkt("me", new byte[] { 1, 2, 3 }, 3);
                mgr.SendP2PPkt("carol", new byte[] { 4, 5 }, 2);
                // The packet matches both inbound rules but arrives only once; the one for carol
                // is not delivered.
                Assert.Equal(new[] { "me:01-02-03" }, packets);
                mgr.ApplyRouteRules(false);
                mgr.SendP2PPkt("me", new byte[] { 6 }, 1);
                Assert.Single(packets);
                mgr.ApplyRouteRules(true);

                var buf = new byte[] { 9, 9 };
                // The buffer is left as given.
                mgr.RecvP2PPkt("me", buf, buf.Length);
                Assert.Equal(new byte[] { 9, 9 }, buf);

                Assert.Equal(0, mgr.DelRouteRule("0.0.0.1", 3074, "255.255.255.255", 0, P2PClientManager.PROTOCOL_UDP,
                    P2PClientManager.ROUTER_INDIRECTION, "me"));
                Assert.Equal(0, mgr.DelRouteRule("0.0.0.1", 3074, "0.0.0.1", 3074, P2PClientManager.PROTOCOL_UDP,
                    P2PClientManager.ROUTER_INDIRECTION, "me"));
                // Deleting a rule that is already gone returns non-zero.
                Assert.NotEqual(0, mgr.DelRouteRule("0.0.0.1", 3074, "0.0.0.1", 3074, P2PClientManager.PROTOCOL_UDP,
                    P2PClientManager.ROUTER_INDIRECTION, "me"));
                // With no inbound rule left, nothing is delivered.
                mgr.SendP2PPkt("me", new byte[] { 7 }, 1);
                Assert.Single(packets);
                mgr.DelRouteRule(null, 0, P2PClientManager.ROUTER_PEER_IP, 80, P2PClientManager.PROTOCOL_TCP,
                    P2PClientManager.ROUTER_OUTDIRECTION, "me");

                // Stop closes the named connection that is still open and reports terminated last.
                mgr.Stop();
                Assert.Contains("close_connection bob share1", events);
                Assert.Equal("terminated", events[events.Count - 1]);
            }
            finally
            {
                // Stop runs again here even after a successful stop, so the engine ends stopped
                // whichever way the test went.
                mgr.Stop();
                // Cleared so the next test does not inherit PEER_HOST or the peer addresses.
                P2PClientManager.CleanupParam();
                mgr.Destroy();
                // The delegates stay reachable up to here, past the last native call that could
                // use them.
                GC.KeepAlive(listener);
                GC.KeepAlive(adapter);
                GC.KeepAlive(handler);
                GC.KeepAlive(inPkt);
            }
        }

        [Fact]
        public void OwnIpComesFromTheMachineWhenNoParameterIsSet()
        {
            // Null callbacks are passed; this test checks only the address.
            var adapter = new P2PAdapterListener(null, null, null);
            var listener = new P2PListener(null, null, null, null, null, null, null);
            P2PClientManager mgr = P2PClientManager.GetInstance();
            try
            {
                // Cleared before Init, so no PEER_HOST left by another test supplies the address.
                P2PClientManager.CleanupParam();
                Assert.True(mgr.Init() >= 0);
                Assert.Equal(0, mgr.Start("me", "pw", listener, adapter));
                // With LEAF_P2P_IP set, the address comes from it and is only checked to be
                // non-empty.
                if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LEAF_P2P_IP")))
                    Assert.Equal("127.0.0.1", mgr.GetIp());
                else
                    Assert.False(string.IsNullOrEmpty(mgr.GetIp()));
            }
            finally
            {
                mgr.Stop();
                mgr.Destroy();
            }
        }
    }
}
