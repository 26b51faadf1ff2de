/*
 * Keeps process-wide recognition settings: client settings holding the DMO path, automation
 * settings, and a configuration override document. Initialize must run first. It loads automation
 * settings from a cache file, or from an embedded default if that fails, then reads client
 * settings from a JSON file. It also starts a background loop that periodically downloads the
 * automation settings and the override from a root URL into the cache files. SetDMOPath replaces
 * and persists the client settings. Getters take read locks while updates take write locks.
 */
using System.Reflection;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Options passed to Initialize. The two cache file names also serve as the names downloaded
/// relative to DownloadRootUrl, and both embed SchemaVersion, so the defaults are
/// RecognitionSettings.V8.json and SOD.DMOManagementService.V8.xml.
/// </summary>
public class RecognitionSettingsManagerOptions
{
    public const string SectionName = nameof(RecognitionSettingsManager);

    /// <summary>
    /// Default wait between the end of one download round and the start of the next.
    /// </summary>
    private static readonly TimeSpan _DefaultAutomationSettingsDownloadInterval = TimeSpan.FromHours(1);

    private const string DefaultAutomationSettingsDownloadUrl = "https://cdn.vendor.example/fileadmin/ftp-data/SDK/";

    /// <summary>
    /// The root URL to download the automation settings and configuration override from
    /// </summary>
    public string DownloadRootUrl { get; set; } = DefaultAutomationSettingsDownloadUrl;

    /// <summary>
    /// The interval to check for new automation settings and configuration override
    /// </summary>
    public TimeSpan DownloadInterval { get; set; } = _DefaultAutomationSettingsDownloadInterval;

    /// <summary>
    /// Note: A new schema version should be created if the cache file name
    /// changes, so that the cache file can be created with the correct content
    /// (and to avoid errors in DMOManagement.Watchdog).
    /// </summary>
    private const string SchemaVersion = "V8";

    /// <summary>
    /// The name of the automation settings cache file
    /// </summary>
    public string AutomationSettingsCacheFileName { get; set; } = $"RecognitionSettings.{SchemaVersion}.json";

    /// <summary>
    /// The name of the configuration override cache file
    /// </summary>
    public string ConfigurationOverrideCacheFileName { get; set; } = $"SOD.DMOManagementService.{SchemaVersion}.xml";
}

public static class RecognitionSettingsManager
{
    /// <param name="stoppingToken">provides cancellation token for the Task.Factory.StartNew</param>
    public static void Initialize(RecognitionSettingsManagerOptions options, CancellationToken stoppingToken)
    {
        _Logger.LogEnter();
        // Automation settings are loaded and the downloader is started before the client settings
        // are read, so a missing client settings file does not prevent them.
        InitializeAutomationSettings(options, stoppingToken);

        _ClientSettingsLock.EnterWriteLock();
        try
        {
            // Without the file, client settings keep the default instance, whose DMO path is null
            // until SetDMOPath is called.
            if (!File.Exists(ClientSettingsFilePath))
            {
                _Logger.LogWarning("Client settings file not found: {ClientSettingsFilePath}", ClientSettingsFilePath);
                return;
            }

            // A read or parse error propagates out of Initialize after finally releases the lock;
            // by then the downloader is already running.
            _ClientSettings = JsonSerializer.Deserialize<RecognitionClientSettings>(
                File.ReadAllText(ClientSettingsFilePath),
                JsonSourceGenerationContext.Default.RecognitionClientSettings);
        }
        finally
        {
            _ClientSettingsLock.ExitWriteLock();
        }
    }

    public static RecognitionClientSettings GetClientSettings()
    {
        _Logger.LogEnter();
        _ClientSettingsLock.EnterReadLock();
        try
        {
            // The read lock keeps this read from overlapping a replacement by Initialize or
            // SetDMOPath.
            return _ClientSettings;
        }
        finally
        {
            _ClientSettingsLock.ExitReadLock();
        }
    }

    public static void SetDMOPath(string fullDMOPath)
    {
        _Logger.LogEnter(fullDMOPath);
        _ClientSettingsLock.EnterWriteLock();
        try
        {
            // Memory is updated before the file is written; if the write throws, the exception
            // propagates, but memory already holds the new path.
            _ClientSettings = new RecognitionClientSettings(fullDMOPath);
            SaveClientSettingsToFile();
        }
        finally
        {
            _ClientSettingsLock.ExitWriteLock();
        }
    }

    /// <summary>
    /// Serializes the current field, so callers must hold the write lock, as SetDMOPath does.
    /// </summary>
    private static void SaveClientSettingsToFile()
    {
        _Logger.LogEnter();
        var json = JsonSerializer.Serialize(_ClientSettings, JsonSourceGenerationContext.Default.RecognitionClientSettings);
        File.WriteAllText(ClientSettingsFilePath, json);
    }
    
    public static RecognitionAutomationSettings GetAutomationSettings()
    {
        // Called before Initialize, this throws a ServiceException with
        // AutomationSettingsNotInitialized.
        if (_AutomationSettings == null)
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.AutomationSettingsNotInitialized);

        _AutomationSettingsLock.EnterReadLock();
        try
        {
            return _AutomationSettings;
        }
        finally
        {
            _AutomationSettingsLock.ExitReadLock();
        }
    }

    private static readonly ILogger _Logger = LogHelper.CreateLogger(typeof(RecognitionSettingsManager));

    private static readonly byte[] _EBytes =
    [
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
        0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00
    ];

    internal static Encryption Encryption { get; } = new(_EBytes);

    /// <summary>
    /// Tells the downloader loop whether to keep going; Exit is returned only when the stopping
    /// token cancelled a download.
    /// </summary>
    private enum DownloadOperationResult
    {
        Continue,
        Exit
    }

    /// <summary>
    /// Starts with a null DMO path, so GetClientSettings returns a value even before Initialize
    /// runs.
    /// </summary>
    private static RecognitionClientSettings _ClientSettings = new((string?)null);
    private static readonly ReaderWriterLockSlim _ClientSettingsLock = new();

    private static string ClientSettingsFilePath { get; } =
        Path.Combine(Globals.PrivateDataPath, "ClientSettings.json");

    private static RecognitionAutomationSettings? _AutomationSettings;
    private static readonly ReaderWriterLockSlim _AutomationSettingsLock = new();
    /// <summary>
    /// Set during Initialize; while these paths are null, downloaded content is not written to the
    /// cache.
    /// </summary>
    private static string? AutomationSettingsFilePath { get; set; }
    private static string? ConfigurationOverrideFilePath { get; set; }
    private static Task? _DownloaderTask;

    private static void InitializeAutomationSettings(RecognitionSettingsManagerOptions options,
        CancellationToken stoppingToken)
    {
        _Logger.LogEnter();

        _AutomationSettingsLock.EnterWriteLock();
        try
        {
            try
            {
                // Combines the private data folder with the schema-versioned name from the
                // options.
                AutomationSettingsFilePath = Path.Combine(Globals.PrivateDataPath, options.AutomationSettingsCacheFileName);
                if (File.Exists(AutomationSettingsFilePath))
                {
                    _AutomationSettings = JsonSerializer.Deserialize<RecognitionAutomationSettings>(
                        File.ReadAllText(AutomationSettingsFilePath),
                        JsonSourceGenerationContext.Default.RecognitionAutomationSettings);
                    _Logger.LogInformation("Loaded automation settings from cache file: {@AutomationSettings}",
                        _AutomationSettings);
                }
            }
            catch (Exception exception)
            {
                // A corrupt cache file is only logged. Like a missing file or one that
                // deserializes to null, it leaves the field null, so the embedded default below is
                // used.
                _Logger.LogError(exception, "Failed to load automation settings from cache file");
            }

            if (_AutomationSettings == null)
            {
                // cache empty => load default
                _Logger.LogWarning("Loading default automation settings");
                using Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
                                          "TORDALOR.DMOManagement.Operations.Resources.RecognitionSettings.default.json")!;
                _AutomationSettings = JsonSerializer.Deserialize<RecognitionAutomationSettings>(stream,
                    JsonSourceGenerationContext.Default.RecognitionAutomationSettings);

                _Logger.LogInformation("Using default recognition settings: {@RecognitionSettings}",
                    _AutomationSettings);
            }
        }
        finally
        {
            _AutomationSettingsLock.ExitWriteLock();
        }

        try
        {
            // A failure here leaves the override path null. Downloads of the override are then not
            // cached, and GetConfigurationOverrideContent falls back to the embedded resource.
            ConfigurationOverrideFilePath = Path.Combine(Globals.PrivateDataPath, options.ConfigurationOverrideCacheFileName);
        }
        catch (Exception exception)
        {
            _Logger.LogError(exception, "Failed to get configuration override file path");
        }

        // LongRunning gives the loop its own thread. Unwrap makes the stored task track the whole
        // async loop rather than only its start-up up to the first await.
        _DownloaderTask = Task.Factory.StartNew(() => AutomationConfigurationDownloader(options, stoppingToken), stoppingToken, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
    }

    private static async Task AutomationConfigurationDownloader(RecognitionSettingsManagerOptions options,
        CancellationToken stoppingToken)
    {
        _Logger.LogEnter();

        _Logger.LogInformation("Starting automation settings downloader with {@Options}", options);
        // A malformed root URL stops the downloader for the life of the process; the cached or
        // default settings loaded in Initialize stay in use.
        if (!Uri.TryCreate(options.DownloadRootUrl, UriKind.Absolute, out Uri? downloadRootUri))
        {
            _Logger.LogError(
                "Invalid download root URL: {DownloadRootUrl}, disabling automation settings downloader",
                options.DownloadRootUrl);
            return;
        }

        // Relative resolution keeps the root's last segment only when the root ends in a slash. A
        // root ending in /SDK/ gives /SDK/RecognitionSettings.V8.json, while one ending in /SDK
        // gives /RecognitionSettings.V8.json.
        var automationSettingsDownloadUri = new Uri(downloadRootUri, options.AutomationSettingsCacheFileName);
        var configurationOverrideDownloadUri = new Uri(downloadRootUri, options.ConfigurationOverrideCacheFileName);

        // The first round runs immediately at startup and the delay follows each round, so with a
        // one-hour interval, rounds start about an hour plus the download time apart.
        while (!stoppingToken.IsCancellationRequested)
        {
            if (await DownloadAndSaveAutomationSettings(automationSettingsDownloadUri, stoppingToken) ==
                DownloadOperationResult.Exit)
            {
                break;
            }

            if (await DownloadAndSaveConfigurationOverride(configurationOverrideDownloadUri, stoppingToken) ==
                DownloadOperationResult.Exit)
            {
                break;
            }

            try
            {
                // Cancellation during the wait ends the loop; any other failure is logged and the
                // next round starts at once.
                await Task.Delay(options.DownloadInterval, stoppingToken);
            }
            catch (OperationCanceledException oce) when (oce.CancellationToken==stoppingToken)
            {
                _Logger.LogInformation("Automation settings downloader cancelled");
                break;
            }
            catch (Exception exception)
            {
                _Logger.LogError(exception, "Failed to wait for next download interval");
            }
        }
    }

    private static async Task<DownloadOperationResult> DownloadAndSaveAutomationSettings(
        Uri automationSettingsDownloadUri, CancellationToken stoppingToken)
    {
        _Logger.LogEnter(automationSettingsDownloadUri);
        try
        {
            // A null result means the server reported the file as not found. A null or empty
            // result leaves both the cache file and the in-memory settings unchanged.
            string? automationSettingsContent =
                await DownloadConfigurationFile(automationSettingsDownloadUri, stoppingToken);
            if (!string.IsNullOrEmpty(automationSettingsContent))
            {
                _Logger.LogInformation("Saving automation settings to cache file");
                // Parsing happens before the cache file is written, so invalid JSON goes to the
                // catch below and the previous cache file stays intact.
                var automationSettings = JsonSerializer.Deserialize<RecognitionAutomationSettings>(
                    automationSettingsContent,
                    JsonSourceGenerationContext.Default.RecognitionAutomationSettings);

                _AutomationSettingsLock.EnterWriteLock();
                if (AutomationSettingsFilePath != null)
                {
                    try
                    {
                        // The file is written before the in-memory settings are swapped, so a
                        // failed write keeps the old settings in memory as well.
                        File.WriteAllText(AutomationSettingsFilePath, automationSettingsContent);
                        _AutomationSettings = automationSettings;
                        _Logger.LogInformation("Updating automation settings: {@AutomationSettings}",
                            automationSettings);
                    }
                    finally
                    {
                        _AutomationSettingsLock.ExitWriteLock();
                    }
                }
                else
                {
                    _Logger.LogWarning("Automation settings file path is not set, not saving to cache");
                }
            }
        }
        catch (OperationCanceledException oce) when (oce.CancellationToken == stoppingToken)
        {
            _Logger.LogInformation("Automation settings downloader cancelled");
            // Only cancellation by the stopping token stops the loop; other cancellations, such as
            // an HTTP timeout, fall to the general catch and continue.
            return DownloadOperationResult.Exit;
        }
        catch (Exception exception)
        {
            // HTTP errors, network failures and parse errors are logged, and the loop moves on to
            // the override download and the next round.
            _Logger.LogError(exception, "Failed to download automation settings");
        }

        return DownloadOperationResult.Continue;
    }

    private static async Task<DownloadOperationResult> DownloadAndSaveConfigurationOverride(Uri configurationOverrideDownloadUri, CancellationToken stoppingToken)
    {
        _Logger.LogEnter(configurationOverrideDownloadUri);
        try
        {
            string? configurationOverrideContent =
                await DownloadConfigurationFile(configurationOverrideDownloadUri, stoppingToken);
            // The override content is stored as received, without any parsing.
            if (!string.IsNullOrEmpty(configurationOverrideContent))
            {
                _Logger.LogInformation("Saving configuration override to cache file");
                if (ConfigurationOverrideFilePath != null)
                {
                    // The automation settings lock also guards the override file, so
                    // GetConfigurationOverrideContent does not read the file while it is being
                    // written.
                    _AutomationSettingsLock.EnterWriteLock();
                    try
                    {
                        File.WriteAllText(ConfigurationOverrideFilePath, configurationOverrideContent);
                    }
                    finally
                    {
                        _AutomationSettingsLock.ExitWriteLock();
                    }
                }
                else
                {
                    _Logger.LogWarning("Configuration override file path is not set, not saving to cache");
                }
            }
        }
        catch (OperationCanceledException oce) when (oce.CancellationToken == stoppingToken)
        {
            _Logger.LogInformation("Automation settings downloader cancelled");
            return DownloadOperationResult.Exit;
        }
        catch (Exception exception)
        {
            _Logger.LogError(exception, "Failed to download configuration override");
        }

        return DownloadOperationResult.Continue;
    }

    private static async Task<string?> DownloadConfigurationFile(Uri automationSettingsDownloadUri,
        CancellationToken stoppingToken)
    {
        _Logger.LogEnter(automationSettingsDownloadUri);

        using var httpClient = new HttpClient();

        using HttpResponseMessage response = await httpClient.GetAsync(automationSettingsDownloadUri, stoppingToken);
        // A 404 is treated as nothing published and returns null. Any other non-success status
        // throws from EnsureSuccessStatusCode and is logged by the caller.
        if (response.StatusCode==System.Net.HttpStatusCode.NotFound)
        {
            return null;
        }
        response.EnsureSuccessStatusCode();

        return await response.Content.ReadAsStringAsync(stoppingToken);
    }

    public static string GetConfigurationOverrideContent()
    {
        _Logger.LogEnter();
        // Prefers the downloaded cache file; when the path is unset or the file does not exist,
        // the embedded resource is read instead.
        _AutomationSettingsLock.EnterReadLock();
        try
        {
            using Stream stream = ConfigurationOverrideFilePath != null && File.Exists(ConfigurationOverrideFilePath) ? File.OpenRead(ConfigurationOverrideFilePath)
                : Assembly.GetExecutingAssembly().GetManifestResourceStream(
                      "TORDALOR.DMOManagement.Operations.Resources.SOD.DMOManagementService.config")!;
            using var reader = new StreamReader(stream);
            // The whole content is read while the read lock is held, so a concurrent download
            // cannot replace the file partway through the read.
            return reader.ReadToEnd();
        }
        finally
        {
            _AutomationSettingsLock.ExitReadLock();
        }
    }

}
