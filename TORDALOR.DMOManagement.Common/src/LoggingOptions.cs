/*
 * Binds the LogConfiguration section to a default minimum level and per-logger overrides. When the
 * section is absent, it falls back to Debug with no overrides.
 */
using Serilog.Events;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;


namespace TORDALOR.DMOManagement.Common;

public class LoggingOptions
{
    public static LoggingOptions GetFromConfiguration(IHostApplicationBuilder builder)
    {
        LoggingOptions? result =
            builder.Configuration.GetSection("LogConfiguration").Get<LoggingOptions>();

        return result ?? new LoggingOptions();
    }

    public LogEventLevel DefaultLevel { get; init; } = LogEventLevel.Debug;

    public Dictionary<string, LogEventLevel> Filters { get; init; } = new();
}
