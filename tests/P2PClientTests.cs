using p2pclient;
using Xunit;

public class P2PClientTests
{
    [Fact]
    public void GetInstanceReturnsTheOneManager()
    {
        Assert.Same(P2PClientManager.GetInstance(), P2PClientManager.GetInstance());
    }
}
