/*
 * Supplies FluentMigrator with the schema, table, column and unique index names for its record of
 * applied migrations, all read from VersionTableDefinition. It also sets the table to be created
 * without a primary key and marks the schema as owned.
 */
using FluentMigrator.Runner.VersionTableInfo;

namespace CALLAREL.Migrations
{
    [VersionTableMetaData]
    public sealed class VersionTable : IVersionTableMetaData
    {
        public string SchemaName => VersionTableDefinition.SchemaName;

        public string TableName => VersionTableDefinition.TableName;

        public string ColumnName => VersionTableDefinition.ColumnName;

        public string DescriptionColumnName => VersionTableDefinition.DescriptionColumnName;

        public string AppliedOnColumnName => VersionTableDefinition.AppliedOnColumnName;

        public string UniqueIndexName => VersionTableDefinition.UniqueIndexName;

        public bool CreateWithPrimaryKey => false;

        public bool OwnsSchema => true;
    }
}
