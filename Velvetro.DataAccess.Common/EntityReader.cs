namespace Velvetro.DataAccess.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;

    /// <summary>
    /// Turns the rows of a DataTable into entities, one per row.
    /// </summary>
    public class EntityReader
    {
        /// <summary>
        /// Fills each writable public property from the column named by its ColumnName attribute,
        /// or else by its own name; DBNull and absent columns leave the default.
        /// </summary>
        public static List<T> GetEntities<T>(DataTable dt) where T : new()
        {
            List<T> list = new List<T>();
            PropertyInfo[] properties = typeof(T).GetProperties();
            foreach (DataRow row in dt.Rows)
            {
                object entity = new T();
                foreach (PropertyInfo pi in properties)
                {
                    if (pi.GetSetMethod() == null)
                    {
                        continue;
                    }
                    ColumnNameAttribute attribute = (ColumnNameAttribute)Attribute.GetCustomAttribute(pi, typeof(ColumnNameAttribute));
                    string columnName = attribute == null ? pi.Name : attribute.ColumnName;
                    if (!dt.Columns.Contains(columnName) || row[columnName] == DBNull.Value)
                    {
                        continue;
                    }
                    Type type = Nullable.GetUnderlyingType(pi.PropertyType) ?? pi.PropertyType;
                    pi.SetValue(entity, Convert.ChangeType(row[columnName], type), null);
                }
                list.Add((T)entity);
            }
            return list;
        }
    }
}
