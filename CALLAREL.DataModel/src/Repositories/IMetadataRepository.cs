/*
 * Synchronous reading and writing of database version data and of the metadata object.
 */
using System;
using CALLAREL.DataModel.Entities;

namespace CALLAREL.DataModel.Repositories
{
    public interface IMetadataRepository
    {
        void SaveDatabaseVersion(String version);
        String GetDataVersion();
        IMetadata GetMetadata();
    }
}
