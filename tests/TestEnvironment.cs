using System;
using System.IO;
using ObdaRa.Utils;
using Utils.Utils;

/// <summary>
/// The configuration the program sets up at start, made once for the whole test run: the client's
/// LeafConfiguration (the most derived one, with the user database), its per-user data (database,
/// options, the users' folders) in a folder of this run rather than the user's own.
/// </summary>
static class TestEnvironment
{
    static readonly object sync = new object();

    public static void Configure()
    {
        lock (sync)
        {
            if (LeafBaseConfiguration.Instance == null)
            {
                // One folder for the whole process (AppDomains made by tests share the environment).
                if (Environment.GetEnvironmentVariable("LEAF_TESTS_DATA") == null)
                {
                    string data = Path.Combine(Path.GetTempPath(), "leaf-tests-" + Guid.NewGuid().ToString("N"));
                    Environment.SetEnvironmentVariable("LEAF_TESTS_DATA", data);
                    Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
                }
                // The empty database file the installer leaves, already where the first start
                // moves it to.
                string db = Path.Combine(Environment.GetEnvironmentVariable("LEAF_TESTS_DATA"), LeafBaseConfiguration.LeafEnvironment,
                    LeafBaseConfiguration.DataDirName, RallaLix.Model.Properties.Settings.Default.DBName);
                Directory.CreateDirectory(Path.GetDirectoryName(db));
                if (!File.Exists(db))
                    File.Create(db).Dispose();
                // The registry read-only, as before: what the tests do leaves the user's own settings
                // (last user, automatic login) alone.
                NorvaLor.LeafRegistryManager.Initialize(false);
                LeafConfiguration.Initialize("tests", string.Empty);
            }
        }
    }

    /// <summary>
    /// DBConnection (set once per process) on a new, empty database file: it is created with the
    /// schema (hstorage.sql) on first open, as on a first start.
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
