/*
 * Marks rows as deleted by setting a flag column instead of removing them. The JSON overload reads
 * the request, fills in default column names and the flag value, and passes them to the typed
 * overload. The typed overload checks the column names, builds one parameterized UPDATE per ID and
 * hands all of them to DB.ExecuteSqlTransMultiPara in one list. CheckFieldNames applies the same
 * name check to other callers' field lists.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using Velvetro.COMMON.Core;
using Velvetro.DataAccess.OutInterface;
using System.Data;

namespace Velvetro.DataAccess.Common
{
    public partial class DACommon : IDACommon
    {
        #region IDelete 成员

        public void DeleteBySetFlag(string data)
        {
            dynamic jsonData = JSSerialize.Deserialize<dynamic>(data);

            // Prefixing with "" turns a missing or null value into an empty string instead of a
            // null reference.
            string tableName = "" + jsonData["TableName"];
            tableName = GetTableName(tableName);

            // The IDs arrive as one comma-separated string, so "5,8" becomes two updates; an empty
            // string still yields one empty ID.
            string[] ids = ("" + jsonData["IDs"]).Split(',');
            string idField = jsonData.ContainsKey("IDField") ? "" + jsonData["IDField"] : "FID";
            string deleteField = jsonData.ContainsKey("DeleteField") ? "" + jsonData["DeleteField"] : "FIsDeleted";
            string value = jsonData.ContainsKey("Value") ? "" + jsonData["Value"] : "1";


            DeleteBySetFlag(tableName, ids, idField, deleteField, value);
        }

        public void DeleteBySetFlag(string tableName, string[] ids, string idField = "FID", string deleteField = "FIsDeleted", string value = "1")
        {
            // Column names go into the SQL text itself rather than into parameters, so they are
            // restricted to letters, digits and underscores.
            if (!IsPlainIdentifier(idField))
            {
                throw new ArgumentException("Invalid column name.", "idField");
            }
            if (!IsPlainIdentifier(deleteField))
            {
                throw new ArgumentException("Invalid column name.", "deleteField");
            }

            int ID = 0;
            List<TransMultiPara> ls = new List<TransMultiPara>();
            foreach (var id in ids)
            {
                // The column names double as parameter names, so with prefix "@" the result is
                // "update T set FIsDeleted=@FIsDeleted where FID=@FID".
                var sql = string.Format(
                    "update {0} set {1}={2}{1} where {3}={2}{3}"
                    , tableName
                    , deleteField
                    , _ParameterPrefix
                    , idField
                    );
                List<DbParameter> ps = new List<DbParameter>()
            {
                DB.CreateDbParameter(deleteField, value, ParameterDirection.Input)
                , DB.CreateDbParameter(idField, id, ParameterDirection.Input)
            };
                TransMultiPara Trans = new TransMultiPara();
                // Statements are numbered 1, 2, 3… in the order of the ids array.
                Trans.ID = ++ID;
                Trans.cmdText = sql;
                Trans.cmdParams = ps;
                ls.Add(Trans);
            }
            DB.ExecuteSqlTransMultiPara(ls);
        }

        private static bool IsPlainIdentifier(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            foreach (char c in name)
            {
                // char.IsLetterOrDigit accepts any Unicode letter, so non-Latin names such as
                // Chinese ones also pass.
                if (!char.IsLetterOrDigit(c) && c != '_')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 拼进SQL的字段名只能由字母、数字和下划线组成
        /// </summary>
        internal static void CheckFieldNames(IEnumerable<string> names)
        {
            foreach (string name in names)
            {
                if (!IsPlainIdentifier(name))
                {
                    // The offending name itself is reported as the argument name.
                    throw new ArgumentException("Invalid column name.", name);
                }
            }
        }


        #endregion
    }
}
