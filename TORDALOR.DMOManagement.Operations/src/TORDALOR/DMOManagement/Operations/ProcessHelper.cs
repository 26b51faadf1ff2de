/*
 * Starts an executable with its own folder as working directory and with standard input and output
 * redirected, then returns the running Process to the caller. Any failure other than a
 * ServiceException is wrapped into a logged ServiceException with ProcessExecutionError, so
 * callers see a single exception type.
 */
using System.Diagnostics;

using Microsoft.Extensions.Logging;

using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations.Exceptions;

namespace TORDALOR.DMOManagement.Operations;

public static class ProcessHelper
{
    private static readonly ILogger _Logger = LogHelper.CreateLogger(typeof(ProcessHelper));
    
    public static Process ExecuteApplication(string path, params string[] arguments)
    {
        try
        {
            _Logger.Args(path, arguments).LogEnter();
            
            // For a root path such as C:\, GetDirectoryName returns null. That throws a
            // ServiceException, which the catch filter below rethrows unchanged.
            var startInfo = new ProcessStartInfo
            {
                FileName = path,
                WorkingDirectory = Path.GetDirectoryName(path) ?? 
                    throw ExceptionHelper.CreateAndLogServiceException(_Logger,ServiceError.ProcessExecutionErrorCannotGetWorkingDirectoryFromPath, "Path='" + path + "'"),
                UseShellExecute = false,
                LoadUserProfile = true, 
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
            };
            
            // ArgumentList quotes each entry separately, so an argument that contains spaces
            // reaches the process as one argument.
            foreach (var argument in arguments)
                startInfo.ArgumentList.Add(argument);
            
            var process = Process.Start(startInfo);
            
            if (process == null)
                throw ExceptionHelper.CreateAndLogServiceException(_Logger,ServiceError.ProcessExecutionErrorCannotStartProcess);
            
            return process;
        }
        catch (Exception e) when (e is not ServiceException)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger,ServiceError.ProcessExecutionError, null, e);
        }
    }
}
