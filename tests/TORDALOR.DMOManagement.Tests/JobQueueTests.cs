/*
 * These tests run the singleton job queue against the real database. One adds a recognition job
 * and reads the stored row back. The other runs the background processor until it drops a job
 * whose executor cannot start, then checks the error report written to that job's status file.
 * Both call Database.Initialize before using JobQueue.Instance, and each looks its job up by a
 * user name that no other test uses.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using TORDALOR.DMOManagement.Operations;
using TORDALOR.DMOManagement.Operations.Data;

namespace TORDALOR.DMOManagement.Tests;

public class JobQueueTests
{
    [Fact]
    public async Task AddRecognitionJob_StoresTheJob()
    {
        await Database.Initialize(CancellationToken.None);
        string folder = Directory.CreateTempSubdirectory().FullName;

        await JobQueue.Instance.AddRecognitionJob("add-user", true, Path.Combine(folder, "a.wav"), Path.Combine(folder, "r.txt"),
            Path.Combine(folder, "s.json"), CancellationToken.None);

        await using var context = new DMOManagementContext();
        var job = await context.RecognitionJobs.SingleAsync(j => j.UserName == "add-user");
        // A tuple compares all five stored columns in one assertion, and a newly added job has a
        // StartTimeCount of 0.
        Assert.Equal((true, Path.Combine(folder, "a.wav"), Path.Combine(folder, "r.txt"), Path.Combine(folder, "s.json"), 0),
            (job.UseFilePaths, job.AudioFileUrl, job.ResultUrl, job.StatusUrl, job.StartTimeCount));
        // The one-minute window checks that CreatedAtUtc holds the current UTC time without
        // depending on how fast the test runs.
        Assert.True(DateTime.UtcNow - job.CreatedAtUtc < TimeSpan.FromMinutes(1));
        // Removing the row keeps "add-user" unique, so SingleAsync still finds exactly one row if
        // this test runs again against the same database.
        context.RecognitionJobs.Remove(job);
        await context.SaveChangesAsync();
    }

    [Fact]
    public async Task Processor_ReportsExecutorStartFailure_AndDropsTheJobAfterMaxStartCount()
    {
        // The file name matches what TestData.Options("queue") gives as the cache file, so it has
        // to exist before Initialize reads it and loads the 50 ms waits.
        File.WriteAllText(Path.Combine(Globals.PrivateDataPath, "RecognitionSettings.queue.json"), TestData.SettingsJson(s =>
        {
            s["WaitTimeBetweenJobs"] = "00:00:00.050";
            s["JobQueueSettings"]!["WaitTimeBetweenChecks"] = "00:00:00.050";
            // With MaxStartCount 2, the processor gives up on the job after a small number of
            // failed starts, so the test finishes quickly.
            s["JobQueueSettings"]!["MaxStartCount"] = 2;
        }));
        using var stop = new CancellationTokenSource();
        RecognitionSettingsManager.Initialize(TestData.Options("queue"), stop.Token);
        await Database.Initialize(stop.Token);
        string folder = Directory.CreateTempSubdirectory().FullName;
        string statusFile = Path.Combine(folder, "status.json");
        await JobQueue.Instance.AddRecognitionJob("queue-user", true, Path.Combine(folder, "a.wav"), Path.Combine(folder, "r.txt"),
            statusFile, stop.Token);

        // The processor is not awaited yet; it keeps running until stop is cancelled.
        var processor = JobQueue.Instance.StartProcessorAsync(stop.Token);
        int highestStartCount = 0;
        await TestData.WaitUntil(() =>
        {
            using var context = new DMOManagementContext();
            var job = context.RecognitionJobs.SingleOrDefault(j => j.UserName == "queue-user");
            // The highest count is recorded on every poll, because once the job is dropped its row
            // is gone and its last count can no longer be read.
            highestStartCount = Math.Max(highestStartCount, job?.StartTimeCount ?? 0);
            return job == null;
        });
        // Cancelling and then awaiting the processor makes sure it has stopped before the status
        // file is read.
        stop.Cancel();
        await processor;

        Assert.True(highestStartCount >= 1);
        using var report = JsonDocument.Parse(File.ReadAllText(statusFile));
        Assert.Equal("Error", report.RootElement.GetProperty("Status").GetString());
        // The report holds the error code as the decimal string of the enum's uint value.
        Assert.Equal(((uint)ServiceError.ProcessExecutionError).ToString(), report.RootElement.GetProperty("Code").GetString());
    }
}
