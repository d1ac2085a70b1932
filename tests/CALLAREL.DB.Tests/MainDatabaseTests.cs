/*
 * Integration tests run the main Firebird database end to end through BootStrapper,
 * MigrationRunner, DBContext and the repositories. xUnit builds a new instance per test, so each
 * test gets its own empty temporary folder for main.fdb, and Dispose removes that folder again.
 * Most tests write through one DBContext and read through a freshly constructed one. A passing
 * assertion then shows that the data reached the file and was not just held in memory by the first
 * context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Serializables.MeasurePoint;
using CALLAREL.DB.Migrations;
using CALLAREL.DB.Repositories;
using Xunit;

namespace CALLAREL.DB.Tests
{
    public class MainDatabaseTests : IDisposable
    {
        /// <summary>
        /// A GUID in the "N" format (32 hex digits, no hyphens) keeps the folders of different test
        /// instances apart.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string path;

        public MainDatabaseTests()
        {
            Directory.CreateDirectory(folder);
            path = Path.Combine(folder, "main.fdb");
        }

        /// <summary>
        /// The recursive delete removes the database file and anything else written into the
        /// folder.
        /// </summary>
        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void EnsureDatabaseExists_CreatesTheAdministratorAndTheVersionOnce()
        {
            // It is called twice to check that it is idempotent: the single-admin and
            // single-metadata-row assertions below would fail if the second call seeded the
            // database again.
            BootStrapper.EnsureDatabaseExists(path);
            BootStrapper.EnsureDatabaseExists(path);
            string connectionString = string.Format(Properties.Resources.StrDb, path);
            MigrationRunner.Migrate(connectionString);
            using (var connection = new FirebirdSql.Data.FirebirdClient.FbConnection(connectionString))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // list() joins the names into one comma-separated string, trim() strips the
                // padding of the fixed-width name column, and RDB$SYSTEM_FLAG = 0 keeps only user
                // tables, so Split yields plain table names.
                command.CommandText = "select list(trim(RDB$RELATION_NAME)) from RDB$RELATIONS where RDB$SYSTEM_FLAG = 0";
                Assert.Contains("VERSIONINFO", ((string)command.ExecuteScalar()).Split(','));
            }

            var context = new DBContext(path);
            var users = new EUserRepository(context.UnitOfWork).GetAll();
            var admin = Assert.Single(users);
            Assert.True(admin.IsAdmin);
            // A freshly bootstrapped and migrated database reports data version 1.0.3.
            Assert.Equal("1.0.3", context.RepositoryFactory.MetadataRepository.GetDataVersion());
            Assert.Single(new MetadataRepository(context.UnitOfWork).GetAll());

            context.RepositoryFactory.MetadataRepository.SaveDatabaseVersion("1.0.4");
            // A new DBContext reads the saved version back, which shows it was written to the file
            // and not only held by the first context.
            Assert.Equal("1.0.4", new DBContext(path).RepositoryFactory.MetadataRepository.GetDataVersion());
        }

        [Fact]
        public void CreateSQLQuery_HandsOnTheErrorOfAFailedQuery()
        {
            var users = new EUserRepository(new DBContext(path).UnitOfWork);

            // ThrowsAny passes for any exception type, so the test only requires that the failure
            // is passed on rather than swallowed.
            Assert.ThrowsAny<Exception>(() => users.CreateSQLQuery("select * from NO_SUCH_TABLE"));
        }

        [Fact]
        public async Task Customers_AreSavedReadBackAfterReopeningAndDeleted()
        {
            var subjects = new DBContext(path).RepositoryFactory.SubjectRepository;
            await subjects.SaveOrUpdateAsync(new ESubject { FirstName = "Anna", LastName = "Berg", Gender = Gender.Female });
            await subjects.SaveOrUpdateAsync(new ESubject { FirstName = "Ben", LastName = "Cole", Gender = Gender.Male });

            var reopened = new DBContext(path).RepositoryFactory.SubjectRepository;
            var stored = (await reopened.GetAllAsync()).OrderBy(s => s.FirstName).ToList();
            Assert.Equal(new[] { "Anna", "Ben" }, stored.Select(s => s.FirstName));
            // Neither subject was given a UniqueName, so a non-empty one shows that saving assigns
            // it.
            Assert.All(stored, s => Assert.False(string.IsNullOrEmpty(s.UniqueName)));

            // After ordering by first name, index 0 is Anna, which leaves Ben as the only subject.
            await reopened.DeleteAsync(stored[0]);
            Assert.Equal("Ben", Assert.Single(new DBContext(path).RepositoryFactory.SubjectRepository.GetAll()).FirstName);
        }

        [Fact]
        public async Task SessionsAndTheirTakes_AreReadBackBySessionAndDeletedWithIt()
        {
            var factory = new DBContext(path).RepositoryFactory;
            var customer = new ESubject { FirstName = "Cara", LastName = "Dunn" };
            factory.SubjectRepository.SaveOrUpdate(customer);
            var session = new ESession(AnalysisType.FacialSkinTour, DateTime.Now, customer, new List<SkinConcern> { SkinConcern.SensitiveSkin });
            factory.SessionRepository.SaveOrUpdate(session);
            // No interpretation range is given, because the point only has to carry the stored
            // value 42 through the database.
            var point = new SingleValueMeasurePoint(SkinAnalysisType.Moisture, null, PhysicalMeasurePoint.Forehead);
            point.Values.Add(42);
            var takes = new ETakeBase[]
            {
                new MoistureAnalysisETake { Session = session, MeasurePoints = new List<IMeasurePoint> { point } },
                new SebumAnalysisETake { Session = session },
                new PoresAnalysisETake { Session = session },
            };
            // The takes are saved one after another, and each save is awaited before the next
            // starts.
            foreach (var take in takes)
                await factory.TakeRepository.SaveOrUpdateAsync(take);

            var reopened = new DBContext(path).RepositoryFactory;
            var sessions = reopened.SessionRepository.GetSessionsFromSubject(customer);
            var stored = reopened.TakeRepository.GetTakesFromSessions(sessions);
            Assert.Equal(3, stored.Count);
            // The skin concern list passed to the ESession constructor must come back unchanged.
            Assert.Equal(new List<SkinConcern> { SkinConcern.SensitiveSkin }, ((ESession)Assert.Single(sessions)).SkinConcerns);
            var moisture = Assert.Single(stored.OfType<MoistureAnalysisETake>());
            Assert.Equal(42, ((SingleValueMeasurePoint)moisture.MeasurePoints.Single()).Values.Single());
            Assert.Single(stored.OfType<SebumAnalysisETake>());

            // Takes are removed before the sessions they belong to. The final check then queries
            // with the already deleted session list and expects nothing back.
            await reopened.TakeRepository.DeleteBySessionAsync(sessions);
            await reopened.SessionRepository.DeleteMultipleAsync(sessions);
            Assert.Empty(new DBContext(path).RepositoryFactory.TakeRepository.GetTakesFromSessions(sessions));
        }
    }
}
