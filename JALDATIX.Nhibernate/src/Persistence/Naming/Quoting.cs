namespace Persistence.Naming
{
    /// <summary>
    /// The pieces QuotedNamingStrategy quotes names with: a class name loses its namespace, Firebird
    /// delimits identifiers with double quotes, and the backticks NHibernate marks quoted names
    /// with are dropped.
    /// </summary>
    internal static class Quoting
    {
        public static string NamespaceSeparator() => ".";

        public static string Delimiter() => "\"";

        public static string EscapeSource() => "`";

        public static string EscapeTarget() => "";
    }
}
