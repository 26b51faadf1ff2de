using System.Text.Json.Serialization;

using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations.Services.Kernel.Settings;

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
