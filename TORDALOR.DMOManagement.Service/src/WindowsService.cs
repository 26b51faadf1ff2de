/*
 * Hosted background service that initializes the database and recognition settings, then runs the
 * job queue processor, the WPF operations thread and one named pipe handler per listener slot
 * until the host stops. Database and settings are initialized first so that the pipe handlers can
 * serve requests that read them.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations;
using TORDALOR.DMOManagement.Operations.Data;

namespace TORDALOR.DMOManagement.Service;

internal class WindowsService : BackgroundService
{
    public WindowsService(ILogger<WindowsService> logger, IOptions<RecognitionSettingsManagerOptions> recognitionSettingsManagerOptions)
    {
        _Logger = logger;
        _Logger.LogEnter();
        
        _RecognitionSettingsManagerOptions = recognitionSettingsManagerOptions.Value;
    }

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        using var logEnterExit = _Logger.LogEnterExit();

        try
        {
            _Logger.LogInformation("Windows Service started");

            await Database.Initialize(stoppingToken);
            RecognitionSettingsManager.Initialize(_RecognitionSettingsManagerOptions, stoppingToken);

            var jobQueueTask = JobQueue.Instance.StartProcessorAsync(stoppingToken);

            WpfOperationsThread.Instance.Start(stoppingToken);

            // ConcurrentListeners handlers, indexes 0 to 3, one per allowed pipe instance.
            var handlers = Enumerable.Range(0, NamedPipeConnectionHandler.ConcurrentListeners)
                                     .Select(index => new NamedPipeConnectionHandler(index))
                                     .ToArray();

            // Select is lazy; the handlers' ExecuteAsync calls start only when ToArray enumerates
            // it below.
            var pipeServerTasks = handlers.Select(handler => handler.ExecuteAsync(stoppingToken));

            await Task.WhenAll(pipeServerTasks.Append(jobQueueTask).ToArray());
        }
        catch (OperationCanceledException)
        {
            _Logger.LogInformation("Windows Service stopped");
        }
        catch (Exception exception)
        {
            // Rethrowing lets the host see the failure after it has been logged and written to the
            // event log.
            _Logger.LogError(exception, "Error in Windows service");
            EventLog.WriteEntry(Globals.ServiceName, exception.ToString(), EventLogEntryType.Error);
            throw;
        }
    }

    private readonly ILogger<WindowsService> _Logger;
    private readonly RecognitionSettingsManagerOptions _RecognitionSettingsManagerOptions;
}
