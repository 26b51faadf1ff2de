/*
 * Names the two states a recognition job result can take.
 */
namespace TORDALOR.DMOManagement.Operations;

public enum RecognitionJobStatus {
    Success,
    Error,
}
