/*
 * Builds the status report that records how a recognition job ended, and uploads it as JSON to a
 * storage location. Success and error reports share one shape: a status, a numeric code as text, a
 * message, a UTC finish time, optional DMO details and the version of the running service.
 */
using System.Text.Json;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations.Exceptions;

namespace TORDALOR.DMOManagement.Operations;

public class DMOInformation
{
    public required string ProductVersion { get; init; }
    public required string FileVersion { get; init; }
    public string? Language { get; set; }
    public string? Specialty { get; set; }
}

public class DMOManagementServiceInformation
{
    public required string Version { get; init; }
}

public class RecognitionJobStatusReport
{
    public required RecognitionJobStatus Status { get; init; }
    public required string Code { get; init; }
    public required string Message { get; init; }
    public required DateTime FinishDateTime { get; init; }
    public DMOInformation? DMO { get; init; }
    public required DMOManagementServiceInformation DMOManagementService { get; init; }
}

public static class RecognitionJobStatusReporter
{
    public static RecognitionJobStatusReport CreateSuccessReport(DMOInformation currentDMOInformation)
    {
        _Logger.LogEnter();
        // Success reports use the fixed code "200"; error reports use the numeric value of a
        // ServiceError instead.
        return new RecognitionJobStatusReport
        {
            Status = RecognitionJobStatus.Success,
            Code = "200",
            Message = "Recognition job completed successfully",
            FinishDateTime = DateTime.UtcNow,
            DMO = currentDMOInformation,
            DMOManagementService = new DMOManagementServiceInformation { Version = _ServiceVersion }
        };
    }

    public static RecognitionJobStatusReport CreateErrorReport(Exception exception,
        DMOInformation? currentDMOInformation = null)
    {
        _Logger.LogEnter(exception);
        // A ServiceException contributes its own error code; any other exception is reported as
        // UnexpectedError.
        ServiceError errorCode = exception is ServiceException se
            ? se.ErrorCode
            : ServiceError.UnexpectedError;
        return new RecognitionJobStatusReport
        {
            Status = RecognitionJobStatus.Error,
            Code = ((uint)errorCode).ToString(),
            Message =
                $"{errorCode}\n{Common.ExceptionHelper.FormatException(exception)}\nBACKTRACE:\n{Common.ExceptionHelper.GetBacktrace?.Invoke()}",
            FinishDateTime = DateTime.UtcNow,
            DMO = currentDMOInformation,
            DMOManagementService = new DMOManagementServiceInformation { Version = _ServiceVersion }
        };
    }

    public static RecognitionJobStatusReport CreateErrorReport(ServiceError errorCode,
        DMOInformation? currentDMOInformation = null)
    {
        _Logger.LogEnter(errorCode);
        return new RecognitionJobStatusReport
        {
            Status = RecognitionJobStatus.Error,
            Code = ((uint)errorCode).ToString(),
            Message =
                $"{errorCode}\n{ServiceException.GetMessageText(errorCode)}\nBACKTRACE:\n{Common.ExceptionHelper.GetBacktrace?.Invoke()}",
            FinishDateTime = DateTime.UtcNow,
            DMO = currentDMOInformation,
            DMOManagementService = new DMOManagementServiceInformation { Version = _ServiceVersion }
        };
    }

    /// <summary>
    /// Never throws: serialization, write and cancellation failures are all logged, so callers can
    /// use it inside finally blocks.
    /// </summary>
    public static async Task UploadAsyncNoThrow(StorageRef statusUri, RecognitionJobStatusReport statusReport,
        CancellationToken stopToken)
    {
        try
        {
            var json = JsonSerializer.Serialize(statusReport, JsonSourceGenerationContext.Default.RecognitionJobStatusReport);
            await statusUri.WriteAllText(json, true, stopToken);
        }
        catch (Exception exception)
        {
            _Logger.LogError(exception, "Error uploading recognition job status report to blob: {Uri}", statusUri);
        }
    }

    private static readonly ILogger _Logger = LogHelper.CreateLogger(typeof(RecognitionJobStatusReporter));

    /// <summary>
    /// Read once from the entry assembly; falls back to "unknown" when there is no entry assembly
    /// or it has no version.
    /// </summary>
    private static readonly string _ServiceVersion =
        System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version?.ToString() ?? "unknown";
}
