/*
 * Builds and runs SELECT queries on one table, filtering by field equality, by optional simple and
 * tree conditions, or by LIKE matches, and pages them with row numbers for Oracle or SQL Server.
 * Paged results carry the total matching row count as a string in the returned DataTable's
 * TableName. The second part runs named SQL commands from SQLMap files. A file path is resolved
 * against SQLMapFullPath, the command is looked up by code and provider type, parameters are built
 * from the model, and the SQL is executed as a query or a non-query.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using Velvetro.DataAccess.OutInterface;
using Velvetro.COMMON.Core;

namespace Velvetro.DataAccess.Common
{
    public partial class DACommon : IDACommon, ICRUD, IExistField, ISort
    {
        #region 基本增删改查

        /// <summary>
        /// 通用的查询方法(需要根据参数决策是否进行分页)
        /// </summary>
        public DataTable GetPagingDataByCondition(string tableName, Dictionary<string, object> dictCondition, SimpleCondition simpleCondition, string selectFields = "*", string orderFields = null, PagingCondition paging = null, SimpleCondition treeCondition = null)
        {
            var sql = "";
            var sql_condition = "";

            // Filter parameters are created twice, so the count query gets its own instances and
            // never receives the startIndex/endIndex paging parameters.
            IList<DbParameter> dbParameterList = new List<DbParameter>();
            IList<DbParameter> countParameterList = new List<DbParameter>();
            CheckSafe.Validate(selectFields);
            CheckSafe.Validate(orderFields);

            if (dictCondition != null && dictCondition.Count > 0)
            {
                CheckFieldNames(dictCondition.Keys);
                dbParameterList = DB.CreateDbParameter(dictCondition);
                countParameterList = DB.CreateDbParameter(dictCondition);

                foreach (var key in dictCondition.Keys)
                {
                    // Each key becomes an equality on a parameter of the same name, e.g. key
                    // Status with prefix @ gives " and Status=@Status".
                    sql_condition += " and " + string.Format("{0}={1}{0}", key,_ParameterPrefix);
                }
            }

            //处理查询中的SimpleCondition条件
            if (simpleCondition != null && !string.IsNullOrEmpty(simpleCondition.Value))
            {
                sql_condition += " and " + VelvetroConditionHelper.GetSimpleConditionSqlItem(ref simpleCondition, _ParameterPrefix);
                dbParameterList.Add(DB.CreateDbParameter(simpleCondition.Field, simpleCondition.Value));
                countParameterList.Add(DB.CreateDbParameter(simpleCondition.Field, simpleCondition.Value));
            }

            //处理查询中的TreeCondition条件
            if (treeCondition != null && !string.IsNullOrEmpty(treeCondition.Value))
            {
                sql_condition += " and " + VelvetroConditionHelper.GetSimpleConditionSqlItem(ref treeCondition, _ParameterPrefix);
                dbParameterList.Add(DB.CreateDbParameter(treeCondition.Field, treeCondition.Value));
                countParameterList.Add(DB.CreateDbParameter(treeCondition.Field, treeCondition.Value));
            }

            if (!string.IsNullOrEmpty(sql_condition))
            {
                // Substring(4) drops the leading " and" of the first clause, so " and
                // Status=@Status" becomes " where  Status=@Status".
                sql += " where " + sql_condition.Substring(4);
            }

            //如果需要分页进行特殊处理
            if (paging != null && paging.needPaging)
            {
                if (_DBProviderType == DbProviderType.Oracle)
                {
                    if (!string.IsNullOrEmpty(orderFields))
                    {
                        sql += " order by " + orderFields;
                    }

                    // For Oracle the ORDER BY stays inside the inner select, so RowNum is assigned
                    // to rows that are already sorted.
                    sql = string.Format("select {0} from {1} ", selectFields, tableName) + sql;

                    var sb = new StringBuilder();

                    sb.Append("select * from (select T.*,RowNum  RN from (" + sql);
                    sb.Append(")T) where RN <=" + _ParameterPrefix + "endIndex and RN>=" + _ParameterPrefix + "startIndex");

                    // startIndex is zero-based while RowNum starts at 1, e.g. startIndex 20 and
                    // pageSize 10 select RN 21 through 30.
                    dbParameterList.Add(DB.CreateDbParameter("startIndex", paging.startIndex + 1));
                    dbParameterList.Add(DB.CreateDbParameter("endIndex", paging.startIndex + paging.pageSize));

                    var dataTable = DB.ExecuteDataTable(sb.ToString(), dbParameterList);

                    // The count wraps the same filtered and ordered select and uses
                    // countParameterList, which holds only the filter parameters.
                    var countSql = "select count(1) from (" + sql + ")";

                    var total = DB.ExecuteScalar(countSql, countParameterList) + "";
                    // Concatenating with "" turns a null scalar into an empty string, which is
                    // then reported as "0".
                    total = total == "" ? "0" : total;

                    // The total count is handed back through TableName, and callers read it from
                    // there.
                    dataTable.TableName = total;

                    return dataTable;
                }
                else if (_DBProviderType == DbProviderType.SqlServer)
                {
                    // ROW_NUMBER() OVER requires an ORDER BY, so SQL Server paging cannot run
                    // without orderFields.
                    if (string.IsNullOrEmpty(orderFields))
                    {
                        throw new Exception("OrderFields未配置，导致分页查询无法排序");
                    }

                    var sb = new StringBuilder();
                    // Two statements are sent as one batch: the count comes first, so Tables[0]
                    // holds the total and Tables[1] holds the page.
                    sb.Append(string.Format("select count(1) from {0} {1};", tableName, sql));

                    sb.Append("select * from (");
                    sb.Append(string.Format("select ROW_NUMBER() OVER (ORDER BY {0}) AS Row, {1} from {2} ", orderFields, selectFields, tableName) + sql);
                    // The row bounds are inlined as numbers, so dbParameterList carries only
                    // filter parameters here, e.g. startIndex 0 and pageSize 15 give BETWEEN 1 AND
                    // 15.
                    sb.Append(string.Format(") as PagedResults WHERE Row BETWEEN {0} AND {1}", paging.startIndex + 1, paging.startIndex + paging.pageSize));

                    var dataSet = DB.ExecuteDataSet(sb.ToString(), dbParameterList);

                    var dataTable = dataSet.Tables[1];
                    dataTable.TableName = dataSet.Tables[0].Rows[0][0] + "";
                    return dataTable;
                }
                else
                {
                    // Providers other than Oracle and SQL Server cannot use paging, and TableName
                    // is not set on any path that returns without paging.
                    throw new Exception(string.Format("目前不支持{0}数据库对通用分页方法的调用！", Enum.GetName(typeof(DbProviderType), _DBProviderType)));
                }
            }

            //如果不需要分页，则正常处理
            sql = string.Format("select {0} from {1}", selectFields, tableName) + sql;
            // In the unpaged path ORDER BY follows the where clause directly and the full result
            // is returned.
            if (!string.IsNullOrEmpty(orderFields))
            {
                sql += " order by " + orderFields;
            }
            return DB.ExecuteDataTable(sql, dbParameterList);
        }

        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="start">从第几位开始，从0开始</param>
        /// <param name="limit">取几位</param>
        /// <param name="velvetroData">TWI数据</param>
        public DataTable GetPagingDataByCondition(int start, int limit, string velvetroData)
        {
            // velvetroData is JSON whose TableName, OrderBy, Condition and Query entries drive the
            // whole query.
            CheckSafe.Validate(velvetroData);

            var ht = VelvetroJsonHelper.JsonToDictionary2(velvetroData);

            var tableName = ht["TableName"] + "";
            // The raw TableName value passes through GetTableName before it is spliced into the
            // SQL.
            tableName = GetTableName(tableName);

            var strOrderBy = ht["OrderBy"] + "";

            var strCondition = ht["Condition"] + "";
            // Condition is itself a JSON object whose keys and values become equality filters.
            var conditionHt = VelvetroJsonHelper.JsonToDictionary2(strCondition);
            CheckFieldNames(conditionHt.Keys);
            var condition = "";
            foreach (var key in conditionHt.Keys)
            {
                condition += " and " + string.Format("{0}={1}{0}", key, _ParameterPrefix);
            }

            var strQuery = ht["Query"] + "";
            var queryHt = VelvetroJsonHelper.JsonToDictionary2(strQuery);
            // Query keys become LIKE filters, and their parameters get a q_ prefix so they do not
            // collide with a Condition parameter for the same field.
            CheckFieldNames(queryHt.Keys);

            var query = "";
            foreach (var key in queryHt.Keys)
            {
                query += " and " + string.Format("{0} like {1}q_{0}", key, _ParameterPrefix);
            }

            // "1=1" lets every condition and query clause start with " and", even when both are
            // empty.
            var whereSql = " where 1=1 " + condition + query;

            IList<DbParameter> dbParameterList = DB.CreateDbParameter(conditionHt);
            // start is zero-based and the bounds are inclusive row numbers, e.g. start 0 and limit
            // 15 give rows 1 through 15.
            dbParameterList.Add(DB.CreateDbParameter("startIndex", (start + 1), DbType.Int32));
            dbParameterList.Add(DB.CreateDbParameter("endIndex", (start + limit), DbType.Int32));
            foreach (var key in queryHt.Keys)
            {
                // Surrounding the value with % makes it a substring match, e.g. "abc" becomes
                // "%abc%".
                dbParameterList.Add(DB.CreateDbParameter("q_" + key, "%" + queryHt[key] + "%"));
            }

            if (_DBProviderType == DbProviderType.SqlServer)
            {
                var sb = new StringBuilder();
                sb.Append(" select count(1) from " + tableName + " ");
                sb.Append(whereSql);
                sb.Append(";");

                sb.Append(" select * from ");
                sb.Append(" (select *,row_number() over(order by " + strOrderBy + ") as RowNumber from " + tableName + " ");
                sb.Append(whereSql);
                sb.Append(" )PageResult");
                // The placeholders are written with @ here, as SQL Server expects, rather than
                // with _ParameterPrefix.
                sb.Append(" where RowNumber between @startIndex  and @endIndex ");

                // As in the first overload, Tables[0] holds the count and Tables[1] holds the
                // page.
                var dataSet = DB.ExecuteDataSet(sb.ToString(), dbParameterList);

                var dataTable = dataSet.Tables[1];
                dataTable.TableName = dataSet.Tables[0].Rows[0][0] + "";
                return dataTable;
            }
            else if (_DBProviderType == DbProviderType.Oracle)
            {
                var sb = new StringBuilder();
                sb.Append("select * from (select T.*,RowNum  RN from (");
                sb.Append("select * from  " + tableName + " ");
                sb.Append(whereSql);
                sb.Append(" order by " + strOrderBy);
                // The upper bound is applied on RowNum inside the subquery and the lower bound on
                // the aliased RN outside it.
                sb.Append(")T where RowNum <=:endIndex) where RN>=:startIndex");

                var dataTable = DB.ExecuteDataTable(sb.ToString(), dbParameterList);

                // The count query gets a fresh list with only the condition and query parameters
                // and no paging bounds.
                IList<DbParameter> countParameterList = DB.CreateDbParameter(conditionHt);
                foreach (var key in queryHt.Keys)
                {
                    countParameterList.Add(DB.CreateDbParameter("q_" + key, "%" + queryHt[key] + "%"));
                }
                // The total again travels in TableName, and a null scalar becomes an empty string.
                dataTable.TableName = DB.ExecuteScalar(" select count(1) from " + tableName + " " + whereSql, countParameterList) + "";
                return dataTable;

            }

            // Reached only by providers that are neither SQL Server nor Oracle.
            throw new Exception(string.Format("目前不支持{0}数据库对通用分页方法的调用！", Enum.GetName(typeof(DbProviderType), _DBProviderType)));
        }

        #endregion

        #region 通过SQLMap执行SQL【尽量避免，以便将来生产环境中可以通过禁用SQLMap功能】

        /// <summary>
        /// 通过SQLMap执行SQL
        /// </summary>
        public DataTable GetBySQLMap(string data)
        {
            // The JSON is deserialized into a SQLMapModel, and all validation is left to the model
            // overload.
            var model = JSSerialize.Deserialize<SQLMapModel>(data);
            return GetBySQLMap(model);
        }

        /// <summary>
        /// 通过SQLMap执行SQL
        /// </summary>
        /// <param name="model">SQLMap实体类</param>
        public DataTable GetBySQLMap(SQLMapModel model)
        {
            if (model == null)
            {
                throw new Exception("参数配置错误，获取到的SQLMapModel为空");
            }
            if (string.IsNullOrEmpty(model.Code))
            {
                throw new Exception("SQLMap唯一标识编号(Code)未配置正确");
            }
            // An empty SQLMapFile falls back to SQLMapFullPath; otherwise the name is joined to
            // that path's folder. E.g. dir\main.xml with orders.xml gives dir\orders.xml. With no
            // backslash, LastIndexOf returns -1 and the name is used as is. The resolved path is
            // written back onto the model.
            model.SQLMapFile = string.IsNullOrEmpty(model.SQLMapFile) ? SQLMapFullPath : SQLMapFullPath.Substring(0, SQLMapFullPath.LastIndexOf('\\') + 1) + model.SQLMapFile;

            var cmdInfo = GetSQLMapCommandInfo(model.Code, model.SQLMapFile);

            List<System.Data.Common.DbParameter> paraList = null;
            // Parameters are built only when the model supplies any; otherwise a null list is
            // passed to the execute call.
            if (model.Parameters != null && model.Parameters.Count > 0)
            {
                paraList = cmdInfo.GetDbParameters(model.Parameters, this.DB);
            }
            // The executed text is the command's TransferedSQL, not the raw text stored in the
            // map.
            return this.DB.ExecuteDataTable(cmdInfo.TransferedSQL, paraList);
        }

        /// <summary>
        /// 通过SQLMap执行SQL
        /// </summary>
        public void ExecuteBySQLMap(string data)
        {
            var model = JSSerialize.Deserialize<SQLMapModel>(data);
            ExecuteBySQLMap(model);
        }

        /// <summary>
        /// 通过SQLMap执行SQL
        /// </summary>
        /// <param name="model">SQLMap实体类</param>
        public void ExecuteBySQLMap(SQLMapModel model)
        {
            if (model == null)
            {
                throw new Exception("参数配置错误，获取到的SQLMapModel为空");
            }
            if (string.IsNullOrEmpty(model.Code))
            {
                throw new Exception("SQLMap唯一标识编号(Code)未配置正确");
            }
            // Same path resolution as GetBySQLMap, and it also updates model.SQLMapFile.
            model.SQLMapFile = string.IsNullOrEmpty(model.SQLMapFile) ? SQLMapFullPath : SQLMapFullPath.Substring(0, SQLMapFullPath.LastIndexOf('\\') + 1) + model.SQLMapFile;

            var cmdInfo = GetSQLMapCommandInfo(model.Code, model.SQLMapFile);

            List<System.Data.Common.DbParameter> paraList = null;
            if (model.Parameters != null && model.Parameters.Count > 0)
            {
                paraList = cmdInfo.GetDbParameters(model.Parameters, this.DB);
            }
            // Runs as a non-query, and nothing from the execution is returned to the caller.
            this.DB.ExecuteNonQuery(cmdInfo.TransferedSQL, paraList);
        }

        private SQLMapCommandInfo GetSQLMapCommandInfo(string code, string sqlMapFileFullPath)
        {
            // The resolved file is checked for existence before the lookup, with a message naming
            // the missing SQLMap configuration file.
            VelvetroPathHelper.ExistFile(sqlMapFileFullPath, true, "未能找到SQLMap配置文件");

            // The lookup receives the current provider type along with the file and code.
            var sqlMapCommandInfo = SQLMapHelper.GetByCode(sqlMapFileFullPath, code, _DBProviderType);

            return sqlMapCommandInfo;
        }
        #endregion
    }
}
