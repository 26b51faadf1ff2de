using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TORDALOR.DMOManagement.Operations;

public record RecognitionClientSettings(string? DMOExePath);

public record RecognitionAutomationSettings(
    TimeSpan WaitTimeBetweenRetries,
    LoginSettings LoginSettings,
    MainWindowSettings MainWindowSettings,
    DictationBoxWindowSettings DictationBoxWindowSettings,
    RecognitionOperationSettings RecognitionOperationSettings,
    UpdateNotificationWindowSettings UpdateNotificationWindowSettings,
    DMOProcessSettings DMOProcessSettings,
    TimeSpan WaitTimeBetweenJobs,
    IEnumerable<DMOSetupRegistrySettings> DMOSetupRegistrySettings,
    OptionsWindowSettings OptionsWindowSettings,
    WatchdogSettings WatchdogSettings,
    JobQueueSettings JobQueueSettings,
    ComboBoxHandlingSettings ComboBoxHandlingSettings);

public record RecognitionJobData
{
    public string UserName { get; init; } = null!;
    public StorageRef AudioFileUrl { get; init; } = null!;
    public StorageRef ResultUrl { get; init; } = null!;
    public string? ConfigurationOverrideContent { get; init; }
}

[JsonSerializable(typeof(RecognitionAutomationSettings))]
[JsonSerializable(typeof(RecognitionClientSettings))]
[JsonSerializable(typeof(RecognitionJobStatusReport))]
[JsonSerializable(typeof(ExecutorRequest))]
[JsonSerializable(typeof(ExecutorResponse))]
[JsonSerializable(typeof(ExecutorResponseAck))]
[JsonSourceGenerationOptions(WriteIndented = true, UseStringEnumConverter = true)]
internal partial class JsonSourceGenerationContext : JsonSerializerContext
{
}
