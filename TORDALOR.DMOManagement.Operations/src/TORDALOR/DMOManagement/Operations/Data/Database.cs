namespace TORDALOR.DMOManagement.Operations.Data;

public static class Database
{
    /// <summary>
    /// Creates the database when it is missing.
    /// </summary>
    public static async Task Initialize(CancellationToken stopToken)
    {
        await using var context = new DMOManagementContext();
        await context.Database.EnsureCreatedAsync(stopToken);
    }
}
