/// <summary>
/// Exposes application configuration values plus helpers for console output, icon lookup and
/// resizing, and starting a browser or process; both start methods return success and hand back a
/// message through an out parameter. Being IDisposable, whoever holds it should dispose it.
/// </summary>
public interface IConfiguration : System.IDisposable {
    bool EXPECT100CONTINUE { get; }
    string FullAppName { get; }
    bool EnableConsole { get; }
    string InstallDir { get; }
    string ApplicationData { get; }
    NorvaLor.LeafRegistryManager LeafRegistry { get; }
    void ToConsole(string format, params string[] arg);
    System.Drawing.Icon GetSystemIcon(int index, bool largeIcon);
    System.Drawing.Icon GetIconNewSize(System.Drawing.Icon source, int newwidth, int newhight);
    bool StartIExplorer(string uri, out string message);
    bool StartProcess(System.Diagnostics.ProcessStartInfo info, out string message);
}
