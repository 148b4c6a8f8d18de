/*
 * Gives pages their table-level data checks: resolving a page's table name through a mapping
 * table, testing whether a field or sort value is already taken, finding the highest sort value,
 * renumbering sorts and counting rows by conditions. Every method except the dictionary overload
 * of GetCountByCondition first passes its table name through GetTableName, which loads the mapping
 * table on first use and keeps it in _TableMappingData for later calls. Table and column names are
 * formatted straight into the SQL, while values travel as parameters named after _ParameterPrefix.
 * AutoGenSort builds on GetMaxSortCommon and ExistFieldCommon, handing them a name it has already
 * resolved.
 */
namespace Velvetro.DataAccess.Common
{
    using Velvetro.COMMON.Core;
    using Velvetro.DataAccess.OutInterface;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Linq;

    /// <summary>
    /// 数据访问公共处理类
    /// </summary>
    public partial class DACommon : IDACommon, ICRUD, IExistField, ISort
    {
        /// <summary>
        /// Runs every query in this class; it also supplies the provider type the constructor
        /// copies into _DBProviderType.
        /// </summary>
        private DbUtility DB;
        private DbProviderType _DBProviderType;

        private string _ParameterPrefix
        {
            get
            {
                if (_DBProviderType == DbProviderType.Oracle)
                    return ":";
                else
                    return "@";
            }
        }

        private string _SQLMapFullPath;
        public string SQLMapFullPath
        {
            get { return _SQLMapFullPath; }
            set { _SQLMapFullPath = value; }
        }

        private DBMaxCode _MaxCode;
        public DBMaxCode MaxCode
        {
            get { return _MaxCode; }
            set { _MaxCode = value; }
        }

        /// <summary>
        /// 表映射关系
        /// </summary>
        private string _MappingTableName;
        /// <summary>
        /// Reloaded whenever it is still null or holds no rows, so an empty mapping table is
        /// queried again on every lookup.
        /// </summary>
        private DataTable _TableMappingData;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="db">和数据库的交互类</param>
        /// <param name="mappingTableName">表映射名，如果不使用，可直接传null</param>
        public DACommon(DbUtility db, string mappingTableName = "TTableMapping")
        {
            this.DB = db;
            this._DBProviderType = db._DbProviderType;
            this._MappingTableName = mappingTableName;
            // Set here from the application path; the property can be reassigned after
            // construction.
            this.SQLMapFullPath = VelvetroPathHelper.MapPath("~/SQLMap/VelvetroSQLMap.xml");
        }

        /// <summary>
        /// 从表映射表中获取真名
        /// </summary>
        /// <param name="mappingName"></param>
        /// <returns></returns>
        public string GetTableName(string mappingName)
        {
            string tableName;
            // A null or empty mapping table name turns the mapping off: every name passes through
            // unchanged.
            if (string.IsNullOrEmpty(_MappingTableName))
            {
                tableName = mappingName;
            }
            else
            {
                if (_TableMappingData == null || _TableMappingData.Rows.Count == 0)
                {
                    string sql = string.Format("select * from {0}", _MappingTableName);
                    _TableMappingData = DB.ExecuteDataTable(sql);
                }

                // Exactly one row must match, first by mapping name and then by real table name,
                // or the method throws. With the row ('Item','TItem'), "Item" gives "TItem", and
                // "TItem" finds no mapping name but matches FTABLENAME, so it gives "TItem" again.
                // That second lookup lets callers such as AutoGenSort resolve a name that is
                // already resolved.
                var rows = _TableMappingData.Select(string.Format("FMAPPINGNAME='{0}'", mappingName));
                if (rows.Count() != 1)
                {
                    rows = _TableMappingData.Select(string.Format("FTABLENAME='{0}'", mappingName));
                    if (rows.Count() != 1)
                    {
                        throw new Exception("TableMapping查找失败，请核对一下TableMapping的数据");
                    }
                }

                tableName = rows[0]["FTABLENAME"] + "";
            }
            return tableName;
        }

        /// <summary>
        /// 将CATALOG,TYPE等关键字需要转换，所有关键字都是大写，
        /// 所以 列名是小写的则需要转化成大写
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public DataTable ColNameToUpper(DataTable dt)
        {
            // Only non-Oracle tables get their column names upper-cased; Oracle tables come back
            // as passed in.
            if (_DBProviderType != DbProviderType.Oracle)
            {
                dt = VelvetroJsonHelper.ColNameToUpper(dt);
            }
            return dt;
        }

        public bool ExistField(string tableName, string fieldName, string fieldValue)
        {
            tableName = GetTableName(tableName);
            // With "@", a call for TItem, FCode and "0101" runs "select count(1) from TItem where
            // FCode=@fieldValue"; DB.Exists decides the result from that count.
            string sql = string.Format("select count(1) from {0} where {1}={2}fieldValue", tableName, fieldName, _ParameterPrefix);
            List<DbParameter> parameters = new List<DbParameter>() { DB.CreateDbParameter("fieldValue", fieldValue) };
            return DB.Exists(sql, parameters);
        }

        public bool ExistField(string tableName, string fieldName, string fieldValue, string id, string idField = "FID")
        {
            tableName = GetTableName(tableName);
            // Leaves out the row whose idField equals id, so when a record is edited its own
            // current value does not count as a duplicate.
            string sql = string.Format("select count(1) from {0} where {1}={2}fieldValue and {3}!={2}id", tableName, fieldName, _ParameterPrefix, idField);
            List<DbParameter> parameters = new List<DbParameter>() { DB.CreateDbParameter("fieldValue", fieldValue)
            , DB.CreateDbParameter("id", id) };
            return DB.Exists(sql, parameters);
        }

        public bool ExistFieldCommon(string tableName, string fieldName, string fieldValue, string id = null, string idField = "FID")
        {
            tableName = GetTableName(tableName);
            string sql = "";
            List<DbParameter> parameters = null;

            // A null or empty id picks the insert form with no exclusion; any other id leaves out
            // that row, as the edit overload of ExistField does.
            if (string.IsNullOrEmpty(id))
            {
                sql = string.Format("select count(1) from {0} where {1}={2}fieldValue", tableName, fieldName, _ParameterPrefix);
                parameters = new List<DbParameter>() { DB.CreateDbParameter("fieldValue", fieldValue) };
            }
            else
            {
                sql = string.Format("select count(1) from {0} where {1}={2}fieldValue and {3}!={2}id", tableName, fieldName, _ParameterPrefix, idField);
                parameters = new List<DbParameter>() { DB.CreateDbParameter("fieldValue", fieldValue)
                , DB.CreateDbParameter("id", id) };
            }
            return DB.Exists(sql, parameters);
        }

        public bool ExistSort(string tableName, int? sort, string sortField = "FSort")
        {
            tableName = GetTableName(tableName);
            // Checks the whole table; the overloads below narrow the check to one filter group,
            // leave out the edited row, or both.
            string sql = string.Format("select count(1) from {0} where {1} = {2}sort", tableName, sortField, _ParameterPrefix);
            List<DbParameter> parameters = new List<DbParameter>() { DB.CreateDbParameter("sort", sort) };
            return DB.Exists(sql, parameters);
        }

        public bool ExistEditSort(string tableName, int? sort, string id, string sortField = "FSort", string idField = "FID")
        {
            tableName = GetTableName(tableName);
            string sql = string.Format("select count(1) from {0} where {1}={2}sort and {3} !={2}id", tableName, sortField, _ParameterPrefix, idField);
            List<DbParameter> parameters = new List<DbParameter>() { DB.CreateDbParameter("sort", sort)
            , DB.CreateDbParameter("id", id) };
            return DB.Exists(sql, parameters);
        }

        public bool ExistSort(string tableName, int? sort, string filterField, string filterFieldValue, string sortField = "FSort")
        {
            tableName = GetTableName(tableName);
            string sql = string.Format("select count(1) from {0} where {1}={2}sort and {3}={2}filterFieldValue", tableName, sortField, _ParameterPrefix, filterField);
            List<DbParameter> parameters = new List<DbParameter>() { DB.CreateDbParameter("sort", sort)
            , DB.CreateDbParameter("filterFieldValue", filterFieldValue) };
            return DB.Exists(sql, parameters);
        }

        public bool ExistEditSort(string tableName, int? sort, string id, string filterField, string filterFieldValue, string sortField = "FSort", string idField = "FID")
        {
            tableName = GetTableName(tableName);
            string sql = string.Format("select count(1) from {0} where {1}={2}sort and {3}={2}filterFieldValue and {4}!={2}id", tableName, sortField, _ParameterPrefix, filterField, idField);
            List<DbParameter> parameters = new List<DbParameter>() { DB.CreateDbParameter("sort", sort)
            , DB.CreateDbParameter("filterFieldValue", filterFieldValue)
            , DB.CreateDbParameter("id", id) };
            return DB.Exists(sql, parameters);
        }

        public bool ExistSortCommon(SortModel model)
        {
            model.TableName = GetTableName(model.TableName);
            string sql = "";
            List<DbParameter> parameters = null;
            // Only NewOrEdit "New" with an empty IDField skips the row exclusion; any other
            // pairing leaves out the row whose IDField equals IDValue. Only an exact ""
            // FilterField picks the unfiltered SQL; a null FilterField takes the filtered form.
            if (model.NewOrEdit == "New" && string.IsNullOrEmpty(model.IDField))
            {
                if (model.FilterField == "")
                {
                    sql = string.Format("select count(1) from {0} where {1} = {2}sort", model.TableName, model.SortField, _ParameterPrefix);
                    parameters = new List<DbParameter>() { DB.CreateDbParameter("sort", model.SortValue) };
                }
                else
                {
                    sql = string.Format("select count(1) from {0} where {1}={2}sort and {3}={2}filterFieldValue", model.TableName, model.SortField, _ParameterPrefix, model.FilterField);
                    parameters = new List<DbParameter>() { DB.CreateDbParameter("sort", model.SortValue)
                    , DB.CreateDbParameter("filterFieldValue", model.FilterValue) };
                }
            }
            else
            {
                if (model.FilterField == "")
                {
                    sql = string.Format("select count(1) from {0} where {1}={2}sort and {3} !={2}id", model.TableName, model.SortField, _ParameterPrefix, model.IDField);
                    parameters = new List<DbParameter>() { DB.CreateDbParameter("sort", model.SortValue)
                    , DB.CreateDbParameter("id", model.IDValue) };
                }
                else
                {
                    sql = string.Format("select count(1) from {0} where {1}={2}sort and {3}={2}filterFieldValue and {4}!={2}id", model.TableName, model.SortField, _ParameterPrefix, model.FilterField, model.IDField);
                    parameters = new List<DbParameter>() { DB.CreateDbParameter("sort", model.SortValue)
                    , DB.CreateDbParameter("filterFieldValue", model.FilterValue)
                    , DB.CreateDbParameter("id", model.IDValue) };
                }
            }
            return DB.Exists(sql, parameters);
        }

        public int GetMaxSort(string tableName, string sortField = "FSort")
        {
            tableName = GetTableName(tableName);
            // A null scalar gives 0; any other result is parsed through its text as an int.
            string sql = string.Format("select Max({0}) from {1}", sortField, tableName);
            var obj = DB.ExecuteScalar(sql);
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return int.Parse(obj.ToString());
            }
        }

        public int GetMaxSort(string tableName, string filterField, string filterFieldValue, string sortField = "FSort")
        {
            tableName = GetTableName(tableName);
            string sql = string.Format("select Max({0}) from {1} where {2}={3}filterFieldValue", sortField, tableName, filterField, _ParameterPrefix);
            List<DbParameter> parameters = new List<DbParameter>() { DB.CreateDbParameter("filterFieldValue", filterFieldValue) };
            var obj = DB.ExecuteScalar(sql, parameters);
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return int.Parse(obj.ToString());
            }
        }

        public int GetMaxSortCommon(string tableName, string sortField = "FSort", string filterField = null, string filterFieldValue = null)
        {
            tableName = GetTableName(tableName);
            object obj = null;
            string sql;
            // Three cases: no filter field takes the maximum over the whole table; a filter field
            // with an empty value takes it over rows where that field is null; otherwise over rows
            // equal to the value. On TItem, filtering FParentID by "1" gives max(1,2)=2, and an
            // empty value gives the roots' maximum, 1.
            if (string.IsNullOrEmpty(filterField))
            {
                sql = string.Format("select Max({0}) from {1}", sortField, tableName);
                obj = DB.ExecuteScalar(sql);
            }
            else
            {
                if (string.IsNullOrEmpty(filterFieldValue))
                {
                    sql = string.Format("select Max({0}) from {1} where {2} is null", sortField, tableName, filterField);
                    obj = DB.ExecuteScalar(sql);
                }
                else
                {
                    sql = string.Format("select Max({0}) from {1} where {2}={3}filterField", sortField, tableName, filterField, _ParameterPrefix);
                    List<DbParameter> parameters = new List<DbParameter>() { DB.CreateDbParameter("filterField", filterFieldValue) };
                    obj = DB.ExecuteScalar(sql, parameters);
                }
            }
            if (obj == null)
            {
                return 0;
            }
            else
            {
                return int.Parse(obj.ToString());
            }
        }

        public void AutoGenSort(SortModel model)
        {
            model.TableName = GetTableName(model.TableName);
            int maxSort;
            string sql;
            List<DbParameter> parameters;

            // An empty SortValue puts the record last in its group: its sort becomes the group's
            // maximum plus one. Both parameters are named after their columns, as in "update TItem
            // set FSort=@FSort where FID=@FID". Adding a child under parent "1" gives it 2+1=3.
            if (string.IsNullOrEmpty(model.SortValue)) //为空时插入排在最后
            {
                //需要拿到最大的排序
                maxSort = GetMaxSortCommon(model.TableName, model.SortField, model.FilterField, model.FilterValue);
                sql = string.Format("update {0} set {1}={2}{1} where {3}={2}{3}", model.TableName, model.SortField, _ParameterPrefix, model.IDField);
                parameters = new List<DbParameter>() { DB.CreateDbParameter(model.SortField, maxSort + 1)
                    , DB.CreateDbParameter(model.IDField, model.IDValue) };
                DB.ExecuteNonQuery(sql, parameters);
            }
            else
            {
                // A given SortValue already held by another row makes room: every row other than
                // this record with a sort at or above that value moves up by one. Neither the
                // check nor the shift uses FilterField. For a new record under "2" with sort 1,
                // row 4 already holds 1, so rows 1, 2, 3 and 4 become 2, 2, 3 and 2. When no other
                // row holds the value, nothing is updated.
                bool exists = ExistFieldCommon(model.TableName, model.SortField, model.SortValue, model.IDValue, model.IDField);
                if (exists)
                {
                    sql = string.Format("update {0} set {1}={1}+1 where {2}!={3}{2} and {1}>={3}sortValue", model.TableName, model.SortField, model.IDField, _ParameterPrefix);
                    parameters = new List<DbParameter>() { DB.CreateDbParameter(model.IDField, model.IDValue)
                    , DB.CreateDbParameter("sortValue", model.SortValue) };
                    DB.ExecuteNonQuery(sql, parameters);
                }
            }
        }

        public int GetCountByCondition(string data)
        {
            // The JSON request must pass CheckSafe before it is read. Its TableName is resolved
            // here and its Condition object becomes the field-to-value dictionary for the overload
            // below.
            CheckSafe.Validate(data);
            dynamic parameter = JSSerialize.Deserialize<dynamic>(data);
            string tableName = "" + parameter["TableName"];
            tableName = GetTableName(tableName);
            dynamic conditionData = parameter["Condition"];
            return GetCountByCondition(tableName, conditionData);
        }
        /// <summary>
        /// Takes a real table name, since GetTableName is not called here.
        /// </summary>
        public int GetCountByCondition(string tableName, Dictionary<string, object> dictConditionFields)
        {
            string sqlCondition = "";
            // "where 1=0" returns the table's columns and no rows, so every condition key can be
            // checked against the schema before it is formatted into the SQL; an unknown key
            // throws ArgumentException.
            DataTable tableSchema = DB.ExecuteDataTable(string.Format("select * from {0} where 1=0", tableName));
            foreach (string key in dictConditionFields.Keys)
            {
                if (!tableSchema.Columns.Contains(key))
                {
                    throw new ArgumentException("条件字段不存在：" + key);
                }
                sqlCondition += " and " + string.Format("{0}={1}{0}", key, _ParameterPrefix);
            }
            // Each condition adds " and F=@F"; Substring(4) drops the first " and", leaving its
            // leading space. An empty dictionary counts every row through "1=1". With
            // {FParentID:"1"} the SQL is "select count(1) from TItem where  FParentID=@FParentID",
            // which gives 2 on the TItem test rows.
            sqlCondition = sqlCondition.Length == 0 ? "1=1" : sqlCondition.Substring(4);

            string sql = string.Format("select count(1) from {0} where {1}", tableName, sqlCondition);
            IList<DbParameter> parameters = DB.CreateDbParameter(dictConditionFields);
            var obj = DB.ExecuteScalar(sql, parameters);
            if (obj == null)
            {
                return 0;
            }
            else
            {
                // Converts the scalar directly with Convert.ToInt32, where the sort methods parse
                // its text.
                return Convert.ToInt32(obj);
            }
        }

    }
}
