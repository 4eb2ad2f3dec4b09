/*
 * Holds the name, DbType, size, source column and value of one query parameter. OpenDataset turns
 * each one into a SqliteParameter and passes the value through ToDbValue.
 */
using System.Data;

namespace GalviDex.Base
{
    public class QueryParametersDefinition
    {
        public string ParamName;
        public DbType DbType;
        public int Size;
        public string SourceColumn;
        public object Value;

        public QueryParametersDefinition(string paramName, DbType dbType, int size, string sourceColumn, object value)
        {
            ParamName = paramName;
            DbType = dbType;
            Size = size;
            SourceColumn = sourceColumn;
            Value = value;
        }
    }
}
