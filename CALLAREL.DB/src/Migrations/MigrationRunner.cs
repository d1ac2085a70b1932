using FluentMigrator;
using FluentMigrator.Runner;
using Microsoft.Extensions.DependencyInjection;

namespace CALLAREL.DB.Migrations
{
    /// <summary>
    /// Brings the schema of a database up to the newest migration of this assembly.
    /// </summary>
    public static class MigrationRunner
    {
        public static void Migrate(string connectionString)
        {
            using (var services = new ServiceCollection()
                .AddFluentMigratorCore()
                .ConfigureRunner(runner => runner.AddFirebird().WithGlobalConnectionString(connectionString).ScanIn(typeof(MigrationRunner).Assembly).For.Migrations())
                .BuildServiceProvider(false))
            {
                // With no migration in the assembly yet, only the version table is created.
                if (typeof(MigrationRunner).Assembly.GetTypes().Any(type => typeof(IMigration).IsAssignableFrom(type) && !type.IsAbstract))
                    services.GetRequiredService<IMigrationRunner>().MigrateUp();
                else
                    services.GetRequiredService<IVersionLoader>().LoadVersionInfo();
            }
        }
    }
}
