using System;
using System.IO;
using Leaf.PacketRoutingPlugin;
using Leaf.RouteRuleManager;
using LeafPluginManager.p2p.Plugin;
using MivoRia.p2p.Share;
using p2pclient;
using Xunit;

/// <summary>
/// The route rules of the shares (013), the Xbox plug-in (010) and the p2p plug-in manager, over
/// the native engine stand-in: a rule exists when P2PClientManager.DelRouteRule finds it (0) and
/// is gone when it does not (-1). The engine is one per process, hence the collection.
/// </summary>
[Collection("engine")]
public class RoutingTests : IDisposable
{
    readonly P2PClientManager engine = P2PClientManager.GetInstance();
    readonly P2PListener listener = new P2PListener(null, null, null, null, null, null, null);
    readonly P2PAdapterListener adapter = new P2PAdapterListener(null, null, null);

    /// <summary>
    /// This side is "me", with a connection open to "alice" at 127.0.0.2 (so alice has a tunnel IP).
    /// </summary>
    public RoutingTests()
    {
        TestEnvironment.Configure();
        Assert.True(engine.Init() >= 0);
        Assert.Equal(0, engine.Start("me", "pw", listener, adapter));
        engine.SetP2PParam("peer_ip_alice", "127.0.0.2");
        Assert.Equal(0, engine.OpenConn("alice", new P2PConnPgrsHandler()));
    }

    public void Dispose()
    {
        engine.Stop();
        engine.SetP2PParam("peer_ip_alice", null);
        engine.Destroy();
    }

    int DelRule(string src, int srcPort, string dst, int dstPort, int protocol, int direction, string peer)
    {
        return engine.DelRouteRule(src, srcPort, dst, dstPort, protocol, direction, peer);
    }

    [Fact]
    public void RouteRuleManagerAddsAndRemovesRulesThroughTheEngine()
    {
        RouteRuleManager manager = new RouteRuleManager(engine);
        Assert.False(manager.Disabled("alice"));
        Assert.True(manager.Disabled("bob"));

        // In: from the peer to the port, TCP and UDP; out (VPN): to the peer, any protocol.
        manager.AddRouteRule("alice", 445, true, false);
        manager.AddRouteRule("alice", 0, false, true);
        Assert.Equal(0, DelRule(P2PClientManager.ROUTER_PEER_IP, 0, null, 445, P2PClientManager.PROTOCOL_TCP, P2PClientManager.ROUTER_INDIRECTION, "alice"));
        Assert.Equal(0, DelRule(null, 0, P2PClientManager.ROUTER_PEER_IP, 0, 0, P2PClientManager.ROUTER_OUTDIRECTION, "alice"));

        manager.DelRouteRule("alice", 445, true, false);
        Assert.Equal(-1, DelRule(P2PClientManager.ROUTER_PEER_IP, 0, null, 445, P2PClientManager.PROTOCOL_UDP, P2PClientManager.ROUTER_INDIRECTION, "alice"));
    }

    [Fact]
    public void FileRuleStaysUntilItsLastNetworkIsTurnedOff()
    {
        FileRouteRule rules = new FileRouteRule(new RouteRuleManager(engine));
        rules.SetRouteRule("alice", "net1", true, true);
        // Turning off a network alice was never allowed in leaves net1's rule in place.
        rules.SetRouteRule("alice", "net2", false, true);
        Assert.Equal(0, DelRule(P2PClientManager.ROUTER_PEER_IP, 0, null, FileRouteRule.FILE_SHARING_PORT, P2PClientManager.PROTOCOL_TCP, P2PClientManager.ROUTER_INDIRECTION, "alice"));

        rules.SetRouteRule("alice", "net1", false, true);
        Assert.Equal(-1, DelRule(P2PClientManager.ROUTER_PEER_IP, 0, null, FileRouteRule.FILE_SHARING_PORT, P2PClientManager.PROTOCOL_UDP, P2PClientManager.ROUTER_INDIRECTION, "alice"));
    }

    [Fact]
    public void XboxPluginIsLoadedFromTheInstallFolderAndOpensTheShare()
    {
        string installDir = Path.GetDirectoryName(typeof(PacketRouter).Assembly.Location);
        PluginManager plugins = new PluginManager(installDir, engine);
        plugins.Init();
        Plugin xbox = plugins.getPluginByName("XBox");
        Assert.IsType<PacketRouter>(xbox);
        Assert.Same(engine, xbox.P2PCliMgr);
        Assert.Null(plugins.getPluginByName("Chat"));

        XboxRuleManager manager = new XboxRuleManager(engine, plugins);
        XboxShare share = new XboxShare { NetId = "net1", Alias = "Xbox_LeafNetworks" };
        manager.OpenShare("alice", share, true);
        Assert.Equal(0, DelRule("0.0.0.1", 3074, "255.255.255.255", 0, P2PClientManager.PROTOCOL_UDP, P2PClientManager.ROUTER_OUTDIRECTION, "alice"));
        manager.CloseShare("alice", share, true);
        Assert.Equal(-1, DelRule("0.0.0.1", 3074, "0.0.0.1", 3074, P2PClientManager.PROTOCOL_UDP, P2PClientManager.ROUTER_INDIRECTION, "alice"));
        plugins.Destroy();
    }
}

/// <summary>
/// The filter PacketRouter.Begin sets up: UDP from 0.0.0.1.
/// </summary>
public class PacketRoutingFilterTests
{
    /// <summary>
    /// An Ethernet frame with an IPv4 header (20 bytes) and a UDP (8 bytes) or TCP (20 bytes)
    /// header, then the payload; the UDP length field says udpLength.
    /// </summary>
    static byte[] Frame(byte protocol, int payload, int udpLength)
    {
        int transport = protocol == 17 ? 8 : 20;
        byte[] f = new byte[14 + 20 + transport + payload];
        f[12] = 0x08;                       // IPv4
        f[14] = 0x45;                       // version 4, 5 words
        f[14 + 9] = protocol;
        f[14 + 12] = 0; f[14 + 13] = 0; f[14 + 14] = 0; f[14 + 15] = 1;                // 0.0.0.1
        f[14 + 16] = 255; f[14 + 17] = 255; f[14 + 18] = 255; f[14 + 19] = 255;        // broadcast
        f[34] = 3074 >> 8; f[35] = 3074 & 0xFF; f[36] = 3074 >> 8; f[37] = 3074 & 0xFF; // ports
        if (protocol == 17) { f[38] = (byte)(udpLength >> 8); f[39] = (byte)udpLength; }
        else f[34 + 12] = 0x50;             // TCP header of 5 words
        return f;
    }

    [Fact]
    public void AcceptsSystemLinkUdpAndRefusesTcpAndCutUdp()
    {
        PacketRoutingFilter filter = new PacketRoutingFilter();
        filter.setProtocol("udp");
        filter.setSourceIPAddress("0.0.0.1");
        filter.setOperand("and");
        Assert.False(filter.isPacketValid(Frame(17, 4, 12)));
        filter.activate();

        Assert.True(filter.isPacketValid(Frame(17, 4, 12)));
        Assert.False(filter.isPacketValid(Frame(6, 4, 0)));
        // A datagram longer than what was captured (300 bytes said, 12 there) is not taken.
        Assert.False(filter.isPacketValid(Frame(17, 4, 300)));
    }
}
