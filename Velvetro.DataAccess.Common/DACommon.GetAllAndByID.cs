/**************************************************
 * 处理SQLDatabase、OleDBDatabase和OracleDatabase三种数据方式公共操作的类
 * 这些操作包括：增、删、改、查的相关操作
 **************************************************/
using System.Collections.Generic;
using System.Linq;
using Velvetro.DataAccess.OutInterface;
using System.Data;
using System.Data.Common;
using Velvetro.COMMON.Core;

namespace Velvetro.DataAccess.Common
{
    /// <summary>
    /// 处理SQLDatabase、OleDBDatabase和OracleDatabase三种数据方式公共操作的类:增、删、改、查的相关操作
    /// </summary>
    public partial class DACommon : IDACommon
    {
        #region ICRUD 成员
        /// <summary>
        /// 获取所有数据
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="selectFields">查询字段(选填)</param>
        /// <param name="orderFields">排序(选填)</param>
        /// <returns></returns>
        public DataTable GetAll(string tableName, string selectFields = "*", string orderFields = null)
        {
            // Builds SELECT statements that read a whole table or the rows matching one key, runs
            // them through DB and returns the result as a DataTable. The table name goes through
            // GetTableName. Field lists and column names go through CheckSafe.Validate before they
            // are concatenated into the SQL text. The id value is bound as a parameter.
            tableName = GetTableName(tableName);
            CheckSafe.Validate(selectFields);
            string sql = string.Format("select {0} from {1}", selectFields, tableName);
            // A null or empty orderFields skips both validation and the order by clause.
            if (!string.IsNullOrEmpty(orderFields))
            {
                CheckSafe.Validate(orderFields);
                sql += " order by " + orderFields;
            }
            return DB.ExecuteDataTable(sql);
        }
        /// <summary>
        /// 根据ID获取数据
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="id">ID</param>
        /// <param name="idField">id字段名称(默认为FID)</param>
        /// <param name="selectFields">字段集：默认*</param>
        /// <returns></returns>
        public DataTable GetByID(string tableName, string id, string idField = "FID",string selectFields="*")
        {
            tableName = GetTableName(tableName);
            CheckSafe.Validate(selectFields);
            if (!string.IsNullOrEmpty(idField))
            {
                CheckSafe.Validate(idField);
            }
            // If GetTableName returns T and _ParameterPrefix is "@", the defaults give "select *
            // from T where FID=@FID", whatever idField is named.
            string sql = string.Format("select {0} from {1} where {2}={3}FID", selectFields, tableName, idField, _ParameterPrefix);
            List<DbParameter> pms = new List<DbParameter>();
            // The parameter name is always FID, matching the placeholder above, so the id never
            // enters the SQL text.
            pms.Add(DB.CreateDbParameter("FID", id));
            return DB.ExecuteDataTable(sql, pms);
        }
        #endregion
    }
}
