using System;
using System.IO;
using System.Runtime.InteropServices;
using RallaLix.Model.utils;
using Xunit;

/// <summary>
/// The Windows calls of RallaLix.Model reach their stand-ins in stubs/native (kernel32 through
/// RallaLix.Model.dll.config) rather than failing with DllNotFound/EntryPointNotFound.
/// </summary>
public class NativeStandInTests
{
    [Fact]
    public void CrashHandlerInstallsAndADumpThatCannotBeWrittenReportsFailure()
    {
        MiniDump.SetUnhandledExceptionFilter();
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".dmp");
        // The crash filter passes on the exception pointers it is given (Mono has no
        // Marshal.GetExceptionPointers for a zero pointer).
        IntPtr exceptionPointers = Marshal.AllocHGlobal(2 * IntPtr.Size);
        try
        {
            Assert.False(MiniDump.TryDump(path, MiniDumpType.Normal, exceptionPointers));
        }
        finally
        {
            Marshal.FreeHGlobal(exceptionPointers);
            File.Delete(path);
        }
    }

    [Fact]
    public void ShellLookupsFindNoSystemIconAndNoSchemeHandler()
    {
        TestEnvironment.Configure();
        Assert.Null(Configuration.Instance.GetSystemIcon(3, true));
        Assert.Equal(string.Empty, new FileAssociation("http").Get());
    }
}
