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
}
