using System.Diagnostics;
using DataMigration.DataModel;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Services;
using MvvmCross;
using CALLAREL.Localization;

namespace CALLAREL.Standard.Services
{
    /// <summary>
    /// Takes the customers of legacy software over: ImportData.exe (beside the program) exports
    /// the legacy database's customers into a file, which is read back here.
    /// </summary>
    public class DataMigrationService : IDataMigrationService
    {
        public const string ImportDataProgram = "ImportData.exe";

        /// <summary>
        /// Where each legacy program keeps its customer database.
        /// </summary>
        public static readonly IReadOnlyDictionary<LegacySoftware, string> LegacyDatabases = new Dictionary<LegacySoftware, string>
        {
            { LegacySoftware.CSI, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "CSI", "Database", "CSI.FDB") },
            { LegacySoftware.VFBasic, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "VisioFace Basic", "Database", "VISIOFACE.FDB") }
        };

        private readonly IReadOnlyDictionary<LegacySoftware, string> _databases;

        public DataMigrationService() : this(LegacyDatabases)
        {
        }

        public DataMigrationService(IReadOnlyDictionary<LegacySoftware, string> databases)
        {
            _databases = databases;
        }

        public IEnumerable<LegacySoftware> CheckForAvailableData() => _databases.Where(d => File.Exists(d.Value)).Select(d => d.Key).ToList();

        /// <summary>
        /// When the export fails the user is told why and no customer is returned.
        /// </summary>
        public Task<IEnumerable<VanillaClient>> ImportClientsFromLegacySoftwareAsync(LegacySoftware software, string tempFolder)
        {
            return Task.Run<IEnumerable<VanillaClient>>(() =>
            {
                string clientsFile = Path.Combine(tempFolder, FileHelper.GetUniquePathsafeShortName(false, "xml"));
                try
                {
                    RunImportData(_databases[software], clientsFile);
                    return VanillaClient.DeSerializeFromFile(clientsFile);
                }
                catch (Exception e)
                {
                    Mvx.IoCProvider.Resolve<INotificationService>().ShowNotification(NotificationSeverity.Error, $"{StatusMessages.Text_ImportError} {ImportDataProgram}: {e.Message}", 5);
                    return Enumerable.Empty<VanillaClient>();
                }
            });
        }

        /// <summary>
        /// Runs ImportData on the database (its two-argument mode); it exits 0 when the file is
        /// written.
        /// </summary>
        protected virtual void RunImportData(string database, string clientsFile)
        {
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ImportDataProgram), $"\"{database}\" \"{clientsFile}\"") { UseShellExecute = false };
            using (var process = Process.Start(start))
            {
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException($"exit code {process.ExitCode}");
                }
            }
        }
    }
}
