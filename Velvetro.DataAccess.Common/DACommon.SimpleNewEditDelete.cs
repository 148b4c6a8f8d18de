/*
 * Builds and runs parameterized insert, update and delete statements for one table from field
 * dictionaries, as part of the DACommon data access class. SimpleNew joins three column sources
 * into one insert: parameter placeholders for plain values, raw SQL text for expression fields,
 * and numbers drawn from MaxCode for code fields. SimpleEdit turns update and condition
 * dictionaries into "set" and "where" clauses whose parameters come from both dictionaries merged.
 * Delete builds one command per ID and hands the whole list to DB.ExecuteSqlTransMultiPara in a
 * single call.
 */
using Velvetro.DataAccess.OutInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.Common;
using Velvetro.COMMON;
using Velvetro.COMMON.Core;

namespace Velvetro.DataAccess.Common
{
    /// <summary>
    /// 通用数据访问类
    /// </summary>
    public partial class DACommon : IDACommon
    {
        #region ICRUD 成员

        #region 简单新增单表数据 - 单个字段对应一个值
        /// <summary>
        /// 简单新增单表数据
        /// </summary>
        /// <remarks>
        /// 字段不区分大小写
        /// </remarks>
        /// <param name="tableName">表名</param>
        /// <param name="dictFields">字段集</param>
        /// <param name="dictFnFields">新增的时直接处理值的字段集
        /// </param>
        /// <param name="dictMaxCodeFields">编码名称，新增字段名，如果为0，则系统自动取值
        ///<remarks>只能放编码中变化的值，例如“CompanyCode-@FYear-Inbound”，“标识-@F_Year-出入库标志”
        ///</remarks>    
        /// </param>
        /// <returns>返回ID</returns>
        public string SimpleNew(string tableName, Dictionary<string, object> dictFields, Dictionary<string, string> dictFnFields = null
            , Dictionary<string, string> dictMaxCodeFields = null)
        {
            #region declare

            CheckFieldNames(dictFields.Keys);
            string fieldNames = VelvetroDictionaryHelper<string>.GetDictionaryKeys(dictFields, ",");
            // Each key becomes a placeholder named after itself, so keys Name and Age with prefix
            // "@" give "Name,Age" and "@Name,@Age". An empty dictionary leaves both strings empty,
            // and the later blocks then drop their own leading comma.
            string fieldValues = fieldNames.Length == 0 ? "" : _ParameterPrefix + VelvetroDictionaryHelper<string>.GetDictionaryKeys(dictFields, "," + _ParameterPrefix);

            #region 设置直接处理的字段
            string fnFieldNames = "", fnFieldValues = "";
            if (dictFnFields != null && dictFnFields.Count > 0)
            {
                CheckFieldNames(dictFnFields.Keys);
                foreach (var item in dictFnFields)
                {
                    fnFieldNames += "," + item.Key;
                    // These values go into the SQL text as written and are not bound as
                    // parameters, so they can hold expressions such as function calls.
                    fnFieldValues += "," + item.Value;
                }

                fieldNames = fieldNames.Length == 0 ? fnFieldNames.Substring(1) : fieldNames + fnFieldNames;
                fieldValues = fieldValues.Length == 0 ? fnFieldValues.Substring(1) : fieldValues + fnFieldValues;
            }


            #endregion 设置直接处理的字段

            #region 设置编码类型字段
            string maxCodeFieldNames = "", maxCodeFieldValues = "";
            int maxValue = 0;
            if (dictMaxCodeFields != null && dictMaxCodeFields.Count > 0)
            {
                CheckFieldNames(dictMaxCodeFields.Keys);
                foreach (var item in dictMaxCodeFields)
                {
                    maxCodeFieldNames += "," + item.Key;
                    // MaxCode is asked for a new number once per entry, with the entry's value as
                    // the code name. Only the number from the last entry stays in maxValue.
                    maxValue = this.MaxCode.GetNextValue(item.Value);
                    // The number is written into the SQL as a quoted literal, e.g. 15 becomes
                    // ",'15'".
                    maxCodeFieldValues += string.Format(",'{0}'", maxValue);
                }

                fieldNames = fieldNames.Length == 0 ? maxCodeFieldNames.Substring(1) : fieldNames + maxCodeFieldNames;
                fieldValues = fieldValues.Length == 0 ? maxCodeFieldValues.Substring(1) : fieldValues + maxCodeFieldValues;
            }


            #endregion 设置编码类型字段

            var cmdText = string.Format(@"insert into {0} ({1}) values ({2})", tableName, fieldNames, fieldValues);
            // Only the plain fields become parameters, because the expression and code fields are
            // already literal text in cmdText.
            var cmdParams = DB.CreateDbParameter(dictFields);

            #endregion

            DB.ExecuteNonQuery(cmdText, cmdParams, CommandType.Text);

            // The result is the last generated code number, not a key read back from the table. It
            // is null when no code fields were given or the number was not above zero.
            return maxValue > 0 ? Convert.ToString(maxValue) : null;
        }
        #endregion

        #region SimpleEdit 函数
        /// <summary>
        /// 简单修改单表数据
        /// </summary>
        /// <param name="data">json字符串
        /// <para>bodyData = { TableName: '表名', Fields: { _Field1: 'Value1', _Field2: 'Value2' }, Condition: 'FKey=@FKey_Value' };</para>
        /// </param>
        /// <remarks>系统自动把前端的多次请求封装成数据库事务请求，其对应的表名和查询条件应该是一致的。如果在同一次请求中，带有表名和查询条件，系统只采纳第一次的内容，忽略后续的表名和查询条件</remarks>
        public void SimpleEdit(string data)
        {
            CheckSafe.Validate(data);
            // The JSON is expected to have TableName, Fields and Condition members. Fields and
            // Condition are passed on dynamically to the dictionary overload.
            dynamic bodyData = JSSerialize.Deserialize<object>(data);

            string tableName = "" + bodyData["TableName"];
            tableName = GetTableName(tableName);

            var dictFieldValues = bodyData["Fields"];
            var dictConditionFields = bodyData["Condition"];

            this.SimpleEdit(tableName, dictFieldValues, dictConditionFields);
        }


        /// <summary>
        /// 简单修改单表数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="dictUpdateFields">需要修改的字段</param>
        /// <param name="dictConditionFields">条件字段(如果有多个条件，只支持“=”和“and”运算)</param>
        public void SimpleEdit(string tableName, Dictionary<string, object> dictUpdateFields, Dictionary<string, object> dictConditionFields)
        {
            CheckFieldNames(dictUpdateFields.Keys);
            CheckFieldNames(dictConditionFields.Keys);
            string updateFieldNames = "", conditionFieldNames;
            foreach (var key in dictUpdateFields.Keys)
            {
                // Each update field is bound to a parameter of the same name, so Name and Age give
                // "Name=@Name,Age=@Age".
                updateFieldNames += "," + string.Format("{0}={1}{0}", key, this._ParameterPrefix);
            }
            // Substring throws ArgumentOutOfRangeException on an empty string, so at least one
            // update field and one condition field are required.
            updateFieldNames = updateFieldNames.Substring(1);

            conditionFieldNames = "";
            foreach (var key in dictConditionFields.Keys)
            {
                conditionFieldNames += " and " + string.Format("{0}={1}{0}", key, this._ParameterPrefix);
            }
            // Removing four characters strips " and" but keeps one leading space, so conditions A
            // and B give " A=@A and B=@B".
            conditionFieldNames = conditionFieldNames.Substring(4);

            var cmdText = string.Format(@"update {0} set {1} where {2}", tableName, updateFieldNames, conditionFieldNames);
            // Update and condition values are merged into one parameter set, since both clauses
            // use placeholders named after their keys.
            var dictFields = VelvetroDictionaryHelper<string>.MergeTwoDicts(dictUpdateFields, dictConditionFields);

            var cmdParams = DB.CreateDbParameter(dictFields);
            DB.ExecuteNonQuery(cmdText, cmdParams, CommandType.Text);
        }
        #endregion

        #region SimpleDelete 函数
        /// <summary>
        /// 根据ID删除单表数据(默认主键字段名为“FID”)
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">ID值(多个ID用“,”分隔)</param>
        /// <param name="idField">ID字段名</param>
        public void Delete(string tableName, string id, string idField = "FID")
        {
            tableName = GetTableName(tableName);

            // The split does not trim, so "1, 2" yields the IDs "1" and " 2".
            var ids = id.Split(',');
            Delete(tableName, ids, idField);
        }

        /// <summary>
        /// 根据ID删除单表数据(默认主键字段名为“FID”)
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ids">ID数组</param>
        /// <param name="idField">ID字段名</param>
        public void Delete(string tableName, string[] ids, string idField = "FID")
        {
            tableName = GetTableName(tableName);

            int index = 0;

            List<TransMultiPara> listTrio = new List<TransMultiPara>();
            foreach (var id in ids)
            {
                TransMultiPara trio;

                // Every statement uses the same parameter name "id". This works because each one
                // gets its own parameter list.
                var cmdText = string.Format("delete from {0} where {1}={2}id", tableName, idField, _ParameterPrefix);
                List<DbParameter> cmdParams = new List<DbParameter>()
                {
                    DB.CreateDbParameter("id", id, ParameterDirection.Input)
                };

                trio = new TransMultiPara();
                // IDs run 1, 2, 3 in input order. An empty array gives an empty list.
                trio.ID = ++index;
                trio.cmdText = cmdText;
                trio.cmdParams = cmdParams;
                listTrio.Add(trio);
            }

            DB.ExecuteSqlTransMultiPara(listTrio);
        }
        #endregion
        #endregion ICRUD 成员
    }
}
