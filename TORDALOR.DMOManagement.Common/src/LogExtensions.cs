using System.Runtime.CompilerServices;

using Microsoft.Extensions.Logging;

namespace TORDALOR.DMOManagement.Common;

/// <summary>
/// Convenience methods to help logging in Debug configuration to more easily trace the start of methods.
/// </summary>
public static class LogExtensions
{
    /// <summary>
    /// Logs a debug message that this method "enters".
    /// </summary>
    /// <param name="logger">The log.</param>
    /// <param name="methodName"></param>
    public static void LogEnter(this ILogger logger, [CallerMemberName] string? methodName = null)
    {
        logger?.LogDebug("ENTER:{MethodName}()", methodName);
    }

    /// <summary>
    /// Logs a debug message that this method "enters" with one argument, or with the arguments saved by Args().
    /// </summary>
    public static void LogEnter(this ILogger logger, object? arg, [CallerMemberName] string? methodName = null)
    {
        (arg as SavedLogArgs ?? logger.Args(arg!)).LogEnter(methodName);
    }

    /// <summary>
    /// Logs a debug message that this method "enters" with two arguments.
    /// </summary>
    public static void LogEnter(this ILogger logger, object? arg1, object? arg2, [CallerMemberName] string? methodName = null)
    {
        logger.Args(arg1!, arg2!).LogEnter(methodName);
    }

    /// <summary>
    /// Saves off the arguments of the method so that it does not need to be pass as a parameter to LogEnter.
    /// </summary>
    /// <returns>Returns a SavedLogArgs object. Do nothing in Release/publish configuration.</returns>
    public static SavedLogArgs? Args(this ILogger logger, params object[] args)
    {
        if (logger is null || !logger.IsEnabled(LogLevel.Debug))
        {
            return null;
        }
        else
        {
            return new SavedLogArgs(logger, args);
        }
    }

    /// <summary>
    /// Logs a debug message that this method "enters" with the arguments provided by Args().
    /// </summary>
    public static void LogEnter(this SavedLogArgs? args, [CallerMemberName] string? methodName = null)
    {
        args?.DoLogEnter(methodName!);
    }

    /// <summary>
    /// Logs a debug message with methodName and when disposed, logs a debug message that this method "exits".
    /// </summary>
    /// <param name="logger">The log.</param>
    /// <param name="methodName"></param>
    /// <returns>Returns an IDisposable logging instance -- or null in Release configuration.</returns>
    public static IDisposable? LogEnterExit(this ILogger logger, [CallerMemberName] string? methodName = null)
    {
        if (logger is null || !logger.IsEnabled(LogLevel.Debug) || methodName is null)
        {
            return null;
        }
        else
        {
            return new LogEnterExitImpl(logger, methodName);
        }
    }

    /// <summary>
    /// Logs a debug message with methodName and one argument and when disposed, logs a debug message that this method "exits".
    /// </summary>
    public static IDisposable? LogEnterExit(this ILogger logger, object? arg, [CallerMemberName] string? methodName = null)
    {
        return logger.Args(arg!).LogEnterExit(methodName);
    }

    /// <summary>
    /// Logs a debug message with methodName and args and when disposed, logs a debug message that this method "exits".
    /// </summary>
    /// <param name="args"></param>
    /// <param name="methodName"></param>
    /// <returns>Returns an IDisposable logging instance -- or null in Release configuration.</returns>
    public static IDisposable? LogEnterExit(this SavedLogArgs? args, [CallerMemberName] string? methodName = null)
    {
        if (args?.Logger.IsEnabled(LogLevel.Debug) != true || methodName is null)
        {
            return null;
        }
        else
        {
            return new LogEnterExitImpl(args, methodName);
        }
    }

    public class SavedLogArgs
    {
        public ILogger Logger { get; }
        private readonly object[] _Args;

        public SavedLogArgs(ILogger logger, object[] args)
        {
            Logger = logger;
            _Args = args;
        }

        public void DoLogEnter(string methodName)
        {
            Logger.LogDebug("ENTER:{MethodName}({@Args})", methodName, _Args);
        }
    }

    private class LogEnterExitImpl : IDisposable
    {
        private readonly ILogger _Logger;
        private readonly string _MethodName;

        public LogEnterExitImpl(ILogger logger, string methodName)
        {
            _Logger = logger;
            _MethodName = methodName;
            _Logger.LogDebug("ENTER:{MethodName}()", _MethodName);
        }

        public LogEnterExitImpl(SavedLogArgs args, string methodName)
        {
            _Logger = args.Logger;
            _MethodName = methodName;
            args.DoLogEnter(_MethodName);
        }

        public void Dispose()
        {
            _Logger.LogDebug("EXIT:{MethodName}()", _MethodName);
        }
    }
}
