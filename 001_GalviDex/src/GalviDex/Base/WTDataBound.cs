/*
 * Maps an entity class to one table row by reflection. The constructor reads DBTable, and DBFields
 * finds the properties marked with a DBField attribute. INSERT, UPDATE and DELETE commands are
 * built from those names on first use and cached per instance; their parameters are refilled from
 * the current property values before each write. FillData reads the row by key and converts each
 * column to its property's type. DBInsert reads last_insert_rowid on the same connection and sets
 * Loaded, which DBUpdateOrInsert uses to choose between update and insert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Reflection;

namespace GalviDex.Base
{
    /// <summary>
    /// Base of the entities: one row of the table named by DBTable, whose properties marked with
    /// a DBField attribute are its columns. The commands are built from that metadata.
    /// </summary>
    public abstract class WTDataBound : INotifyPropertyChanged
    {
        public WTDataProvider WTDP { get; set; }
        public string EntityName { get; set; }
        public string TableName { get; private set; }
        public string KeyName { get; private set; }
        public bool Loaded { get; protected set; }
        /// <summary>
        /// Reads and writes use the property named by KeyName, not Nr. This constructor-set value
        /// reaches the database only through that property.
        /// </summary>
        public virtual long Nr { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected WTDataBound()
        {
            // A class without a DBTable attribute, on itself or a base class, makes table null and
            // this line throws.
            var table = (DBTableAttribute)Attribute.GetCustomAttribute(GetType(), typeof(DBTableAttribute));
            TableName = table.TableName;
            KeyName = table.KeyName;
            EntityName = GetType().Name;
        }

        /// <summary>
        /// this() runs first, so TableName and KeyName are known before the virtual Nr setter runs.
        /// </summary>
        protected WTDataBound(WTDataProvider wtdp, long nr) : this()
        {
            WTDP = wtdp;
            Nr = nr;
        }

        public static WTDataProvider GetWTDataProvider()
        {
            return WTDataProvider.GetDefaultInstance();
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Metadata
        protected IEnumerable<PropertyInfo> DBFields
        {
            // Checking for the abstract base attribute matches every DBField subtype. Reflection
            // runs again on each access.
            get { return GetType().GetProperties().Where(p => Attribute.IsDefined(p, typeof(DBFieldAttribute))); }
        }

        private object KeyValue
        {
            // KeyName must name a public property, or GetProperty returns null and reading the key
            // throws.
            get { return GetType().GetProperty(KeyName).GetValue(this, null); }
        }

        private IEnumerable<string> InsertColumns
        {
            // Union adds the key column even when it is not marked, and lists it only once when it
            // is.
            get { return DBFields.Select(p => p.Name).Union(new[] { KeyName }); }
        }

        private IEnumerable<string> UpdateColumns
        {
            // The key is kept out of SET because it is used in the WHERE clause.
            get { return DBFields.Select(p => p.Name).Where(n => n != KeyName); }
        }

        private string KeyCondition
        {
            // KeyName "ID" gives " WHERE [ID]=@ID".
            get { return string.Format(" WHERE [{0}]={1}", KeyName, WTDataBoundMetaDescriptor.FieldNameToParamName(KeyName)); }
        }

        private DbCommand BuildCommand(string sql, IEnumerable<string> columns)
        {
            // Values are passed as null, so every parameter starts as DBNull and no connection is
            // attached yet.
            return WTDP.GetCommand(sql, columns.Select(WTDataBoundMetaDescriptor.FieldNameToParamName).ToArray(), null, false);
        }

        private DbCommand _InsertCommand;
        protected DbCommand InsertCommand
        {
            get
            {
                // Built once per instance and reused, with its parameters overwritten before each
                // use. For columns MID and ID on Parts it reads "INSERT INTO [Parts] ([MID], [ID])
                // VALUES (@MID, @ID);".
                if (_InsertCommand == null)
                    _InsertCommand = BuildCommand(string.Format("INSERT INTO [{0}] ({1}) VALUES ({2});", TableName,
                        string.Join(", ", InsertColumns.Select(c => "[" + c + "]")),
                        string.Join(", ", InsertColumns.Select(WTDataBoundMetaDescriptor.FieldNameToParamName))), InsertColumns);
                return _InsertCommand;
            }
        }

        private DbCommand _UpdateCommand;
        protected DbCommand UpdateCommand
        {
            get
            {
                // The key is added to the parameter list so the WHERE clause's parameter exists.
                if (_UpdateCommand == null)
                    _UpdateCommand = BuildCommand(string.Format("UPDATE [{0}] SET {1}{2};", TableName,
                        string.Join(", ", UpdateColumns.Select(c => "[" + c + "]=" + WTDataBoundMetaDescriptor.FieldNameToParamName(c))),
                        KeyCondition), UpdateColumns.Union(new[] { KeyName }));
                return _UpdateCommand;
            }
        }

        private DbCommand _DeleteCommand;
        protected DbCommand DeleteCommand
        {
            get
            {
                // Only the key parameter is needed to delete.
                if (_DeleteCommand == null)
                    _DeleteCommand = BuildCommand("DELETE FROM [" + TableName + "]" + KeyCondition + ";", new[] { KeyName });
                return _DeleteCommand;
            }
        }
        #endregion

        #region Parameters
        /// <summary>
        /// Every DBField property of the command gets its value; a null value takes the field's
        /// DefaultValue.
        /// </summary>
        protected void AssignValuesToCommandParameters(DbCommand cmd)
        {
            // Only parameters the command contains are set, so a command holding some of the
            // columns takes just those.
            foreach (PropertyInfo p in DBFields)
            {
                string paramName = WTDataBoundMetaDescriptor.FieldNameToParamName(p.Name);
                // When both the property and its DefaultValue are null, ToDbValue stores DBNull.
                if (cmd.Parameters.Contains(paramName))
                    cmd.Parameters[paramName].Value = WTDataProvider.ToDbValue(
                        p.GetValue(this, null) ?? ((DBFieldAttribute)Attribute.GetCustomAttribute(p, typeof(DBFieldAttribute))).DefaultValue);
            }
        }

        protected void AssignValueToCommandParameter(DbCommand cmd, string fieldName, object value)
        {
            // The parameter must exist; otherwise the Parameters indexer throws.
            cmd.Parameters[WTDataBoundMetaDescriptor.FieldNameToParamName(fieldName)].Value = WTDataProvider.ToDbValue(value);
        }

        /// <summary>
        /// The key is passed as null, so the database assigns it.
        /// </summary>
        protected virtual void AssignValuesToInsertParameters()
        {
            AssignValuesToCommandParameters(InsertCommand);
            // The key is set after all fields, so a key that is itself a DBField is still
            // overwritten with null.
            AssignValueToCommandParameter(InsertCommand, KeyName, null);
        }

        protected virtual void AssignValuesToDeleteParameters()
        {
            // The row is deleted by the key's current value.
            AssignValueToCommandParameter(DeleteCommand, KeyName, KeyValue);
        }
        #endregion

        #region Reading and writing
        /// <summary>
        /// Reads the row whose key is the entity's key value; Loaded tells whether it was found.
        /// </summary>
        public virtual void FillData(bool cascaded)
        {
            // The key is bound as Int64 whatever the key property's type.
            using (WTDataSet ds = WTDP.OpenDataset("SELECT * FROM [" + TableName + "]" + KeyCondition + ";",
                       new[] { new QueryParametersDefinition(WTDataBoundMetaDescriptor.FieldNameToParamName(KeyName), DbType.Int64, 0, KeyName, KeyValue) }))
            {
                // When no row matches, Loaded becomes false and the properties keep their values.
                Loaded = !ds.IsEmpty();
                if (Loaded)
                    FillDataFromWTDataSet(ds);
            }
        }

        protected virtual void FillDataFromWTDataSet(WTDataSet wtds)
        {
            // Only the first row is used.
            FillDataFromWTDataSet(wtds.GetDefaultTable().Rows[0]);
        }

        protected void FillDataFromWTDataSet(DataRow row)
        {
            // The key property is included even when it has no DBField attribute.
            foreach (PropertyInfo p in DBFields.Union(new[] { GetType().GetProperty(KeyName) }))
            {
                // Columns missing from the result and read-only properties are skipped.
                if (!row.Table.Columns.Contains(p.Name) || !p.CanWrite)
                    continue;
                object value = row[p.Name];
                // The underlying type of a nullable property is used, so int? converts as int.
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                // NULL gives a non-nullable value type its default, so a short gets 0, while int?
                // and reference types get null. Enums are built from the stored number. Other
                // values pass through ChangeType, which throws OverflowException when a stored
                // Int64 does not fit the property, for example into an int.
                if (value is DBNull)
                    value = type.IsValueType && type == p.PropertyType ? Activator.CreateInstance(type) : null;
                else if (type.IsEnum)
                    value = Enum.ToObject(type, value);
                else
                    value = Convert.ChangeType(value, type);
                p.SetValue(this, value, null);
            }
        }

        /// <summary>
        /// Inserts the row and takes over the key that the database assigned.
        /// </summary>
        public virtual int DBInsert()
        {
            // The insert and last_insert_rowid share one connection because SQLite tracks that
            // value per connection.
            DbConnection conn = WTDP.GetConnection(true);
            try
            {
                AssignValuesToInsertParameters();
                int res = WTDP.ExecuteNonQuery(InsertCommand, conn);
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "SELECT last_insert_rowid();";
                    PropertyInfo key = GetType().GetProperty(KeyName);
                    // The scalar is converted to the key property's type before it is assigned.
                    key.SetValue(this, Convert.ChangeType(cmd.ExecuteScalar(), key.PropertyType), null);
                }
                Loaded = true;
                return res;
            }
            finally
            {
                // The connection is released even when the insert throws; in that case Loaded is
                // not set.
                WTDP.ReleaseConnection(conn);
            }
        }

        public virtual int DBUpdate()
        {
            AssignValuesToCommandParameters(UpdateCommand);
            // The key is assigned after the fields so the WHERE parameter holds the current key.
            AssignValueToCommandParameter(UpdateCommand, KeyName, KeyValue);
            return WTDP.ExecuteNonQuery(UpdateCommand);
        }

        public virtual int DBDelete()
        {
            AssignValuesToDeleteParameters();
            int res = WTDP.ExecuteNonQuery(DeleteCommand);
            // Loaded becomes false even when no row was deleted, so a later DBUpdateOrInsert
            // inserts.
            Loaded = false;
            return res;
        }

        /// <summary>
        /// A loaded entity is updated, any other one inserted.
        /// </summary>
        public int DBUpdateOrInsert()
        {
            // Loaded is set only by FillData, DBInsert and DBDelete, so a new object that was
            // never read is inserted.
            return Loaded ? DBUpdate() : DBInsert();
        }
        #endregion

        public override string ToString()
        {
            // An entity of type Part with key ID 5 prints "Part ID=5".
            return string.Format("{0} {1}={2}", EntityName, KeyName, KeyValue);
        }
    }
}
