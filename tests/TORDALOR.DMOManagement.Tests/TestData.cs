/*
 * These helpers are shared by all the tests. Before any test runs, the module initializer points
 * the data folder at a new temporary directory. Settings JSON is built from the embedded defaults,
 * and Options gives each test its own cache file names. The assembly attribute runs the tests one
 * after another, because they share static managers and one data folder.
 */
using System.Runtime.CompilerServices;
using System.Text.Json.Nodes;
using TORDALOR.DMOManagement.Operations;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TORDALOR.DMOManagement.Tests;

internal static class TestData
{
    /// <summary>
    /// Globals resolve LocalApplicationData from XDG_DATA_HOME: every run gets its own folder.
    /// </summary>
    [ModuleInitializer]
    internal static void UseTemporaryDataFolder()
    {
        // The "dmo-tests-" prefix creates a new temporary directory on every run, so no state is
        // carried over from an earlier run.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("dmo-tests-").FullName);
        // The folder is created up front because tests write files into it directly with
        // File.WriteAllText.
        Directory.CreateDirectory(Globals.PrivateDataPath);
    }

    public static string ReadResource(string name)
    {
        // The resource name is the Operations assembly's Resources namespace plus the file name,
        // for example "RecognitionSettings.default.json".
        using var stream = typeof(RecognitionSettingsManager).Assembly.GetManifestResourceStream(
            "TORDALOR.DMOManagement.Operations.Resources." + name)!;
        return new StreamReader(stream).ReadToEnd();
    }

    /// <summary>
    /// The embedded default settings with some values changed.
    /// </summary>
    public static string SettingsJson(Action<JsonNode> change)
    {
        JsonNode settings = JsonNode.Parse(ReadResource("RecognitionSettings.default.json"))!;
        change(settings);
        return settings.ToJsonString();
    }

    /// <summary>
    /// A name of "queue" gives RecognitionSettings.queue.json and SOD.queue.xml. An empty root URL
    /// leaves downloading off, and the 100 ms interval keeps download tests short.
    /// </summary>
    public static RecognitionSettingsManagerOptions Options(string name, string downloadRootUrl = "") => new()
    {
        DownloadRootUrl = downloadRootUrl,
        DownloadInterval = TimeSpan.FromMilliseconds(100),
        AutomationSettingsCacheFileName = $"RecognitionSettings.{name}.json",
        ConfigurationOverrideCacheFileName = $"SOD.{name}.xml",
    };

    public static async Task WaitUntil(Func<bool> condition)
    {
        // The condition is polled every 50 ms. After 30 seconds the assertion fails the test
        // instead of letting it hang.
        for (var start = DateTime.UtcNow; !condition(); await Task.Delay(50))
        {
            Assert.True(DateTime.UtcNow - start < TimeSpan.FromSeconds(30), "condition not met in time");
        }
    }
}
