/*
 * Turns a request's JSON text into a RequestMessage and accepts it only when its operation is
 * known and exactly the fields that operation uses are set.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Service.Protocol;

internal class RequestMessage
{
    [MemberNotNullWhen(true, nameof(Operation))]
    public static bool TryParse(string messageText, [NotNullWhen(true)] out RequestMessage? result)
    {
        _Logger.LogEnter();

        try
        {
            var requestMessage = JsonSerializer.Deserialize(messageText, JsonSourceGenerationContext.Default.RequestMessage);
            
            // JSON null deserializes to null, which fails here like an invalid message.
            if (requestMessage?.IsValid() ?? false)
            {
                result = requestMessage;
                return true;
            }

            result = null;
            return false;
        }
        catch (JsonException exception)
        {
            // Malformed JSON is logged and reported as a failed parse rather than thrown.
            _Logger.LogError(exception, "Error parsing request message: {messageText}", messageText);
            result = null;
            return false;
        }
    }

    public RequestOperations? Operation { get; init; }
    public RecognitionJobData? JobData { get; init; }
    public string? DMOPath { get; init; }

    private bool IsValid()
    {
        // Fields belonging to another operation make a request invalid: for example, SetDMOPath
        // with JobData also present returns false, and the client gets RequestParsingError.
        return Operation switch
        {
            RequestOperations.AddRecognitionJob => (JobData?.IsValid() ?? false) && DMOPath == null,
            RequestOperations.GetConfigurationStatus => JobData == null && DMOPath == null,
            RequestOperations.SetDMOPath => JobData == null && !string.IsNullOrWhiteSpace(DMOPath),
            RequestOperations.GetDMOSetupRegistrySettings => JobData == null && DMOPath == null,
            _ => false,
        };
    }

    private static readonly ILogger<RequestMessage> _Logger = LogHelper.CreateLogger<RequestMessage>();
}
