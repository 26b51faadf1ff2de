using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Automation;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using TORDALOR.DMOManagement.Common;
using Point = System.Drawing.Point;
using Task = System.Threading.Tasks.Task;

namespace TORDALOR.DMOManagement.Operations;

#pragma warning disable CA1416

/// <summary>
/// The aim of this class is to be the only class which communicates with the DMO application through UI automation. All other classes define only
/// configuration, context and so on. Keeping this design makes it easier to support different versions of the DMO application.
/// </summary>
internal class DMORecognitionOperation
{
    /// <summary>
    /// Static, so all instances share one logger created once for the type.
    /// </summary>
    private static readonly ILogger<DMORecognitionOperation> _Logger = LogHelper.CreateLogger<DMORecognitionOperation>();

    /// <summary>
    /// Holds the executable path. ThrowIfInvalid runs on it before a start or login, and a null
    /// DMOExePath makes CloseRunningDMOAsync throw.
    /// </summary>
    private readonly RecognitionClientSettings _ClientSettings;
    /// <summary>
    /// Only read here: timeouts, retry intervals, control id lists and the feature switches that
    /// decide which branches run.
    /// </summary>
    private readonly RecognitionAutomationSettings _AutomationSettings;
    /// <summary>
    /// Written as-is by MakeConfigFileOverride into the file whose path is passed to the new
    /// process after -config.
    /// </summary>
    private readonly string? _ConfigurationOverrideContent;

    /// <summary>
    /// Set by StartNewProcess or SetProcessId. Its Id is the process the application-window
    /// watchers search, so those methods dereference it with ! and need one of these setters to
    /// have run first.
    /// </summary>
    private Process? _CurrentDMOProcess;

    /// <summary>
    /// Passed to Process.GetProcessesByName, which matches the process name without the .exe
    /// extension.
    /// </summary>
    private const string DMOProcessName = "SOD";

    /// <summary>
    /// Element references captured once by FindMainWindowAsync, so later clicks do not search the
    /// window again.
    /// </summary>
    private record DMOMainWindowInfo(
        StableAutomationElement Window,
        StableAutomationElement ToggleRecordButton,
        StableAutomationElement ToggleMenuButton);

    /// <summary>
    /// Null until FindMainWindowAsync succeeds. ToggleRecord and UpdateSettings throw while it is
    /// null.
    /// </summary>
    private DMOMainWindowInfo? _DMOMainWindow;

    /// <summary>
    /// Placeholder values let reports built before StartNewProcess still carry version fields.
    /// "&lt;not-set&gt;" fails Version.TryParse, so GetComboBoxAutomation picks the V1 strategy
    /// until a real version is read.
    /// </summary>
    private DMOInformation _CurrentDMOInformation = new()
    {
        FileVersion = "<not-set>",
        ProductVersion = "<not-set>",
    };

    /// <summary>
    /// The window object itself, touched only inside WpfOperationsThread callbacks. The next three
    /// fields are automation views of it, found by CreateRecognitionTargetWindow.
    /// </summary>
    private RecognitionTargetWindow? _RecognitionTargetWindowOriginal;
    private StableAutomationElement? _RecognitionTargetWindowAutomation;
    private StableAutomationElement? _RecognitionTargetTextControl;
    /// <summary>
    /// Clicked first by SetFocusToRecognitionTargetText, before the window and text control are
    /// focused.
    /// </summary>
    private StableAutomationElement? _RecognitionTargetSetFocusHelperButton;

    /// <summary>
    /// Created on SaveOriginalAndUpdate and read on RestoreOriginal. A restore without an earlier
    /// save throws OriginalSettingsNotSaved.
    /// </summary>
    private SavedDMOOptions? _SavedDMOOptions;

    /// <summary>
    /// Only stores the arguments; no process or window work happens until the public methods are
    /// called.
    /// </summary>
    public DMORecognitionOperation(RecognitionClientSettings clientSettings, RecognitionAutomationSettings automationSettings, string? configurationOverrideContent)
    {
        _Logger.LogEnter();

        _ClientSettings = clientSettings;
        _AutomationSettings = automationSettings;
        _ConfigurationOverrideContent = configurationOverrideContent;
    }

    /// <summary>
    /// Conditional("DEBUG") makes the compiler drop calls to this method in builds without DEBUG,
    /// leaving StartNewProcess as the setter of _CurrentDMOProcess there.
    /// </summary>
    [Conditional("DEBUG")]
    internal void SetProcessId(int processId)
    {
        _Logger.Args(processId).LogEnter();

        // Attaches to a running process instead of starting one. _CurrentDMOInformation then keeps
        // its placeholder versions.
        _CurrentDMOProcess = Process.GetProcessById(processId);
    }

    private static Process[] GetRunningDMOProcessesInCurrentSession()
    {
        _Logger.LogEnter();

        // Comparing session IDs keeps instances in other users' sessions out of both the pre-start
        // check and the close search.
        var currentSessionId = Process.GetCurrentProcess().SessionId;
        _Logger.LogInformation("Current session ID: {SessionId}", currentSessionId);
        return Process.GetProcessesByName(DMOProcessName).Where(p => p.SessionId == currentSessionId).ToArray();
    }

    /// <summary>
    /// Ends with a fresh instance started by this object. A pre-existing instance in this session
    /// is closed first, but only if the settings allow it and it is the only one; otherwise the
    /// method throws before any file is written or process started.
    /// </summary>
    public async Task StartNewProcess(CancellationToken stopToken)
    {
        using var _ = _Logger.LogEnterExit();

        // Validation runs first, so a bad configuration fails before anything is closed or
        // written.
        _ClientSettings.ThrowIfInvalid();

        Watchdog.SignalActivity();

        //Make sure the DMO application is not already running
        var existingProcesses = GetRunningDMOProcessesInCurrentSession();
        // Order of checks: when closing is not allowed, NotAllowedToClosePreexistingDMOProcess is
        // thrown even for several instances. Only when closing is allowed does a count above one
        // give MultipleDMOProcessesRunningBeforeRecognition.
        if (existingProcesses.Length > 0)
        {
            _Logger.LogError("DMO process is already running");

            if (!_AutomationSettings.DMOProcessSettings.StopPreexistingDMOProcess)
            {
                _Logger.LogError("DMO process is already running and configuration does not allow to close preexisting DMO process.");
                throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.NotAllowedToClosePreexistingDMOProcess);
            }

            if (existingProcesses.Length > 1)
            {
                _Logger.LogError("More than one DMO process is running before starting recognition, we do not handle this case.");
                throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.MultipleDMOProcessesRunningBeforeRecognition);
            }

            // false makes CloseRunningDMOAsync search the session again instead of relying on
            // _CurrentDMOProcess.
            await CloseRunningDMOAsync(false, stopToken);
        }

        //Make sure the DMO starts in the correct configuration
        var configurationFilePath = await MakeConfigFileOverride();

        //Log the DMO application version
        var fileVersion = FileVersionInfo.GetVersionInfo(_ClientSettings.DMOExePath!);
        // The @ destructures the anonymous object, so both version strings are logged as
        // structured properties.
        _Logger.LogInformation("SOD.exe version: {@Versions}", new { fileVersion.FileVersion, fileVersion.ProductVersion });
        // Replaces the placeholders. A null version from the file becomes "<unknown>", which
        // GetComboBoxAutomation cannot parse and so maps to V1.
        _CurrentDMOInformation = new DMOInformation
        {
            FileVersion = fileVersion.FileVersion ?? "<unknown>",
            ProductVersion = fileVersion.ProductVersion ?? "<unknown>",
        };

        //Log the NuCaAudioController.dll version
        try
        {
            // The DLL is looked up beside the executable. This block only logs, so a missing file
            // or bad path is logged as an error and startup continues.
            var audioControllerDllPath = Path.Combine(Path.GetDirectoryName(_ClientSettings.DMOExePath!)!, "NuCaAudioController.dll");
            var dllVersion = FileVersionInfo.GetVersionInfo(audioControllerDllPath);
            _Logger.LogInformation("NuCaAudioController.dll version: {@Versions}", new { dllVersion.FileVersion, dllVersion.ProductVersion });
        }
        catch (Exception e)
        {
            _Logger.LogError("Cannot get NuCaAudioController.dll version: {Exception}", e);
        }

        //Start the DMO application
        _CurrentDMOProcess = ProcessHelper.ExecuteApplication(_ClientSettings.DMOExePath!, "-config", configurationFilePath);
        // _CurrentDMOProcess now identifies the new instance, and the login and window searches
        // that follow use its Id.
        _Logger.LogInformation("DMO process started: {ProcessInfo}", new { _CurrentDMOProcess.Id, _CurrentDMOProcess.StartInfo });
    }

    /// <summary>
    /// Writes the override content to one fixed file in the common app data folder, replaced on
    /// each start by FileMode.Create, and returns its path. The await using declarations dispose
    /// the writer and then the stream at method end, so the content is flushed before the returned
    /// task completes and the process is launched with a complete file.
    /// </summary>
    private async Task<string> MakeConfigFileOverride()
    {
        _Logger.LogEnter();

        var newConfigFilePath = Path.Combine(Globals.CommonAppDataPath, "SOD.DMOManagementService.config");

        await using var fileStream = new FileStream(newConfigFilePath, FileMode.Create, FileAccess.Write);
        await using var streamWriter = new StreamWriter(fileStream);
        await streamWriter.WriteAsync(_ConfigurationOverrideContent);

        return newConfigFilePath;
    }

    /// <summary>
    /// With ourOwnInstance true it closes the process this object started; with false it closes the
    /// single instance found in this session. Either way it returns quietly when nothing runs, asks
    /// the application to quit by running its executable with -shutdown, waits for the target to
    /// exit, kills it after StopKillTimeout when that is positive, and then waits for the -shutdown
    /// helper.
    /// </summary>
    public async Task CloseRunningDMOAsync(bool ourOwnInstance, CancellationToken stopToken)
    {
        _Logger.LogEnter();

        // Checked up front because the path is needed to launch the shutdown helper, even when
        // ourOwnInstance is true.
        if (_ClientSettings.DMOExePath == null)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.DMOPathIsNotConfigured);
        }

        Process processToClose;

        if (ourOwnInstance)
        {
            //Check if the DMO process we've started is still running
            if (_CurrentDMOProcess == null || _CurrentDMOProcess.HasExited)
            {
                _Logger.LogInformation("DMO process is not started or already exited");
                return;
            }

            processToClose = _CurrentDMOProcess;
        }
        else
        {
            //Check if DMO process is still running (it might be closed by accident)
            var existingProcesses = GetRunningDMOProcessesInCurrentSession();
            // Zero means nothing to close. More than one throws, since it cannot tell which to
            // close. Exactly one falls through the switch.
            switch (existingProcesses.Length)
            {
                case 0:
                    _Logger.LogInformation("DMO process is not running anymore");
                    return;
                //We've verified the condition before starting recognition
                case > 1:
                    throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.MultipleDMOProcessesFoundWhenStopping);
            }

            processToClose = existingProcesses[0];
        }

        //Run the DMO application to stop the DMO process
        var stopperProcess = ProcessHelper.ExecuteApplication(_ClientSettings.DMOExePath, "-shutdown");

        CancellationToken processWaitToken;
        // Example: with StopKillTimeout 30 s and the target exiting after 10 s, nothing is killed
        // and the same linked token still limits the helper wait to about the remaining 20 s. If
        // the target still runs at 30 s, it is killed and the helper wait uses stopToken alone.
        if (_AutomationSettings.DMOProcessSettings.StopKillTimeout > TimeSpan.Zero)
        {
            //Create another timeout token
            var killDmoTimeoutTokenSource = new CancellationTokenSource(_AutomationSettings.DMOProcessSettings.StopKillTimeout);

            //Combine the stop token and the timeout token for waiting for the DMO process to exit
            var killDmoStopToken = CancellationTokenSource.CreateLinkedTokenSource(stopToken, killDmoTimeoutTokenSource.Token);
            processWaitToken = killDmoStopToken.Token;
        }
        else
        {
            //If DMO kill timeout is zero or negative, we'll wait for the stop token only
            processWaitToken = stopToken;
        }

        _Logger.LogInformation("Waiting for DMO process to exit");
        try
        {
            // The filter lets only cancellation carried by the token passed here lead to the kill;
            // other exceptions pass through.
            await processToClose.WaitForExitAsync(processWaitToken);
        }
        catch (OperationCanceledException e) when (e.CancellationToken == processWaitToken)
        {
            _Logger.LogError("DMO process did not exit in time ({StopKillTimeout}), killing the process", _AutomationSettings.DMOProcessSettings.StopKillTimeout);
            // Kill(true) ends the whole process tree, not only the main process. processWaitToken
            // is switched to stopToken because the timeout token has already fired and would
            // cancel the helper wait at once.
            processToClose.Kill(true);
            processWaitToken = stopToken;
        }

        _Logger.LogInformation("DMO process is closed");

        //Make sure the stopper process is also closed to avoid conflicts when the user just started another session
        await stopperProcess.WaitForExitAsync(processWaitToken);

        _Logger.LogInformation("DMO stopper process is closed");
    }

    /// <summary>
    /// Executes the login process and returns the microphone name which was previously selected.
    /// </summary>
    /// <remarks>
    /// Depending on the Dragon's config file, the login dialog behaves differently. Verified behaviors so far: with
    /// default setup (no .config file) it shows authentication controls. With the minimal configuration we've created
    /// it only shows the microphone selector.
    /// </remarks>
    /// <param name="userName">The user name to log in with.</param>
    /// <param name="microphoneNameToRestore">The microphone name to restore, if any, otherwise leave it as <c>null</c>.</param>
    /// <param name="stopToken">The token to stop the wait.</param>
    /// <returns>The previously selected microphone name.</returns>
    public async Task<string?> ExecuteLoginAsync(string userName, string? microphoneNameToRestore, CancellationToken stopToken)
    {
        using var _ = _Logger.Args(userName, microphoneNameToRestore).LogEnterExit();

        // Stays null when microphoneNameToRestore is given; otherwise it is set from the combo
        // box's selection before this call changed it.
        string? previouslySelectedMicrophone = null;

        //Make sure the target process is running, yet
        _ClientSettings.ThrowIfInvalid();

        // Rejects null, empty and whitespace-only user names before any UI work.
        ArgumentException.ThrowIfNullOrWhiteSpace(userName);

        // Captured by the callback below. Once the name has been typed, later callbacks skip to
        // the microphone step instead of typing it again.
        var loginCompleted = false;

        // Unlike the other watchers here, this one also gets CloseTimeout and
        // WindowDidNotCloseError, and an OnWindowClosing handler may be attached below.
        var loginWindowWatcher = new StabilizedWindowWatcher
        {
            StartTime = DateTime.Now,
            Timeout = _AutomationSettings.LoginSettings.OpenTimeout,
            WaitTimeBetweenRetries = _AutomationSettings.WaitTimeBetweenRetries,
            ProcessId = _CurrentDMOProcess!.Id,
            WindowIds = _AutomationSettings.LoginSettings.WindowIds,
            NotFoundInTimeError = ServiceError.StabilizedLoginWindowNotFound,
            CloseTimeout = _AutomationSettings.LoginSettings.CloseTimeout,
            WindowDidNotCloseError = ServiceError.LoginWindowDidNotClose,
        };

        // While the login window has not appeared, each call looks for an update notice and
        // dismisses it, then always tells the watcher to keep waiting.
        loginWindowWatcher.OnWindowNotOpened += () =>
        {
            if (TryFindUpdateWindowAndSkip(_CurrentDMOProcess.Id))
            {
                _Logger.LogInformation("Update window found and skipped");
            }

            return StabilizedWindowWatcher.WatcherOperation.Continue;
        };

        loginWindowWatcher.OnStabilizedWindow += async (window, currentElementList) =>
        {
            if (!loginCompleted)
            {
                var userNameControl = AutomationHelper.TryFindControl(currentElementList, _AutomationSettings.LoginSettings.UserNameFieldIds);
                var passwordControl = AutomationHelper.TryFindControl(currentElementList, _AutomationSettings.LoginSettings.PasswordFieldIds);

                // User name and password fields together throw LoginWithPasswordIsNotSupported.
                // User name alone means the name is typed. No user name field, even with a
                // password field, leads to the unknown-state branch.
                if (userNameControl != null)
                {
                    if (passwordControl != null)
                    {
                        throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.LoginWithPasswordIsNotSupported);
                    }

                    _Logger.LogInformation("Login window appeared without authentication");
                    AutomationHelper.SetElementText(userNameControl, userName);
                    loginCompleted = true;
                }
                else
                {
                    LogLoginWindowControls(currentElementList, "clicking OK in unknown state");
                    // The result is ignored here: with no OK button nothing is clicked and the
                    // watcher calls again on the next stable window.
                    ClickOkButton(currentElementList, "unknown state");
                    return StabilizedWindowWatcher.WatcherOperation.Continue;
                }
            }

            // Reached right after the name is typed in the same callback, or on later callbacks
            // once loginCompleted is true.
            var micControl = AutomationHelper.TryFindControl(
                currentElementList,
                ControlType.ComboBox,
                _AutomationSettings.LoginSettings.MicrophoneSelectorIds);
            if (micControl == null)
            {
                LogLoginWindowControls(currentElementList, "did not find microphone selector");
                return StabilizedWindowWatcher.WatcherOperation.Continue;
            }

            // An explicit restore name is the only candidate. Otherwise the configured
            // MicrophoneNames list is handed over as the candidates.
            var microphonesToSelect =
                microphoneNameToRestore != null ? new[] { microphoneNameToRestore } : _AutomationSettings.LoginSettings.MicrophoneNames;

            // A new strategy object is chosen on each call from the parsed product version; see
            // GetComboBoxAutomation.
            var comboBoxAutomation = GetComboBoxAutomation();
            var microphoneSelectionResult = await comboBoxAutomation.GetSelectedItemAndSelectItemByText(micControl, microphonesToSelect);
            // On failure the three checks narrow down the cause in the log, and Continue lets the
            // selection run again on a later stable window.
            if (!microphoneSelectionResult.Success)
            {
                _Logger.LogError("Microphone selection failed: {@Result}", microphoneSelectionResult);
                if (microphoneSelectionResult.ItemList.Length == 0)
                {
                    _Logger.LogError("Microphone combo box has no items");
                }

                if (string.IsNullOrEmpty(microphoneSelectionResult.PreviouslySelectedItemText))
                {
                    _Logger.LogError("No previously selected microphone item found");
                }

                if (string.IsNullOrEmpty(microphoneSelectionResult.NewlySelectedItemText))
                {
                    _Logger.LogError("Required microphone not found in the list");
                }

                return StabilizedWindowWatcher.WatcherOperation.Continue;
            }

            //Log result of microphone selection
            _Logger.LogInformation("Microphone selection: {@Result}", microphoneSelectionResult);

            //Save the previously selected microphone only if we haven't selected explicitly
            if (microphoneNameToRestore == null)
            {
                // Records the item selected before this call changed it; this is the value
                // ExecuteLoginAsync returns.
                previouslySelectedMicrophone = microphoneSelectionResult.PreviouslySelectedItemText;
                _Logger.LogInformation("Previously selected microphone: {Microphone}", new { previouslySelectedMicrophone });
            }

            //Optionally log language and specialty
            try
            {
                // Language and specialty only feed _CurrentDMOInformation for reports, so any
                // failure here is logged and login goes on.
                var langControl = AutomationHelper.TryFindControl(
                    currentElementList,
                    ControlType.ComboBox,
                    _AutomationSettings.LoginSettings.LanguageSelectorIds);
                var specialtyControl = AutomationHelper.TryFindControl(
                    currentElementList,
                    ControlType.ComboBox,
                    _AutomationSettings.LoginSettings.SpecialtySelectorIds);

                _CurrentDMOInformation.Language = langControl == null ? null : await comboBoxAutomation.GetSelectedComboBoxItemText(langControl);
                _CurrentDMOInformation.Specialty = specialtyControl == null ? null : await comboBoxAutomation.GetSelectedComboBoxItemText(specialtyControl);
                _Logger.LogInformation("DMO Information: {@DMOInfo}", new
                {
                    _CurrentDMOInformation.Language,
                    _CurrentDMOInformation.Specialty,
                });
            }
            catch (Exception e)
            {
                _Logger.LogError(e, "Failed to get language or specialty information");
                //Non-critical step, continue
            }

            // By now the microphone is set, so a missing OK button is fatal instead of retried.
            if (!ClickOkButton(currentElementList, "after selecting microphone"))
            {
                throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.CannotFindOkButtonAfterSelectingMicrophone);
            }

            // Stop ends the open-phase wait. previouslySelectedMicrophone is returned once Start
            // completes.
            return StabilizedWindowWatcher.WatcherOperation.Stop;
        };

        // Opt-in handler for a window still present while closing. It clicks OK only when no user
        // name, password or microphone control is visible, so OK is never pressed on a form that
        // still shows login inputs.
        if (_AutomationSettings.LoginSettings.EnableClickOnOkWhileClosingWindow)
        {
            loginWindowWatcher.OnWindowClosing += (window, currentElementList) =>
            {
                _Logger.LogInformation("Stabilized window found while closing: {@Window}", new { window, currentElementList });

                var userNameControl = AutomationHelper.TryFindControl(currentElementList, _AutomationSettings.LoginSettings.UserNameFieldIds);
                var passwordControl = AutomationHelper.TryFindControl(currentElementList, _AutomationSettings.LoginSettings.PasswordFieldIds);
                var micControl = AutomationHelper.TryFindControl(
                    currentElementList,
                    ControlType.ComboBox,
                    _AutomationSettings.LoginSettings.MicrophoneSelectorIds);

                if (userNameControl != null || passwordControl != null || micControl != null)
                {
                    _Logger.LogInformation("Login controls are still visible, do nothing");
                    return;
                }

                ClickOkButton(currentElementList, "while waiting for login window to close");
            };
        }

        // The callbacks above write previouslySelectedMicrophone, so it is read only after this
        // await returns.
        await loginWindowWatcher.Start(stopToken);

        return previouslySelectedMicrophone;

        // Local function shared by the open and closing handlers. It returns false without
        // clicking when no button matching OkButtonIds is in the list, and leaves each caller to
        // decide whether that is fatal.
        bool ClickOkButton(IReadOnlyCollection<StableAutomationElement> elementList, string reason)
        {
            var okControl = AutomationHelper.TryFindControl(
                elementList,
                ControlType.Button,
                _AutomationSettings.LoginSettings.OkButtonIds);

            if (okControl == null)
            {
                return false;
            }

            _Logger.LogInformation("Clicking OK button: {reason}", reason);
            AutomationHelper.ClickButton(okControl);
            return true;
        }
    }

    /// <summary>
    /// Logs the whole element list under a location tag, so an unexpected dialog layout can be seen
    /// in the logs.
    /// </summary>
    private static void LogLoginWindowControls(
        IReadOnlyCollection<StableAutomationElement> elementList,
        string location)
    {
        _Logger.LogInformation("Login window controls: {@Controls}", new { location, elementList });
    }

    private IComboBoxAutomation GetComboBoxAutomation()
    {
        _Logger.LogEnter();

        if (!Version.TryParse(_CurrentDMOInformation.ProductVersion, out var dmoVersion))
        {
            _Logger.LogError("Failed to parse DMO version: {Version}, using ComboBoxAutomationV1", _CurrentDMOInformation.ProductVersion);
            return new ComboBoxAutomationV1SequentialSteps();
        }

        _Logger.LogInformation("DMO version parsed: {Version}", dmoVersion);
        if (dmoVersion >= _AutomationSettings.ComboBoxHandlingSettings.V2CombinedComboBoxHandlingStartDMOVersion)
        {
            _Logger.LogInformation("Using ComboBoxAutomationV2Combined for DMO version {Version}", dmoVersion);
            return new ComboBoxAutomationV2Combined(_AutomationSettings.ComboBoxHandlingSettings.WaitTimeAfterDropDownOpen);
        }

        _Logger.LogInformation("Using ComboBoxAutomationV1SequentialSteps for DMO version {Version}", dmoVersion);
        return new ComboBoxAutomationV1SequentialSteps();
    }

    /// <summary>
    /// Waits until one stable snapshot of the main window holds both the record and menu toggle
    /// buttons. A snapshot missing either one makes the watcher call again.
    /// </summary>
    public async Task FindMainWindowAsync(CancellationToken stopToken)
    {
        using var _ = _Logger.LogEnterExit();

        var mainWindowWatcher = new StabilizedWindowWatcher
        {
            StartTime = DateTime.Now,
            Timeout = _AutomationSettings.MainWindowSettings.OpenTimeout,
            WaitTimeBetweenRetries = _AutomationSettings.WaitTimeBetweenRetries,
            ProcessId = _CurrentDMOProcess!.Id,
            WindowIds = _AutomationSettings.MainWindowSettings.WindowIds,
            NotFoundInTimeError = ServiceError.StabilizedMainWindowNotFound,
        };


        mainWindowWatcher.OnStabilizedWindow += (window, currentElementList) =>
        {
            var recordButton = AutomationHelper.TryFindControl(
                currentElementList,
                ControlType.Button,
                _AutomationSettings.MainWindowSettings.ToggleRecordButtonIds);
            if (recordButton == null)
            {
                return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
            }

            var menuButton = AutomationHelper.TryFindControl(
                currentElementList,
                ControlType.Button,
                _AutomationSettings.MainWindowSettings.ToggleMenuButtonIds);
            if (menuButton == null)
            {
                return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
            }

            _Logger.LogInformation("Main window buttons found: {@Buttons}", new { RecordButton = recordButton, MenuButton = menuButton });

            // Stored for ToggleRecord and UpdateSettings; nothing else in this class sets it.
            _DMOMainWindow = new DMOMainWindowInfo(window, recordButton, menuButton);
            return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Stop);
        };

        await mainWindowWatcher.Start(stopToken);
    }

    /// <summary>
    /// Each call is a single click, so the same method both starts and stops recording, and callers
    /// have to keep the calls paired.
    /// </summary>
    public void ToggleRecord()
    {
        using var _ = _Logger.LogEnterExit();

        if (_DMOMainWindow == null)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.ToggleRecordWithMainWindowReferenceNotSaved);
        }

        _Logger.LogInformation("Toggling record button");
        AutomationHelper.ClickButton(_DMOMainWindow.ToggleRecordButton);
    }

    /// <summary>
    /// Opens the source stream and hands it to WavFileDataReader.CreateAsync. Any failure, while
    /// opening or while building the reader, becomes OpenAudioBlobFailed with the original
    /// exception as inner exception.
    /// </summary>
    public async Task<Stream> OpenSourceAudioAsync(StorageRef source, CancellationToken stopToken)
    {
        using var _ = _Logger.Args(source).LogEnterExit();

        try
        {
            return await WavFileDataReader.CreateAsync(await source.OpenReadStream(stopToken), true, stopToken);
        }
        catch (Exception e)
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.OpenAudioBlobFailed, innerException: e);
        }
    }

    /// <summary>
    /// A fixed configured delay through Watchdog.SafeWaitAsync; it does not check any microphone
    /// state.
    /// </summary>
    public Task WaitBeforeTurningMicrophoneOff(CancellationToken stopToken)
    {
        _Logger.LogEnter();

        return Watchdog.SafeWaitAsync(_AutomationSettings.MainWindowSettings.MicrophoneTurnOffWaitTime, stopToken);
    }

    /// <summary>
    /// A fixed RecognitionFinishWaitTime delay; it does not observe the application.
    /// </summary>
    public Task WaitForRecognitionFinishAsync(CancellationToken stopToken)
    {
        _Logger.LogEnter();

        return Watchdog.SafeWaitAsync(_AutomationSettings.MainWindowSettings.RecognitionFinishWaitTime, stopToken);
    }

    /// <summary>
    /// Steps run in order: a WaitTimeAfterStopRecording delay, reading the text (which throws
    /// RecognizedTextNotFound when there is none), then the write. Nothing is written when reading
    /// fails.
    /// </summary>
    public async Task GetAndUploadRecognitionAsync(StorageRef targetUri, CancellationToken stopToken)
    {
        _Logger.Args(targetUri).LogEnter();

        await Watchdog.SafeWaitAsync(_AutomationSettings.RecognitionOperationSettings.WaitTimeAfterStopRecording, stopToken);

        //Get recognition
        var result = await GetRecognizedTextAsync(stopToken);
        _Logger.LogInformation("Recognized text: {@RecognitionResult}", new { result, targetUri });

        //Save recognition to target blob
        await targetUri.WriteAllText(result, _AutomationSettings.RecognitionOperationSettings.OverwriteBlob, stopToken);
    }

    /// <summary>
    /// Returns non-empty text or throws RecognizedTextNotFound. recognizedText and
    /// transferTextButton are locals captured by the lambdas below, so values set inside the
    /// callbacks are visible after each await.
    /// </summary>
    private async Task<string> GetRecognizedTextAsync(CancellationToken stopToken)
    {
        _Logger.LogEnter();

        var recognizedText = string.Empty;

        //Prior to DMO 16 we open a special window after stopping recording, which displays recognized text
        //DMO opens this window up to 2 seconds after stopping recording
        //Starting with DMO 16 this window is not opened, instead we use a fixed window, which is opened before starting recording, containing unfocusable text box control
        //The idea is to make DMO inject the text into the text box and then skip opening the dictation box window

        //Recognition target window
        StableAutomationElement? transferTextButton = null;
        // The text is read on the WPF thread because the window was created there. ExecuteOnThread
        // runs the lambda, which assigns recognizedText.
        if (_AutomationSettings.RecognitionOperationSettings.UseRecognitionTargetWindow)
        {
            //DMO 16 or later: the recognition has been injected to our window, no further actions needed
            WpfOperationsThread.Instance.ExecuteOnThread(() => { recognizedText = _RecognitionTargetWindowOriginal!.GetRecognitionTargetText(); }, stopToken);
            // Non-empty text returns here without looking for the dictation box.
            if (recognizedText.Length > 0)
            {
                _Logger.LogInformation("Recognized text from recognition target window: {@RecognizedText}", new { recognizedText });
                return recognizedText;
            }

            _Logger.LogInformation("No recognized text from recognition target window, looking for dictation box window");
        }

        //Prior to DMO 16 or when recognition target window disabled: look for the dictation box window to appear and extract text from it
        var dictationBoxWindowWatcher = new StabilizedWindowWatcher
        {
            StartTime = DateTime.Now,
            Timeout = _AutomationSettings.DictationBoxWindowSettings.OpenTimeout,
            WaitTimeBetweenRetries = _AutomationSettings.WaitTimeBetweenRetries,
            ProcessId = _CurrentDMOProcess!.Id,
            WindowIds = _AutomationSettings.DictationBoxWindowSettings.WindowIds,
            NotFoundInTimeError = ServiceError.StabilizedDictationBoxNotFound,
        };

        // One stable snapshot decides everything: the transfer button is remembered if present,
        // the text control is read if present, and the callback returns Stop either way, so the
        // dictation box is examined only once.
        dictationBoxWindowWatcher.OnStabilizedWindow += (window, currentElementList) =>
        {
            _Logger.LogEnter("Stabilized dictation box window found");

            transferTextButton = AutomationHelper.TryFindControl(
                currentElementList,
                ControlType.Button,
                _AutomationSettings.DictationBoxWindowSettings.TransferTextButtonIds);
            var plainTextControl = AutomationHelper.TryFindControl(
                currentElementList,
                _AutomationSettings.DictationBoxWindowSettings.TextControlIds);
            if (plainTextControl == null)
            {
                _Logger.LogInformation("No plain text control found in dictation box window");
                return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Stop);
            }

            recognizedText = AutomationHelper.GetText(plainTextControl);
            if (recognizedText.Length > 0)
            {
                _Logger.LogInformation("Recognized text from dictation box: {@RecognizedText}", new { recognizedText });
            }
            else
            {
                _Logger.LogInformation("No recognized text from dictation box");
            }

            return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Stop);
        };

        await dictationBoxWindowWatcher.Start(stopToken);

        // Fallback only when the target window is enabled and the box gave no text. Our text
        // control is focused first so the transferred text goes to it. The transfer button is
        // clicked, WaitTimeAfterTransferText passes, and our window is read again.
        if (_AutomationSettings.RecognitionOperationSettings.UseRecognitionTargetWindow && recognizedText.Length == 0)
        {
            if (transferTextButton != null)
            {
                SetFocusToRecognitionTargetText();
                AutomationHelper.ClickButton(transferTextButton);

                await Watchdog.SafeWaitAsync(_AutomationSettings.RecognitionOperationSettings.WaitTimeAfterTransferText, stopToken);

                WpfOperationsThread.Instance.ExecuteOnThread(() => { recognizedText = _RecognitionTargetWindowOriginal!.GetRecognitionTargetText(); }, stopToken);
                _Logger.LogInformation("Recognized text from recognition target window after transfer: {@RecognizedText}", new { recognizedText });
            }
            else
            {
                _Logger.LogInformation("No transfer text button found in dictation box window");
            }
        }

        //No luck with getting text from dictation box window, fail the operation
        if (recognizedText.Length == 0)
        {
            _Logger.LogError("No recognized text available");
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.RecognizedTextNotFound);
        }

        return recognizedText;
    }

    /// <summary>
    /// Returns true only when both the update window and its close button were found and the button
    /// was clicked. A window without a matching close button is left open and false is returned.
    /// </summary>
    private bool TryFindUpdateWindowAndSkip(int processId)
    {
        _Logger.LogEnter();

        //Update notification window appears in variable cases after login window appears
        //Let us detect and close it
        var updateWindow = AutomationHelper.TryFindWindow(
            processId,
            _AutomationSettings.UpdateNotificationWindowSettings.WindowIds);
        if (updateWindow == null)
        {
            return false;
        }

        var closeButton = AutomationHelper.TryFindControl(
            updateWindow,
            ControlType.Button,
            _AutomationSettings.UpdateNotificationWindowSettings.CloseButtonIds);
        if (closeButton == null)
        {
            return false;
        }

        AutomationHelper.ClickButton(closeButton);

        return true;
    }

    /// <summary>
    /// A fixed AudioPlaybackWaitTime delay through Watchdog.SafeWaitAsync, not a check of the
    /// microphone.
    /// </summary>
    public async Task WaitForMicrophoneOpen(CancellationToken stopToken)
    {
        _Logger.LogEnter();

        await Watchdog.SafeWaitAsync(_AutomationSettings.MainWindowSettings.AudioPlaybackWaitTime, stopToken);
    }

    /// <summary>
    /// The report takes whatever _CurrentDMOInformation holds when called, placeholders included if
    /// start or login never filled it.
    /// </summary>
    public RecognitionJobStatusReport GetSuccessReport()
    {
        _Logger.LogEnter();

        return RecognitionJobStatusReporter.CreateSuccessReport(_CurrentDMOInformation);
    }

    /// <summary>
    /// Same snapshot rule as the success report, plus the exception passed in.
    /// </summary>
    public RecognitionJobStatusReport GetErrorReport(Exception exception)
    {
        _Logger.LogEnter();

        return RecognitionJobStatusReporter.CreateErrorReport(exception, _CurrentDMOInformation);
    }

    /// <summary>
    /// Does nothing when disabled. Otherwise the window is created and shown on the WPF thread,
    /// then a watcher searches this service's own process, not the application's, for the three
    /// automation ids. It ends only once the text control and focus helper button are found.
    /// </summary>
    public async Task CreateRecognitionTargetWindow(CancellationToken stopToken)
    {
        _Logger.LogEnter();

        if (!_AutomationSettings.RecognitionOperationSettings.UseRecognitionTargetWindow)
        {
            _Logger.LogInformation("Recognition target window is disabled");
            return;
        }

        //Create the recognition target window
        WpfOperationsThread.Instance.ExecuteOnThread(() =>
        {
            // The window object is kept so GetRecognizedTextAsync can read its text directly and
            // CloseRecognitionTargetWindow can close it.
            _RecognitionTargetWindowOriginal = new RecognitionTargetWindow();
            _RecognitionTargetWindowOriginal.Show();
            _Logger.LogInformation("Recognition target window created: {@RecognitionTargetWindow}", new { _RecognitionTargetWindowOriginal.Handle });
        }, stopToken);

        //Find the recognition target window automation reference
        var recognitionTargetWindowWatcher = new StabilizedWindowWatcher
        {
            StartTime = DateTime.Now,
            Timeout = _AutomationSettings.MainWindowSettings.OpenTimeout,
            WaitTimeBetweenRetries = _AutomationSettings.WaitTimeBetweenRetries,
            ProcessId = Environment.ProcessId,
            WindowIds = ["RecognitionTargetWindow"],
            NotFoundInTimeError = ServiceError.StabilizedRecognitionTargetWindowNotFound,
        };

        recognitionTargetWindowWatcher.OnStabilizedWindow += (window, currentElementList) =>
        {
            // The window element is looked up but not needed for Stop;
            // SetFocusToRecognitionTargetText handles it being null.
            _RecognitionTargetWindowAutomation = currentElementList.FirstOrDefault(x => x.AutomationId == "RecognitionTargetWindow");
            _RecognitionTargetTextControl = currentElementList.FirstOrDefault(x => x.AutomationId == "RecognitionTargetText");
            _RecognitionTargetSetFocusHelperButton = currentElementList.FirstOrDefault(x => x.AutomationId == "SetFocusHelperButton");

            if (_RecognitionTargetTextControl != null && _RecognitionTargetSetFocusHelperButton != null)
            {
                return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Stop);
            }

            //_RecognitionTargetWindowAutomation may be null at this point, but we continue waiting for the window to appear
            return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
        };

        await recognitionTargetWindowWatcher.Start(stopToken);
    }

    /// <summary>
    /// Each step is skipped when its reference is null, so a call before
    /// CreateRecognitionTargetWindow or after CloseRecognitionTargetWindow does nothing.
    /// </summary>
    public void SetFocusToRecognitionTargetText()
    {
        _Logger.LogEnter();

        var focusButton = _RecognitionTargetSetFocusHelperButton;
        if (focusButton != null)
        {
            AutomationHelper.ClickButton(focusButton);
        }

        _RecognitionTargetWindowAutomation?.GetOriginalElement().SetFocus();
        _RecognitionTargetTextControl?.GetOriginalElement().SetFocus();
    }

    /// <summary>
    /// Returns early when disabled, as CreateRecognitionTargetWindow does. Otherwise it closes the
    /// window and clears all four references in one WPF-thread call, so no stale automation element
    /// is used afterwards.
    /// </summary>
    public void CloseRecognitionTargetWindow(CancellationToken stopToken)
    {
        _Logger.LogEnter();

        if (!_AutomationSettings.RecognitionOperationSettings.UseRecognitionTargetWindow)
        {
            _Logger.LogInformation("Recognition target window is disabled");
            return;
        }

        WpfOperationsThread.Instance.ExecuteOnThread(() =>
        {
            _RecognitionTargetWindowOriginal?.Close();
            _RecognitionTargetWindowOriginal = null;
            _RecognitionTargetWindowAutomation = null;
            _RecognitionTargetTextControl = null;
            _RecognitionTargetSetFocusHelperButton = null;
        }, stopToken);
    }

    /// <summary>
    /// Per-call state for the Options window handler. One instance is created after the menu click,
    /// and CurrentPhase carries the handler from one stable window to the next.
    /// </summary>
    private class UpdateOptionsStateData
    {
        /// <summary>
        /// Phase order: OpenWindow, then UpdateTextInputPage, then ApplySettings (only after a
        /// selection changed), then CloseWindow. OpenWindow is the default value, so a new instance
        /// starts there.
        /// </summary>
        public enum Phase
        {
            OpenWindow,
            UpdateTextInputPage,
            ApplySettings,
            CloseWindow,
        }

        public Phase CurrentPhase { get; set; }

        /// <summary>
        /// The raw element is kept so the close wait can read IsOffscreen after the watcher has
        /// stopped.
        /// </summary>
        public AutomationElement? AutomationWindow { get; set; }
        public StableAutomationElement? CloseButton { get; set; }
        public StableAutomationElement? TextInputPageButton { get; set; }
        public StableAutomationElement? PlainTextModeSelector { get; set; }
        public StableAutomationElement? FormattedTextModeSelector { get; set; }
    }

    /// <summary>
    /// SaveOriginalAndUpdate records the current text mode and switches to plain text.
    /// RestoreOriginal switches back only when the save recorded a change.
    /// </summary>
    public enum SettingUpdateMode
    {
        SaveOriginalAndUpdate,
        RestoreOriginal,
    }

    /// <summary>
    /// Does nothing unless ChangeOptionsUsingOptionsWindow is set. It toggles the main window menu,
    /// clicks Options in the menu host window, drives the Options window through its phases, then
    /// polls until the window is gone or CloseTimeout has passed.
    /// </summary>
    public async Task UpdateSettings(SettingUpdateMode mode, CancellationToken stopToken)
    {
        _Logger.LogEnter();

        if (!_AutomationSettings.RecognitionOperationSettings.ChangeOptionsUsingOptionsWindow)
        {
            _Logger.LogInformation("Using of Options window is disabled");
            return;
        }

        switch (mode)
        {
            case SettingUpdateMode.SaveOriginalAndUpdate:
                //Create the saved options instance representing the original state to be restored later
                _SavedDMOOptions = new SavedDMOOptions();

                break;

            case SettingUpdateMode.RestoreOriginal:
                //Make sure the original settings have been saved before
                if (_SavedDMOOptions == null)
                {
                    throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.OriginalSettingsNotSaved);
                }

                //Check if the original settings need to be restored
                if (!_SavedDMOOptions.RestoreNeeded())
                {
                    _Logger.LogInformation("No options to restore");
                    return;
                }

                break;

            default:
                throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.UnknownUpdateSettingsMode, $"Mode={mode}");
        }

        //If we have the main window, use a menu option
        if (_DMOMainWindow?.Window == null || _DMOMainWindow?.ToggleMenuButton == null)
        {
            // Mode checks run first, so a missing save is reported before a missing main window.
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.MainWindowNotSavedToToggleMenu);
        }

        //Click the hamburger menu item
        AutomationHelper.Toggle(_DMOMainWindow.ToggleMenuButton);

        // Wait for and click the Options menu item
        //Find the options window host window
        var hostWindowWatcher = new StabilizedWindowWatcher
        {
            StartTime = DateTime.Now,
            Timeout = _AutomationSettings.MainWindowSettings.MenuOpenTimeout,
            WaitTimeBetweenRetries = _AutomationSettings.WaitTimeBetweenRetries,
            ProcessId = _CurrentDMOProcess!.Id,
            WindowIds = _AutomationSettings.MainWindowSettings.OptionsMenuHostWindowIds,
            NotFoundInTimeError = ServiceError.StabilizedMainMenuToOpenOptionsNotFound,
        };

        // Clicks the Options item from the first stable snapshot that contains it, and keeps
        // waiting until then.
        hostWindowWatcher.OnStabilizedWindow += (window, currentElementList) =>
        {
            var menuItem = AutomationHelper.TryFindControl(
                currentElementList,
                ControlType.MenuItem,
                _AutomationSettings.MainWindowSettings.OptionsMenuIds); //Find by the popup anchor ID
            if (menuItem != null)
            {
                AutomationHelper.ClickButton(menuItem);
                return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Stop);
            }

            return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
        };

        await hostWindowWatcher.Start(stopToken);

        //Perform state updates after find and click the Options menu item
        var updateOptionsState = new UpdateOptionsStateData();

        //Find the options window, change settings and close it
        var optionsWindowWatcher = new StabilizedWindowWatcher
        {
            StartTime = DateTime.Now,
            Timeout = _AutomationSettings.OptionsWindowSettings.OpenAndSetTimeout,
            WaitTimeBetweenRetries = _AutomationSettings.WaitTimeBetweenRetries,
            ProcessId = _CurrentDMOProcess.Id,
            WindowIds = _AutomationSettings.OptionsWindowSettings.WindowIds,
            NotFoundInTimeError = ServiceError.StabilizedOptionsWindowNotFound,
        };

        // Each callback does one phase and returns Continue, so each phase acts on a new stable
        // snapshot taken after the previous action. Only CloseWindow returns Stop.
        optionsWindowWatcher.OnStabilizedWindow += (window, currentElementList) =>
        {
            _Logger.LogInformation("Stable options window found: {@Context}", new { updateOptionsState, window, currentElementList });

            switch (updateOptionsState.CurrentPhase)
            {
                case UpdateOptionsStateData.Phase.OpenWindow:
                {
                    // All three controls must be present for the window to count as loaded. The
                    // general page button is only checked, never clicked.
                    var closeButton = AutomationHelper.TryFindControl(
                        currentElementList,
                        _AutomationSettings.OptionsWindowSettings.CloseButtonIds);
                    var generalPageButton =
                        AutomationHelper.TryFindControl(
                            currentElementList,
                            _AutomationSettings.OptionsWindowSettings.GeneralPageButtonIds);
                    var textInputPageButton =
                        AutomationHelper.TryFindControl(
                            currentElementList,
                            _AutomationSettings.OptionsWindowSettings.TextInputPageButtonIds);
                    if (closeButton == null || generalPageButton == null || textInputPageButton == null)
                    {
                        return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
                    }

                    _Logger.LogInformation(
                        "Options window controls found in phase {Phase}",
                        updateOptionsState.CurrentPhase);

                    //Save the original window by forcefully restoring the automation element
                    updateOptionsState.AutomationWindow = window.GetOriginalElement();
                    updateOptionsState.CloseButton = closeButton;
                    updateOptionsState.TextInputPageButton = textInputPageButton;

                    //This should bring the window to foreground and satisfy the focus check mode
                    //However, closing still requires clicking elsewhere
                    updateOptionsState.TextInputPageButton.GetOriginalElement().SetFocus();

                    //Go to the next phase
                    _Logger.LogInformation(
                        "Moving to next phase from {Phase}",
                        updateOptionsState.CurrentPhase);
                    updateOptionsState.CurrentPhase = UpdateOptionsStateData.Phase.UpdateTextInputPage;

                    return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
                }

                case UpdateOptionsStateData.Phase.UpdateTextInputPage:
                {
                    var plainTextModeSelector = AutomationHelper.TryFindControl(
                        currentElementList,
                        _AutomationSettings.OptionsWindowSettings.PlainTextModeSelectorIds);
                    var formattedTextModeSelector =
                        AutomationHelper.TryFindControl(
                            currentElementList,
                            _AutomationSettings.OptionsWindowSettings.FormattedTextModeSelectorIds);
                    if (plainTextModeSelector == null || formattedTextModeSelector == null)
                    {
                        return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
                    }

                    _Logger.LogInformation("Options window controls found in phase {Phase}", updateOptionsState.CurrentPhase);
                    updateOptionsState.PlainTextModeSelector = plainTextModeSelector;
                    updateOptionsState.FormattedTextModeSelector = formattedTextModeSelector;

                    // IsSelected returns a nullable. Null from either selector means the state
                    // cannot be read, and the phase is retried on the next snapshot with nothing
                    // changed.
                    var isPlainTextModeSelected = AutomationHelper.IsSelected(updateOptionsState.PlainTextModeSelector);
                    var isFormattedTextModeSelected = AutomationHelper.IsSelected(updateOptionsState.FormattedTextModeSelector);
                    if (isPlainTextModeSelected == null || isFormattedTextModeSelected == null)
                    {
                        _Logger.LogError("Cannot get the current mode selection");
                        return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
                    }

                    bool updateMade;
                    switch (mode)
                    {
                        case SettingUpdateMode.SaveOriginalAndUpdate:
                            // Example: with formatted text selected, isPlainTextModeSelected is
                            // false, so the flag becomes true, plain text is selected and the next
                            // phase is ApplySettings. With plain text already selected, the flag
                            // is false, nothing is clicked and the next phase is CloseWindow.
                            _SavedDMOOptions!.RestoreFormattedTextMode = !isPlainTextModeSelected.Value;
                            if (_SavedDMOOptions!.RestoreFormattedTextMode)
                            {
                                AutomationHelper.SelectElement(updateOptionsState.PlainTextModeSelector);
                            }

                            updateMade = _SavedDMOOptions!.RestoreFormattedTextMode;
                            break;

                        case SettingUpdateMode.RestoreOriginal:
                            // Clicks the formatted selector only if the save switched away from
                            // it. updateMade follows the same flag, so Apply is skipped when
                            // nothing was changed.
                            if (_SavedDMOOptions!.RestoreFormattedTextMode)
                            {
                                AutomationHelper.SelectElement(updateOptionsState.FormattedTextModeSelector);
                            }

                            updateMade = _SavedDMOOptions!.RestoreFormattedTextMode;
                            break;

                        default:
                            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.UnknownUpdateSettingsMode, $"Mode={mode}");
                    }

                    //Go to the next phase either after applying, or skipping applying
                    if (updateMade)
                    {
                        _Logger.LogInformation(
                            "Moving to next phase from {Phase} after change",
                            updateOptionsState.CurrentPhase);
                        updateOptionsState.CurrentPhase = UpdateOptionsStateData.Phase.ApplySettings;
                    }
                    else
                    {
                        _Logger.LogInformation(
                            "Moving to next phase from {Phase} with no change",
                            updateOptionsState.CurrentPhase);
                        updateOptionsState.CurrentPhase = UpdateOptionsStateData.Phase.CloseWindow;
                    }

                    return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
                }

                // Retried on later snapshots until an Apply button matching the ids appears.
                case UpdateOptionsStateData.Phase.ApplySettings:
                {
                    //Find the Apply button
                    var applyButton = AutomationHelper.TryFindControl(
                        currentElementList,
                        _AutomationSettings.OptionsWindowSettings.ApplyButtonIds);

                    if (applyButton == null)
                    {
                        return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
                    }

                    //Apply any settings perform changes
                    AutomationHelper.ClickButton(applyButton);

                    //Go to the next phase
                    _Logger.LogInformation(
                        "Moving to next phase from {Phase}",
                        updateOptionsState.CurrentPhase);
                    updateOptionsState.CurrentPhase = UpdateOptionsStateData.Phase.CloseWindow;

                    return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Continue);
                }

                case UpdateOptionsStateData.Phase.CloseWindow:
                {
                    //Close the Options window
                    AutomationHelper.ClickButton(updateOptionsState.CloseButton!);

                    return Task.FromResult(StabilizedWindowWatcher.WatcherOperation.Stop);
                }

                default:
                    // CurrentPhase is only ever given the four defined values, so this branch
                    // covers any value outside them.
                    throw ExceptionHelper.CreateAndLogServiceException(
                        _Logger,
                        ServiceError.UnknownUpdateSettingsPhase,
                        $"Phase={updateOptionsState.CurrentPhase}");
            }
        };

        await optionsWindowWatcher.Start(stopToken);

        //Wait for the options window to close
        _Logger.LogInformation("Waiting for the options window to close");
        var closeStartTime = DateTime.Now;
        // The window counts as open only while its element is available and not offscreen. A null
        // AutomationWindow or an ElementNotAvailableException counts as closed.
        bool IsOptionsWindowOpen()
        {
            try
            {
                return updateOptionsState.AutomationWindow is { Current.IsOffscreen: false };
            }
            catch (ElementNotAvailableException)
            {
                return false;
            }
        }
        // Example: with a CloseTimeout of 5 s and WaitTimeBetweenRetries of 500 ms, the window is
        // checked about ten times. One last check after the loop decides between returning and
        // OptionsWindowDidNotClose.
        while (IsOptionsWindowOpen() && DateTime.Now - closeStartTime < _AutomationSettings.OptionsWindowSettings.CloseTimeout)
        {
            await Watchdog.SafeWaitAsync(_AutomationSettings.WaitTimeBetweenRetries, stopToken);
        }

        if (IsOptionsWindowOpen())
        {
            throw ExceptionHelper.CreateAndLogServiceException(_Logger, ServiceError.OptionsWindowDidNotClose);
        }
    }

    /// <summary>
    /// A fixed WaitTimeBetweenRecognitionAndRestore delay through Watchdog.SafeWaitAsync, cut short
    /// only by stopToken.
    /// </summary>
    public async Task WaitBetweenRecognitionAndRestoreAsync(CancellationToken stopToken)
    {
        _Logger.LogEnter();

        await Watchdog.SafeWaitAsync(_AutomationSettings.RecognitionOperationSettings.WaitTimeBetweenRecognitionAndRestore, stopToken);
    }
}
