using System.Windows.Threading;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// One STA thread running a WPF Dispatcher, where the recognition target window lives.
/// </summary>
public sealed class WpfOperationsThread
{
    private static readonly ILogger _Logger = LogHelper.CreateLogger<WpfOperationsThread>();

    private Dispatcher? _Dispatcher;

    public static WpfOperationsThread Instance { get; } = new();

    /// <summary>
    /// Starts the thread; its dispatcher runs until the token is cancelled.
    /// </summary>
    public void Start(CancellationToken stopToken)
    {
        _Logger.LogEnter();

        var started = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            var dispatcher = Dispatcher.CurrentDispatcher;
            stopToken.Register(() => dispatcher.BeginInvokeShutdown(DispatcherPriority.Normal));
            _Dispatcher = dispatcher;
            started.Set();
            Dispatcher.Run();
        })
        {
            Name = "WpfOperations",
            IsBackground = true,
        };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        started.Wait(stopToken);
    }

    /// <summary>
    /// Runs the action on the thread and waits for it.
    /// </summary>
    public void ExecuteOnThread(Action action, CancellationToken stopToken)
    {
        var dispatcher = _Dispatcher ??
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.WpfOperationsThreadNotStarted);

        dispatcher.Invoke(action, DispatcherPriority.Normal, stopToken);
    }
}
