using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace GalviDex.Base
{
    /// <summary>
    /// The result of a query, read into memory. Its first row is the current row.
    /// </summary>
    public class WTDataSet : IDisposable
    {
        private readonly DataTable table;

        public WTDataSet(DataTable table)
        {
            this.table = table;
        }

        public bool IsEmpty()
        {
            return table.Rows.Count == 0;
        }

        public DataTable GetDefaultTable()
        {
            return table;
        }

        public IEnumerable<DataRow> GetRows()
        {
            return table.Rows.Cast<DataRow>();
        }

        /// <summary>
        /// DBNull for a NULL value of the current row.
        /// </summary>
        public object GetFieldValue(string field)
        {
            return table.Rows[0][field];
        }

        public int GetFieldValueAsInt(string field)
        {
            return WTDataProvider.GetFieldValueAsInt(table.Rows[0], field);
        }

        public string GetFieldValueAsString(string field)
        {
            return WTDataProvider.GetFieldValueAsString(table.Rows[0], field);
        }

        public void Dispose()
        {
            table.Dispose();
        }
    }
}
