/*
 * Turns NHibernate class and table names into delimited identifiers, escaping inside them with the
 * pair from Quoting, while property names pass through unchanged.
 */
using NHibernate.Cfg;
using System;

namespace Persistence.Naming
{
    class QuotedNamingStrategy : INamingStrategy
    {
        public string ClassToTableName( string className )
        {
            return QuoteClassName( className );
        }

        private string QuoteClassName( string className )
        {
            // LastIndexOf returns -1 when no separator occurs, so index + 1 is 0 and the whole
            // name is kept; otherwise only the text after the last separator remains.
            int index = className.LastIndexOf( Quoting.NamespaceSeparator(), StringComparison.Ordinal );
            className = className.Substring( index + 1 );
            return Quoting.Delimiter() + className.Replace( Quoting.EscapeSource(), Quoting.EscapeTarget() ) + Quoting.Delimiter();
        }


        public string PropertyToColumnName( string propertyName )
        {
            return propertyName;
        }

        public string TableName( string tableName )
        {
            return Quoting.Delimiter() + tableName.Replace( Quoting.EscapeSource(), Quoting.EscapeTarget() ) + Quoting.Delimiter();
        }

        public string ColumnName( string propertyName )
        {
            // Unlike TableName, no escape replacement is applied here, so the name is wrapped as
            // given.
            return Quoting.Delimiter() + propertyName + Quoting.Delimiter();
        }

        public string PropertyToTableName( string className, string propertyName )
        {
            return null;
        }

        public string LogicalColumnName( string columnName, string propertyName )
        {
            return null;
        }
    }
}
