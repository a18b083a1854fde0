using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using NorvaLor;
using RallaLix.Model.utils;
using Xunit;
using ModelSettings = RallaLix.Model.Properties.Settings;

public class ModelTests
{
    [Fact]
    public void P2PSettingsListIsReadIntoSettings()
    {
        var list = new StringCollection { "Name:encryption", "Value:1", "Type:0", "Name:num_connection_tries", "Value:3", "Type:1" };
        var settings = new P2PConfigSettings(list);
        Assert.Equal(string.Empty, settings.Error);
        Assert.Equal(2, settings.P2PSettings.Count);
        Assert.Equal("num_connection_tries", settings.P2PSettings[1].Name);
        Assert.Equal("3", settings.P2PSettings[1].Value);
        Assert.Equal(1, settings.P2PSettings[1].Type);
    }

    [Fact]
    public void P2PSettingsListWithAStrayLineReportsTheError()
    {
        var list = new StringCollection { "Value:1", "Type:0", "Name:encryption", "Value:1", "Type:0" };
        var settings = new P2PConfigSettings(list);
        Assert.Equal(NorvaLor.Properties.Settings.Default.P2P_CONFIG_ERROR, settings.Error);
        Assert.Single(settings.P2PSettings);
    }

    [Fact]
    public void LinkFileWrittenIsReadBack()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            new LinkCreater(dir, "share", "My share", "cipher==", "alice", @"\\10.0.0.2\docs").Save();
            var link = new LinkCreater(dir, "share");
            link.Read();
            Assert.Equal("My share", link.Description);
            Assert.Equal("cipher==", link.Owner);
            Assert.Equal("alice", link.UserId);
            Assert.Equal(@"\\10.0.0.2\docs", link.Target);
            Assert.True(link.Exists("alice"));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void CommandUrlIsParsedIntoItsParameters()
    {
        var d = StringUtils.ParseURL("leaf:?" + ModelSettings.Default.StartLeaf + "&" + ModelSettings.Default.UserName + "=bob&" + ModelSettings.Default.Password + "=secret");
        Assert.True(d.ContainsKey(ModelSettings.Default.StartLeaf));
        Assert.Equal("bob", d[ModelSettings.Default.UserName]);
        Assert.Equal("secret", d[ModelSettings.Default.Password]);
    }

    /// <summary>
    /// The version file is served on 127.0.0.1 at the address the test config gives LINK_VERSION_APP.
    /// </summary>
    [Fact]
    public void VersionCheckOffersAnUpdateOnlyForANewerVersion()
    {
        TestEnvironment.Configure();
        // What the installer writes: the installed version.
        var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(LeafBaseRegistry.KEY_LEAFCLIENT);
        object before = key.GetValue(LeafBaseRegistry.VAL_CURRENT_VERSION);
        key.SetValue(LeafBaseRegistry.VAL_CURRENT_VERSION, "2.0.1");
        NorvaLor.Properties.Settings.Default["LINK_VERSION_APP"] = "http://127.0.0.1:18731/version2.xml";
        var listener = new HttpListener();
        listener.Prefixes.Add(new Uri(NorvaLor.Properties.Settings.Default.LINK_VERSION_APP).GetLeftPart(UriPartial.Authority) + "/");
        listener.Start();
        string available = null;
        var server = new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var ctx = listener.GetContext();
                    byte[] body = Encoding.UTF8.GetBytes("<Version><Available>" + available + "</Available><Required>2.0.0</Required><Upgrade>3.0.0</Upgrade></Version>");
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
            }
            catch (HttpListenerException) { }
            catch (ObjectDisposedException) { }
        }) { IsBackground = true };
        server.Start();
        try
        {
            var manager = new AppUpdateManager();
            available = "2.0.2";
            Assert.Equal(UpdateState.UpdateAvailable, manager.CheckVersion(null, false, null));
            available = "2.0.1";
            Assert.Equal(UpdateState.Ok, manager.CheckVersion(null, false, null));
            // Parts compare as numbers: 2.0.10 is newer than 2.0.9.
            key.SetValue(LeafBaseRegistry.VAL_CURRENT_VERSION, "2.0.9");
            available = "2.0.10";
            Assert.Equal(UpdateState.UpdateAvailable, manager.CheckVersion(null, false, null));
        }
        finally
        {
            listener.Close();
            if (before == null) key.DeleteValue(LeafBaseRegistry.VAL_CURRENT_VERSION); else key.SetValue(LeafBaseRegistry.VAL_CURRENT_VERSION, before);
            key.Close();
        }
    }

    [Fact]
    public void AWorkerThreadAbortedIsReportedAbortedOnceItHasStopped()
    {
        TestEnvironment.Configure();
        var running = new ManualResetEvent(false);
        var worker = new ThreadHelper(() => { running.Set(); Thread.Sleep(Timeout.Infinite); }, 60000);
        worker.Start();
        running.WaitOne();
        worker.Abort();
        worker.Join();
        Assert.True(worker.IsThreadAborted);
    }
}
