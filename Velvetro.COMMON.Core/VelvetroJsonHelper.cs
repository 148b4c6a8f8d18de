/*
 * Converts DataTables to JSON and back-and-forth helpers. Each row becomes a dictionary from
 * column name to the cell's string form. If the table's TableName parses as an integer, it is
 * taken as the total record count; otherwise the row count is used. DataTableToJson wraps the rows
 * as {"totalCount":n,"data":[…]} by string editing, while DataTableToVelvetroReturn fills a
 * VelvetroReturn that DataTableToVelvetroJson serializes. The file also renames columns through
 * DataBaseFieldMapping, whose keys are matched in upper case.
 */
using System.Collections.Generic;
using System.Data;
using System;
using System.Web.Script.Serialization;
using System.Linq;

namespace Velvetro.COMMON.Core
{
    public class VelvetroJsonHelper
    {

        /// <summary>
        /// DataTable转成Json字符串（每个表格的TableName不能为空，否则totalCount为列的行数，而非实际总数）
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public static string DataTableToJson(DataTable dt, bool needAppendInfo = true, string totalCountField = "totalCount", string dataField = "data")
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (DataColumn dc in dt.Columns)
                {
                    // Every value is stored as a string, and DBNull becomes an empty string.
                    dict.Add(dc.ColumnName, dr[dc].ToString());
                }
                list.Add(dict);
            }


            int totalCount = 0;
            try
            {
                // For example, TableName "120" on a 25-row page gives totalCount 120. An empty or
                // non-numeric name throws, and the row count is used instead.
                totalCount = Convert.ToInt32(dt.TableName);
            }
            catch
            {
                totalCount = dt.Rows.Count;
            }

            string jsonRet = "";
            // A count of zero, including TableName "0" on a table that has rows, yields the fixed
            // empty result without any rows.
            if (totalCount == 0)
            {
                jsonRet = needAppendInfo ? "{\"" + totalCountField + "\":0,\"" + dataField + "\":[]}" : "[]";
            }
            else
            {
                jsonRet = ListToJson(list, totalCount, needAppendInfo, totalCountField, dataField);
            }

            return jsonRet;
        }

        public static string DataTableToVelvetroJson(DataTable dt, ref VelvetroReturn velvetro)
        {

            // Fills velvetro's totalCount and data in place; the other fields keep whatever the
            // caller set.
            DataTableToVelvetroReturn(dt, ref velvetro);

            string ret = JSSerialize.Serialize(velvetro);

            return ret;
        }


        public static void DataTableToVelvetroReturn(DataTable dt, ref VelvetroReturn velvetro)
        {
            List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
            foreach (DataRow dr in dt.Rows)
            {
                Dictionary<string, object> dict = new Dictionary<string, object>();
                foreach (DataColumn dc in dt.Columns)
                {
                    dict.Add(dc.ColumnName, dr[dc].ToString());
                }
                list.Add(dict);
            }


            int totalCount = 0;
            try
            {
                totalCount = Convert.ToInt32(dt.TableName);
            }
            catch
            {
                totalCount = dt.Rows.Count;
            }

            velvetro.totalCount = totalCount;
            velvetro.data = list;
        }


        public static string ListToJson<T>(IList<T> list, int count = 0, bool needAppendInfo = true, string totalCountField = "totalCount", string dataField = "data")
        {
            // A zero count falls back to the list length.
            if (count == 0)
            {
                count = list.Count;
            }

            JavaScriptSerializer jsonHelper = new JavaScriptSerializer();
            string json = jsonHelper.Serialize(list);

            if (needAppendInfo)
            {
                // Drops the serialized array's leading "[" and prepends a header ending in "[".
                // For example, "[a,b]" with count 2 becomes {"totalCount":2,"data":[a,b]}.
                json = json.Substring(1);
                json = json.Insert(0, "{\"" + totalCountField + "\":" + count + ",\"" + dataField + "\":[");
                json = json + "}";
            }

            return json;
        }


        /// <summary>
        /// Json转换成Dictionary
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static Dictionary<string, string> JsonToDictionary(string json)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            // Null or empty input yields an empty dictionary rather than null.
            if (!string.IsNullOrEmpty(json))
            {
                dict = JSSerialize.Deserialize<Dictionary<string, string>>(json);
            }
            return dict;
        }

        public static Dictionary<string, object> JsonToDictionary2(string json)
        {
            // Same keys, with the string values boxed as objects.
            return JsonToDictionary(json).ToDictionary(p => p.Key, p => (object)p.Value);
        }


        /// <summary>
        /// 按映射字段修改列名，未映射的列保持不变
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="mapping"></param>
        /// <returns></returns>
        public static DataTable ChangeColumnName(DataTable dt, DataBaseFieldMapping mapping)
        {
            foreach (DataColumn dc in dt.Columns)
            {
                // Lookup uses the upper-cased column name, so mapping keys must be upper case to
                // match. Columns without a mapping keep their names.
                string fieldName = dc.ColumnName.ToUpper();
                if (mapping.DictFieldMapping.ContainsKey(fieldName))
                {
                    // Columns are renamed in place, and the same DataTable instance is returned.
                    dc.ColumnName = mapping.DictFieldMapping[fieldName];
                }
            }
            return dt;
        }

        public static DataTable ColNameToUpper(DataTable dt)
        {
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                // Changes the table in place and returns the same instance.
                dt.Columns[i].ColumnName = dt.Columns[i].ColumnName.ToUpper();
            }
            return dt;
        }
    }

    public class DataBaseFieldMapping
    {
        public DataBaseFieldMapping()
        {
            // Starts with an empty mapping, so ChangeColumnName renames nothing.
            this.DictFieldMapping = new Dictionary<string, string>();
        }


        public DataBaseFieldMapping(Dictionary<string, string> dictFieldMapping)
        {
            // Keeps the caller's dictionary itself, so later changes to it affect the mapping.
            this.DictFieldMapping = dictFieldMapping;
        }

        private Dictionary<string, string> _dictFieldMapping;

        /// <summary>
        /// key为数据库字段，value为映射后的字段名.
        /// 应该全为大写
        /// </summary>
        public Dictionary<string, string> DictFieldMapping
        {
            get { return _dictFieldMapping; }
            set { _dictFieldMapping = value; }
        }
    }
}
