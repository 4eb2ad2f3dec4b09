/*
 * Accesses SQLite through Mono.Data.Sqlite. Commands get named parameters whose values pass
 * through ToDbValue; queries are read completely into a DataTable by a data adapter, and
 * non-queries run on an open connection. A call that is not given a connection opens its own and
 * disposes it in a finally block, so no connection is kept between calls. DBInsert passes one
 * connection in so that last_insert_rowid is read on it. Static helpers turn a row field into
 * typed values, mapping DBNull to 0, null, false or the no-date constant.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace GalviDex.Base
{
    /// <summary>
    /// Access to the GalviDex database. The connection string "WTDatabase" comes from the
    /// program's .config file; every call opens its own connection unless one is handed in.
    /// </summary>
    public class WTDataProvider
    {
        /// <summary>
        /// Created once by GetDefaultInstance and reused for the rest of the process.
        /// </summary>
        private static WTDataProvider defaultInstance;
        private readonly string connectionString;

        public WTDataProvider(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// A missing "WTDatabase" entry makes the indexer return null, so the first call throws.
        /// </summary>
        public static WTDataProvider GetDefaultInstance()
        {
            if (defaultInstance == null)
                defaultInstance = new WTDataProvider(ConfigurationManager.ConnectionStrings["WTDatabase"].ConnectionString);
            return defaultInstance;
        }

        /// <summary>
        /// The database version is kept in the database's user_version.
        /// </summary>
        public Version Version
        {
            get
            {
                using (WTDataSet ds = OpenDataset("PRAGMA user_version;"))
                    return new Version(ds.GetFieldValueAsInt("user_version"), 0);
            }
        }

        #region Connections and commands
        /// <summary>
        /// The caller owns the connection and hands it to ReleaseConnection. With open false it
        /// comes back closed.
        /// </summary>
        public DbConnection GetConnection(bool open)
        {
            var conn = new SqliteConnection(connectionString);
            if (open)
                conn.Open();
            return conn;
        }

        public void ReleaseConnection(DbConnection conn)
        {
            // Null is accepted, so a finally block can call this without checking.
            if (conn != null)
                conn.Dispose();
        }

        public DbCommand GetCommand(string sql, string[] paramNames, object[] values, bool storedProcedure)
        {
            // No connection is attached here; Fill or ExecuteNonQuery attaches one when the
            // command runs.
            var cmd = new SqliteCommand(sql);
            cmd.CommandType = storedProcedure ? CommandType.StoredProcedure : CommandType.Text;
            // With no names there are no parameters. A null values array makes every parameter
            // DBNull, and a values array shorter than the names throws.
            for (int i = 0; paramNames != null && i < paramNames.Length; i++)
                cmd.Parameters.Add(new SqliteParameter(paramNames[i], ToDbValue(values == null ? null : values[i])));
            return cmd;
        }

        /// <summary>
        /// null becomes DBNull and enum values their numbers, as the database stores them.
        /// </summary>
        public static object ToDbValue(object value)
        {
            // An enum member whose value is 2 is stored as the integer 2.
            if (value == null)
                return DBNull.Value;
            if (value is Enum)
                return Convert.ToInt32(value);
            return value;
        }
        #endregion

        #region Queries
        public WTDataSet OpenDataset(string sql, QueryParametersDefinition[] parameters = null, DbConnection conn = null, DbTransaction trans = null)
        {
            // Each parameter keeps its DbType, size and source column. A transaction is attached
            // only when one is given, and its connection should be the conn passed in.
            DbCommand cmd = new SqliteCommand(sql);
            if (parameters != null)
                foreach (QueryParametersDefinition p in parameters)
                    cmd.Parameters.Add(new SqliteParameter(p.ParamName, p.DbType, p.Size, p.SourceColumn) { Value = ToDbValue(p.Value) });
            if (trans != null)
                cmd.Transaction = trans;
            // The whole result is read into memory before this returns, and Fill has already
            // released its own connection.
            return new WTDataSet(Fill(cmd, conn));
        }

        public DataTable OpenDataTable(string sql)
        {
            return OpenDataTable(sql, null, null);
        }

        public DataTable OpenDataTable(string sql, string[] paramNames, object[] values)
        {
            return Fill(GetCommand(sql, paramNames, values, false), null);
        }

        private DataTable Fill(DbCommand cmd, DbConnection conn)
        {
            // A connection is opened here only when none is handed in. Only that one is released,
            // so a caller's connection stays open.
            DbConnection used = conn ?? GetConnection(true);
            try
            {
                cmd.Connection = used;
                var table = new DataTable();
                new SqliteDataAdapter((SqliteCommand)cmd).Fill(table);
                return table;
            }
            finally
            {
                if (conn == null)
                    ReleaseConnection(used);
            }
        }

        public int ExecuteNonQuery(string sql)
        {
            // A plain text command without parameters.
            return ExecuteNonQuery(GetCommand(sql, null, null, false));
        }

        public int ExecuteNonQuery(DbCommand cmd)
        {
            // Each call uses a new connection, which is disposed even when the command throws.
            DbConnection conn = GetConnection(true);
            try
            {
                return ExecuteNonQuery(cmd, conn);
            }
            finally
            {
                ReleaseConnection(conn);
            }
        }

        public int ExecuteNonQuery(DbCommand cmd, DbConnection conn)
        {
            // This replaces any connection the command had; conn must already be open.
            cmd.Connection = conn;
            return cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Names of the columns of a table, in their declared order.
        /// </summary>
        public IEnumerable<string> GetColumns(string table)
        {
            var names = new List<string>();
            // An unknown table gives an empty list.
            foreach (DataRow row in OpenDataTable("SELECT name FROM pragma_table_info(@table);", new[] { "@table" }, new object[] { table }).Rows)
                names.Add((string)row["name"]);
            return names;
        }
        #endregion

        #region Field values of a data row
        public static string GetFieldValueAsString(DataRow row, string field)
        {
            object value = row[field];
            // NULL gives null; any other value goes through Convert.ToString.
            return value is DBNull ? null : Convert.ToString(value);
        }

        public static int GetFieldValueAsInt(DataRow row, string field)
        {
            object value = row[field];
            // NULL gives 0, the same as a stored 0; use the nullable variant to tell them apart.
            return value is DBNull ? 0 : Convert.ToInt32(value);
        }

        public static int? GetFieldValueAsNullableInt(DataRow row, string field)
        {
            object value = row[field];
            return value is DBNull ? (int?)null : Convert.ToInt32(value);
        }

        public static short GetFieldValueAsShort(DataRow row, string field)
        {
            object value = row[field];
            // A value outside the short range throws OverflowException.
            return value is DBNull ? (short)0 : Convert.ToInt16(value);
        }

        public static bool GetFieldValueAsBool(DataRow row, string field)
        {
            object value = row[field];
            // NULL gives false; stored integers convert as 0 for false and non-zero for true.
            return !(value is DBNull) && Convert.ToBoolean(value);
        }

        public static float? GetFieldValueAsFloat(DataRow row, string field)
        {
            object value = row[field];
            // NULL stays null instead of becoming 0.
            return value is DBNull ? (float?)null : Convert.ToSingle(value);
        }

        /// <summary>
        /// A missing date gives WTConst.DATETIME_MIN_VALUE.
        /// </summary>
        public static DateTime GetFieldValueAsDateTime(DataRow row, string field)
        {
            object value = row[field];
            // Stored strings are parsed by Convert.ToDateTime with the current culture.
            return value is DBNull ? WTConst.DATETIME_MIN_VALUE : Convert.ToDateTime(value);
        }
        #endregion
    }
}
