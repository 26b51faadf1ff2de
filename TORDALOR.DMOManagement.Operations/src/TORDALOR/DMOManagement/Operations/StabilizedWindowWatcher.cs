/*
 * Polls the UI Automation windows of one process until one holds still, hands it to event handlers
 * supplied by the caller, and can then wait for that window to go away. Start first runs
 * WaitForOpenAndStabilization. On each pass it finds matching windows, tracks them by native
 * window handle in WatchedWindowContext records, and counts a window as stable once two reads of
 * its element list in a row match. Stable windows go to OnStabilizedWindow until a handler answers
 * Stop. Start then watches that window with WaitForClose, but only if CloseTimeout is set. Each
 * pass that does not return ends with a Watchdog wait of WaitTimeBetweenRetries, and both loops
 * end once cancellation is requested on the stop token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TORDALOR.DMOManagement.Common;
using TORDALOR.DMOManagement.Operations.Exceptions;
using Microsoft.Extensions.Logging;

namespace TORDALOR.DMOManagement.Operations
{
    internal class StabilizedWindowWatcher
    {
        private static readonly ILogger<StabilizedWindowWatcher> _Logger = LogHelper.CreateLogger<StabilizedWindowWatcher>();

        // WindowIds
        // ---

        public required IEnumerable<string> WindowIds { get; init; }

        public int ProcessId { get; init; }
        /// <summary>
        /// Thrown as a service exception when the open timeout runs out with no handler having
        /// answered Stop; it is not used when no timeout is in effect.
        /// </summary>
        public required ServiceError NotFoundInTimeError { get; init; }

        public TimeSpan WaitTimeBetweenRetries { get; init; }

        public DateTime? StartTime { get; init; } // Start time for the timeout countdown

        /// <summary>
        /// Applies only together with StartTime, and if either is null the open phase has no
        /// deadline. The countdown runs from StartTime, so time spent before Start counts: with
        /// StartTime 3 s ago and Timeout 10 s, about 7 s remain.
        /// </summary>
        public TimeSpan? Timeout { get; init; }

        /// <summary>
        /// When null, Start skips the close phase entirely; otherwise it is the deadline for
        /// WaitForClose, counted from when that phase begins.
        /// </summary>
        public TimeSpan? CloseTimeout { get; init; }

        // WindowClosingAction
        // ---

        public delegate void WindowClosingAction(StableAutomationElement window, IReadOnlyCollection<StableAutomationElement> currentElementList);

        /// <summary>
        /// Raised during the close phase on every pass where the window's element list matches the
        /// previous read, so it can fire many times while the window stays open and unchanged.
        /// </summary>
        public event WindowClosingAction? OnWindowClosing;

        // WindowDidNotCloseError
        // ---

        public ServiceError? WindowDidNotCloseError { get; init; }

        // StabilizedWindowAction
        // ---

        public delegate Task<WatcherOperation> StabilizedWindowAction(StableAutomationElement window, IReadOnlyCollection<StableAutomationElement> currentElementList);

        /// <summary>
        /// Awaited for each stable window on each pass. With several subscribers all of them run,
        /// but only the last one's Task is awaited and decides whether to stop, as with any
        /// multicast delegate.
        /// </summary>
        public event StabilizedWindowAction? OnStabilizedWindow;

        // WindowNotOpenedAction
        // ---

        public enum WatcherOperation
        {
            // The watcher should continue to watch for the window.
            Continue,

            // The watcher should stop watching for the window.
            Stop
        }

        public delegate WatcherOperation WindowNotOpenedAction();

        /// <summary>
        /// Consulted only on passes where no matching window has been tracked yet; answering Stop
        /// makes the open phase return null, so Start skips the close phase.
        /// </summary>
        public event WindowNotOpenedAction? OnWindowNotOpened;

        // Properties
        // ---

        private bool HasTimeout => Timeout.HasValue && StartTime.HasValue;

        public async Task Start(CancellationToken stopToken)
        {
            using var _ = _Logger.LogEnterExit();

            var window = await WaitForOpenAndStabilization(stopToken);

            // A null window means a handler stopped the watcher before any window was chosen, or
            // the loop ended without a timeout, so there is nothing to watch for closing.
            if (CloseTimeout != null && window != null)
            {
                await WaitForClose(window, stopToken);
            }
        }

        private async Task<StableAutomationElement?> WaitForOpenAndStabilization(CancellationToken stopToken)
        {
            // Contexts are only ever added here, never removed, so a window keeps its context and
            // snapshots for the rest of the open phase.
            var watchedWindowContexts = new List<WatchedWindowContext>();

            // Without both Timeout and StartTime the condition is always true, so only
            // cancellation or a handler's Stop ends the loop.
            Func<bool> loopConditionAction = HasTimeout ? () => ((DateTime.Now - StartTime) < Timeout) : () => true;

            while (loopConditionAction() && !stopToken.IsCancellationRequested)
            {
                Watchdog.SignalActivity(nameof(WaitForOpenAndStabilization));

                // Refresh watched list of open windows

                var openWindows = AutomationHelper.FindAllWindows(ProcessId, WindowIds);

                foreach (var currentWindow in openWindows)
                {
                    // Deduplicates by native window handle, so a window found again on a later
                    // pass keeps its existing context and its previous element list.
                    if (watchedWindowContexts.All(context => context.Window.NativeWindowHandle != currentWindow.NativeWindowHandle))
                    {
                        watchedWindowContexts.Add(new WatchedWindowContext(currentWindow));
                    }
                }

                // With nothing tracked yet, the not-opened handler is asked whether to give up,
                // then the pass waits and starts over.
                if (watchedWindowContexts.Count == 0)
                {
                    try
                    {
                        if (OnWindowNotOpened?.Invoke() == WatcherOperation.Stop)
                        {
                            _Logger.LogInformation("Watcher stopped by caller");
                            return null;
                        }
                    }
                    catch (Exception e) when (e is not OperationCanceledException)
                    {
                        // Handler failures other than cancellation are logged and the watch goes
                        // on; cancellation exceptions propagate out of the watcher.
                        _Logger.LogError(e, "Error in OnWindowNotOpened event handler, continuing");
                    }

                    await Watchdog.SafeWaitAsync(WaitTimeBetweenRetries, stopToken, nameof(WaitForOpenAndStabilization));
                    continue;
                }

                for (int i = 0; i < watchedWindowContexts.Count; ++i)
                {
                    var context = watchedWindowContexts[i];

                    // Retrieve information for windows

                    StableAutomationElement[] newElementList;

                    try
                    {
                        newElementList = AutomationHelper.GetElementInformationList(context.Window);
                    }
                    catch (StableAutomationElementChangedException)
                    {
                        // The window changed while being read, so it counts as unstable for this
                        // pass. Its LastElementList is kept, and the next successful read is
                        // compared against it.
                        _Logger.LogWarning("Skipping changed window: {@Window}", new { context.Window });
                        context.IsStable = false;
                        continue;
                    }

                    // Stability needs two matching reads in a row. For example, pass 1 stores list
                    // A and stays unstable, and pass 2 reads A again and becomes stable. If pass 2
                    // read B instead, B would replace A and the count would start over.
                    if (context.LastElementList == null || !AutomationHelper.AreSame(newElementList, context.LastElementList))
                    {
                        context.LastElementList = newElementList;
                        context.CurrentElementList = null;
                        context.IsStable = false;
                        continue;
                    }

                    // LastElementList is left as it is because it already equals the new list.
                    context.CurrentElementList = newElementList;
                    context.IsStable = true;
                }

                // Find a stable window

                var stableWindowContexts = watchedWindowContexts.Where(context => context is { IsStable: true, CurrentElementList: not null }).ToArray();

                if (stableWindowContexts.Length == 0)
                {
                    await Watchdog.SafeWaitAsync(WaitTimeBetweenRetries, stopToken, nameof(WaitForOpenAndStabilization));
                    continue;
                }

                // A window that stays unchanged is stable again on every later pass, so its
                // handler is called repeatedly until some handler answers Stop.
                foreach (var currentContext in stableWindowContexts)
                {
                    try
                    {
                        _Logger.LogInformation("Stabilized window found: {@Window}", new { currentContext.Window, currentContext.CurrentElementList });

                        var watcherOperation = OnStabilizedWindow is not null
                            ? await OnStabilizedWindow(currentContext.Window, currentContext.CurrentElementList!.AsReadOnly())
                            : WatcherOperation.Continue;

                        if (watcherOperation == WatcherOperation.Stop)
                        {
                            _Logger.LogInformation("Watcher stopped by caller");
                            // The window that triggered Stop becomes the one Start watches for
                            // closing.
                            return currentContext.Window;
                        }
                    }
                    catch (Exception e) when (e is not OperationCanceledException)
                    {
                        _Logger.LogError(e, "Error in OnStabilizedWindow event handler, continuing");
                    }
                }

                await Watchdog.SafeWaitAsync(WaitTimeBetweenRetries, stopToken, nameof(WaitForOpenAndStabilization));
            }

            // If the loop ended through cancellation, a cancellation exception is thrown instead
            // of the not-found error. Without a timeout the method only gets here through
            // cancellation, and it returns null.
            if (HasTimeout)
            {
                stopToken.ThrowIfCancellationRequested();

                _Logger.LogInformation("OpenTimeout reached: {@WindowInfo}", new { ProcessId, WindowIds, watchedWindowContexts });

                throw ExceptionHelper.CreateAndLogServiceException(_Logger,
                    NotFoundInTimeError,
                    $"Windows IDs: [{string.Join(", ", WindowIds)}]");
            }

            return null;
        }

        private async Task WaitForClose(StableAutomationElement window, CancellationToken stopToken)
        {
            StableAutomationElement[]? elementList;

            _Logger.Args(window).LogEnter();

            StableAutomationElement[]? lastElementList = null;
            // Start calls this only when CloseTimeout is set, so stopTime is a real deadline here.
            var stopTime = CloseTimeout.HasValue ? DateTime.Now + CloseTimeout : null;

            while (DateTime.Now < stopTime && !stopToken.IsCancellationRequested)
            {
                // A window that is offscreen or no longer available counts as closed, which ends
                // the phase without error.
                if (window.GetCurrentIsOffscreenWithoutChangedCheck())
                {
                    _Logger.LogInformation("Window is not visible anymore: {@Window}", window);
                    return;
                }

                try
                {
                    elementList = AutomationHelper.GetElementInformationList(window);
                }
                catch (StableAutomationElementChangedException)
                {
                    _Logger.LogWarning("Skipping changed window: {@Window}", new { window });
                    await Watchdog.SafeWaitAsync(WaitTimeBetweenRetries, stopToken, nameof(WaitForClose));
                    continue;
                }

                // Uses the same two-read stability rule as the open phase: the element list must
                // stay the same across passes before OnWindowClosing is raised.
                if (lastElementList == null || !AutomationHelper.AreSame(elementList, lastElementList))
                {
                    lastElementList = elementList;
                    await Watchdog.SafeWaitAsync(WaitTimeBetweenRetries, stopToken, nameof(WaitForClose));
                    continue;
                }

                _Logger.LogInformation("Stable window found: {@Window}", new { window, elementList });
                try
                {
                    // Every exception from this handler, including cancellation, is logged and
                    // swallowed, unlike in the open phase.
                    OnWindowClosing?.Invoke(window, elementList);
                }
                catch (Exception e)
                {
                    _Logger.LogError(e, "Error in OnWindowClosing event handler");
                }
                await Watchdog.SafeWaitAsync(WaitTimeBetweenRetries, stopToken, nameof(WaitForClose));
            }

            // Only a reached deadline throws; if the loop ended through cancellation before
            // stopTime, the method returns normally.
            if (DateTime.Now >= stopTime)
            {
                _Logger.LogInformation("CloseTimeout reached: {@Window}", window);

                ServiceError error;

                // Falls back to UnexpectedError when no specific error was set, so a close timeout
                // always ends in a ServiceException.
                if (WindowDidNotCloseError.HasValue)
                {
                    error = WindowDidNotCloseError.Value;
                }
                else
                {
                    _Logger.LogError("Missing WindowDidNotCloseError value, using UnexpectedError");
                    error = ServiceError.UnexpectedError;
                }

                throw new ServiceException(error);
            }
        }

        /// <summary>
        /// Holds the polling state of one window. LastElementList is the previous read used for
        /// comparison, and CurrentElementList is filled only once the window is stable.
        /// </summary>
        private class WatchedWindowContext(StableAutomationElement window)
        {
            public StableAutomationElement Window { get; } = window;

            public StableAutomationElement[]? LastElementList { get; set; }

            public StableAutomationElement[]? CurrentElementList { get; set; }

            public bool IsStable { get; set; } = false;
        }
    }
}
