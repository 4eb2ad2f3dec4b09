using System.Data;
using System.Text.RegularExpressions;

namespace GalviDex.Base
{
    /// <summary>
    /// Declared properties of one column; ColumnSize is n of a VARCHAR(n), else 0.
    /// </summary>
    public class FieldProperties
    {
        public int ColumnSize;

        public FieldProperties(WTDataProvider wtdp, string table, string column)
        {
            // The column name matches without regard to case. An unknown table or column returns
            // no rows and leaves ColumnSize 0.
            foreach (DataRow row in wtdp.OpenDataTable("SELECT type FROM pragma_table_info(@table) WHERE name=@column COLLATE NOCASE;",
                                                       new[] { "@table", "@column" }, new object[] { table, column }).Rows)
            {
                // "VARCHAR(40)" gives 40. "DECIMAL(10,2)" and "INTEGER" do not match, so they
                // leave 0.
                Match m = Regex.Match((string)row["type"], @"\((\d+)\)");
                if (m.Success)
                    ColumnSize = int.Parse(m.Groups[1].Value);
            }
        }
    }
}
