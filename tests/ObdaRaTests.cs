using System.Linq;
using Microsoft.Win32;
using NorvaLor;
using System.Windows.Forms;
using ObdaRa.Licensing;
using ObdaRa.Utils;
using ObdaRa.utils.UI;
using RallaLix.Model.utils.UI;
using Xunit;

public class ObdaRaTests
{
    [Fact]
    public void OptionsSavedAreReadBackFromTheirFile()
    {
        TestEnvironment.Configure();
        Options options = Options.Initialize();
        string port = options.Port;
        try
        {
            options.Retries_Num = "5";
            options.Port = "7001";
            options.EnableFireWall = false;
            options.SaveOptions();
            options.Dispose();

            options = Options.Initialize();
            Assert.Equal("5", options.Retries_Num);
            Assert.Equal("7001", options.Port);
            Assert.False(options.EnableFireWall);
        }
        finally
        {
            options.Port = port;
            options.EnableFireWall = true;
            options.SaveOptions();
        }
    }

    /// <summary>
    /// With proxy detection on, the browser's proxy (the user's Internet Settings) is taken; an
    /// entry may name a host with no port.
    /// </summary>
    [Fact]
    public void OptionsTakeABrowserProxyEntryWithNoPort()
    {
        TestEnvironment.Configure();
        var internet = Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings");
        var leaf = Registry.CurrentUser.CreateSubKey(LeafBaseRegistry.KEY_LEAFCLIENT);
        object before = leaf.GetValue(LeafBaseRegistry.VAL_ENABLEPROXY);
        internet.SetValue("ProxyEnable", 1);
        internet.SetValue("ProxyServer", "http=proxy;https=gate:443");
        leaf.SetValue(LeafBaseRegistry.VAL_ENABLEPROXY, "True");
        try
        {
            Options options = Options.Initialize();
            options.UpdateOptions();
            Assert.Equal("proxy", options.HttpProxyAddress);
            Assert.Equal(string.Empty, options.HttpProxyPort);
            Assert.Equal("443", options.HttpsProxyPort);
        }
        finally
        {
            internet.DeleteValue("ProxyEnable");
            internet.DeleteValue("ProxyServer");
            if (before == null) leaf.DeleteValue(LeafBaseRegistry.VAL_ENABLEPROXY); else leaf.SetValue(LeafBaseRegistry.VAL_ENABLEPROXY, before);
            internet.Close();
            leaf.Close();
            Options.Initialize().UpdateOptions();
        }
    }

    [Fact]
    public void OptionsDialogAndItsServerSettingsAreBuiltWithTheirResources()
    {
        TestEnvironment.Configure();
        new LeafModelBase.utils.UI.OptionsForm(Options.Initialize()).Dispose();
        new LeafModelBase.utils.UI.ServerSettings(Options.Initialize()).Dispose();
    }

    [Fact]
    public void CryptRoundTrip()
    {
        string cipher = Crypt.Encrypt_Symmetric("alice:secret", "pass phrase");
        Assert.NotEqual("alice:secret", cipher);
        Assert.Equal("alice:secret", Crypt.Decrypt_Symmetric(cipher, "pass phrase"));
        // A proxy account is no ASCII-only text.
        Assert.Equal("jörg:grüße", Crypt.Decrypt_Symmetric(Crypt.Encrypt_Symmetric("jörg:grüße", "pass phrase"), "pass phrase"));
    }

    /// <summary>
    /// The licence dialog shown the way every window is shown (SafetyWindowShower): Validate runs
    /// the licence check, the licence server refuses, and leaving the error page is no success.
    /// </summary>
    [Fact]
    public void LicenceCheckRefusedByTheServerIsNoSuccess()
    {
        var manager = new LicensingManager(new Leaf.Stubs.LicensingServer());
        var param = new ParamContainer(manager, "Licence", false);
        var timer = new Timer { Interval = 200 };
        int clicks = 0;
        timer.Tick += (s, e) =>
        {
            var form = Application.OpenForms.OfType<LicensingForm>().FirstOrDefault();
            if (form == null) return;
            Button validate = (Button)typeof(LicensingForm).GetField("btnCancel", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(form);
            if (clicks == 0 || (clicks == 1 && validate.Text == "Cancel"))
            {
                clicks++;
                validate.PerformClick();
            }
        };
        timer.Start();
        IDialogResultExt result = new SafetyWindowShower<LicensingForm>().Show(null, TypeIcon.None, null, new TaskDelegate(manager.Verify), param);
        timer.Stop();

        Assert.Equal(2, clicks);
        Assert.False(manager.CurrentLicensing.IsValid);
        Assert.NotEqual(DialogResult.Yes, result.DialogResult);
    }
}
