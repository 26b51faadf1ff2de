using TORDALOR.DMOManagement.Common;
using System.Text.Json.Serialization.Metadata;
using System.Text.Json.Serialization;
using System.Text.Json;

namespace TORDALOR.DMOManagement.Operations;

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
