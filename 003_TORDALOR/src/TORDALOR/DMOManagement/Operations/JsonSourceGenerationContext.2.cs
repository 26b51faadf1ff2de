namespace TORDALOR.DMOManagement.Operations;

using System.Text.Json.Serialization;

using TORDALOR.DMOManagement.Common.Settings;

/// <summary>
/// JSON context description.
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
