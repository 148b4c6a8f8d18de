/*
 * Turns serialized request text into a paged table query. The text is checked and deserialized
 * into a dictionary, whose optional keys become a table name, field lists, a free-form condition,
 * a simple comparison and a prefix-match tree filter. These are passed to the typed
 * GetPagingDataByCondition overload, and the returned column names can then be upper-cased.
 */
using System;
using System.Collections.Generic;
using Velvetro.COMMON.Core;
using System.Data;
using Velvetro.DataAccess.OutInterface;

namespace Velvetro.DataAccess.Common
{
    public partial class DACommon : IDACommon
    {
        /// <summary>
        /// 通过条件获取分页数据
        /// </summary>
        public DataTable GetPagingDataByCondition(string data, PagingCondition paging = null)
        {
            CheckSafe.Validate(data);
            dynamic dic = JSSerialize.Deserialize<object>(data);
            string tableName = "" + dic["TableName"];
            tableName = GetTableName(tableName);
            // Without SelectFields every column is selected, and without OrderFields null is
            // passed on.
            string selectFields = dic.ContainsKey("SelectFields") ? "" + dic["SelectFields"] : "*";
            string orderFields = dic.ContainsKey("OrderFields") ? "" + dic["OrderFields"] : null;
            dynamic ht = dic.ContainsKey("Condition") ? dic["Condition"] : null;
            SimpleCondition sc = null;
            if (dic.ContainsKey("SimpleCondition"))
            {
                Dictionary<string, object> sc1 = (Dictionary<string, object>)dic["SimpleCondition"];
                // Enum.Parse is case-sensitive here, so operator text that is neither a
                // CompareOperator member name nor a number throws.
                CompareOperator co = (CompareOperator)Enum.Parse(typeof(CompareOperator), sc1["COperator"] + "");
                sc = new SimpleCondition();
                sc.Field = sc1["Field"] + "";
                sc.Value = sc1["Value"] + "";
                sc.COperator = co;
            }
            SimpleCondition tc = null;
            if (dic.ContainsKey("TreeCondition"))
            {
                Dictionary<string, object> tc1 = (Dictionary<string, object>)dic["TreeCondition"];
                tc = new SimpleCondition();
                tc.Field = tc1["Field"] + "";
                tc.Value = tc1["Value"] + "";
                // The tree filter always matches by prefix, and no operator is read from the
                // input.
                tc.COperator = CompareOperator.StartWith;
            }
            DataTable result = GetPagingDataByCondition(tableName, ht, sc, selectFields, orderFields, paging, tc);
            // The key check short-circuits, so Convert.ToBoolean only runs when ColNameToUpper is
            // present.
            if (dic.ContainsKey("ColNameToUpper") && Convert.ToBoolean(dic["ColNameToUpper"]))
            {
                for (int i = 0; i < result.Columns.Count; i++)
                {
                    result.Columns[i].ColumnName = result.Columns[i].ColumnName.ToUpper();
                }
            }
            return result;
        }
    }
}
