using System;

namespace GalviDex.Base
{
    /// <summary>
    /// The table of an entity and its key column.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DBTableAttribute : Attribute
    {
        public string TableName;
        public string KeyName;

        public DBTableAttribute(string tableName, string keyName)
        {
            TableName = tableName;
            KeyName = keyName;
        }
    }

    /// <summary>
    /// Marks a property as a column of the entity's table, named as the property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public abstract class DBFieldAttribute : Attribute
    {
        public bool Copyable = true;
        public object DefaultValue;
    }

    public class DBFieldLongAttribute : DBFieldAttribute { }
    public class DBFieldIntAttribute : DBFieldAttribute { }
    public class DBFieldShortAttribute : DBFieldAttribute { }
    public class DBFieldFloatAttribute : DBFieldAttribute { }
    public class DBFieldStringAttribute : DBFieldAttribute { }
    public class DBFieldBoolAttribute : DBFieldAttribute { }
    public class DBFieldDateTimeAttribute : DBFieldAttribute { }
}
