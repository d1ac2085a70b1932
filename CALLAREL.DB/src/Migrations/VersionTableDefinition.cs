namespace CALLAREL.Migrations
{
    /// <summary>
    /// Names of the table in which the migrations applied to the database are recorded (Firebird
    /// has no schemas, and its identifiers are at most 31 characters).
    /// </summary>
    public static class VersionTableDefinition
    {
        public const string SchemaName = null;
        public const string TableName = "VersionInfo";
        public const string ColumnName = "Version";
        public const string DescriptionColumnName = "Description";
        public const string AppliedOnColumnName = "AppliedOn";
        public const string UniqueIndexName = "UC_VersionInfo";
    }
}
