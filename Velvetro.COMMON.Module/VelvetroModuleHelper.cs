using System;
using System.Data;
using System.Collections.Generic;
using Velvetro.COMMON.Core;
using Velvetro.DataAccess.Common;
using Velvetro.DataAccess.OutInterface;

namespace Velvetro.COMMON.Module
{
    /// <summary>
    /// 业务层和展示层的通用数据访问层
    /// </summary>
    public abstract class VelvetroModuleHelper : IPageCommon, IDACommon, ICRUD, IExistField, ISort, IDBHelper
    {
        /// <summary>
        /// 默认连接串
        /// </summary>
        private string _defaultConnectionString = "DefaultConnectionString";

        /// <summary>
        /// 默认表关系配置表的表名
        /// </summary>
        private string _defaultTableMappingName = "TTableMapping";
        
        /// <summary>
        /// 连接数据库配置字符串
        /// </summary>
        public virtual string ConfigConnectionString { get; set; }

        /// <summary>
        /// 映射关系表名
        /// </summary>
        public virtual string MappingTableName { get; set; }
        
        /// <summary>
        /// SQL映射文件全路径
        /// </summary>
        public virtual string SQLMapFullPath
        {
            get; set;
        }

        /// <summary>
        /// 获取最大编号工具类，若程序中需求一个特别的类扩展编号功能，可以传入子类
        /// </summary>
        public virtual DBMaxCode MaxCode { get; set; }

        /// <summary>
        /// 配置文件路径
        /// </summary>
        public virtual string WebConfigPath { get; set; }
        
        #region DB
        /// <summary>
        /// 数据库访问类
        /// </summary>
        private DbUtility _db;
        /// <summary>
        /// Builds the database access object once, on first use, and caches it. Changes made
        /// afterwards to ConfigConnectionString or WebConfigPath do not reach the cached instance,
        /// so set both before anything touches DB, DACommonHelper, dbHelper or ParameterPrefix.
        /// </summary>
        private DbUtility GetDB()
        {            
            if (_db == null)
            {
                // An empty or null ConfigConnectionString means the connection entry named by
                // _defaultConnectionString is used.
                String connectionString = string.IsNullOrEmpty(ConfigConnectionString) ? _defaultConnectionString : ConfigConnectionString;
                // Both lookups here read from the file given by WebConfigPath, under the name
                // chosen above.
                String strConnection = VelvetroConfigHelper.GetConnectionString(connectionString, WebConfigPath);
                String strProviderName = VelvetroConfigHelper.GetProviderName(connectionString, WebConfigPath);
                // If the chosen entry yields no connection string, the default entry is read
                // instead, and that call does not pass WebConfigPath.
                strConnection = string.IsNullOrEmpty(strConnection) ? VelvetroConfigHelper.GetConnectionString(_defaultConnectionString) : strConnection;
                // The provider name falls back on its own, apart from the connection string. So a
                // connection string from the chosen entry can be paired with the provider name of
                // the default entry, or the other way round.
                strProviderName = string.IsNullOrEmpty(strProviderName) ? VelvetroConfigHelper.GetProviderName(_defaultConnectionString) : strProviderName;
                _db = new DbUtility(strConnection, strProviderName);
            }
            // Every later call returns the same instance, whatever the configuration properties
            // hold by then.
            return _db;
        }

        /// <summary>
        /// 数据库访问类
        /// </summary>
        public DbUtility DB
        {
            // Reading this property can trigger the configuration lookups and construction in
            // GetDB.
            get { return GetDB(); }
        }
        #endregion

        #region DACommonHelper
        /// <summary>
        /// 通用数据访问操作类
        /// </summary>
        private DACommon _DACommonHelper;
        /// <summary>
        /// Builds the shared helper once and caches it. SQLMapFullPath, MappingTableName and
        /// MaxCode are taken as they stand at that moment, so later changes to them are not seen by
        /// this helper.
        /// </summary>
        private DACommon GetDACommonHelper()
        {
            if (_DACommonHelper == null)
            {
                // Writes the default table-mapping name back into the public property when it is
                // empty or null; GetDBHelper does the same.
                MappingTableName = string.IsNullOrEmpty(MappingTableName) ? _defaultTableMappingName : MappingTableName;
                _DACommonHelper = new DACommon(DB, MappingTableName);
                // This is a single copy at construction time. Assigning SQLMapFullPath later does
                // not update the cached helper.
                _DACommonHelper.SQLMapFullPath = SQLMapFullPath;
                // A subclass of DBMaxCode may be supplied through MaxCode before first use. Only
                // when none is set is a plain DBMaxCode created here.
                if (MaxCode == null)
                    MaxCode = new DBMaxCode();
                // The DB of the MaxCode object is always overwritten with this class's connection,
                // including on an instance supplied by the caller, so MaxCode works against the
                // same database as the helper.
                MaxCode.DB = DB;
                _DACommonHelper.MaxCode = MaxCode;
            }
            // Every call returns the same instance, with the settings captured at first use.
            return _DACommonHelper;
        }

        /// <summary>
        /// 通用数据访问操作类
        /// </summary>
        public DACommon DACommonHelper
        {
            // The first read triggers GetDACommonHelper, which also creates DB and may change
            // MappingTableName and MaxCode.
            get { return GetDACommonHelper(); }
        }
        #endregion

        #region 通用数据访问（CRUD）业务集合类
        /// <summary>
        /// 获取参数前缀
        /// </summary>
        public string ParameterPrefix
        {
            get
            {
                // Reading DB here forces the connection object to be created, with the current
                // configuration, if it does not exist yet.
                DbProviderType providerType = DB._DbProviderType;
                // Oracle marks bind parameters with a colon. Every other provider type gets "@",
                // for example "@FID" rather than ":FID".
                if (providerType == DbProviderType.Oracle)
                {
                    return ":";
                }
                return "@";
            }
        }

        /// <summary>
        /// 增删改查数据访问类
        /// </summary>
        private DBHelper _dbHelper;
        private DBHelper GetDBHelper()
        {
            if (_dbHelper == null)
            {
                // Receives MappingTableName as it stands now, with the default table name filled
                // in when it is empty or null, as GetDACommonHelper does.
                MappingTableName = string.IsNullOrEmpty(MappingTableName) ? _defaultTableMappingName : MappingTableName;
                _dbHelper = new DBHelper(DB, ParameterPrefix, MappingTableName);
            }
            return _dbHelper;
        }
        /// <summary>
        /// 增删改查数据访问类
        /// </summary>
        public DBHelper dbHelper
        {
            // The first read triggers GetDBHelper and, through ParameterPrefix, GetDB.
            get { return GetDBHelper(); }
        }
        #endregion

        #region 未规则化方法

        /// <summary>
        /// 向数据表中append一列返回传入的结果集
        /// <remarks>
        /// 无法重命名新增的ColName的列名，但是可以改变Col的大小写
        /// </remarks>
        /// </summary>
        /// <param name="dt">数据源</param>
        /// <returns>返回结果集DataTable</returns>
        public DataTable ColNameToUpper(DataTable dt)
        {
            // The result comes straight from DACommonHelper, which is built on the first call if
            // it does not exist yet.
            return DACommonHelper.ColNameToUpper(dt);
        }

        #endregion

        #region 通用的功能

        #region 是否存在一个字段值（返回bool类型）
        /// <summary>
        /// 是否存在一个字段值（返回bool类型）
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="fieldName">列名</param>
        /// <param name="fieldValue">列值</param>
        public Boolean ExistField(String tableName, String fieldName, String fieldValue)
        {
            return DACommonHelper.ExistField(tableName, fieldName, fieldValue);
        }
        #endregion

        #region 是否存在某个字段值（不包含自身）
        /// <summary>
        /// 是否存在某个字段值（不包含自身）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldName">字段名</param>
        /// <param name="fieldValue">字段值</param>
        /// <param name="id">自身主键值</param>
        /// <param name="idField">主键</param>
        public Boolean ExistField(String tableName, String fieldName, String fieldValue, String id, string idField = "FID")
        {
            // Unlike the three-argument overload, this passes the record's own key, so the record
            // being edited is left out of the duplicate check.
            return DACommonHelper.ExistField(tableName, fieldName, fieldValue, id, idField);
        }
        #endregion

        #endregion

        #region 排序判重

        /// <summary>
        /// 判断某条数据之外，是否存在sort值相同的数据
        /// <remarks>
        /// 支持无限级树形结构过滤，分类 城市 地区
        /// </remarks>
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="sort">要检查的sort值</param>
        /// <param name="id">主键值</param>
        /// <param name="filterField">过滤字段，如ParentID</param>
        /// <param name="filterFieldValue">过滤字段的值，如父节点的FID</param> 
        /// <param name="sortField">sort列名</param>
        /// <param name="idField">主键列名</param>
        /// <returns>true or false</returns>
        public Boolean ExistEditSort(String tableName, Int32? sort, String id, String filterField, String filterFieldValue, string sortField = "FSort", string idField = "FID")
        {
            // The filter field and its value narrow the check to one branch of a tree, for example
            // the children of one parent.
            return DACommonHelper.ExistEditSort(tableName, sort, id, filterField, filterFieldValue, sortField, idField);
        }

        /// <summary>
        /// 判断某条数据之外，是否存在sort值相同的数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="sort">要检查的sort值</param>
        /// <param name="id">主键值</param>
        /// <param name="sortField">sort列名</param>
        /// <param name="idField">主键列名</param>
        /// <returns>true or false</returns>
        public Boolean ExistEditSort(String tableName, Int32? sort, String id, String sortField = "FSort", string idField = "FID")
        {
            // This overload checks the whole table, with no filter field.
            return DACommonHelper.ExistEditSort(tableName, sort, id, sortField, idField);
        }



        /// <summary>
        /// 只新建数据时使用，判断是否存在sort值相同的数据搜索
        /// <remarks>
        /// 支持无限级树形结构过滤，分类 城市 地区
        /// </remarks>
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="sort">要检查的sort</param>
        /// <param name="filterField">过滤字段，如ParentID</param>
        /// <param name="filterFieldValue">过滤字段的值，如父节点的FID</param> 
        /// <param name="sortField">sort列名</param>
        /// <returns>true or false</returns>
        public Boolean ExistSort(String tableName, Int32? sort, String filterField, String filterFieldValue, string sortField = "FSort")
        {
            // Intended for new records only. No id is passed, so an existing record that has the
            // same sort value is counted as a duplicate.
            return DACommonHelper.ExistSort(tableName, sort, filterField, filterFieldValue, sortField);
        }

        /// <summary>
        /// 只新建数据时使用，判断是否存在sort值相同的数据
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="sort">要检查的sort</param>
        /// <param name="sortField">sort列名</param>
        /// <returns>true or false</returns>
        public Boolean ExistSort(String tableName, Int32? sort, string sortField = "FSort")
        {
            // Checks the whole table with no filter field, and also only suits new records.
            return DACommonHelper.ExistSort(tableName, sort, sortField);
        }
        #endregion

        #region 取最大序号

        /// <summary>
        /// 获取最大排序号（用于新建数据时的排序字段插入）
        /// <remarks>
        /// 支持无限级树形结构过滤，分类 城市 地区
        /// </remarks>
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="filterField">过滤字段，如ParentID</param>
        /// <param name="filterFieldValue">过滤字段的值，如父节点的FID</param> 
        /// <param name="sortField">sort列名</param>
        /// <returns>最大排序号</returns>
        public Int32 GetMaxSort(String tableName, String filterField, String filterFieldValue, string sortField = "FSort")
        {
            // The filter field and its value limit the maximum to one branch of a tree, so each
            // parent has its own sort sequence.
            return DACommonHelper.GetMaxSort(tableName, filterField, filterFieldValue, sortField);            
        }

        /// <summary>
        /// 获取最大排序号（用于新建数据时的排序字段插入）
        /// </summary>
        /// <param name="tableName">表名称</param>
        /// <param name="sortField">sort列名</param>
        /// <returns>最大排序号</returns>
        public Int32 GetMaxSort(String tableName, string sortField = "FSort")
        {
            // Takes the maximum over the whole table, with no filter.
            return DACommonHelper.GetMaxSort(tableName, sortField);
        }
        #endregion

        #region 获取记录数（GetCountByCondition）

        #region GetCountByCondition
        /// <summary>
        /// 获取符合条件的数据记录
        /// </summary>
        ///<param name="data">传入json参数</param>
        ///<returns>符合条件的数据记录数</returns>
        public int GetCountByCondition(string data)
        {
            // The json text is passed through without change, and the helper parses and validates
            // it.
            return DACommonHelper.GetCountByCondition(data);
        }
        #endregion

        #endregion

        #region 删除（Delete）
        
        /// <summary>
        /// 删除指定表名、指定ID的记录集合
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ids">主键值数组</param>
        /// <param name="idField">主键名,默认为FID</param>        
        public void Delete(String tableName, String[] ids, string idField = "FID")
        {
            // Deletes every key in ids from the table, using idField as the key column.
            DACommonHelper.Delete(tableName, ids, idField);
        }

        /// <summary>
        /// 删除指定表名、指定ID的记录
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">主键值</param>
        /// <param name="idField">主键名,默认为FID</param>        
        public void Delete(String tableName, String id, string idField = "FID")
        {
            DACommonHelper.Delete(tableName, id, idField);
        }

        /// <summary>
        /// 逻辑删除或删除数据
        /// </summary>
        /// <param name="data">传入json对象</param> 
        public void DeleteBySetFlag(String data)
        {
            // The json decides the table, the keys and the flag, and the helper parses them.
            DACommonHelper.DeleteBySetFlag(data);
        }

        /// <summary>
        /// 逻辑删除或删除数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="ids">主键值数组</param>
        /// <param name="idField">主键名，默认为FID</param>
        /// <param name="deleteField">逻辑删除标识字段名，默认为FIsDeleted</param>
        /// <param name="value">标识，默认为1</param>        
        public void DeleteBySetFlag(string tableName, string[] ids, string idField = "FID", string deleteField= "FIsDeleted", string value = "1")
        {
            // Sets deleteField to value for each key in ids instead of removing the rows. With the
            // defaults, FIsDeleted is set to "1".
            DACommonHelper.DeleteBySetFlag(tableName, ids, idField, deleteField, value);
        }
        #endregion

        #region 取全部数据（GetAll）

        /// <summary>
        /// 获取指定表中的所有记录
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="selectFields">指定的字段名，默认为*</param>
        /// <param name="orderFields">排序字段，格式为FSort ASC</param>
        /// <returns>结果集DataTable</returns>
        public DataTable GetAll(String tableName, String selectFields = "*", string orderFields = null)
        {
            // orderFields is passed through as text in the form "FSort ASC". When it is null, no
            // order is requested.
            return DACommonHelper.GetAll(tableName, selectFields, orderFields);
        }
        #endregion

        #region 根据主键取一条数据记录（GetByID）

        /// <summary>
        /// 根据主键获取数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">主键值</param>        
        /// <param name="idField">表主键字段名，默认为FID</param>        
        /// <param name="selectFields">指定的字段名，默认为*</param>
        /// <returns>结果集DataTable</returns>
        public DataTable GetByID(String tableName, String id, string idField = "FID", string selectFields = "*")
        {
            // The result is a DataTable, not a single row, so callers must check whether it holds
            // a row.
            return DACommonHelper.GetByID(tableName, id, idField, selectFields);
        }

        #endregion

        #region 根据简单条件取多条数据记录（GetBySimpleCondition）
        /// <summary>
        /// 根据简单条件获取数据
        /// </summary>
        ///<param name="data">传入的json参数</param>
        ///<returns>符合条件的DataTable结果集</returns>
        public DataTable GetBySimpleCondition(string data)
        {
            // The json text is passed through without change, and the helper parses it.
            return DACommonHelper.GetBySimpleCondition(data);
        }

        /// <summary>
        /// 根据简单条件获取数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="dictCondition">包含数据库所有的合法字段集合</param>
        /// <param name="simpleCondition">枚举值:SimpleCondition.等于</param>
        /// <param name="selectFields">指定的字段名，默认为*</param>
        /// <param name="orderFields">排序字段，格式为FSort ASC</param>
        /// <returns>符合条件的DataTable结果集</returns>
        public DataTable GetBySimpleCondition(string tableName, Dictionary<string, object> dictCondition, SimpleCondition simpleCondition, String selectFields = "*", string orderFields = null)
        {
            // Only the keys in dictCondition are used as conditions, combined according to
            // simpleCondition.
            return DACommonHelper.GetBySimpleCondition(tableName, dictCondition, simpleCondition, selectFields, orderFields);
        }
        #endregion

        #region 根据简单条件取多条数据记录，获取分页数据（GetPagingDataByCondition）

        /// <summary>
        /// 获取分页数据
        /// </summary>
        ///<param name="data">json对象</param>
        /// <param name="paging">PagingCondition类</param>
        ///<returns>DataTable数据集</returns>
        public DataTable GetPagingDataByCondition(string data, PagingCondition paging = null)
        {
            // A null paging is passed through as is, and the helper decides what that means.
            return DACommonHelper.GetPagingDataByCondition(data, paging);
        }

        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="dictCondition">包含数据库所有的合法字段集合</param>
        /// <param name="simpleCondition">枚举值:SimpleCondition.等于</param>
        /// <param name="selectFields">指定的字段名，默认为*</param>
        /// <param name="orderFields">排序字段，格式为FSort ASC</param>
        /// <param name="paging">PagingCondition类</param>
        ///<returns>DataTable数据集</returns>
        public DataTable GetPagingDataByCondition(string tableName, Dictionary<string, object> dictCondition, SimpleCondition simpleCondition, String selectFields = "*", string orderFields = null, PagingCondition paging = null)
        {
            // This is the same as the overload above, but with the table and conditions given as
            // typed arguments instead of json.
            return DACommonHelper.GetPagingDataByCondition(tableName, dictCondition, simpleCondition, selectFields, orderFields, paging);
        }

        #endregion

        #region 根据简单条件取多条数据记录，获取分页数据（GetByComplexCondition）
        /// <summary>
        /// 根据复杂条件获取数据
        /// <remarks>
        /// 支持rowstate=5时加载的数据集
        /// 1、and条件匹配
        /// 2、分组
        /// 3、order by
        /// 4、分页
        /// </remarks>
        /// <example>
        ///'TTestUser',{
        ///FSex:'男',
        ///FAge:35,
        ///JIG:[
        /// {FName:'甲'},
        ///{FName:'乙'}
        ///],
        ///GroupFields:[
        /// 'FSex'
        ///],
        ///OrderFields:[
        /// 'FAge ASC'
        ///]
        ///},
        ///{
        ///Start:0/-1, limit:0/20
        ///}
        /// </example>
        /// </summary>
        ///<param name="data">传入的json参数</param>
        /// <param name="paging">PagingCondition类</param>
        ///<returns>符合条件的DataTable结果集</returns>
        public DataTable GetByComplexCondition(string data, PagingCondition paging = null)
        {
            // This call goes through dbHelper, not DACommonHelper, with the parameter prefix and
            // the MappingTableName captured when dbHelper was first built.
            return dbHelper.GetByComplexCondition(data, paging);
        }

 

        #endregion

        #region GetPagingDataByCondition
        /// <summary>
        /// 获取分页数据
        /// </summary>
        /// <param name="start">开始行数</param>
        ///<param name="limit">分页大小</param>
        ///<param name="velvetroData">条件信息</param>
        public DataTable GetPagingDataByCondition(int start, int limit, string velvetroData)
        {
            // start and limit are given directly here instead of through a PagingCondition.
            return DACommonHelper.GetPagingDataByCondition(start, limit, velvetroData);
        }

        #endregion

        #region 新建或编辑（NewOrEdit）
        /// <summary>
        /// 根据特定的数据集新建或编辑数据
        /// </summary>
        /// <remarks>
        /// 仅局限于传入单一的数据集，且和Data结构匹配
        ///</remarks>
        ///<param name="data">json对象，示例：{TableName:'表名', ID:'主键', IDField: '主键字段名', Values:[{ColName:'字段名', Value:'字段值'}，MaxCodeField:'符合编码对象',FieldPre:'字段名前缀'] }</param>
        ///<returns>FID</returns>        
        public string NewOrEdit(string data)
        {
            // Whether a record is created or edited depends on the ID in the json. The key of the
            // record is returned.
            return DACommonHelper.NewOrEdit(data);
        }
        #endregion

        #region 新建数据 
        /// <summary>
        /// 根据Data新建数据
        /// </summary>
        /// <param name="data">json对象，示例：{"TableName":"TTestTmp","Values":[{"ColName":"FString1","Value":"Velvetro;la' `ala` la0.4"},{"ColName":"FString2","ValueFn":"CONVERT(varchar(100), getdate(), 120)"},{"ColName":"FString3","ValueMaxCode":""},{"ColName":"FString4","ValueMaxCode":"AC"},{"ColName":"FString5","ValueMaxCode":"ABCD"},{"ColName":"FString6","Value":"Velvetro;la' `ala` la0.4"}]}</param>
        /// <returns>主键FID</returns>
        public string SimpleNew(string data)
        {
            // A ValueFn entry is placed into the SQL as an expression, and a ValueMaxCode entry is
            // filled by MaxCode.
            return DACommonHelper.SimpleNew(data);
        }

        /// <summary>
        /// 根据条件新建
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="dictFields">key是列名，value是非特殊的值</param>
        /// <param name="dictFnFields">key是列名，value是函数或计算</param>
        /// <param name="dictMaxCodeFields">key是列名，value是分类编码，如果为空则获取表名+FCode</param>
        /// <returns>主键FID</returns>
        public String SimpleNew(String tableName, Dictionary<string, object> dictFields, Dictionary<string, string> dictFnFields = null, Dictionary<string, string> dictMaxCodeFields = null)
        {
            // dictFnFields values are written as expressions, not as parameters. An empty
            // dictMaxCodeFields value takes its code from the table name plus FCode.
            return DACommonHelper.SimpleNew(tableName, dictFields, dictFnFields, dictMaxCodeFields);
        }

        #endregion

        #region 编辑数据

        /// <summary>
        /// 编辑数据
        /// </summary>
        ///<param name="tableName">表名</param>
        ///<param name="dictUpdateFields">key：字段名 value：字段值</param>
        ///<param name="dictConditionFields">key：字段名 value：字段值</param>
        public void SimpleEdit(String tableName, Dictionary<string, object> dictUpdateFields, Dictionary<string, object> dictConditionFields)
        {
            // dictConditionFields selects the rows to update, and dictUpdateFields gives the new
            // values.
            DACommonHelper.SimpleEdit(tableName, dictUpdateFields, dictConditionFields);
        }

        /// <summary>
        /// 编辑数据
        /// </summary>
        /// <param name="data">json对象，示例：{"TableName":"表名", "IDField":"主键字段名", "ID":"FID", "Values":[{"ColName":"字段名", "Value":"字段值"}] }</param>
        public void SimpleEdit(string data)
        {
            // The json names the table, the key column and the key of the single record to update.
            DACommonHelper.SimpleEdit(data);
        }

        #endregion

        #region BySQLMap

        /// <summary>
        /// 获取关联表的数据，结果集是DataTable
        /// </summary>
        /// <param name="data">json参数</param>
        /// <returns>DataTable结果集</returns>
        public DataTable GetBySQLMap(string data)
        {
            // The SQL that runs comes from the map file at SQLMapFullPath, as captured when
            // DACommonHelper was built.
            return DACommonHelper.GetBySQLMap(data);            
        }

        /// <summary>
        /// 获取关联表的数据，结果集是DataTable
        /// </summary>
        public DataTable GetBySQLMap(SQLMapModel model)
        {
            // This uses the same map file as the json overload, with the request given as a model.
            return DACommonHelper.GetBySQLMap(model);
        }

        /// <summary>
        /// 按SQLMap文件中配置的SQL，执行非查询类SQL
        /// </summary>
        /// <param name="data">json参数</param>
        public void ExecuteBySQLMap(string data)
        {
            // Runs a non-query statement from the map file and returns no result or row count.
            DACommonHelper.ExecuteBySQLMap(data);
        }

        /// <summary>
        /// 按SQLMap文件中配置的SQL，执行非查询类SQL
        /// </summary>
        public void ExecuteBySQLMap(SQLMapModel model)
        {
            // This uses the same map file as the json overload, with the request given as a model.
            DACommonHelper.ExecuteBySQLMap(model);
        }

        #endregion
    }
}
