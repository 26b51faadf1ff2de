/*
 * These tests cover RecognitionSettingsManager in three ways: falling back to embedded resources,
 * saving the client DMO path, and downloading settings from a local HTTP server. Each test passes
 * a different name to TestData.Options, so its cache files in the shared private data folder stay
 * apart from those of the other tests. The manager is used through static calls and Initialize is
 * called again in each test, so every test relies on its own Initialize call to set the state it
 * checks.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using TORDALOR.DMOManagement.Operations;

namespace TORDALOR.DMOManagement.Tests;

public class SettingsTests
{
    [Fact]
    public void Initialize_WithoutCache_UsesEmbeddedDefaults()
    {
        using var stop = new CancellationTokenSource();
        // The name "none" and the empty download root mean there is no cache file and nothing to
        // download, so only the embedded defaults can apply.
        RecognitionSettingsManager.Initialize(TestData.Options("none"), stop.Token);

        var defaults = JsonSerializer.Deserialize(TestData.ReadResource("RecognitionSettings.default.json"),
            JsonSourceGenerationContext.Default.RecognitionAutomationSettings)!;
        Assert.NotEmpty(defaults.DMOSetupRegistrySettings);
        Assert.Equal(defaults.DMOSetupRegistrySettings, RecognitionSettingsManager.GetAutomationSettings().DMOSetupRegistrySettings);
        Assert.Equal(TestData.ReadResource("SOD.DMOManagementService.config"), RecognitionSettingsManager.GetConfigurationOverrideContent());
        stop.Cancel();
    }

    [Fact]
    public void SetDMOPath_IsSavedAndReadBackByInitialize()
    {
        using var stop = new CancellationTokenSource();
        // No DMO path has been set at this point, so validation throws an ArgumentException or one
        // of its subtypes.
        Assert.ThrowsAny<ArgumentException>(() => RecognitionSettingsManager.GetClientSettings().ThrowIfInvalid());

        string clientSettingsFile = Path.Combine(Globals.PrivateDataPath, "ClientSettings.json");
        // The first path is saved and its file content captured. A second path then overwrites
        // both the file and the in-memory value, and the captured content is restored to the file.
        // Reading C: back after Initialize therefore shows that Initialize loads the file instead
        // of keeping the D: value held in memory.
        RecognitionSettingsManager.SetDMOPath(@"C:\DMO\SOD.exe");
        string saved = File.ReadAllText(clientSettingsFile);
        RecognitionSettingsManager.SetDMOPath(@"D:\Other\SOD.exe");
        File.WriteAllText(clientSettingsFile, saved);

        RecognitionSettingsManager.Initialize(TestData.Options("client"), stop.Token);

        Assert.Equal(@"C:\DMO\SOD.exe", RecognitionSettingsManager.GetClientSettings().DMOExePath);
        RecognitionSettingsManager.GetClientSettings().ThrowIfInvalid();
        stop.Cancel();
    }

    [Fact]
    public async Task Downloader_CachesServedFiles_AndKeepsThemOn404()
    {
        const string overrideContent = "<configuration><appSettings /></configuration>";
        // The keys are the cache file names from Options("download") with a leading slash, so a
        // request matches only if the downloader asks for the root URL plus the cache file name.
        var served = new Dictionary<string, string>
        {
            ["/RecognitionSettings.download.json"] = TestData.SettingsJson(s => s["WaitTimeBetweenJobs"] = "00:00:42"),
            ["/SOD.download.xml"] = overrideContent,
        };
        int port = FreePort();
        using var server = new HttpListener();
        server.Prefixes.Add($"http://127.0.0.1:{port}/");
        server.Start();
        int requests = 0;
        // This loop serves requests in the background; the lock guards the dictionary, which the
        // test clears while the loop may be reading it.
        _ = Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var context = await server.GetContextAsync();
                // The counter is incremented atomically because the test thread reads it while
                // this loop writes it.
                Interlocked.Increment(ref requests);
                lock (served)
                {
                    if (served.TryGetValue(context.Request.Url!.AbsolutePath, out var body))
                    {
                        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
                }
                context.Response.Close();
            }
        });

        using var stop = new CancellationTokenSource();
        RecognitionSettingsManager.Initialize(TestData.Options("download", $"http://127.0.0.1:{port}/"), stop.Token);

        // 42 seconds is not the embedded default, so seeing it together with the override text
        // proves both downloads were applied.
        await TestData.WaitUntil(() =>
            RecognitionSettingsManager.GetAutomationSettings().WaitTimeBetweenJobs == TimeSpan.FromSeconds(42)
            && RecognitionSettingsManager.GetConfigurationOverrideContent() == overrideContent);
        Assert.True(File.Exists(Path.Combine(Globals.PrivateDataPath, "RecognitionSettings.download.json")));

        lock (served)
        {
            served.Clear();
        }
        int before = requests;
        // Waiting for four more requests means, with a 100 ms interval, that several download
        // attempts have now received only 404 responses.
        await TestData.WaitUntil(() => requests >= before + 4);

        // The earlier values are still in place, so a 404 does not clear the settings or the
        // cached content.
        Assert.Equal(TimeSpan.FromSeconds(42), RecognitionSettingsManager.GetAutomationSettings().WaitTimeBetweenJobs);
        Assert.Equal(overrideContent, RecognitionSettingsManager.GetConfigurationOverrideContent());
        stop.Cancel();
    }

    private static int FreePort()
    {
        // Port 0 makes the operating system pick a free port, which is read back and then released
        // for HttpListener to use.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}
