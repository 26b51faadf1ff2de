#if DEBUG || RELEASE_WNDIAG

#pragma warning disable CS1591


using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Display;


namespace TORDALOR.DMOManagement.Common;

public static class BacktraceSinkExtensions
{
    private static BacktraceSink? _BacktraceSink = null;

    public static global::Serilog.LoggerConfiguration Backtrace(
           this LoggerSinkConfiguration loggerConfiguration,
           uint maxBacktraceDepth,
           string outputTemplate)
    {
        _BacktraceSink = new BacktraceSink(
            new MessageTemplateTextFormatter(outputTemplate, null),
            maxBacktraceDepth);

        return loggerConfiguration.Sink(_BacktraceSink, LogEventLevel.Verbose);
    }

    public static string GetBacktrace()
    {
        return _BacktraceSink?.GetBacktrace() ?? string.Empty;
    }
}
#endif
