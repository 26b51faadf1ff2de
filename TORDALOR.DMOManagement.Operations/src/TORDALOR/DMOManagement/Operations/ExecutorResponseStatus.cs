/*
 * Names the two outcomes an executor response can report.
 */
namespace TORDALOR.DMOManagement.Operations;

public enum ExecutorResponseStatus {
    Success,
    Failure,
}
