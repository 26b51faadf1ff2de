/*
 * Catalogs every failure the dictation automation can report as a numbered code. Each code carries
 * a DescriptionAttribute whose text explains it in words. Codes start at 100000 and rise by one
 * per member in declaration order, so a member's number depends on its position. Texts beginning
 * with INTERNAL ERROR are set apart from the others, which point at configuration, windows,
 * devices, processes or audio.
 */
using System.ComponentModel;

namespace TORDALOR.DMOManagement.Operations;

/// <summary>
/// Backed by uint, with values running from 100000 to 100059. New codes belong at the end, or every
/// later number shifts.
/// </summary>
public enum ServiceError : uint {
    [Description("Exception without ServiceError code received")]
    UnexpectedError = 100000,
    /// <summary>
    /// The explicit 100001 equals what auto-numbering would give; each later member is the previous
    /// value plus one, e.g. MissingElementIdListInConfiguration is 100002.
    /// </summary>
    [Description("Some window id list is missing in the automation configuration, check downloaded configuration")]
    MissingWindowIdListInConfiguration = 100001,
    [Description("Some element id list is missing in the automation configuration, check downloaded configuration")]
    MissingElementIdListInConfiguration,
    /// <summary>
    /// Codes 100003 to 100005 cover elements lacking the invoke, selection item or toggle pattern
    /// needed to act on them.
    /// </summary>
    [Description("Cannot get invoke pattern for the AutomationElement, cannot click the button")]
    NoInvokePatternOnButton,
    [Description("Cannot get selection item pattern for the AutomationElement, cannot select the item or check selection state")]
    NoSelectionItemPatternOnElement,
    [Description("Cannot get toggle pattern for the AutomationElement, cannot check toggle element")]
    NoTogglePatternOnElement,
    /// <summary>
    /// Codes 100006 to 100009 concern DMO process handling: a preexisting process that may not be
    /// closed, several running at start or at exit, and an unset path.
    /// </summary>
    [Description("DMO process is already running and configuration does not allow to close preexisting DMO process")]
    NotAllowedToClosePreexistingDMOProcess,
    [Description("More than one DMO process is running before starting recognition, we do not handle this case")]
    MultipleDMOProcessesRunningBeforeRecognition,
    [Description("DMO path is not configured in the client settings")]
    DMOPathIsNotConfigured,
    [Description("More than one DMO process is running when trying to exit DMO")]
    MultipleDMOProcessesFoundWhenStopping,
    /// <summary>
    /// Login codes 100010 to 100012 cover a lost window reference, a login window that stayed open
    /// and a password field found.
    /// </summary>
    [Description("INTERNAL ERROR: Login window reference was not saved during the login process")]
    LoginWindowReferenceNotSaved,
    [Description("The DMO login window did not close after the login process completed, probably an error message was shown")]
    LoginWindowDidNotClose,
    [Description("Login with password is not supported but the password field was found in the login window")]
    LoginWithPasswordIsNotSupported,
    [Description("Cannot find OK button after selecting microphone")]
    CannotFindOkButtonAfterSelectingMicrophone,
    [Description("INTERNAL ERROR: Main window reference was not saved when toggle record was called")]
    ToggleRecordWithMainWindowReferenceNotSaved,
    /// <summary>
    /// 100015 and 100016 tell apart a blob open that returned null from one that threw.
    /// </summary>
    [Description("Opening audio blob retuned null without throwing an exception")]
    OpenAudioBlobReturnedNull,
    [Description("Opening audio blob threw an exception")]
    OpenAudioBlobFailed,
    [Description("INTERNAL ERROR: No original option values found when trying to restore options")]
    OriginalSettingsNotSaved,
    [Description("INTERNAL ERROR: Unknown update settings mode")]
    UnknownUpdateSettingsMode,
    /// <summary>
    /// Codes 100019 to 100024 each name one window or element that did not become stable in time.
    /// </summary>
    [Description("Stabilized login window not found in time")]
    StabilizedLoginWindowNotFound,
    [Description("Stabilized main window not found in time")]
    StabilizedMainWindowNotFound,
    [Description("Stabilized dictation box not found in time")]
    StabilizedDictationBoxNotFound,
    [Description("Stabilized recognition target window not found in time")]
    StabilizedRecognitionTargetWindowNotFound,
    [Description("Stabilized main menu to open options window not found in time")]
    StabilizedMainMenuToOpenOptionsNotFound,
    [Description("Stabilized options window not found in time")]
    StabilizedOptionsWindowNotFound,
    [Description("INTERNAL ERROR: Main window not found when trying to toggle menu")]
    MainWindowNotSavedToToggleMenu,
    [Description("Options window did not close")]
    OptionsWindowDidNotClose,
    [Description("INTERNAL ERROR: Unknown update settings phase")]
    UnknownUpdateSettingsPhase,
    [Description("INTERNAL ERROR: Automation settings not initialized")]
    AutomationSettingsNotInitialized,
    /// <summary>
    /// 100029 and 100030 separate an element that changed since its StableAutomationElement was
    /// created from one no longer available.
    /// </summary>
    [Description("The automation element has changed since the creation of StableAutomationElement")]
    StableAutomationElementChanged,
    [Description("The referenced automation element is not available anymore")]
    StableAutomationElementNotAvailableAnymore,
    /// <summary>
    /// Process start codes 100031 to 100033 cover a general failure, a null working directory from
    /// Path.GetDirectoryName and a null Process.Start result.
    /// </summary>
    [Description("Failed to start the process")]
    ProcessExecutionError,
    [Description("Path.GetDirectoryName returned null")]
    ProcessExecutionErrorCannotGetWorkingDirectoryFromPath,
    [Description("Process.Start returned null")]
    ProcessExecutionErrorCannotStartProcess,
    /// <summary>
    /// WAV reader codes 100034 to 100038 cover an unreadable stream, a wrong header ID, the stream
    /// ending while reading or skipping, and unsupported operations. The general read error sits
    /// apart at 100052.
    /// </summary>
    [Description("Source stream must be readable")]
    WavFileDataReaderBaseStreamNotReadable,
    [Description("Unexpected header ID in WAV file")]
    WavFileDataReaderUnexpectedHeaderId,
    [Description("Unexpected end of stream while reading WAV file")]
    WavFileDataReaderUnexpectedEndOfStreamWhileReading,
    [Description("Unexpected end of stream while skipping chunks in WAV file")]
    WavFileDataReaderUnexpectedEndOfStreamWhileSkipping,
    [Description("INTERNAL ERROR: WavFileDataReader is read-only forward-only stream")]
    WavFileDataReaderNotSupportedOperation,
    [Description("INTERNAL ERROR: WpfOperationsThread not started")]
    WpfOperationsThreadNotStarted,
    /// <summary>
    /// Virtual microphone codes run from 100040 to 100051, ending with device list lookups that
    /// find no name, an empty name or several names.
    /// </summary>
    [Description("INTERNAL ERROR: Virtual microphone client device is already open")]
    VirtualMicrophoneClientDeviceAlreadyOpen,
    [Description("INTERNAL ERROR: Virtual microphone client invalid response size")]
    VirtualMicrophoneClientInvalidResponseSize,
    [Description("Virtual microphone client device open failed")]
    VirtualMicrophoneClientDeviceOpenFailed,
    [Description("INTERNAL ERROR: Virtual microphone client device not open")]
    VirtualMicrophoneClientDeviceNotOpen,
    /// <summary>
    /// 100044 is a failed first-chunk send after retries; 100045 and 100046 split send failures by
    /// client or driver side.
    /// </summary>
    [Description("Failed to send first audio chunk to device with retries")]
    VirtualMicrophoneClientSendAudioChunkFailedWithRetries,
    [Description("Failed to send audio chunk to device, error in client")]
    VirtualMicrophoneClientSendAudioChunkFailedInClient,
    [Description("Failed to send audio chunk to device, error in driver")]
    VirtualMicrophoneClientSendAudioChunkFailedInDriver,
    [Description("Failed to get device interface list size")]
    VirtualMicrophoneClientGetDeviceInterfaceListSizeFailed,
    [Description("Failed to get device interface list")]
    VirtualMicrophoneClientGetDeviceInterfaceListFailed,
    [Description("No device name found in the device interface list")]
    VirtualMicrophoneClientDeviceNameNotFound,
    [Description("Device name is empty in the device interface list")]
    VirtualMicrophoneClientDeviceNameEmpty,
    [Description("Multiple device names found in the device interface list")]
    VirtualMicrophoneClientMultipleDeviceNameFound,
    [Description("Error while reading WAV file")]
    WavFileDataReaderReadError,
    /// <summary>
    /// Executor codes 100053 to 100056 cover a stop after detected freeze, a canceled job, an
    /// invalid request and an exit without status report.
    /// </summary>
    [Description("Executor stopped itself because freeze were detected")]
    ExecutorStoppedBecauseFreezeDetected,
    [Description("INTERNAL ERROR: Recognition job was canceled")]
    RecognitionJobCanceled,
    [Description("INTERNAL ERROR: Invalid executor request")]
    InvalidExecutorRequest,
    [Description("INTERNAL ERROR: Executor process finished without status report")]
    ExecutorFinishedWithoutStatusReport,
    [Description("No recognized text control found or recognized text is empty")]
    RecognizedTextNotFound,
    /// <summary>
    /// The stdio codes 100058 and 100059 close the list, separating too little data from a
    /// malformed message.
    /// </summary>
    [Description("INTERNAL ERROR: Not enough data while reading from the stdio")]
    StdIoNotEnoughData,
    [Description("INTERNAL ERROR: Invalid message while reading from the stdio")]
    StdIoInvalidMessage,
}
