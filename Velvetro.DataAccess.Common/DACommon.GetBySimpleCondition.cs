/*
 * Builds and runs one parameterized select against a table. Dictionary entries become equality
 * filters, and the simple and tree conditions add one fragment each from VelvetroConditionHelper.
 * All fragments are joined with " and ", then an optional ordering is appended.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Velvetro.DataAccess.OutInterface;
using System.Data.SqlClient;
using System.Data.Common;
using Velvetro.COMMON.Core;

namespace Velvetro.DataAccess.Common
{
    /// <summary>
    /// 纯sql语句实现的DataAccess，是最基础的DA实现。
    /// 由于是最基础，所以仅完成对基本数据库常用功能的实现
    /// 
    /// dict为空，则直接返回需要的表
    /// dict有值，则按dict的各项拼装等值过滤条件。
    /// simpleCondition、treeCondition仅在Value不为空时才追加到过滤语句中。
    /// </summary>
    public partial class DACommon : IDACommon, ICRUD, IExistField, ISort
    {
        public DataTable GetBySimpleCondition(string tableName, Dictionary<string, object> dictCondition, SimpleCondition simpleCondition, string selectFields = "*", string orderFields = null, SimpleCondition treeCondition = null)
        {
            // Both strings are spliced into the SQL text rather than bound as parameters.
            CheckSafe.Validate(selectFields);
            CheckSafe.Validate(orderFields);
            string sql = string.Format("select {0} from {1}", selectFields, tableName);
            string sqlWhere = string.Empty;
            IList<DbParameter> lis = new List<DbParameter>();
            if (dictCondition != null && dictCondition.Count > 0)
            {
                // Keys become column names in the SQL text, so they are checked before use.
                CheckFieldNames(dictCondition.Keys);
                lis = DB.CreateDbParameter<object>(dictCondition, "");
                foreach (var item in dictCondition.Keys)
                {
                    // With key "Name" and prefix "@", this appends " and Name=@Name", matching the
                    // parameter created from that key.
                    sqlWhere += " and " + string.Format("{0}={1}{0}", item, _ParameterPrefix);
                }
            }

            if (simpleCondition != null && !string.IsNullOrEmpty(simpleCondition.Value))
            {
                // Passed by ref, so the Field and Value read on the next line are whatever the
                // helper leaves.
                sqlWhere += " and " + VelvetroConditionHelper.GetSimpleConditionSqlItem(ref simpleCondition, _ParameterPrefix);

                lis.Add(DB.CreateDbParameter(simpleCondition.Field, simpleCondition.Value, ParameterDirection.Input));
            }

            if (treeCondition != null && !string.IsNullOrEmpty(treeCondition.Value))
            {
                sqlWhere += " and " + VelvetroConditionHelper.GetSimpleConditionSqlItem(ref treeCondition, _ParameterPrefix);

                lis.Add(DB.CreateDbParameter(treeCondition.Field, treeCondition.Value, ParameterDirection.Input));
            }

            if (!string.IsNullOrEmpty(sqlWhere))
            {
                // Substring(4) drops the leading " and", so " and A=@A and B=@B" becomes " A=@A
                // and B=@B".
                sql += " where " + sqlWhere.Substring(4);
            }

            if (!string.IsNullOrEmpty(orderFields))
            {
                sql += " order by " + orderFields;
            }
            // With no filters, lis is empty and the whole table is returned.
            return DB.ExecuteDataTable(sql, lis, CommandType.Text);
        }
    }
}
