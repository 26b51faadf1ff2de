/*
 * EF Core context over a SQLite file in Globals.PrivateDataPath. Each instance builds its
 * connection string from DatabaseFilePath in OnConfiguring and exposes the RecognitionJobs table.
 */
using Microsoft.EntityFrameworkCore;

namespace TORDALOR.DMOManagement.Operations.Data;

/// <summary>
/// The service's SQLite database, one file beside ClientSettings.json.
/// </summary>
public class DMOManagementContext : DbContext
{
    public static string DatabaseFilePath { get; } = Path.Combine(Globals.PrivateDataPath, "DMOManagement.db");

    public DbSet<RecognitionJob> RecognitionJobs => Set<RecognitionJob>();

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseSqlite($"Data Source={DatabaseFilePath}");
    }
}
