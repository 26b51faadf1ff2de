using System;
using System.Threading;

using Serilog;
using Serilog.Core;
using Serilog.Events;
using Serilog.Exceptions;
using Serilog.Formatting.Compact;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace TORDALOR.DMOManagement.Common;

public static class LoggerConfiguration
{
    public static void InitializeLogging(this HostApplicationBuilder builder,
                                          string applicationName)
    {
        string logDirectory =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "Zentevik Speech", "DMOManagement", "Logs");

        LoggingOptions loggingOptions = LoggingOptions.GetFromConfiguration(builder);
        global::Serilog.LoggerConfiguration loggerConfiguration = new global::Serilog.LoggerConfiguration()
            .MinimumLevel.Is(loggingOptions.DefaultLevel)
            .AddMinimumLevels(loggingOptions)
            .Enrich.With<ThreadInfoEnricher>()
            .Enrich.WithExceptionDetails();

        loggerConfiguration.WriteTo
            .File(
                path: Path.Combine(logDirectory, "text", applicationName + ".log"),
                restrictedToMinimumLevel: LogEventLevel.Verbose,
                outputTemplate:
                "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} {Level} [{ThreadInfo}] <{SourceContext}> {Message:lj} {Properties:j}{Exception}{NewLine}",
                fileSizeLimitBytes: 1024 * 1024 * 1024,         // 1 GB
                rollingInterval: RollingInterval.Day,
                retainedFileCountLimit: 15)
            .WriteTo
            .File(
                formatter: new CompactJsonFormatter(),
                path: Path.Combine(logDirectory, "json", applicationName + ".log"),
                restrictedToMinimumLevel: LogEventLevel.Verbose,
                fileSizeLimitBytes: 1024 * 1024 * 1024,         // 1 GB
                rollingInterval: RollingInterval.Day,
                retainedFileCountLimit: 15)
#if DEBUG || RELEASE_WNDIAG
            .WriteTo
            .Backtrace(200,
                "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} {Level} [{ThreadInfo}] <{SourceContext}> {Message:lj} {Properties:j}{Exception}{NewLine}")
#endif
            ;
        Log.Logger = loggerConfiguration.CreateLogger();
#if DEBUG || RELEASE_WNDIAG
        ExceptionHelper.GetBacktrace = BacktraceSinkExtensions.GetBacktrace;
#endif

        builder.Logging.ClearProviders();

        builder.Services.AddLogging(loggingBuilder => loggingBuilder.AddSerilog(null, true));
    }

    public static void Close()
    {
        try
        {
            Log.CloseAndFlush();
        }
        catch
        {
            // EDGE
        }
    }


    private class ThreadInfoEnricher : ILogEventEnricher
    {
        public void Enrich(LogEvent logEvent, ILogEventPropertyFactory propertyFactory)
        {
            //
            // By default, Serilog uses ManagedThreadId to indicate thread. This is not having PlrmService in
            // mind, and will show up like only two threads is used.
            //
            // Use thread name if available when formatting the thread info.
            //
            string threadName = Thread.CurrentThread.Name;
            int threadId = Environment.CurrentManagedThreadId;
            string threadInfo = string.IsNullOrWhiteSpace(threadName) ?
                threadId.ToString() : $"{threadName}:{threadId}";

            logEvent.AddPropertyIfAbsent(
                propertyFactory.CreateProperty("ThreadInfo", threadInfo));
        }
    }
}


internal static class LoggerConfigurationExtensions
{
    public static global::Serilog.LoggerConfiguration AddMinimumLevels(
        this global::Serilog.LoggerConfiguration configuration,
        LoggingOptions loggingOptions)
    {
        var result = configuration;

        foreach (var (loggerName, level) in loggingOptions.Filters)
        {
            result = configuration.MinimumLevel.Override(loggerName, level);
        }

        return result;
    }
}
