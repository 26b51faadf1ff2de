using System.Text.Json;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

public class RecognitionJobData
{
    public required string UserName { get; init; }
    public required StorageRef AudioFileUrl { get; init; }
    public required StorageRef ResultUrl { get; init; }
    public required string ConfigurationOverrideContent { get; init; }
}

public class ExecutorRequest
{
    public required ExecutorOperation Operation { get; init; }
    public RecognitionJobData? JobData { get; init; }  
    public required RecognitionClientSettings ClientSettings { get; init; }
    public required RecognitionAutomationSettings AutomationSettings { get; init; }

    public static Task<ExecutorRequest> ReadFromStdIo(Stream stream, CancellationToken stopToken) =>
        StreamMessageCommunicator.ReadMessage(stream, JsonSourceGenerationContext.Default.ExecutorRequest, stopToken);
}

public class ExecutorResponse
{
    /// <summary>
    /// Execution status of the operation.
    /// </summary>
    public required ExecutorResponseStatus Status { get; init; }
    
    /// <summary>
    /// Status report of the recognition job. This is NOT the recognition job execution status. This tells whether the recognition succeeded or failed.
    /// </summary>
    public required RecognitionJobStatusReport JobStatusReport { get; init; }

    /// <summary>
    /// If provided it is a useful message for the user.
    /// </summary>
    public string? Message { get; init; }

    /// <summary>
    /// The start time of the operation. Mainly used for statistical purposes.
    /// </summary>
    public required DateTime StartTime { get; init; }

    /// <summary>
    /// The duration of the operation. Mainly used for statistical purposes.
    /// </summary>
    public required TimeSpan Duration { get; init; }

    public Task WriteToStdio(Stream stream, CancellationToken stopToken)
    {
        return StreamMessageCommunicator.WriteMessage(stream, this, JsonSourceGenerationContext.Default.ExecutorResponse, stopToken);
    }
}

public class ExecutorResponseAck
{
    public string Ack { get; init; } = "ACK";

    public static Task<ExecutorResponseAck> FromStdIo(Stream stream, CancellationToken stopToken) =>
        StreamMessageCommunicator.ReadMessage(stream, JsonSourceGenerationContext.Default.ExecutorResponseAck, stopToken);
}
