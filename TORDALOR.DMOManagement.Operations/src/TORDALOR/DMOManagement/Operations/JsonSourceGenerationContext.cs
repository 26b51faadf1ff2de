using System.Text.Json.Serialization;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Provides source-generated System.Text.Json type information for the settings,
/// status report and executor message types.
/// </summary>
[JsonSourceGenerationOptions(WriteIndented = true, UseStringEnumConverter = true)]
[JsonSerializable(typeof(RecognitionAutomationSettings))]
[JsonSerializable(typeof(RecognitionClientSettings))]
[JsonSerializable(typeof(RecognitionJobStatusReport))]
[JsonSerializable(typeof(ExecutorRequest))]
[JsonSerializable(typeof(ExecutorResponse))]
[JsonSerializable(typeof(ExecutorResponseAck))]
internal partial class JsonSourceGenerationContext : JsonSerializerContext
{
}
