#nullable disable

namespace TORDALOR.DMOManagement.Operations

{
    using global::System.Text.Json;
    using global::System.Text.Json.Serialization;
    using global::System.Text.Json.Serialization.Metadata;
    using global::System.Text.Json.Nodes;

    /// <summary>
    /// Metadata and code gen for JSON serializationn.
    /// </summary>
    [JsonSourceGenerationOptions(WriteIndented = true,
        UseStringEnumConverter = true)]
    [JsonSerializable(typeof(RecognitionAutomationSettings))]
    [JsonSerializable(typeof(RecognitionClientSettings))]
    [JsonSerializable(typeof(RecognitionJobStatusReport))]
    [JsonSerializable(typeof(ExecutorRequest))]
    [JsonSerializable(typeof(ExecutorResponse))]
    [JsonSerializable(typeof(ExecutorResponseAck))]
    internal partial class JsonSourceGenerationContext : JsonSerializerContext
    {
    }
}
