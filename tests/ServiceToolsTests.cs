using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AddIn.Leaf.ColumnProvader;
using AddIn.Leaf.Explorer.Extension.Import;
using Leaf.Controls;
using LeafComService;
using ObdaRa.Utils;
using RallaLix.Model.utils;
using Xunit;
using Timer = System.Windows.Forms.Timer;

/// <summary>
/// The helper tools: the link runner (014 lnscrunner), the installer helper's command line
/// (011 LeafRegasm) and the Explorer column handler (005 AddInLeaf).
/// </summary>
public class ServiceToolsTests
{
    public ServiceToolsTests()
    {
        TestEnvironment.Configure();
    }

    static void RunLink(string path)
    {
        // Main is non-public and runs on this thread, so its windows are handled by the timer and
        // idle scans.
        typeof(lnscrunner.Run).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { new[] { path } });
    }

    [Fact]
    public void LinkRunnerOpensTheTargetOfALinkItDecryptsAndLogsOneItCannot()
    {
        string folder = Path.Combine(Path.GetTempPath(), "leaf-links-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        new LinkCreater(folder, "good", "Ann's share", Crypt.Encrypt_Symmetric("ann:secret", Configuration.CryptPswd), "ann", "leaf://5.0.0.7/share").Save();
        // This key cannot be decrypted, so the link is only logged.
        new LinkCreater(folder, "bad", "Ann's share", "not a key", "ann", "leaf://5.0.0.7/share").Save();

        // The windows of the service object, in the order they open; each is closed or declined.
        List<string> shown = new List<string>();
        Timer timer = new Timer { Interval = 100 };
        // The window may open and close between two ticks, so the forms are also looked at
        // whenever the message loop goes idle.
        EventHandler scan = delegate
        {
            // The list is copied because closing forms changes OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
            {
                // Each progress caption is recorded once and the window is left open. Message and
                // question windows are closed.
                if (form is ProgressForm && !shown.Contains(form.Text))
                    shown.Add(form.Text);
                else if (form is MessageForm)
                    form.Close();
                else if (form is QuestionForm)
                    form.Close();
            }
        };
        timer.Tick += scan;
        Application.Idle += scan;

        // With no client running the service would start the install folder's Leaf.exe: here no
        // install folder is written (as before the installer runs), so it is the working folder.
        var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(NorvaLor.LeafBaseRegistry.KEY_LEAFCLIENT);
        object installDir = key.GetValue(NorvaLor.LeafBaseRegistry.VAL_INSTALLDIR);
        // The value is saved first and restored in finally. Passing false means no error if it is
        // absent.
        key.DeleteValue(NorvaLor.LeafBaseRegistry.VAL_INSTALLDIR, false);
        string cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = folder;
        try
        {
            // The working folder holds no program, so the service's start attempt finds nothing to
            // run.
            Assert.False(File.Exists(Configuration.Instance.FullAppName));
            timer.Start();
            RunLink(Path.Combine(folder, "bad.lfe"));
            // The undecryptable link opens no progress window.
            Assert.Empty(shown);
            RunLink(Path.Combine(folder, "good.lfe"));
        }
        finally
        {
            // Application.Idle is static, so the handler must be removed or it would keep scanning
            // in later tests.
            Application.Idle -= scan;
            timer.Dispose();
            Environment.CurrentDirectory = cwd;
            if (installDir != null) key.SetValue(NorvaLor.LeafBaseRegistry.VAL_INSTALLDIR, installDir);
            key.Close();
        }

        // This is asserted after the finally block, so the registry and working folder are
        // restored even if it fails.
        Assert.Equal(NorvaLor.Properties.Settings.Default.INITIALIZING_CAPTION, shown.First());
    }

    [Fact]
    public void LeafRegasmSplitsItsCommandLineIntoTasksAndParameters()
    {
        Type reg = Type.GetType("LeafRegasm.Reg, LeafRegasm", true);
        MethodInfo parse = reg.GetMethod("ParsArgs", BindingFlags.NonPublic | BindingFlags.Static);

        // Tokens are split on spaces. A token ending in ";" closes a task's parameters, and
        // "Bar.dll" falls after that and before /regsvr32, so it goes to regsvr32. File names come
        // back quoted.
        Dictionary<string, List<string>> tasks = (Dictionary<string, List<string>>)parse.Invoke(null,
            new object[] { "/regasm /codebase Foo.dll; Bar.dll /regsvr32; /netadptreg /ip=5.0.0.9 /metric=10;".Split(' ') });
        Assert.Equal(3, tasks.Count);
        Assert.Equal(new[] { "/codebase \"Foo.dll\"" }, tasks["regasm"]);
        Assert.Equal(new[] { "\"Bar.dll\"" }, tasks["regsvr32"]);
        // The netadptreg parameters stay one unquoted string for ParsParams.
        Assert.Equal(new[] { "/ip=5.0.0.9 /metric=10" }, tasks["netadptreg"]);
        // No arguments: no task, and no format error.
        Assert.Empty((Dictionary<string, List<string>>)parse.Invoke(null, new object[] { new string[0] }));

        // ParsParams fills the static defaultprms, which is read back by reflection.
        reg.GetMethod("ParsParams", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { tasks["netadptreg"][0] });
        Dictionary<string, string> parameters = (Dictionary<string, string>)reg.GetField("defaultprms", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Equal("5.0.0.9", parameters["ip"]);
        Assert.Equal("10", parameters["metric"]);
    }

    [Fact]
    public void ColumnHandlerGivesThreeTextColumnsAndAnswersOnlyForLinkFiles()
    {
        LeafColumnHandler handler = new LeafColumnHandler();
        Guid fmtid = typeof(LeafColumnHandler).GUID;

        List<string> titles = new List<string>();
        SHCOLUMNINFO info;
        // GetColumnInfo returns 0 for each column and non-zero past the last, which ends the loop.
        for (int i = 0; handler.GetColumnInfo(i, out info) == 0; i++)
        {
            Assert.Equal(fmtid, info.scid.fmtid);
            // The pid equals the column's index.
            Assert.Equal((uint)i, info.scid.pid);
            Assert.Equal((ushort)tag_inner_VARENUM.VT_BSTR, info.vt);
            Assert.Equal(SHCOLSTATE.TYPE_STR, info.csFlags);
            titles.Add(info.wszTitle);
        }
        Assert.Equal(new[] { "Leaf Folder", "Leaf Network", "Leaf User" }, titles);

        // pid 2 is the third column, "Leaf User".
        LPCSHCOLUMNID column = new LPCSHCOLUMNID { fmtid = fmtid, pid = 2 };
        LPCSHCOLUMNDATA link = new LPCSHCOLUMNDATA { dwFileAttributes = (uint)FileAttributes.Archive, pwszExt = ".lnk", wszFile = @"C:\share\a.lnk" };
        object data;
        Assert.Equal(0, handler.GetItemData(column, link, out data));
        // A plain link with no Leaf data still gets an empty string.
        Assert.Equal("", data);
        // A different fmtid gets 1 (S_FALSE) and no data.
        Assert.Equal(1, handler.GetItemData(new LPCSHCOLUMNID { fmtid = Guid.NewGuid(), pid = 2 }, link, out data));
        // A folder named .lnk and a .txt file are both refused.
        Assert.Equal(1, handler.GetItemData(column,
            new LPCSHCOLUMNDATA { dwFileAttributes = (uint)FileAttributes.Directory, pwszExt = ".lnk", wszFile = @"C:\share\b.lnk" }, out data));
        Assert.Equal(1, handler.GetItemData(column,
            new LPCSHCOLUMNDATA { dwFileAttributes = (uint)FileAttributes.Archive, pwszExt = ".txt", wszFile = @"C:\share\c.txt" }, out data));
    }
}
