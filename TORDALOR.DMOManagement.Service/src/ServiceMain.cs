/*
 * Program entry point that builds the generic host with configuration, Windows service support,
 * logging and options, then either runs a control detection and exits or runs the host until it
 * stops. A first argument of "console" keeps the host running in a console window until ENTER is
 * pressed; otherwise it runs until the service is stopped. Failures are logged once a logger
 * exists and written to the Windows event log before that, and logging is closed on every exit
 * path.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations;
using TORDALOR.DMOManagement.Operations.Data;

namespace TORDALOR.DMOManagement.Service;

internal static class ServiceMain
{
    private static async Task Main(string[] args)
    {
        ILogger? logger = null;

        try
        {
            var startupTime = DateTime.Now;
            Thread.CurrentThread.Name = "Main";

            // Exact, case-sensitive match on the first argument only.
            var runConsole = args.FirstOrDefault()?.Equals("console") ?? false;

            var builder = Host.CreateApplicationBuilder(args);

            // appsettings.json is required, and environment variables are added after it, so they
            // override its values.
            builder.Configuration
                   .AddJsonFile("appsettings.json")
                   .AddEnvironmentVariables();

            builder.Services.AddWindowsService(options =>
                                               {
                                                   options.ServiceName = Globals.ServiceName;
                                               });

            builder.Services.AddHostedService<WindowsService>();

            Globals.Initialize();

            LoggerConfiguration.InitializeLogging(builder, "DMOManagement.Service");

            builder.Services
                   .AddOptions<RecognitionSettingsManagerOptions>()
                   .Bind(builder.Configuration.GetSection("RecognitionSettingsManager"));

            builder.RegisterProxyOptions();

            using var host = builder.Build();

            // Needs the built host's logger factory, so LogHelper loggers can only be created
            // after Build.
            LogHelper.Initialize(host.Services.GetRequiredService<ILoggerFactory>());

            logger = LogHelper.CreateLogger(typeof(ServiceMain));
            LogHelper.WriteStartupInfo(logger);

            // Detection runs without starting the host, so no pipe servers or job queue are
            // started.
            if (args.FirstOrDefault()?.Equals("detect") ?? false)
            {
                MiniTest.DetectCurrentDMOControls();
                return;
            }

            StorageRef.ProxyOptions = host.Services.GetService<Microsoft.Extensions.Options.IOptions<ProxyOptions>>()?.Value;

            var hostTask = host.RunAsync();

            if (runConsole)
            {
                Console.WriteLine("Press ENTER to stop");
                Console.ReadLine();
                Console.WriteLine("Stopping");

                // Stopping cancels the hosted services' stopping token, after which hostTask
                // completes.
                await host.StopAsync();
            }

            await hostTask;

            logger.LogInformation("Exiting program: {ExecutionInfo}", new { Duration = DateTime.Now - startupTime });
        }
        catch (Exception exception)
        {
            if (logger is not null)
            {
                logger.LogError(exception, "Error in service program main");
            }
            else
            {
                EventLog.WriteEntry(Globals.ServiceName, exception.ToString(), EventLogEntryType.Error);
            }
        }
        finally
        {
            LoggerConfiguration.Close();
        }
    }
}
