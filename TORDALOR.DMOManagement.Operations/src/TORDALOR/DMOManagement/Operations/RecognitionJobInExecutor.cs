/*
 * Runs one recognition job in a separate executor process and turns the outcome into a status
 * report. The constructor stores the user and the three storage references. ExecuteAsync starts
 * the executor found next to this assembly, writes one request to its standard input, reads one
 * response from its standard output, sends an acknowledgement and waits for the process to exit.
 * Every path except cancellation through stopToken uploads a report to the status location. The
 * executor is killed if it is still running, and then disposed.
 */
using System.Diagnostics;
using System.Reflection;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

public class RecognitionJobInExecutor
{
    public RecognitionJobInExecutor(string userName, StorageRef sourceAudioUri, StorageRef targetRecognitionUri,
        StorageRef statusUri)
    {
        _Logger.LogEnter(sourceAudioUri, targetRecognitionUri);
        _UserName = userName;
        _SourceAudioUri = sourceAudioUri;
        _TargetRecognitionUri = targetRecognitionUri;
        _StatusUri = statusUri;
    }

    /// <summary>
    /// Returns true only when the executor's report says Success; a freeze exit, an early exit, any
    /// exception or cancellation yields false. The request reads client, automation and override
    /// settings from RecognitionSettingsManager, so that must be initialized first. Otherwise
    /// GetAutomationSettings throws and the job ends with an error report.
    /// </summary>
    public async Task<bool> ExecuteAsync(CancellationToken stopToken)
    {
        Process? executorProcess = null;
        RecognitionJobStatusReport? jobStatusReport = null;
        bool success = false;

        // Create a linked CancellationTokenSource that cancels if stopToken is canceled or if executorProcess exits
        using var localCancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(stopToken);
        var combinedCancellationToken = localCancellationTokenSource.Token;

        try
        {
            // Start executor process
            string executorPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)!,
                "TORDALOR.DMOManagement.Executor.exe");
            executorProcess = ProcessHelper.ExecuteApplication(executorPath, Array.Empty<string>());
            // Without EnableRaisingEvents the Exited event is not raised, so an executor dying
            // mid-job would leave ReadMessage waiting until stopToken fires.
            executorProcess.EnableRaisingEvents = true;
            EventHandler onExecutorExited = (sender, args) =>
            {
                _Logger.LogWarning("Executor process exited with exit code {ExitCode}.", executorProcess.ExitCode);
                localCancellationTokenSource.Cancel();
            };
            executorProcess.Exited += onExecutorExited;

            var request = new ExecutorRequest
            {
                Operation = ExecutorOperation.RecognitionJob,
                JobData = new RecognitionJobData
                {
                    UserName = _UserName,
                    AudioFileUrl = _SourceAudioUri,
                    ResultUrl = _TargetRecognitionUri,
                    ConfigurationOverrideContent = RecognitionSettingsManager.GetConfigurationOverrideContent()
                },
                ClientSettings = RecognitionSettingsManager.GetClientSettings(),
                AutomationSettings = RecognitionSettingsManager.GetAutomationSettings()
            };
            _Logger.LogInformation("Sending recognition job to executor: {@Request}", request);
            await StreamMessageCommunicator.WriteMessage(executorProcess.StandardInput.BaseStream, request,
                JsonSourceGenerationContext.Default.ExecutorRequest, combinedCancellationToken);

            _Logger.LogInformation("Waiting for executor process to finish.");
            ExecutorResponse executorResponse = await StreamMessageCommunicator.ReadMessage(
                executorProcess.StandardOutput.BaseStream, JsonSourceGenerationContext.Default.ExecutorResponse,
                combinedCancellationToken);
            // The handler is detached once the response has arrived, so the normal exit that
            // follows the acknowledgement no longer cancels the linked token.
            executorProcess.Exited -= onExecutorExited;

            // Send ACK to executor to signal that the process can exit
            await StreamMessageCommunicator.WriteMessage(executorProcess.StandardInput.BaseStream,
                new ExecutorResponseAck(), JsonSourceGenerationContext.Default.ExecutorResponseAck,
                combinedCancellationToken);

            // Waits on stopToken rather than the linked token, so only a service stop can
            // interrupt the wait for the expected exit.
            await executorProcess.WaitForExitAsync(stopToken);
            _Logger.LogInformation("Executor process finished with exit code {ExitCode}.", executorProcess.ExitCode);
            // A watchdog freeze exit code overrides whatever response was received: the report
            // uploaded in finally carries ExecutorStoppedBecauseFreezeDetected and the method
            // returns false.
            if (executorProcess.ExitCode == Watchdog.FreezeExitCode)
            {
                _Logger.LogError("Executor process was stopped by watchdog, freeze detected.");
                jobStatusReport =
                    RecognitionJobStatusReporter.CreateErrorReport(ServiceError.ExecutorStoppedBecauseFreezeDetected);
                return success;
            }

            _Logger.LogInformation("Executor finished: {@Response}", executorResponse);
            jobStatusReport = executorResponse.JobStatusReport;
            success = jobStatusReport.Status == RecognitionJobStatus.Success;
        }
        catch (OperationCanceledException ocex) when (ocex.CancellationToken == combinedCancellationToken && !stopToken.IsCancellationRequested)
        {
            // Reached when the linked token was cancelled while stopToken was not, which here
            // means the Exited handler fired before a response was read, so the executor delivered
            // no report.
            _Logger.LogError("Executor process stopped unexpectedly");
            jobStatusReport =
                RecognitionJobStatusReporter.CreateErrorReport(ServiceError.ExecutorFinishedWithoutStatusReport);
        }
        catch (OperationCanceledException) when (stopToken.IsCancellationRequested)
        {
            // A stop request leaves the report null, so nothing is uploaded for a cancelled job.
            _Logger.LogInformation("Recognition job was canceled: {@Job}", this);
        }
        catch (Exception exception)
        {
            _Logger.LogError(exception, "Recognition job failed: {@Job}", this);
            // Any other failure is reported, including failures from the settings getters or from
            // stream I/O; a ServiceException keeps its own error code.
            jobStatusReport = RecognitionJobStatusReporter.CreateErrorReport(exception);
        }
        finally
        {
            // The upload swallows its own errors, so the kill and dispose steps below still run.
            if (jobStatusReport is not null)
            {
                await RecognitionJobStatusReporter.UploadAsyncNoThrow(_StatusUri, jobStatusReport, stopToken);
            }

            try
            {
                if ((executorProcess is not null) && !executorProcess.HasExited)
                {
                    _Logger.LogWarning("Killing executor process.");
                    // Reached when the job ended by cancellation or an exception while the
                    // executor was still running; a failed kill is only logged, so disposal still
                    // happens.
                    executorProcess.Kill();
                }
            }
            catch (Exception exception)
            {
                _Logger.LogError(exception, "Failed to kill executor process.");
            }

            executorProcess?.Dispose();
        }

        return success;
    }

    private static readonly ILogger<RecognitionJobInExecutor> _Logger = LogHelper.CreateLogger<RecognitionJobInExecutor>();
    private readonly string _UserName;
    private readonly StorageRef _SourceAudioUri;
    private readonly StorageRef _TargetRecognitionUri;
    private readonly StorageRef _StatusUri;
}
