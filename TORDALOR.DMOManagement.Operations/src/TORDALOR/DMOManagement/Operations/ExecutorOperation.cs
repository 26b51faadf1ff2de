/*
 * Lists executor operations; numbering starts at 1, so 0 names none.
 */
namespace TORDALOR.DMOManagement.Operations;

public enum ExecutorOperation {
    RecognitionJob = 1,
}
