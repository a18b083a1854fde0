using System;
using System.IO;
using ObdaRa.Utils;

/// <summary>
/// The configuration the program sets up at start, made once for the whole test run.
/// </summary>
static class TestEnvironment
{
    static readonly object sync = new object();

    public static void Configure()
    {
        lock (sync)
        {
            if (LeafBaseConfiguration.Instance == null)
                LeafBaseConfiguration.Initialize("tests");
        }
    }

    /// <summary>
    /// DBConnection (set once per process) on a database file that does not exist yet: it is created
    /// with the schema (hstorage.sql) on first open, as on a first start.
    /// </summary>
    public static void ConfigureDatabase()
    {
        // DBConnection logs its failures through LeafBaseConfiguration.Instance, as in the program.
        Configure();
        lock (sync)
        {
            if (DBConnection.Instance != null)
                return;
            string data = Path.Combine(Path.GetTempPath(), "leaf-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(data);
            DBConnection.Initialize(Path.Combine(data, RallaLix.Model.Properties.Settings.Default.DBName));
        }
    }
}
