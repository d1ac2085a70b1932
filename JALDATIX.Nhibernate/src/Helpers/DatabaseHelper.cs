using System;
using System.IO;
using JALDATIX.Application.Domain.Repositories;
using JALDATIX.Nhibernate.Enums;
using NHibernate.Criterion;

namespace JALDATIX.Nhibernate.Helpers
{
    public static class DatabaseHelper
	{
        /// <summary>
        /// Compares two version (options.CompatibleDbVersion and the stored database version) and updates database if necessary
        /// </summary>
        /// <returns><c>true</c>, if version comparison finished without errors, <c>false</c> otherwise.</returns>
        /// <param name="metadataRepo">Repository holding the database version</param>
        /// <param name="options">Compatible version, database path and path to backup file</param>
        /// <param name="errorMessage">Error message, empty if none</param>
        public static bool CheckDatabaseUpdate(IMetadataRepository metadataRepo, CheckDbOptions options, out string errorMessage)
        {
            errorMessage = string.Empty;
            string currentDatabaseVersion = metadataRepo.GetDataVersion();
            if (string.IsNullOrEmpty(currentDatabaseVersion))
            {
                errorMessage = Domain.Resources.Strings.ErrorDatabase;
                return false;
            }
            DatabaseVersionResult result = CheckDbStatus(currentDatabaseVersion, options.CompatibleDbVersion);
            switch (result)
            {
                case DatabaseVersionResult.LocalVersionOldUpdateAuto:
                    // The backup overwrites any earlier one and is taken before the stored version
                    // changes.
                    File.Copy(options.DatabaseFilepath, options.BackupFilepath, true);
                    // Only the version marker is written here; no schema changes are applied.
                    metadataRepo.SaveDatabaseVersion(options.CompatibleDbVersion);
                    return true;
                case DatabaseVersionResult.LocalVersionOldUpdateManual:
                    File.Copy(options.DatabaseFilepath, options.BackupFilepath, true);
                    metadataRepo.SaveDatabaseVersion(options.CompatibleDbVersion);
                    return true;
                case DatabaseVersionResult.SoftwareVersionOld:
                    errorMessage = Domain.Resources.Strings.SoftwareVersionOld;
                    return false;
                case DatabaseVersionResult.Error:
                    errorMessage = Domain.Resources.Strings.ErrorCheckVersion + currentDatabaseVersion + Domain.Resources.Strings.And +
                                   options.CompatibleDbVersion + Domain.Resources.Strings.ErrorMessageEnd;
                    return false;
                case DatabaseVersionResult.Identical:
                default:
                    return true;
            }
        }

        /// <summary>
        /// Version comparation
        /// X.Y.Z vs A.B.C 
        /// If X<A or Y<B - metadata database version older (need migration) 
        /// If X==A or Y==B and Z!=C version difference is not significant we update db file silently 
        /// If X>A - local database version newer (need new version of client)
        /// </summary>   
        private static DatabaseVersionResult CheckDbStatus(string databaseVersion, string myVersion)
        {
            // Error is returned for empty input, lengths that cannot be reconciled, and parts that
            // do not parse.
            DatabaseVersionResult result = DatabaseVersionResult.Error; // default
            if (string.IsNullOrEmpty(databaseVersion))
            {
                return result;
            }

            // The number of dot-separated parts is compared, not the string lengths.
            if (databaseVersion.Split('.').Length != myVersion.Split('.').Length)
            {
                if (databaseVersion.Split('.').Length > myVersion.Split('.').Length)
                {
                    // A database version with more parts is treated as newer than the software.
                    return DatabaseVersionResult.SoftwareVersionOld;
                }
                int i = 0;
                do
                {
                    // Appends at most three ".0" parts; "1" against "1.0.0" becomes "1.0.0", while
                    // a gap that still remains afterwards gives Error.
                    if (i >= 3)
                    {
                        return result;
                    }
                    databaseVersion += ".0";
                    i++;
                } while (databaseVersion.Split('.').Length < myVersion.Split('.').Length);
            }

            string[] numVers = databaseVersion.Split('.');
            string[] myNumVers = myVersion.Split('.');
            // Loops over the software's parts; after padding the database string has as many.
            for (int i = 0; i < myNumVers.Length; i++)
            {
                int num;
                int myNum;
                // A part that fails to parse is skipped rather than rejected, so "1.x.3" compared
                // with "1.2.3" can still reach Identical.
                if (int.TryParse(numVers[i], out num) && int.TryParse(myNumVers[i], out myNum))
                {
                    if (num == myNum)
                    {
                        if (i == myNumVers.Length - 1)
                        {
                            return DatabaseVersionResult.Identical;
                        }
                    }
                    else
                    {
                        // A lower third or later part, for example 1.2.3 against 1.2.5, means an
                        // automatic update; a lower first or second part, such as 1.1.9 against
                        // 1.2.0, means a manual one.
                        if (num < myNum && i >= 2)
                        {
                            return DatabaseVersionResult.LocalVersionOldUpdateAuto;
                        }
                        else if (num < myNum && i < 2)
                        {
                            return DatabaseVersionResult.LocalVersionOldUpdateManual;
                        }
                        else if (num > myNum)
                        {
                            return DatabaseVersionResult.SoftwareVersionOld;
                        }
                    }
                }
            }
            return result;
        }
    }
}
