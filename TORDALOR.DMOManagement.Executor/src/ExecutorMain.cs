/*
 * Runs as a child process that takes one recognition job request from standard input, executes it
 * and writes a response to standard output. Main builds the host with JSON and environment
 * configuration, sets up logging, passes proxy options to StorageRef and then awaits
 * OperationExecutor.Run. Run starts the WPF operations thread, reads and checks the request, runs
 * an InProcessRecognitionJob and writes an ExecutorResponse. It then waits for an acknowledgement
 * on the same input stream before cancelling the shared token. Request and job failures become an
 * error report inside the response, while errors reaching Main are logged, or go to the Windows
 * event log if no logger exists yet.
 */
using System.Diagnostics;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations;

namespace TORDALOR.DMOManagement.Executor;


/// <summary>
/// Main of OperationExecutor
/// </summary>
internal static class ExecutorMain
{
    static async Task Main(string[] args)
    {
        // Declared outside the try and left null until the host is built, so the catch block can
        // tell whether logging is available.
        ILogger? logger = null;
        try
        {
            // Used for the total run duration logged on exit.
            DateTime startupTime = DateTime.Now;
            Thread.CurrentThread.Name = "Main";

            HostApplicationBuilder builder = Host.CreateApplicationBuilder(args);
            builder.Configuration.AddJsonFile("appsettings.json").AddEnvironmentVariables();

            // Unless we define a namespace explicitly, we get "DMOManagement.DMOOperations" instead of "DMOManagement.Executor"
            Globals.Initialize();
            LoggerConfiguration.InitializeLogging(builder, "DMOManagement.Executor");
            builder.RegisterProxyOptions();

            var app = builder.Build();
            // LogHelper gets the host's logger factory here, before any logger is created through
            // it below.
            LogHelper.Initialize(app.Services.GetRequiredService<ILoggerFactory>());
            logger = LogHelper.CreateLogger(typeof(ExecutorMain));
            LogHelper.WriteStartupInfo(logger);
            // GetService returns null when the options are not registered, so ProxyOptions may be
            // null.
            StorageRef.ProxyOptions = app.Services.GetService<IOptions<ProxyOptions>>()?.Value;

            OperationExecutor executor = new OperationExecutor();
            await executor.Run();
            logger.LogInformation("Exiting program: {ExecutionInfo}", new { Duration = DateTime.Now - startupTime });
        }
        catch (Exception e)
        {
            logger?.LogError(e, "Error in executor program main");
            // A failure before the logger was created would otherwise go unrecorded.
            if (logger == null)
            {
                EventLog.WriteEntry(Globals.ServiceName, e.ToString(), EventLogEntryType.Error);
            }
        }

        // Runs after both a normal exit and a caught failure.
        LoggerConfiguration.Close();
    }
}

internal class OperationExecutor
{
    private static readonly ILogger<OperationExecutor> _Logger = LogHelper.CreateLogger<OperationExecutor>();

    /// <summary>
    /// Run all
    /// </summary>
    public async Task Run()
    {
        _Logger.LogEnter(nameof(Run));
        // One token source is shared by the WPF thread, request reading, the job, response writing
        // and the acknowledgement wait.
        CancellationTokenSource recognitionCancellationSource = new();
        try
        {
            WpfOperationsThread.Instance.Start(recognitionCancellationSource.Token);
            Stream inputStream = Console.OpenStandardInput();
            Stream outputStream = Console.OpenStandardOutput();

            DateTime startTime = DateTime.Now;
            (ExecutorRequest? request, string? responseMessage) = await ReadAndValidateRequest(inputStream, recognitionCancellationSource.Token);
            ExecutorResponseStatus responseStatus;
            RecognitionJobStatusReport report;
            if (request != null)
            {
                try
                {
                    report = await new InProcessRecognitionJob(
                        request.ClientSettings,
                        request.AutomationSettings,
                        request.JobData.ConfigurationOverrideContent,
                        request.JobData.UserName,
                        request.JobData.AudioFileUrl,
                        request.JobData.ResultUrl).ExecuteAsync(recognitionCancellationSource.Token);
                    responseStatus = ExecutorResponseStatus.Success;
                }
                catch(Exception e)
                {
                    _Logger.LogError(e, "Error executing recognition job");
                    responseStatus = ExecutorResponseStatus.Failure;
                    // The exception becomes a report, so a failed job still produces a response
                    // instead of ending the process.
                    report = RecognitionJobStatusReporter.CreateErrorReport(e, null);
                }
            }
            else
            {
                _Logger.LogError("Invalid request: {Message}", responseMessage);
                responseStatus = ExecutorResponseStatus.Failure;
                // An invalid request is reported with ServiceError.InvalidExecutorRequest, while
                // the detailed reason travels in Message.
                report = RecognitionJobStatusReporter.CreateErrorReport(ServiceError.InvalidExecutorRequest, null);
            }

            // Message is null on success, and Duration covers request reading, the job and
            // building this response.
            var response = new ExecutorResponse()
            {
                Status = responseStatus,
                JobStatusReport = report,
                Message = responseMessage,
                StartTime = startTime,
                Duration = DateTime.Now - startTime
            };
            _Logger.LogInformation("Sending response is {@Response}", response);

            await response.WriteToStdio(outputStream, recognitionCancellationSource.Token);

            // Keep active until Service sends ACK
            ExecutorResponseAck ack = await ExecutorResponseAck.FromStdIo(inputStream,
                recognitionCancellationSource.Token);
            // A reply other than "ACK" is only logged, and the executor then stops exactly as it
            // would after a valid ACK.
            if (ack.Ack != "ACK")
            {
                _Logger.LogError("Invalid message: {Message}", ack.Ack);
            }
            _Logger.LogInformation("Received ACK message, stopping executor");
        }
        finally
        {
            // Cancelling in finally signals the WPF thread and any pending stream work to stop on
            // every exit path, including exceptions.
            await recognitionCancellationSource.CancelAsync();
        }
    }

    /// <summary>
    /// Read and validate request from standard input
    /// </summary>
    private static async Task<(ExecutorRequest? request, string? responseMessage)> ReadAndValidateRequest(Stream inputStream, CancellationToken token)
    {
        _Logger.LogEnter(nameof(ReadAndValidateRequest));
        try
        {
            // Any reading or parsing exception is caught below and turned into a message, so the
            // caller only ever gets a tuple.
            ExecutorRequest request = await ExecutorRequest.ReadFromStdIo(inputStream, token);
            // Only RecognitionJob is accepted, and any other operation returns a null request with
            // an explanatory message.
            if (request.Operation != ExecutorOperation.RecognitionJob)
            {
                _Logger.LogError("Invalid operation: {Operation}", request.Operation);
                return (null, $"Invalid operation: {request.Operation}");
            }
            if (request.JobData == null)
            {
                _Logger.LogError("Job data is null");
                return (null, "Job data is missing.");
            }

            _Logger.LogInformation("Received request is {@Request}", request);
            return (request, null);
        }
        catch (Exception e)
        {
            _Logger.LogError(e, "Error reading request from standard input");
            return (null, "Error reading or parsing request from standard input.");
        }
    }
}
