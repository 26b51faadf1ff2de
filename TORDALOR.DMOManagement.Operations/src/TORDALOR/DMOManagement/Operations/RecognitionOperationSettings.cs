/*
 * Immutable settings for a recognition run: wait times, blob overwrite behaviour and window-usage
 * switches.
 */
using System;

namespace TORDALOR.DMOManagement.Operations;

public record RecognitionOperationSettings(
    TimeSpan WaitTimeAfterStopRecording,
    TimeSpan WaitTimeAfterTransferText,
    bool OverwriteBlob,
    bool UseRecognitionTargetWindow,
    bool ChangeOptionsUsingOptionsWindow,
    TimeSpan WaitTimeBetweenRecognitionAndRestore
);
