/*
 * EF Core maps this entity to the RecognitionJobs table. Id is the key by convention, required
 * properties must be set when the object is created, and the nullable ones may stay empty.
 */
namespace TORDALOR.DMOManagement.Operations.Data;

/// <summary>
/// A queued recognition job.
/// </summary>
public class RecognitionJob
{
    public int Id { get; set; }
    public required string UserName { get; set; }
    public bool? UseFilePaths { get; set; }
    public required string AudioFileUrl { get; set; }
    public required string ResultUrl { get; set; }
    public required string StatusUrl { get; set; }
    public DateTime CreatedAtUtc { get; set; }
    public DateTime? LastStartedAtUtc { get; set; }
    public int StartTimeCount { get; set; }
}
