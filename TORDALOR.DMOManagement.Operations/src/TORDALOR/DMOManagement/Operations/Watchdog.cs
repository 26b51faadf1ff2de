using System.Diagnostics;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Ends the process with exit code 1001 when no activity was signalled for FreezeTriggerTimeout.
/// </summary>
public static class Watchdog
{
    /// <summary>
    /// Exit code of a process ended by the watchdog. RecognitionJobInExecutor reports it as freeze only when the
    /// executor has sent its response; one that freezes before answering is reported as
    /// ExecutorFinishedWithoutStatusReport or StdIoNotEnoughData.
    /// </summary>
    public const int FreezeExitCode = 1001;

    private static readonly ILogger _Logger = LogHelper.CreateLogger(typeof(Watchdog));
    private static readonly Stopwatch _Clock = Stopwatch.StartNew();
    private static long _LastActivityTicks;
    private static string? _LastActivitySource;
    private static WatchdogSettings? _Settings;

    public static void Start(RecognitionAutomationSettings settings, CancellationToken stopToken)
    {
        _Logger.LogEnter(settings.WatchdogSettings);

        _Settings = settings.WatchdogSettings;
        SignalActivity(nameof(Start));

        if (!_Settings.Enabled)
        {
            _Logger.LogInformation("Watchdog is disabled");
            return;
        }

        _ = Task.Run(() => MonitorAsync(_Settings, stopToken), stopToken);
    }

    public static void SignalActivity(string? source = null)
    {
        Interlocked.Exchange(ref _LastActivityTicks, _Clock.Elapsed.Ticks);
        _LastActivitySource = source;
    }

    /// <summary>
    /// Waits the whole time in steps of WaitUpdateTime and signals activity at each step.
    /// </summary>
    public static async Task SafeWaitAsync(TimeSpan waitTime, CancellationToken stopToken, string? source = null)
    {
        TimeSpan step = _Settings?.WaitUpdateTime ?? waitTime;
        TimeSpan end = _Clock.Elapsed + waitTime;

        SignalActivity(source);
        for (TimeSpan remaining = waitTime; remaining > TimeSpan.Zero; remaining = end - _Clock.Elapsed)
        {
            await Task.Delay(step > TimeSpan.Zero && step < remaining ? step : remaining, stopToken);
            SignalActivity(source);
        }
    }

    private static async Task MonitorAsync(WatchdogSettings settings, CancellationToken stopToken)
    {
        try
        {
            while (true)
            {
                await Task.Delay(settings.CheckUpdateTime, stopToken);

                var inactiveTime = _Clock.Elapsed - TimeSpan.FromTicks(Interlocked.Read(ref _LastActivityTicks));
                if (inactiveTime >= settings.FreezeTriggerTimeout)
                {
                    _Logger.LogCritical("Freeze detected, no activity for {InactiveTime} since {Source}, exiting with {ExitCode}",
                        inactiveTime, _LastActivitySource, FreezeExitCode);
                    LoggerConfiguration.Close();
                    Environment.Exit(FreezeExitCode);
                }
            }
        }
        catch (OperationCanceledException)
        {
            _Logger.LogInformation("Watchdog stopped");
        }
    }
}
