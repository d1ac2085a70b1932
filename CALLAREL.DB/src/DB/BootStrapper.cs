/*
 * Creates the Firebird database file when it is missing and seeds the new file with an
 * administrator user and a metadata row that holds the database version. The connection string is
 * built from a resource format and the path. One unit of work is shared by both repositories, so
 * seeding goes through a single NHibernate configuration.
 */
using JALDATIX.Nhibernate.Configurations;
using JALDATIX.Nhibernate.UnitOfWork;
using JALDATIX.Standard.Helpers;
using FirebirdSql.Data.FirebirdClient;
using CALLAREL.DataModel.Entities;
using CALLAREL.DataModel.Extensions;
using CALLAREL.DB.Configurations;
using CALLAREL.DB.Repositories;

namespace CALLAREL.DB
{
    /// <summary>
    /// Handles the whole bootstrapping process of the program.
    /// </summary>
    public static class BootStrapper
    {
        /// <summary>
        /// Test if the database file is existing and creates it as necessary
        /// </summary>
        /// <param name="databasePath">Path to the database</param>
        public static void EnsureDatabaseExists(string databasePath)
        {
            bool dbCreated = false;
            string connString = string.Empty;

            connString = string.Format(Properties.Resources.StrDb, databasePath);


            // Only a missing file leads to creation and seeding; an existing file is opened as it
            // is, without any check of its contents.
            if (!File.Exists(databasePath))
            {
                dbCreated = true;
                // With overwrite set to false, creation never replaces a file already at the path.
                FbConnection.CreateDatabase(connString, pageSize: 4096, forcedWrites: true, overwrite: false);
            }


            var unitOfWork = new NhibernateUnitOfWork(new NHibernateConfigurator(connString, null));

            // Seeding runs only right after creation, so an existing database never gets a second
            // administrator or metadata row.
            if (dbCreated)
            {
                var usersRepository = new EUserRepository(unitOfWork);
                // The password is the encrypted form of the same resource value that is used as
                // the username.
                EUser dbUser = new EUser()
                {
                    Username = Properties.Resources.StrAdministrator,
                    IsAdmin = true,
                    Password = EncryptionHelper.EncryptString(Properties.Resources.StrAdministrator)
                };
                usersRepository.SaveOrUpdate(dbUser);


                var metadataRepository = new MetadataRepository(unitOfWork);
                Metadata meta = new Metadata();
                meta.VersionNumber = Properties.Resources.DBVersion;
                metadataRepository.SaveOrUpdate(meta);
            }
        }
    }
}
