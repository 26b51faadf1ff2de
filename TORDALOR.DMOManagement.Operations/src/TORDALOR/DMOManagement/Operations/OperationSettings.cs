/*
 * Positional records hold immutable settings values, nested into one aggregate,
 * RecognitionAutomationSettings, with value-based equality. The executable path sits apart in
 * RecognitionClientSettings. It is the only record here that checks its own contents, and only
 * when a caller invokes ThrowIfInvalid. Nothing here range-checks the TimeSpan values, counts or
 * the registry entry collection, so zero, negative or empty values pass through unchanged.
 */
using System;
using System.Collections.Generic;

namespace TORDALOR.DMOManagement.Operations
{
    /// <summary>
    /// Watchdog settings
    /// </summary>
    public record WatchdogSettings
        (bool Enabled, TimeSpan FreezeTriggerTimeout, TimeSpan CheckUpdateTime, TimeSpan WaitUpdateTime) { }

    /// <summary>
    /// Pairs the delay between job queue checks with a start-count limit. MaxStartCount is a plain
    /// int with no bounds check here, so zero or negative values are accepted as given.
    /// </summary>
    public record JobQueueSettings
    (TimeSpan WaitTimeBetweenChecks, int MaxStartCount) {}

    /// <summary>
    /// settings related to combo box handling
    /// </summary>
    public record ComboBoxHandlingSettings(Version V2CombinedComboBoxHandlingStartDMOVersion,
        TimeSpan WaitTimeAfterDropDownOpen) { }

    /// <summary>
    /// Login window settings: the controls to fill in and the microphones to select
    /// </summary>
    public record LoginSettings
    (
        TimeSpan OpenTimeout,
        IEnumerable<string> WindowIds,
        IEnumerable<string> UserNameFieldIds,
        IEnumerable<string> PasswordFieldIds,
        IEnumerable<string> MicrophoneSelectorIds,
        IEnumerable<string> LanguageSelectorIds,
        IEnumerable<string> SpecialtySelectorIds,
        TimeSpan CloseTimeout,
        IEnumerable<string> OkButtonIds,
        IEnumerable<string> MicrophoneNames,
        bool EnableClickOnOkWhileClosingWindow
    ) { }

    /// <summary>
    /// Main window settings: the record and menu buttons, the options menu and the recording wait times
    /// </summary>
    public record MainWindowSettings
    (
        TimeSpan OpenTimeout,
        IEnumerable<string> WindowIds,
        IEnumerable<string> ToggleRecordButtonIds,
        IEnumerable<string> ToggleMenuButtonIds,
        TimeSpan MenuOpenTimeout,
        IEnumerable<string> OptionsMenuHostWindowIds,
        IEnumerable<string> OptionsMenuIds,
        TimeSpan AudioPlaybackWaitTime,
        TimeSpan MicrophoneTurnOffWaitTime,
        TimeSpan RecognitionFinishWaitTime
    ) { }

    /// <summary>
    /// Dictation box window settings: the window that shows the recognized text
    /// </summary>
    public record DictationBoxWindowSettings
        (TimeSpan OpenTimeout, IEnumerable<string> WindowIds, IEnumerable<string> TextControlIds, IEnumerable<string> TransferTextButtonIds) { }

    /// <summary>
    /// Record used to store settings associated with various aspects of recognition automation 
    /// </summary>
    /// <param name="WaitTimeBetweenRetries">
    /// Time to wait between retries when performing operations like starting DMO etc
    /// </param>
    /// <param name="LoginSettings">Login credentials related settings</param>
    /// <param name="MainWindowSettings">Main window settings</param>
    /// <param name="DictationBoxWindowSettings">Recognition window settings</param>
    /// <param name="RecognitionOperationSettings">Recognition operation settings</param>
    /// <param name="UpdateNotificationWindowSettings">Update notification window settings</param>
    /// <param name="DMOProcessSettings">Recognition process settings</param>
    /// <param name="WaitTimeBetweenJobs">
    /// Time to wait between jobs when performing main loop operations like starting and stopping  recognition automation
    /// </param>
    /// <param name="DMOSetupRegistrySettings">
    /// Entry to be made in registry as part of recognition client configuration
    /// </param>
    public record RecognitionAutomationSettings
        (
        TimeSpan WaitTimeBetweenRetries,
        LoginSettings LoginSettings,
        MainWindowSettings MainWindowSettings,
        DictationBoxWindowSettings DictationBoxWindowSettings,
        RecognitionOperationSettings RecognitionOperationSettings,
        UpdateNotificationWindowSettings UpdateNotificationWindowSettings,
        DMOProcessSettings DMOProcessSettings,
        TimeSpan WaitTimeBetweenJobs,
        IEnumerable<DMOSetupRegistrySettings> DMOSetupRegistrySettings,
        OptionsWindowSettings OptionsWindowSettings,
        WatchdogSettings WatchdogSettings,
        JobQueueSettings JobQueueSettings,
        ComboBoxHandlingSettings ComboBoxHandlingSettings)
    {
    }

    /// <summary>
    /// Record used to hold recognition client executable path
    /// </summary>
    /// <param name="DMOExePath">file path used to start recognition automation</param>
    public record RecognitionClientSettings(string? DMOExePath)
    {
        /// <summary>
        /// Checks provided dmo exe path is null or whitespace
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Thrown when dmo exe path is null or whitespace
        /// </exception>
        [System.Diagnostics.CodeAnalysis.MemberNotNull(nameof(DMOExePath))]
        public void ThrowIfInvalid()
        {
            // Throws ArgumentNullException for null, and ArgumentException for an empty or
            // whitespace-only value such as "   ". The parameter name in the exception comes from
            // the argument expression, so it reads DMOExePath. On a normal return, MemberNotNull
            // lets the compiler treat DMOExePath as non-null at the call site.
            ArgumentException.ThrowIfNullOrWhiteSpace(DMOExePath);
        }
    }
}
