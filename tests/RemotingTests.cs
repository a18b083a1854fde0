using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Leaf.Controls;
using LeafClient;
using LeafClient.CalmeTrovc;
using LeafClient.ui;
using LeafComService;
using Microsoft.Win32;
using ObdaRa.Utils;
using RallaLix.Model.utils;
using Utils.Utils;
using Xunit;
using Published = LeafClient.Services.LeafService.LeafClient;
using Settings = NorvaLor.Properties.Settings;
using Timer = System.Windows.Forms.Timer;

/// <summary>
/// The running client's remote-control object (003 LeafService) published by the client's own
/// code at the registry's RemObj_URL, reached over .NET Remoting by the link runner (014) through
/// the service object (006 RallaLixService), by the service object's commands and by a second
/// start of the client.
/// </summary>
public class RemotingTests
{
    const string DefaultUser = @"HKEY_USERS\.DEFAULT\SOFTWARE\ZalnoRix";

    [Fact]
    public void ALinkACommandAndASecondStartReachTheRunningClient()
    {
        using (new ClientTests.Client())
        {
            string user = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
            Assert.True(new CalmeTroervice().signup(new Contact { username = user, fname = "Ann", lname = "Lee", email = "ann@example.org" }, "secret1"));
            string folder = Path.Combine(Path.GetTempPath(), "leaf-remoting-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            new LinkCreater(folder, "ann", "Ann's share", Crypt.Encrypt_Symmetric(user + ":secret1", Configuration.CryptPswd), user, "leaf://5.0.0.7/share").Save();

            // The client's address on a free port of 127.0.0.1 (the value is put back after).
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            object url = Registry.GetValue(DefaultUser, "RemObj_URL", null);
            Registry.SetValue(DefaultUser, "RemObj_URL", string.Format("http://127.0.0.1:{0}/RallaLix.LeafService", port));

            // The main window as Main makes it (LeafClientApp.MainWindow), started by the service:
            // hidden, no login window.
            SplashManager splash = (SplashManager)typeof(LeafClientApp).GetField("splashmgr", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            LeafClientApp.StartAppType = StartAppType.SilentMode;
            MainForm form = new MainForm();
            // With no client answering, the service object would start the install folder's Leaf.exe.
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            Timer responder = null;
            try
            {
                Assert.True(form.IsInitialized(splash));
                form.Show();
                ClientTests.Pump(() => form.IsLoaded);
                Published.Publish();

                // The user at the other programs' windows: Yes to each question, OK to each message.
                List<string> said = new List<string>();
                responder = new Timer { Interval = 100 };
                responder.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && (f is QuestionForm || f is MessageForm)).ToList())
                    {
                        said.Add(ClientTests.Find(f, "lblMessage").Text);
                        if (f is QuestionForm)
                            ((IButtonControl)f.AcceptButton).PerformClick();
                        else
                            f.Close();
                    }
                };
                responder.Start();

                // The link signs the client in as its owner, then asks to connect to 5.0.0.7,
                // which no network of the new user holds.
                typeof(lnscrunner.Run).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { Path.Combine(folder, "ann.lfe") } });
                Assert.Equal(new[] { Settings.Default.WOULD_YOU_LIKE_TO_LOGIN, Settings.Default.WOULD_YOU_LIKE_TO_CONNECT, Settings.Default.COULD_NOT_CONNECT }, said);
                Assert.Equal(DISPLAY_MODE.Application, form.DISPLAY_MODE);
                Assert.Equal(user, LeafConfiguration.Instance.UserSettings.Name);

                using (RallaLixService service = new RallaLixService())
                {
                    object command = null;
                    service.ActiveXDalvaViaServiceEvents.DalvaViaServiceEvents += (c, s) => command = c;
                    Assert.Equal(string.Empty, service.RunCommand("leaf:?getpeers"));
                    Assert.Equal("getpeers", command);
                }

                // A second start: the running client shows its window and says it runs.
                said.Clear();
                Thread second = new Thread(() => Published.ShowCurrentClient("Leaf.exe")) { IsBackground = true };
                second.Start();
                ClientTests.Pump(() => !second.IsAlive);
                Assert.True(form.Visible);
                Assert.Equal(new[] { string.Format(Settings.Default.LEAF_ALREADY_RUNNING, "Leaf.exe") }, said);

                bool closed = false;
                form.Closed += delegate { closed = true; };
                using (RallaLixService service = new RallaLixService())
                    Assert.Equal(true, service.RunCommand("leaf:?shutdownleaf"));
                ClientTests.Pump(() => closed);
                Assert.True(closed);
            }
            finally
            {
                if (responder != null)
                    responder.Dispose();
                Published.Unpublish();
                Environment.CurrentDirectory = cwd;
                LeafClientApp.StartAppType = StartAppType.Normal;
                splash.SetMainWindow(null);
                form.Dispose();
                if (url == null)
                    using (RegistryKey key = Registry.Users.OpenSubKey(@".DEFAULT\SOFTWARE\ZalnoRix", true))
                        key.DeleteValue("RemObj_URL", false);
                else
                    Registry.SetValue(DefaultUser, "RemObj_URL", url);
                Directory.Delete(folder, true);
            }
        }
    }
}
