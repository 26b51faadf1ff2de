/*
 * Stores recognition jobs as database rows and runs them one at a time, oldest first, in a single
 * background loop. AddRecognitionJob only inserts a row, so jobs sit in the table until
 * StartProcessorAsync has been called. Each database step opens and disposes its own
 * DMOManagementContext. A row is deleted only when its run returns true or its start count reaches
 * the limit. A false result or an exception leaves the row in place, so it is picked again on a
 * later pass.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations.Data;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Represents a queue for processing recognition jobs.
/// </summary>
public class JobQueue
{
    private readonly static ILogger _Logger = LogHelper.CreateLogger<JobQueue>();

    /// <summary>
    /// Private, so the static Instance is the only queue object.
    /// </summary>
    private JobQueue()
    {
        _Logger.LogEnter();
    }

    /// <summary>
    /// Adds a new recognition job to the queue.
    /// </summary>
    /// <param name="userName">The user name associated with the job.</param>
    /// <param name="audioFileUrl">The URL of the audio file.</param>
    /// <param name="resultUrl">The URL to store the result.</param>
    /// <param name="statusUrl">The URL to store the status.</param>
    public async Task AddRecognitionJob(
        string userName,
        bool? useFilePaths,
        string audioFileUrl, 
        string resultUrl, 
        string statusUrl, 
        CancellationToken stopToken)
    {
        _Logger.Args(userName, audioFileUrl, resultUrl, statusUrl).LogEnter();
        var job = new RecognitionJob
        {
            UserName = userName,
            UseFilePaths = useFilePaths,
            AudioFileUrl = audioFileUrl,
            ResultUrl = resultUrl,
            StatusUrl = statusUrl,
            CreatedAtUtc = DateTime.UtcNow
        };

        _Logger.LogInformation("Adding job {@Job}", job);

        // The job becomes visible to the processor only once this save completes.
        await using var context = new DMOManagementContext();
        context.RecognitionJobs.Add(job);
        await context.SaveChangesAsync(stopToken);
    }

    public static JobQueue Instance { get; } = new();

    public Task StartProcessorAsync(CancellationToken stopToken)
    {
        _Logger.LogEnter();
        // StartNew with an async delegate yields a Task<Task>. Unwrap returns a task that finishes
        // when Processor's loop ends, not at its first await.
        return Task.Factory.StartNew(() => Processor(stopToken), stopToken, TaskCreationOptions.LongRunning, TaskScheduler.Default).Unwrap();
    }

    private async Task Processor(CancellationToken stopToken)
    {
        using (_Logger.LogEnterExit())
        {
            try
            {
                while (!stopToken.IsCancellationRequested)
                {
                    // Settings are read again on every pass, so changed wait times or start limits
                    // apply without a restart.
                    JobQueueSettings settings = RecognitionSettingsManager.GetAutomationSettings().JobQueueSettings;
                    RecognitionJob? job = null;
                    RecognitionJobInExecutor runner;
                    try
                    {
                        await using var context = new DMOManagementContext();
                        // Because a failing job keeps its original CreatedAtUtc, it stays at the
                        // head and blocks newer jobs until it is removed.
                        job = await context.RecognitionJobs
                            .OrderBy(j => j.CreatedAtUtc)
                            .FirstOrDefaultAsync(stopToken);
                        if (job == null)
                        {
                            await Task.Delay(settings.WaitTimeBetweenChecks, stopToken);
                            continue;
                        }

                        // Example: with MaxStartCount 3, three runs raise StartTimeCount to 1, 2
                        // and 3. The fourth pickup sees 3 >= 3 and deletes the row without running
                        // it.
                        if (job.StartTimeCount >= settings.MaxStartCount)
                        {
                            _Logger.LogError("Job {@Job} reached maximum start count", job);
                            context.RecognitionJobs.Remove(job);
                            await context.SaveChangesAsync(stopToken);
                            continue;
                        }

                        // The attempt is saved before execution, so a run that crashes or is
                        // cancelled still counts toward the limit.
                        job.LastStartedAtUtc = DateTime.UtcNow;
                        job.StartTimeCount++;
                        context.RecognitionJobs.Update(job);
                        await context.SaveChangesAsync(stopToken);

                        // A null UseFilePaths is treated as false for all three locations.
                        bool useFilePaths = job.UseFilePaths ?? false;
                        runner = new(job.UserName,
                            new(useFilePaths, job.AudioFileUrl),
                            new(useFilePaths, job.ResultUrl),
                            new(useFilePaths, job.StatusUrl));
                    }
                    catch (OperationCanceledException ex) when (ex.CancellationToken == stopToken)
                    {
                        _Logger.LogInformation("Job processor stopped");
                        return;
                    }
                    catch (Exception ex)
                    {
                        _Logger.LogError(ex, "Error getting job from queue");
                        // If stopToken fires during this wait, the exception escapes to the outer
                        // handler and ends the processor.
                        await Task.Delay(settings.WaitTimeBetweenChecks, stopToken);
                        continue;
                    }

                    _Logger.LogInformation("Starting job {@Job}", runner);
                    try
                    {
                        // runner and job are always assigned here, because every path through the
                        // block above that skips them either continues or returns.
                        bool result = await runner.ExecuteAsync(stopToken);
                        _Logger.LogInformation("Job execution finished: {@Job}", new { runner, result });
                        // A false result keeps the row, so the job is retried on a later pass.
                        if (result)
                        {
                            await using var context = new DMOManagementContext();
                            context.RecognitionJobs.Remove(job);
                            await context.SaveChangesAsync(stopToken);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                        // Execution ends after this warning: stopToken is then already cancelled,
                        // so the delay below throws. Any other cancellation just moves on to the
                        // next pass.
                        _Logger.LogWarning("Job execution cancelled: {@Job}", runner);
                    }
                    catch (Exception jobEx)
                    {
                        _Logger.LogError(jobEx, "Error during job execution: {@Job}", runner);
                    }

                    // This pause comes from the automation settings rather than JobQueueSettings,
                    // and it applies after every executed job, whether it succeeded or not.
                    await Task.Delay(RecognitionSettingsManager.GetAutomationSettings().WaitTimeBetweenJobs, stopToken);
                }

                _Logger.LogInformation("Job processor finished");
            }
            catch (OperationCanceledException ex) when (ex.CancellationToken == stopToken)
            {
                _Logger.LogInformation("Job processor stopped");
            }
            catch (Exception ex)
            {
                _Logger.LogError(ex, "Error in job processor");
            }
        }
    }
}
