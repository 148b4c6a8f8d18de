/*
 * Reads a JSON request and either updates rows or inserts one row in a table, then returns the
 * row's id value. Before any SQL is built, the table name goes through GetTableName and the field
 * names through CheckFieldNames. Most field values become DB parameters. FnFields values are
 * written into the SQL text as they are, and on insert MaxCodeFields get numbers from
 * MaxCode.GetNextValue. An optional SortModel is then passed to AutoGenSort with the table, mode,
 * id field and id value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Velvetro.COMMON.Core;
using Velvetro.DataAccess.OutInterface;

namespace Velvetro.DataAccess.Common
{
    public partial class DACommon : IDACommon ,ICRUD ,ISort,IExistField
    {
        /// <summary>
        /// On edit, the result is the Condition value under IDField, or null if Condition lacks it.
        /// On insert, it is the Fields id (or a new GUID), or the last generated max code.
        /// </summary>
        public string NewOrEdit(string data)
        {
            string idValue = null;
            var d = JSSerialize.Deserialize<dynamic>(data);
            var dynFields = d["Fields"];
            string TableName = "" + d["TableName"];
            TableName = GetTableName(TableName);
            // Unless the request supplies IDField, it defaults to "FID". It is checked like the
            // other field names.
            string IDField = "FID";
            if (d.ContainsKey("IDField"))
            {
                IDField = "" + d["IDField"];
            }
            CheckFieldNames(dynFields.Keys);
            CheckFieldNames(new[] { IDField });

            Dictionary<string, string> dynFnFields = null;
            if (d.ContainsKey("FnFields"))
            {
                // FnFields is a comma-separated list, and names not present in Fields are skipped.
                // Each listed value must pass CheckSafe.Validate. It is then removed from Fields,
                // so it is written as literal SQL text instead of becoming a parameter.
                string[] arrFnFields = ("" + d["FnFields"]).Split(',');
                dynFnFields = new Dictionary<string, string>();
                for (var i = 0; i < arrFnFields.Length; i++)
                {
                    if (dynFields.ContainsKey(arrFnFields[i]))
                    {
                        CheckSafe.Validate("" + dynFields[arrFnFields[i]]);
                        dynFnFields.Add(arrFnFields[i], "" + dynFields[arrFnFields[i]]);
                        dynFields.Remove(arrFnFields[i]);
                    }
                }
            }
            string NewOrEdit = "" + d["NewOrEdit"];
            // Only the exact, case-sensitive text "Edit" selects the update branch; any other
            // value inserts.
            if (NewOrEdit == "Edit")
            {
                var dynCondition = d["Condition"];
                CheckFieldNames(dynCondition.Keys);
                string sqlFields = "";
                if (dynFnFields != null && dynFnFields.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in dynFnFields)
                    {
                        // Each assignment gets a leading comma, which Substring(1) strips
                        // afterwards. For example, FnFields {TS:"now()"} plus Fields {NAME} with
                        // prefix "@" gives "TS=now(),NAME=@NAME".
                        sqlFields += "," + string.Format("{0}={1}", item.Key, item.Value);
                    }
                }
                foreach (var item in dynFields.Keys)
                {
                    var key = (string)item;
                    sqlFields += "," + string.Format("{0}={1}{0}", key, _ParameterPrefix);
                }
                sqlFields = sqlFields.Substring(1);

                string sqlCondition="";
                foreach (var item in dynCondition.Keys)
                {
                    var key = (string)item;
                    // Each condition is an equality joined with " and " after "where 1=1". An
                    // empty Condition therefore leaves only 1=1, and the update applies to every
                    // row.
                    sqlCondition += " and " + string.Format("{0}={1}{0}", key, _ParameterPrefix);
                }
                string sql = string.Format("update {0} set {1} where 1=1 {2}", TableName, sqlFields,sqlCondition);
                // Both the set and where clauses use parameters named after their keys, so one
                // list built from the merged dictionary serves both.
                Dictionary<string, object> dyn = VelvetroDictionaryHelper<string>.MergeTwoDicts(dynFields, dynCondition);
                var dbParameters = DB.CreateDbParameter(dyn, "");
                if (d.ContainsKey("DateFields"))
                {
                    // DateFields is comma-separated, and the parameter list is passed by ref to
                    // ListDbParamsForDate.
                    string[] strDateFields = d["DateFields"].Split(',');
                    VelvetroDAHelper.ListDbParamsForDate(ref dbParameters, strDateFields);
                }

                DB.ExecuteNonQuery(sql,dbParameters, CommandType.Text);
             
                if (dynCondition.ContainsKey(IDField))
                {
                    idValue = dynCondition[IDField];
                }
            }
            else
            {
                // A missing id gets a new GUID, and an empty id is replaced by one. Either way,
                // IDField is in Fields from here on.
                if (!dynFields.ContainsKey(IDField))//自动，自定义sql更好
                {
                    dynFields.Add(IDField, Guid.NewGuid().ToString());
                }
                else//自动,避免系统自动生成成员时出现
                {
                    dynFields[IDField] = dynFields[IDField] == "" ? Guid.NewGuid().ToString() : dynFields[IDField];
                }
                idValue = "" + dynFields[IDField];

                Dictionary<string, string> dynMaxCodeFields = null;
                if (d.ContainsKey("MaxCodeFields"))
                {
                    string[] arrMaxCodeFields = ("" + d["MaxCodeFields"]).Split(',');
                    dynMaxCodeFields = new Dictionary<string, string>();
                    for (var i = 0; i < arrMaxCodeFields.Length; i++)
                    {
                        // Each MaxCodeFields name must be a Fields key. Its value becomes the
                        // argument to MaxCode.GetNextValue, and the field is removed from Fields
                        // so no parameter is created for it.
                        dynMaxCodeFields.Add(arrMaxCodeFields[i], "" + dynFields[arrMaxCodeFields[i]]);
                        dynFields.Remove(arrMaxCodeFields[i]);
                    }
                }
                string strKeys = VelvetroDictionaryHelper<string>.GetDictionaryKeys(dynFields, ",");
                // With prefix "@" and keys A,B, strKeys is "A,B" and strValues is "@A,@B".
                string strValues = _ParameterPrefix + VelvetroDictionaryHelper<string>.GetDictionaryKeys(dynFields, "," + _ParameterPrefix);
                string strFnKeys = "";
                string strFnValues = "";
                if (dynFnFields != null && dynFnFields.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in dynFnFields)
                    {
                        strFnKeys += "," + item.Key;
                        strFnValues += "," + item.Value;
                    }
                    strKeys = strKeys.Length == 0 ? strFnKeys.Substring(1) : strKeys + strFnKeys;
                    strValues = strValues.Length == 0 ? strFnValues.Substring(1) : strValues + strFnValues;
                }
                string strMaxCodeKeys = "";
                string strMaxCodeValues = "";
                int intMaxCode = 0;
                if (dynMaxCodeFields != null && dynMaxCodeFields.Count > 0)
                {
                    foreach (KeyValuePair<string, string> item in dynMaxCodeFields)
                    {
                        strMaxCodeKeys += "," + item.Key;
                        intMaxCode = MaxCode.GetNextValue(item.Value);
                        // Each generated code goes into the SQL as a quoted literal.
                        strMaxCodeValues += string.Format(",'{0}'", intMaxCode);
                    }
                    strKeys = strKeys.Length == 0 ? strMaxCodeKeys.Substring(1) : strKeys + strMaxCodeKeys;
                    strValues = strValues.Length == 0 ? strMaxCodeValues.Substring(1) : strValues + strMaxCodeValues;
                    // IDField can only be missing from Fields here if it was listed in
                    // MaxCodeFields. In that case the returned id becomes the last code generated
                    // in the loop.
                    idValue = dynFields.ContainsKey(IDField) ? idValue : intMaxCode + "";
                }
                string sql = string.Format("insert into {0} ({1}) values ({2})", TableName, strKeys, strValues);
                // Parameters come only from the Fields entries that remain. FnFields and max-code
                // values are already in the SQL text.
                IList<DbParameter> dbParameters = DB.CreateDbParameter(dynFields, "");
                if (d.ContainsKey("DateFields"))
                {
                    string[] strDateFields = d["DateFields"].Split(',');
                    VelvetroDAHelper.ListDbParamsForDate(ref dbParameters, strDateFields);
                }
                DB.ExecuteNonQuery(sql, dbParameters, CommandType.Text);
            }
            if (d.ContainsKey("SortModel"))
            {
                dynamic fields = d["SortModel"];
                SortModel sortModel = new SortModel()
                {
                    TableName = TableName,
                    NewOrEdit=NewOrEdit,
                    IDField=IDField,
                    IDValue=idValue,
                    SortField = fields["SortField"],
                };              
                if (fields.ContainsKey("SortValue"))
                {
                    sortModel.SortValue = fields["SortValue"];
                }
                else
                {
                    // Without SortValue, the value comes from Fields under the upper-cased
                    // SortField name. Entries moved out to FnFields or MaxCodeFields are no longer
                    // found there.
                    sortModel.SortValue = dynFields[sortModel.SortField.ToUpper()];
                }

                if (fields.ContainsKey("FilterField"))
                {
                    sortModel.FilterField = fields["FilterField"];
                    if (fields.ContainsKey("FilterValue"))
                    {
                        sortModel.FilterValue = fields["FilterValue"];
                    }
                    else
                    {
                        // FilterValue falls back the same way, to Fields under the upper-cased
                        // FilterField name.
                        sortModel.FilterValue = dynFields[sortModel.FilterField.ToUpper()];
                    }

                }
                // This runs after the update or insert has executed, with IDValue set to the id
                // this method returns.
                AutoGenSort(sortModel);
            }
            return idValue;
        }
    }
}
