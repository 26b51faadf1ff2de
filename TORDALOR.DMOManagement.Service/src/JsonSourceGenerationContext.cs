namespace TORDALOR.DMOManagement.Service
{
    [global::System.Text.Json.Serialization.JsonSourceGenerationOptionsAttribute(WriteIndented = true, PropertyNamingPolicy = global::System.Text.Json.Serialization.JsonKnownNamingPolicy.CamelCase, PropertyNameCaseInsensitive = true, DefaultIgnoreCondition = global::System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull, UseStringEnumConverter = true)]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TORDALOR.DMOManagement.Service.Protocol.RequestMessage))]
    [global::System.Text.Json.Serialization.JsonSerializable(typeof(global::TORDALOR.DMOManagement.Service.Protocol.ResponseMessage))]
    internal partial class JsonSourceGenerationContext : global::System.Text.Json.Serialization.JsonSerializerContext
    {
    }
}
