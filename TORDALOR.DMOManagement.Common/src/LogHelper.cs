/*
 * Holds a process-wide logger factory that Initialize replaces, and creates loggers from it. Until
 * Initialize runs, the factory is a NullLoggerFactory, so loggers created before then discard
 * their output. WriteStartupInfo logs a banner followed by one structured entry.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;


namespace TORDALOR.DMOManagement.Common;

public static class LogHelper
{
    public static ILoggerFactory LoggerFactory { get; private set; } = new NullLoggerFactory();

    public static void Initialize(ILoggerFactory loggerFactory)
    {
        LoggerFactory = loggerFactory;
    }

    public static ILogger<T> CreateLogger<T>()
    {
        return LoggerFactory.CreateLogger<T>();
    }

    public static ILogger CreateLogger(Type type)
    {
        return LoggerFactory.CreateLogger(type);
    }

    public static void WriteStartupInfo(ILogger logger)
    {
        logger.LogInformation("********** ********** STARTED ********** **********");

        // GetEntryAssembly can return null, so Assembly and Version may be logged as null.
        System.Reflection.AssemblyName? assemblyName =
            System.Reflection.Assembly.GetEntryAssembly()?.GetName();

        logger.LogInformation("{StartupInfo}",
            new
            {
                ProcessID = Environment.ProcessId,
                ThreadID = Environment.CurrentManagedThreadId,
                TimeNow = DateTime.Now,
                Assembly = assemblyName?.Name,
                Version = assemblyName?.Version
            });
    }
}
