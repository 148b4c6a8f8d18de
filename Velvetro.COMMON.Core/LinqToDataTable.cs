/*
 * Copies the public properties of a sequence of objects into a DataTable, with one column per
 * property and one row per element. Nullable property types are unwrapped for the column type, and
 * null values are stored as DBNull. GetTable takes its columns from the declared type T, while
 * ToDataTable takes them from the runtime type of the first element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// Linq转换为DataTable
    /// </summary>
    /// <remarks>
    /// var query = from u in db.Um_User select u;
    /// DataTable dt = LinqToDataTable.GetTable(query);
    /// </remarks>
    public class LinqToDataTable
    {
        public static DataTable GetTable<T>(IEnumerable<T> data)
        {
            DataTable dt = new DataTable();
            var properties = typeof(T).GetProperties().ToList();

            // Column order follows the property list, and the row fill below relies on that same
            // order.
            properties.ForEach(p => dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType));

            foreach (T t in data)
            {
                DataRow dr = dt.NewRow();
                var values = properties.Select(p => p.GetValue(t, null)).ToList();
                int i = 0;
                // Values are written by position, so the i-th value lands in the column added for
                // the i-th property.
                values.ForEach(c => dr[i++] = c ?? DBNull.Value);
                dt.Rows.Add(dr);
            }

            return dt;
        }
        
        /// <summary>
        /// 将IEnumerable转换为DataTable
        /// </summary>
        public static DataTable ToDataTable<T>(IEnumerable<T> varlist)
        {
            DataTable dtReturn = new DataTable();
            // column names 
            PropertyInfo[] oProps = null;
            // A null sequence gives an empty table, and an empty sequence gives a table with no
            // columns, because columns are only made from the first element.
            if (varlist == null) return dtReturn;
            foreach (T rec in varlist)
            {
                if (oProps == null)
                {
                    oProps = rec.GetType().GetProperties();
                    foreach (PropertyInfo pi in oProps)
                    {
                        Type colType = pi.PropertyType;
                        if ((colType.IsGenericType) && (colType.GetGenericTypeDefinition() == typeof(Nullable<>)))
                        {
                            colType = colType.GetGenericArguments()[0];
                        }
                        dtReturn.Columns.Add(new DataColumn(pi.Name, colType));
                    }
                }
                DataRow dr = dtReturn.NewRow();
                foreach (PropertyInfo pi in oProps)
                {
                    // Unlike GetTable, this method writes each value by column name.
                    dr[pi.Name] = pi.GetValue(rec, null) == null ? DBNull.Value : pi.GetValue
                    (rec, null);
                }
                dtReturn.Rows.Add(dr);
            }
            return dtReturn;
        }

    }
}
