/*
 * Builds and runs SQL through a DbUtility: it inserts an entity, turns ComplexModel condition
 * trees into parameterized where clauses, runs filtered, ordered and optionally paged selects,
 * maps logical names to real table names, and produces monthly or yearly count and sum series for
 * charts. The JSON overload of GetByComplexCondition parses the request and resolves the table
 * name with GetTableName. It then hands off to the typed overload, which calls the recursive
 * GetWithParameterSQL overloads with one shared parameter list. Two mapping tables are cached on
 * the instance after first use, so one instance reads each only once while they hold rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Velvetro.COMMON.Core;
using System.Reflection;
using System.Data.Common;
using System.Data.SqlClient;
using Velvetro.DataAccess.OutInterface;

namespace Velvetro.DataAccess.Common
{
    /// <summary>
    /// Each instance holds its own mapping caches, so reusing one instance avoids rereading
    /// TTableMapping or TFlowMapping on every lookup.
    /// </summary>
    public class DBHelper: IDBHelper
    {
        /// <summary>
        /// Passing null or an empty mappingTableName turns table mapping off, and GetTableName then
        /// returns names unchanged.
        /// </summary>
        public DBHelper(DbUtility db, String parameterPrefix, string mappingTableName= "TTableMapping")
        {
            this.DB = db;
            this.ParameterPrefix = parameterPrefix;
            this._MappingTableName = mappingTableName;
            
        }


        /// <summary>
        /// 数据库连接
        /// </summary>
        private DbUtility DB { get; set; }
        /// <summary>
        /// 参数前缀,如SQLSERVER是@,ORACLE是:,MYSQL不需要表名AA.name这样的形式无需参数化
        /// </summary>
        private String ParameterPrefix { get; set; }


        /// <summary>
        /// TableMapping表的名字
        /// </summary>
        private String _MappingTableName { get; set; }

        /// <summary>
        /// TableMapping表的数据缓存
        /// </summary>
        private DataTable _TableMappingData { get; set; }

        #region 新增

        /// <summary>
        /// 新增
        /// </summary>
        /// <typeparam name="T">实体类</typeparam>
        /// <param name="model">实体</param>
        public void New<T>(T model) where T : class,new()
        {
            // Column names and placeholders are built in the same loop, so the nth column always
            // lines up with the nth placeholder and parameter.
            String columns = "";
            String paramNames = "";
            List<DbParameter> param = new List<DbParameter>();
            foreach(PropertyInfo pi in typeof(T).GetProperties())
            {
                // Appending "" turns null into an empty string, so null properties and properties
                // whose text is empty are left out of the insert; a value of 0 gives "0" and is
                // kept.
                if(!string.IsNullOrEmpty(pi.GetValue(model,null)+""))
                {
                    columns = columns + "," + pi.Name;
                    paramNames = paramNames + "," + ParameterPrefix + pi.Name;
                    // The parameter is named by the bare property name, while the placeholder text
                    // carries ParameterPrefix, e.g. column Name, placeholder @Name, parameter
                    // Name.
                    param.Add(DB.CreateDbParameter(pi.Name, pi.GetValue(model, null), ParameterDirection.Input));
                }                
            }

            // Substring(1) drops the leading comma; if every property was skipped, columns is
            // empty and this throws ArgumentOutOfRangeException.
            columns = columns.Substring(1);
            paramNames = paramNames.Substring(1);
            // The target table is the entity's type name, so T must be named exactly like its
            // table.
            String sql = string.Format("insert into {0}({1}) values({2})", typeof(T).Name, columns, paramNames);
            DB.ExecuteNonQuery(sql, param, CommandType.Text);

        }

        #endregion

        #region 公用的简单的条件查询


        


        /// <summary>
        /// 组装带参数的SQL
        /// </summary>
        /// <param name="listCondition">条件</param>
        /// <param name="dbParams">参数列表</param>
        public string GetWithParameterSQL(List<ComplexModel> listCondition, ref IList<DbParameter> dbParams)
        {
            String sql = "";            
            foreach (ComplexModel condition in listCondition)
            {
                // Every condition, the first included, puts its own join word in front, and any
                // JOperator other than AND becomes or.
                var joinOperator = condition.JOperator == JoinOperator.AND ? "and" : "or";                

                if (condition.Group != null && condition.Group.Count > 0)
                {
                    // Nested groups reuse the same dbParams list, so parameter numbering continues
                    // across levels and no names clash.
                    var sqlgroup = GetWithParameterSQL(condition.Group, ref dbParams);
                    joinOperator = joinOperator + " ("+sqlgroup + ") ";
                    sql += joinOperator;
                }
                else
                {
                    // The single-condition overload returns text that starts with a space, so
                    // "and" plus " Age = @Age_0 " reads "and Age = @Age_0 ".
                    joinOperator += GetWithParameterSQL(condition, ref dbParams);
                    sql += joinOperator;
                }
            }
            // Both leading forms are three characters wide: "and Age..." becomes " Age..." and "or
            // Age..." becomes "Age...", so the first join word is dropped either way. An empty
            // list leaves sql empty and Substring(3) throws, which is why callers check Count > 0.
            sql = sql.Substring(3);
            return sql;
        }

        /// <summary>
        /// 组装带参数的SQL
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="dbParams">参数列表</param>
        public string GetWithParameterSQL(ComplexModel condition, ref IList<DbParameter> dbParams)
        {
            string sql = " = ";
            string betweenEnd = null;
            string[] inValues = null;
            // 同一字段可出现在多个条件中，参数名加上序号以免重名
            string name = condition.Field + "_" + dbParams.Count;
            switch (condition.COperator)
            {                
                case CompareOperator.Equals:
                    // With Field Age, prefix @ and two parameters already in the list, name is
                    // Age_2 and the fragment is " Age = @Age_2 ".
                    sql =string.Format(" {0} {1} {2}{3} ", condition.Field, "=", ParameterPrefix, name);
                    break;
                case CompareOperator.NotEqualTo:
                    sql = string.Format(" {0} {1} {2}{3} ", condition.Field, "!=", ParameterPrefix, name);
                    break;
                case CompareOperator.GreaterThan:
                    sql = string.Format(" {0} {1} {2}{3} ", condition.Field, ">", ParameterPrefix, name);
                    break;
                case CompareOperator.LessThan:
                    sql = string.Format(" {0} {1} {2}{3} ", condition.Field, "<", ParameterPrefix, name);
                    break;
                case CompareOperator.GreaterThanOrEqualTo:
                    sql = string.Format(" {0} {1} {2}{3} ", condition.Field, ">=", ParameterPrefix, name);
                    break;
                case CompareOperator.LessThanOrEqualTo:
                    sql = string.Format(" {0} {1} {2}{3} ", condition.Field, "<=", ParameterPrefix, name);
                    break;
                case CompareOperator.Like:
                    sql = string.Format(" {0} {1} {2}{3} ", condition.Field, "like", ParameterPrefix, name);
                    // The wildcards are written back into condition.Value, so the caller's
                    // ComplexModel is changed and building the same condition twice would wrap it
                    // twice.
                    condition.Value = "%" + condition.Value + "%";
                    break;
                case CompareOperator.StartWith:
                    sql = string.Format(" {0} {1} {2}{3} ", condition.Field, "like", ParameterPrefix, name);
                    condition.Value = condition.Value + "%";
                    break;
                case CompareOperator.EndWith:
                    sql = string.Format(" {0} {1} {2}{3} ", condition.Field, "like", ParameterPrefix, name);
                    condition.Value = "%" + condition.Value;
                    break;
                case CompareOperator.In:
                    // Each comma-separated item gets its own placeholder: Field Status, two
                    // earlier parameters and Value "a,b" give " Status in
                    // (@Status_2_0,@Status_2_1) ". Items are not trimmed.
                    inValues = condition.Value.Split(',');
                    sql = string.Format(" {0} {1} ({2}) ", condition.Field, "in", string.Join(",", inValues.Select((v, i) => ParameterPrefix + name + "_" + i)));
                    break;
                case CompareOperator.NotIn:
                    inValues = condition.Value.Split(',');
                    sql = string.Format(" {0} {1} ({2}) ", condition.Field, "not in", string.Join(",", inValues.Select((v, i) => ParameterPrefix + name + "_" + i)));
                    break;
                case CompareOperator.BetweenAnd:
                    // Value "1,10" yields @F_n for 1 and @F_n_end for 10; items past the second
                    // are ignored, and a Value with no comma throws IndexOutOfRangeException.
                    sql =string.Format(" {0} {1} {2}{3} and {2}{3}_end ", condition.Field, "between", ParameterPrefix, name);
                    betweenEnd = condition.Value.Split(',')[1];
                    condition.Value = condition.Value.Split(',')[0];
                    break;
                default:
                    break;
            }
            // In and NotIn add one parameter per item and none under the bare name; every other
            // case adds exactly one parameter carrying condition.Value.
            if (inValues == null)
            {
                dbParams.Add(DB.CreateDbParameter(name, condition.Value, ParameterDirection.Input));
            }
            else
            {
                for (int i = 0; i < inValues.Length; i++)
                {
                    dbParams.Add(DB.CreateDbParameter(name + "_" + i, inValues[i], ParameterDirection.Input));
                }
            }
            if (betweenEnd != null)
            {
                // The upper bound of a between is added after its lower bound under the _end
                // suffix used in the text above.
                dbParams.Add(DB.CreateDbParameter(name + "_end", betweenEnd, ParameterDirection.Input));
            }
            return sql;
        }

        #endregion

        #region 公用的复杂的条件查询

        /// <summary>
        /// 复杂的条件查询
        /// </summary>
        /// <param name="data">JSON格式的查询条件</param>
        /// <param name="paging">分页条件</param>
        public DataTable GetByComplexCondition(String data, PagingCondition paging = null)
        {
            //安全检查
            CheckSafe.Validate(data);

            //解析查询条件
            dynamic q = JSSerialize.Deserialize<dynamic>(data);
            // Appending to "" turns a missing or null TableName into an empty string before it is
            // mapped.
            string TableName = "" + q["TableName"];

            // The request may give either a mapping name or a real table name; both resolve
            // through the mapping table.
            TableName = GetTableName(TableName);

            // With no SelectFields every column is returned; with no OrderFields the result has no
            // order by.
            string sf = q.ContainsKey("SelectFields") ? "" + q["SelectFields"] : "*";
            string of = q.ContainsKey("OrderFields") ? "" + q["OrderFields"] : null;            
            List<ComplexModel> cpx = null;
            if (q.ContainsKey("ComplexCondition"))
            {
                cpx = JSSerialize.Deserialize<List<ComplexModel>>(q["ComplexCondition"]);
            }
            // q is dynamic, so whether Condition fits the dictionary parameter of the typed
            // overload is only checked at run time.
            var con = q.ContainsKey("Condition") ? q["Condition"] : null;
            DataTable dtBack = this.GetByComplexCondition(TableName,con,cpx, sf, of,paging);

            //将字段名修改为大写
            if (q.ContainsKey("ColNameToUpper") && Convert.ToBoolean(q["ColNameToUpper"]))
            {
                // Upper-casing renames the columns of the returned table only; the query itself is
                // unchanged.
                for (int i = 0; i < dtBack.Columns.Count; i++)
                {
                    dtBack.Columns[i].ColumnName= dtBack.Columns[i].ColumnName.ToUpper();
                }
            }

            return dtBack;
        }

        /// <summary>
        /// 复杂的条件查询
        /// </summary>
        public DataTable GetByComplexCondition(String tableName, Dictionary<String, Object> dictCondition, 
            List<ComplexModel> listCondition, string selectFields = "*", 
            string orderFields = null, PagingCondition paging = null)
        {
            // Select and order fields are checked here because they go into the statement as text,
            // not as parameters.
            CheckSafe.Validate(selectFields);
            CheckSafe.Validate(orderFields);
            String selectStatement = String.Format("select {0} from {1}", selectFields, tableName);

            string sqlWhere = "";
            IList<DbParameter> queryParameters = new List<DbParameter>();
            IList<DbParameter> countParameters = new List<DbParameter>();
            //处理字典条件
            if (dictCondition != null && dictCondition.Count > 0)
            {
                DACommon.CheckFieldNames(dictCondition.Keys);
                // The count query gets its own parameter objects, because the paging query later
                // adds startIndex and endIndex that the count statement has no placeholders for.
                queryParameters = DB.CreateDbParameter(dictCondition, "");
                countParameters = DB.CreateDbParameter(dictCondition, "");
                foreach (String key in dictCondition.Keys)
                {
                    // Each key becomes key=<prefix>key, so the parameters built above have to
                    // carry the key as their name.
                    sqlWhere = sqlWhere +" and " + String.Format("{0}={1}{0}",key, ParameterPrefix);                    
                }

                // Substring(4) removes " and", leaving " Age=@Age and Name=@Name" for two keys.
                sqlWhere = sqlWhere.Substring(4);
            }
            //处理复杂条件类
            if (listCondition != null && listCondition.Count > 0)
            {


                // List parameters are numbered from the current list size, so after one dictionary
                // key the first list parameter is named like Age_1.
                var wsql = GetWithParameterSQL(listCondition,ref queryParameters);
                if (String.IsNullOrEmpty(sqlWhere))
                {
                    sqlWhere = wsql;
                }
                else
                {
                    // The list part is put in parentheses so its or terms cannot escape the and
                    // that joins it to the dictionary part.
                    sqlWhere = String.Format(sqlWhere + " and ({0})",wsql);
                }
                foreach(DbParameter dp in queryParameters)
                {
                    // New parameter objects with the same names and values are made for the count
                    // statement rather than sharing those of the query.
                    countParameters.Add(DB.CreateDbParameter(dp.ParameterName, dp.Value, ParameterDirection.Input));
                }
            }

            //拼接条件
            if (!String.IsNullOrEmpty(sqlWhere))
            {
                // The where clause has to come before order by, which is why ordering is added
                // second.
                selectStatement = selectStatement + " where " + sqlWhere;
            }

            //拼接排序
            if (!String.IsNullOrEmpty(orderFields))
            {
                selectStatement = selectStatement + " order by " + orderFields;
            }

            //根据不同的数据库类型处理分页的调用
            if (paging!=null&&paging.needPaging)
            {
                //ORACLE分页
                if (DB._DbProviderType == DbProviderType.Oracle)
                {
                    StringBuilder pagingSql = new StringBuilder();
                    // ROWNUM is taken on the inner ordered result and filtered outside it, so page
                    // bounds apply after sorting.
                    pagingSql.Append("select * from (select T.*,RowNum  RN from ("+selectStatement);
                    pagingSql.Append(")T) where RN <=" + ParameterPrefix + "endIndex and RN>=" + ParameterPrefix + "startIndex");
                    
                    // startIndex is zero-based: startIndex 20 with pageSize 10 gives RN from 21 to
                    // 30.
                    queryParameters.Add(DB.CreateDbParameter("startIndex", paging.startIndex+1, ParameterDirection.Input));
                    queryParameters.Add(DB.CreateDbParameter("endIndex", paging.startIndex + paging.pageSize, ParameterDirection.Input));
                    DataTable dt = DB.ExecuteDataTable(pagingSql.ToString(), queryParameters, CommandType.Text);

                    // The total is counted over the unpaged statement, order by included, with the
                    // parameters lacking the page bounds.
                    var selectTotalCountSql = "select count(1) from (" + selectStatement + ")";
                    string count = DB.ExecuteScalar(selectTotalCountSql, countParameters, CommandType.Text) + "";
                    count = count == "" ? "0" : count;
                    // The total row count goes back to the caller as text in TableName; a null
                    // scalar becomes "0".
                    dt.TableName = count;

                    return dt;
                }
                //其他数据库类型，暂不支持
                else
                {
                    // Only Oracle paging is built here; any other provider with paging requested
                    // throws.
                    throw new Exception(string.Format("目前不支持{0}数据库对通用分页方法的调用！", Enum.GetName(typeof(DbProviderType), DB._DbProviderType)));
                }
            }
            else
            {
                // Without paging the statement runs as is with the query parameters only.
                return DB.ExecuteDataTable(selectStatement, queryParameters, CommandType.Text);
            }
        }

        /// <summary>
        /// 通过mappingName获取对应的TableMapping的数据,不存在返回mappingName
        /// </summary>
        /// <param name="mappingName"></param>
        public string GetTableName(string mappingName)
        {
            // An empty mapping table name means no mapping at all, and no database read happens.
            if (string.IsNullOrEmpty(this._MappingTableName))
            {
                return mappingName;
            }
            // The cache is loaded on first use and reloaded only while it holds no rows, so later
            // edits to the mapping table are not seen by this instance.
            if (_TableMappingData == null || _TableMappingData.Rows.Count == 0)
            {
                string sqlTableMap = string.Format("select * from {0}", this._MappingTableName);
                _TableMappingData = DB.ExecuteDataTable(sqlTableMap, null, CommandType.Text);
            }

            // A match on FMAPPINGNAME is tried first and a match on FTABLENAME second, so a real
            // table name also resolves; either lookup must find exactly one row, otherwise the
            // method throws.
            DataRow[] rows = _TableMappingData.Select(string.Format("FMAPPINGNAME='{0}'", mappingName));
            if (rows.Count() != 1)
            {
                rows = _TableMappingData.Select(string.Format("FTABLENAME='{0}'", mappingName));
                if (rows.Count() != 1)
                {
                    throw new Exception("TableMapping查找失败，请核对一下TableMapping的数据");
                }
            }
            // Both lookups return the FTABLENAME column, so a table name passed in comes back
            // unchanged.
            return rows[0]["FTABLENAME"] + "";
        }

        /// <summary>
        /// Cache of TFlowMapping, filled on first use or while empty, like the table mapping cache.
        /// </summary>
        private System.Data.DataTable _FlowMappingData = null;
        /// <summary>
        /// Returns FFLOWID for the single TFlowMapping row whose FEntityName equals fromTableName;
        /// zero or several matches throw.
        /// </summary>
        public string GetMappingFlowID(string fromTableName)
        {
            if (this._FlowMappingData == null || this._FlowMappingData.Rows.Count == 0)
            {
                string sqlTableMap = "select * from TFlowMapping";
                _FlowMappingData = DB.ExecuteDataTable(sqlTableMap, null, CommandType.Text);
            }

            DataRow[] rows = _FlowMappingData.Select(string.Format("FEntityName='{0}'", fromTableName));
            if (rows.Count() != 1)
            {
                throw new Exception("FlowMapping查找失败，请核对一下FlowMapping的数据");
            }
            return rows[0]["FFLOWID"] + "";
        }
        #endregion

        #region 统计图

        /// <summary>
        /// 获取统计图数据  count
        /// </summary>
        public System.Data.DataTable GetStatisticsCountData(StatisticsModel condition)
        {
            //0. 参数处理
            if (string.IsNullOrEmpty(condition.type))
            {
                // When no type is given, a span of more than 365 days is grouped by year and
                // anything up to 365 by month, e.g. 400 days gives Y and exactly 365 gives M.
                TimeSpan spanTime = condition.endDate.Subtract(condition.beginDate);
                if (spanTime.TotalDays > 365)
                {
                    condition.type = "Y";
                }
                else
                {
                    condition.type = "M";
                }
            }


            //1. 过滤条件 
            var date1 = condition.beginDate.ToString("yyyy-MM") + "-01";//内层查询不足月按整月处理
            // One day is added and compared with <, so the whole end day is included while its
            // time of day does not matter.
            var date2 = condition.endDate.AddDays(1).ToString("yyyy-MM-dd");
            var strWhere = "";
            // "date" makes the bounds Oracle dates through to_date; any other value compares text,
            // which keeps the order only if the column holds yyyy-mm-dd strings. filterSql is
            // appended as is, so it must begin with its own and.
            if (condition.dbStringOrDate=="date")//date
            {
                strWhere = string.Format("  where {0}>=to_date('{1}','yyyy-mm-dd') and {2}<to_date('{3}','yyyy-mm-dd') {4} ", condition.dateField, date1, condition.dateField, date2, condition.filterSql);
            }
            else//string
            {
                strWhere = string.Format("  where {0}>='{1}' and {2}<'{3}' {4} ", condition.dateField, date1, condition.dateField, date2, condition.filterSql);
            }

            //2. 拼sql 
            string sql = "";
            // a. M 按月汇总
            if ("M" == condition.type || "m" == condition.type)
            {
                if (condition.dbStringOrDate=="date")//date
                {
                    // Year and month are cut from a yyyy-mm-dd rendering at positions 1-4 and 6-7;
                    // the month keeps its leading zero, so ordering by the XValue text sorts
                    // months within a year correctly.
                    sql = string.Format(@" select concat(concat(A.InYear,'年'),concat(A.InMonth,'月')) as XValue, A.InYear,A.InMonth,count(A.InMonth)as YValue from (
                select  SUBSTR(to_char({0},'yyyy-mm-dd'),1,4) as InYear,SUBSTR(to_char({0},'yyyy-mm-dd'),6,2) as InMonth  from {1} {2})A group by InYear,InMonth  order by XVALUE", condition.dateField, condition.tableName, strWhere);
                }
                else//string
                {
                    // The text column must hold the year at positions 1-4 and the month at 6-7 for
                    // this grouping to work.
                    sql = string.Format(@" select concat(concat(A.InYear,'年'),concat(A.InMonth,'月')) as XValue, A.InYear,A.InMonth,count(A.InMonth)as YValue from (
                select  SUBSTR({0},1,4) as InYear,SUBSTR({0},6,2) as InMonth  from {1} {2})A group by InYear,InMonth  order by XVALUE", condition.dateField, condition.tableName, strWhere);
                }


                //执行得到数据
                System.Data.DataTable dt = DB.ExecuteDataTable(sql, null, CommandType.Text);

                // Each row holds the label, year, month and count of rows in that month; months
                // with no rows do not appear.
                return dt;
            }
            // b. Y 按年份汇总
            else if ("Y" == condition.type || "y" == condition.type)
            {
                if (condition.dbStringOrDate=="date")
                {
                    // Year grouping keeps only the first four characters and labels each row with
                    // the year followed by 年.
                    sql = string.Format(@"select concat(A.InYear,'年') as XValue,count(A.InYear)as YValue from (
                select SUBSTR(to_char({0},'yyyy-mm-dd'),1,4) as InYear  from {1} {2})A group by InYear  order by XVALUE", condition.dateField, condition.tableName, strWhere);
                }
                else
                {
                    sql = string.Format(@"select concat(A.InYear,'年') as XValue,count(A.InYear)as YValue from (
                select SUBSTR({0},1,4) as InYear  from {1} {2})A group by InYear  order by XVALUE", condition.dateField, condition.tableName, strWhere);
                }

                //执行得到数据
                System.Data.DataTable dt = DB.ExecuteDataTable(sql, null, CommandType.Text);

                return dt;
            }
            else
            {
                // A type other than M, m, Y or y returns an empty table with no columns and runs
                // no query.
                return new System.Data.DataTable();
            } 
            
        }


        /// <summary>
        /// 获取统计图数据  sum
        /// </summary>
        /// <param name="condition">统计条件</param>
        public System.Data.DataTable GetStatisticsSumData(StatisticsModel condition)
        {
            //0. 参数处理
            if (string.IsNullOrEmpty(condition.type))
            {
                // The type is chosen by the same 365-day rule as the count series.
                TimeSpan spanTime = condition.endDate.Subtract(condition.beginDate);
                if (spanTime.TotalDays > 365)
                {
                    condition.type = "Y";
                }
                else
                {
                    condition.type = "M";
                }
            }


            //1. 过滤条件 
            var date1 = condition.beginDate.ToString("yyyy-MM") + "-01";//内层查询不足月按整月处理
            // The end bound is the day after endDate and the begin bound is day 01 of the begin
            // month, as in the count series.
            var date2 = condition.endDate.AddDays(1).ToString("yyyy-MM-dd");
            var strWhere = "";
            if (condition.dbStringOrDate == "date")//date
            {
                strWhere = string.Format("  where {0}>=to_date('{1}','yyyy-mm-dd') and {2}<to_date('{3}','yyyy-mm-dd') {4} ", condition.dateField, date1, condition.dateField, date2, condition.filterSql);
            }
            else//string
            {
                strWhere = string.Format("  where {0}>='{1}' and {2}<'{3}' {4} ", condition.dateField, date1, condition.dateField, date2, condition.filterSql);
            }

            //2. 拼sql 
            string sql = "";
            // a. M 按月汇总
            if ("M" == condition.type || "m" == condition.type)
            {
                if (condition.dbStringOrDate == "date")//date
                {
                    // The inner query also carries sumField, so the outer query can total it for
                    // each year and month.
                    sql = string.Format(@" select concat(concat(A.InYear,'年'),concat(A.InMonth,'月')) as XValue, A.InYear,A.InMonth,sum(A.{0})as YValue from (
                select  SUBSTR(to_char({1},'yyyy-mm-dd'),1,4) as InYear,SUBSTR(to_char({1},'yyyy-mm-dd'),6,2) as InMonth,{0}  from {2} {3})A group by InYear,InMonth  order by XVALUE", condition.sumField, condition.dateField, condition.tableName, strWhere);
                }
                else//string
                {
                    sql = string.Format(@" select concat(concat(A.InYear,'年'),concat(A.InMonth,'月')) as XValue, A.InYear,A.InMonth,sum(A.{0})as YValue from (
                select  SUBSTR({1},1,4) as InYear,SUBSTR({1},6,2) as InMonth,{0}  from {2} {3})A group by InYear,InMonth  order by XVALUE", condition.sumField, condition.dateField, condition.tableName, strWhere);
                }

                

                //执行得到数据
                System.Data.DataTable dt = DB.ExecuteDataTable(sql, null, CommandType.Text);

                // YValue here is the sum of sumField per month instead of a row count.
                return dt;
            }
            // b. Y 按年份汇总
            else if ("Y" == condition.type || "y" == condition.type)
            {
                if (condition.dbStringOrDate=="date")
                {
                    // For year grouping the inner query keeps only the year and sumField, which is
                    // totalled per year.
                    sql = string.Format(@"select concat(A.InYear,'年') as XValue,sum(A.{0})as YValue from (
                select SUBSTR(to_char({1},'yyyy-mm-dd'),1,4) as InYear,{0}  from {2} {3})A group by InYear  order by XVALUE", condition.sumField, condition.dateField, condition.tableName, strWhere);
                }
                else//string
                {
                    sql = string.Format(@"select concat(A.InYear,'年') as XValue,sum(A.{0})as YValue from (
                select SUBSTR({1},1,4) as InYear,{0}  from {2} {3})A group by InYear  order by XVALUE", condition.sumField, condition.dateField, condition.tableName, strWhere);
                }

                

                //执行得到数据
                System.Data.DataTable dt = DB.ExecuteDataTable(sql, null, CommandType.Text);

                return dt;
            }
            else
            {
                // An unknown type yields an empty table, the same as for the count series.
                return new System.Data.DataTable();
            } 

        }
        #endregion
    }
}
