/*
 * Reads a JSON request for a table name, a column list, a raw condition, an optional comparison
 * filter, an optional prefix ("tree") filter and an ordering. It passes these to the six-argument
 * GetBySimpleCondition overload to load a DataTable. It then optionally upper-cases the column
 * names and fills a _parentId column for EasyUI tree grids. Each option is read only if its key
 * exists, so an omitted key leaves its default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetro.DataAccess.OutInterface;
using Velvetro.COMMON;
using Velvetro.COMMON.Core;
using System.Dynamic;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace Velvetro.DataAccess.Common
{
    #region  " 接口实现 "

    /// <summary>
    /// 接口实现类
    /// </summary>
    public partial class DACommon : IDACommon, ICRUD, IExistField, ISort
    {
        #region " IDACommon 实现方法 "

        #region " GetBySimpleCondition(string data) "
        /// <summary>
        /// 根据指定参数返回DataTable
        /// </summary>
        /// <param name="data">被JSON序列化的对象</param>
        /// <returns>DataTable</returns>
        /// <remarks>
        /// 示例如下：
        /// var data = {
        ///     "TableName": "QH_USER", //必选
        ///     "SelectFields": "FUSERNAME,FTRUENAME,FPASSWORD,FAREAIDS,FPURPOS", //可选
        ///     "Condition": "FCURRENT  = '1'",  //可选
        ///     "SimpleCondition" : {
        ///         "Field": "FORGANIZATIONID",
        ///         "Value": "32D224B5A01F4D78834833353BE2DE47",
        ///         "COperator": "Equals"
        ///     }, //可选
        ///     "TreeCondition": {
        ///         "Field": "FORGANIZATIONID",
        ///         "Value": "32D224B5A01F4D78834833353BE2DE47", 
        ///     }, //可选
        ///     "OrderFields": "FBLTR" //可选
        /// };
        /// </remarks>
        public DataTable GetBySimpleCondition(string data)
        {
            // The raw JSON goes to CheckSafe.Validate before it is deserialized or any value from
            // it is used.
            CheckSafe.Validate(data);
            dynamic vo = JSSerialize.Deserialize<dynamic>(data);
            string tableName = "" + vo["TableName"];
            tableName = GetTableName(tableName);
            // Without SelectFields, every column is selected through "*".
            string selectFields = (vo.ContainsKey("SelectFields")) ? "" + vo["SelectFields"] : "*";
            var condition = vo.ContainsKey("Condition") ? vo["Condition"] : null;
            string orderFields = vo.ContainsKey("OrderFields") ? "" + vo["OrderFields"] : null;

            //默认无条件
            SimpleCondition simpleCondition = null;

            if (vo.ContainsKey("SimpleCondition"))
            {
                Dictionary<string, object> dic = (Dictionary<string, object>)vo["SimpleCondition"];
                // The operator name must match a CompareOperator member exactly, since ignoreCase
                // is false. "Equals" parses, but "equals" makes Enum.Parse throw.
                CompareOperator cO = (CompareOperator)Enum.Parse(typeof(CompareOperator), dic["COperator"] + "", false);
                simpleCondition = new SimpleCondition
                {
                    Field = dic["Field"] + "",
                    Value = dic["Value"] + "",
                    COperator = cO
                };
            }

            SimpleCondition treeCondition = null;

            // The tree filter takes no operator and is always built with StartWith, so a Value
            // like "01" matches field values beginning with "01".
            if (vo.ContainsKey("TreeCondition"))
            {
                Dictionary<string, object> dic = (Dictionary<string, object>)vo["TreeCondition"];
                treeCondition = new SimpleCondition
                {
                    Field = dic["Field"] + "",
                    Value = dic["Value"] + "",
                    COperator = CompareOperator.StartWith
                };
            }

            // simpleCondition, treeCondition, condition and orderFields are null here when their
            // keys were missing.
            DataTable dt = GetBySimpleCondition(tableName, condition, simpleCondition, selectFields, orderFields, treeCondition);

            #region 字段名转换为大写
            if (vo.ContainsKey("ColNameToUpper"))
            {
                // Convert.ToBoolean accepts a bool or the text "true"/"false"; other text throws
                // FormatException.
                if (Convert.ToBoolean(vo["ColNameToUpper"]))
                {
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        dt.Columns[i].ColumnName = dt.Columns[i].ColumnName.ToUpper();
                    }
                }
            }
            #endregion

            #region 转换EasyUI树形列表_parentId属性值
            if (vo.ContainsKey("EasyUITreeGrid"))
            {
                Dictionary<string, object> dic = vo["EasyUITreeGrid"];
                // The parent column defaults to FPARENTID and the root value to an empty string.
                string parentIDField = dic.ContainsKey("ParentIDField") ? dic["ParentIDField"] + "" : "FPARENTID";
                string rootParentIDValue = dic.ContainsKey("RootParentIDValue") ? dic["RootParentIDValue"] + "" : "";
                if (dt.Columns.Contains(parentIDField))
                {
                    // DataColumnCollection.Add throws if the result already has a _parentId
                    // column.
                    dt.Columns.Add("_parentId", typeof(string));

                    string parentValue = "";
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        // A database null concatenated with "" becomes an empty string, so with
                        // the default root value, rows with a null parent are treated as roots.
                        parentValue = dt.Rows[i][parentIDField] + "";
                        // A row whose parent equals the root value gets an empty _parentId. With
                        // RootParentIDValue "0", a row with FPARENTID "0" gets "", and one with
                        // "A1" keeps "A1".
                        dt.Rows[i]["_parentId"] = parentValue == rootParentIDValue ? "" : parentValue;
                    }
                }
            }
            #endregion

            return dt;
        }
        #endregion

        #endregion
    }
    #endregion
}
