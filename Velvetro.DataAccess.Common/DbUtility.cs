/*
 * Runs SQL through ADO.NET provider factories, with the database picked either by a provider type
 * value or by a provider name. Each constructor resolves one DbProviderFactory and keeps it with
 * the connection string. Every later call uses that factory to build its own connection, command,
 * adapter or parameter, so no connection is held between calls. Most methods open and close their
 * connection within the call. ExecuteReader instead hands the connection's lifetime to the reader
 * it returns, and ExecuteSqlTransMultiPara runs a batch of statements on one connection inside a
 * single transaction.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;

namespace Velvetro.DataAccess.Common
{
    /// <summary>
    /// 提供访问数据库的辅助方法 sqldb
    /// </summary>
    public sealed class DbUtility
    {
        // DbProviderFactory成员
        DbProviderFactory providerFactory;
        /// <summary>
        /// 数据连接字符串
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// 数据连接提供程序类型
        /// </summary>
        public DbProviderType _DbProviderType { get; set; }

        /// <summary>
        /// DbUtility类构造函数--使用DbProviderFactory
        /// </summary>
        /// <param name="connectionString">数据连接字符串</param>
        /// <param name="providerType">数据连接提供程序类型</param>
        public DbUtility(string connectionString, DbProviderType providerType)
        {
            this.ConnectionString = connectionString;
            // The empty check comes after the property is set, but the exception stops
            // construction, so no instance is left holding an empty connection string.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException("数据连接字符串没有配置正确：connectionString为空！");
            }
            this._DbProviderType = providerType;
            // The factory lookup happens once here and is reused by every execute and parameter
            // method. A null result becomes an ArgumentException, so a constructed instance always
            // has a factory.
            this.providerFactory = ProviderFactory.GetDbProviderFactory(providerType);
            if (providerFactory == null)
            {
                throw new ArgumentException("Can't load DbProviderFactory for given value of providerType");
            }
        }

        /// <summary>
        /// DbUtility类构造函数--使用DbProviderFactory
        /// </summary>
        /// <param name="connectionString">数据库连接字符串</param>
        /// <param name="providerName">数据连接提供程序名称</param>
        public DbUtility(string connectionString, string providerName)
        {
            this.ConnectionString = connectionString;
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException("数据连接字符串没有配置正确：connectionString为空！");
            }

            // Any failure from either lookup is swallowed and turned into a null factory. This
            // includes an unregistered provider name or a name that GetDbProviderType rejects.
            // Both cases end in the single ArgumentException below.
            try
            {
                this.providerFactory = DbProviderFactories.GetFactory(providerName);
                this._DbProviderType = ProviderFactory.GetDbProviderType(providerName);
            }
            catch
            {
                // Clearing the factory also covers the case where GetFactory succeeded but
                // GetDbProviderType then threw, so a half-resolved provider is never kept.
                providerFactory = null;
            }

            if (providerFactory == null)
            {
                throw new ArgumentException("数据连接字符串没有配置providerName属性");
            }
        }

        #region ExecuteNonQuery

        /// <summary>
        /// 执行一类sql语句
        /// </summary>
        /// <param name="sql">需执行的sql语句</param>
        /// <param name="parameters">参数集合</param>
        /// <param name="commandType">命令类型</param>
        /// <returns>受影响的记录数</returns>
        public int ExecuteNonQuery(string sql, IList<DbParameter> parameters = null, CommandType commandType = CommandType.Text)
        {
            // CreateDbCommand returns the command with a new, unopened connection, so the
            // connection is opened here and closed on both the success and the failure path.
            using (DbCommand dbCommand = CreateDbCommand(sql, parameters, commandType))
            {
                try
                {
                    dbCommand.Connection.Open();
                    int result = dbCommand.ExecuteNonQuery();
                    dbCommand.Connection.Close();
                    return result;
                }
                catch (Exception E)
                {
                    dbCommand.Connection.Close();
                    throw E;
                }

            }
        }

        #endregion

        #region ExecuteReader

        /// <summary>
        /// 用一个结果集获取sql语句执行结果
        /// </summary>
        /// <param name="sql">需执行的sql语句</param>
        /// <param name="parameters">参数集合</param>
        /// <param name="commandType">命令类型</param>
        /// <returns>结果集读取器</returns>
        public DbDataReader ExecuteReader(string sql, IList<DbParameter> parameters = null, CommandType commandType = CommandType.Text)
        {
            DbCommand dbCommand = CreateDbCommand(sql, parameters, commandType);
            try
            {
                dbCommand.Connection.Open();
                // With CommandBehavior.CloseConnection, closing or disposing the returned reader
                // also closes its connection. The caller must do that, because this method keeps
                // no reference to it.
                return dbCommand.ExecuteReader(CommandBehavior.CloseConnection);
            }
            catch
            {
                // Without a reader nobody else can close the connection.
                dbCommand.Connection.Close();
                dbCommand.Dispose();
                throw;
            }
        }

        #endregion

        #region ExecuteDataTable

        /// <summary>
        /// 用一个Table来获取sql执行结果
        /// </summary>
        /// <param name="sql">需执行的sql语句</param>
        /// <param name="parameters">参数集合</param>
        /// <param name="commandType">命令类型</param>
        /// <returns>结果表</returns>
        public DataTable ExecuteDataTable(string sql, IList<DbParameter> parameters = null, CommandType commandType = CommandType.Text)
        {
            using (DbCommand dbCommand = CreateDbCommand(sql, parameters, commandType))
            {
                // DbDataAdapter.Fill opens a closed connection itself and closes it again
                // afterwards, so this method does not call Open.
                using (DbDataAdapter dbAdapter = providerFactory.CreateDataAdapter())
                {
                    dbAdapter.SelectCommand = dbCommand;
                    DataTable dt = new DataTable();
                    // Fill loads only the first result set into the table. Any further result sets
                    // from the SQL are left unread; ExecuteDataSet keeps them all.
                    dbAdapter.Fill(dt);
                    return dt;
                }
            }
        }

        #endregion

        #region ExecuteDataSet

        /// <summary>
        /// 用多个结果集获取sql语句执行结果
        /// </summary>
        /// <param name="sql">需执行的sql语句</param>
        /// <param name="parameters">参数集合</param>
        /// <param name="commandType">命令类型</param>
        /// <returns>结果集合</returns>
        public DataSet ExecuteDataSet(string sql, IList<DbParameter> parameters = null, CommandType commandType = CommandType.Text)
        {
            using (DbCommand dbCommand = CreateDbCommand(sql, parameters, commandType))
            {
                using (DbDataAdapter dbAdapter = providerFactory.CreateDataAdapter())
                {
                    dbAdapter.SelectCommand = dbCommand;
                    DataSet ds = new DataSet();
                    // Each result set of the statement becomes its own DataTable in the DataSet,
                    // in the order the database returns them.
                    dbAdapter.Fill(ds);
                    return ds;
                }
            }
        }

        #endregion

        #region ExecuteScalar

        /// <summary>
        /// 用单值的结果集获取sql语句执行结果
        /// </summary>
        /// <param name="sql">需执行的sql语句</param>
        /// <param name="parameters">参数集合</param>
        /// <param name="commandType">命令类型</param>
        /// <returns>第一行第一列的值，无值时为null</returns>
        public object ExecuteScalar(string sql, IList<DbParameter> parameters = null, CommandType commandType = CommandType.Text)
        {
            using (DbCommand dbCommand = CreateDbCommand(sql, parameters, commandType))
            {
                try
                {
                    dbCommand.Connection.Open();
                    object result = dbCommand.ExecuteScalar();
                    dbCommand.Connection.Close();
                    // Both "no rows" (null) and a database NULL are mapped to null. For example,
                    // SELECT MAX(Id) over an empty table yields DBNull and is returned as null.
                    if (object.Equals(result, null) || object.Equals(result, DBNull.Value))
                    {
                        return null;
                    }

                    return result;
                }
                catch (Exception E)
                {
                    dbCommand.Connection.Close();
                    throw E;
                }
            }
        }

        #endregion

        #region Exists

        /// <summary>
        /// 判断记录是否存在
        /// </summary>
        /// <param name="strSql">需执行的sql语句</param>
        /// <param name="parameters">参数集合</param>
        /// <param name="commandType">命令类型</param>
        /// <returns>是否存在</returns>
        public bool Exists(string strSql, IList<System.Data.Common.DbParameter> parameters = null, System.Data.CommandType commandType = CommandType.Text)
        {
            // This expects SQL that returns a count-like single value. For example, COUNT(*)
            // returning 3 gives "3", which parses to 3 and so returns true, while 0 or no value
            // returns false.
            object obj = ExecuteScalar(strSql, parameters, commandType);
            int cmdresult;
            if (object.Equals(obj, null) || object.Equals(obj, DBNull.Value))
            {
                cmdresult = 0;
            }
            else
            {
                // The value is parsed from its string form. A non-integer result, such as a
                // decimal "2.5" or a text value, makes int.Parse throw FormatException.
                cmdresult = int.Parse(obj.ToString());
            }
            if (cmdresult == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        #endregion

        #region ExecuteSqlTranMultiPara

        /// <summary>
        /// 使用事务执行多条Sql语句的方式,比如使用 C# 一次执行 INSERT,UPDATE,DELETE 命令时候 SCOPE_IDENTITY()出错的问题
        /// 多语句的执行解决思路是TransactionScope的结合或者是DbTransaction的结合。
        /// </summary>
        /// <param name="tmps">TransMultiPara结构数组，组合SQL语句</param>
        /// <remarks>多语句执行，避免SCOPE_IDENTITY()出错</remarks>
        public void ExecuteSqlTransMultiPara(IList<TransMultiPara> tmps)
        {
            // One connection and one transaction are shared by every statement in the batch, so
            // they commit together or not at all.
            using (DbConnection conn = providerFactory.CreateConnection())
            {
                conn.ConnectionString = ConnectionString;
                conn.Open();
                using (DbTransaction dbTran = conn.BeginTransaction())
                {
                    // A single command object is reused for each statement. Its text, type and
                    // parameters are overwritten or cleared per item.
                    using (DbCommand cmd = providerFactory.CreateCommand())
                    {
                        try
                        {
                            cmd.Transaction = dbTran;
                            cmd.Connection = conn;
                            foreach (TransMultiPara tmp in tmps)
                            {
                                // Items run in list order, so a later statement can depend on rows
                                // written by an earlier one in the same transaction. An empty list
                                // just commits an empty transaction.
                                cmd.CommandText = tmp.cmdText;
                                cmd.CommandType = tmp.commandType;
                                IList<DbParameter> cmdParams = tmp.cmdParams;
                                if (!(cmdParams == null || cmdParams.Count == 0))
                                {
                                    foreach (DbParameter sqlPara in cmdParams)
                                    {
                                        cmd.Parameters.Add(sqlPara);

                                    }
                                }
                                cmd.ExecuteNonQuery();
                                // Clearing the parameters after each statement means the next
                                // statement starts with only its own parameters instead of adding
                                // to the previous set.
                                cmd.Parameters.Clear();
                            }
                            dbTran.Commit();
                        }
                        catch (Exception e)
                        {
                            // Rolling back undoes every statement already executed in the batch
                            // before the exception is passed on to the caller.
                            dbTran.Rollback();
                            throw e;
                        }
                    }
                }

            }
        }

        #endregion

        #region 将DataReader和Table转换成泛型集合
        /// <summary>
        /// 查询一批数据
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="sql">sql语句</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public List<T> QueryForList<T>(string sql, IList<DbParameter> parameters, CommandType commandType = CommandType.Text) where T : new()
        {
            // The whole result is first loaded into a DataTable. EntityReader.GetEntities then
            // maps its rows to new T instances, which is why T needs a parameterless constructor.
            DataTable dtResult = ExecuteDataTable(sql, parameters, commandType);
            return EntityReader.GetEntities<T>(dtResult);
        }

        /// <summary>
        /// 获取数据的一行记录
        /// </summary>
        /// <typeparam name="T">数据类型</typeparam>
        /// <param name="sql">sql语句</param>
        /// <param name="parameters">参数</param>
        /// <returns></returns>
        public T QueryForObject<T>(string sql, IList<DbParameter> parameters, CommandType commandType = CommandType.Text) where T : new()
        {
            // Only the first mapped row is returned, and any extra rows are discarded. When the
            // query returns no rows, indexing element 0 of the empty list throws
            // ArgumentOutOfRangeException.
            return this.QueryForList<T>(sql, parameters, commandType)[0];
        }


        #endregion

        #region 创建数据库命令对象

        /// <summary>
        /// 创建sqlparameter
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="value">value</param>
        /// <param name="parameterDirection">参数类型</param>
        /// <returns></returns>
        public DbParameter CreateDbParameter(string name, object value, ParameterDirection parameterDirection = ParameterDirection.Input)
        {
            // The parameter comes from the same provider factory as the commands, so it matches
            // the provider type that the commands accept.
            DbParameter dbParameter = providerFactory.CreateParameter();
            dbParameter.ParameterName = name;
            // A null value is sent as a database NULL; the other overloads build on this one.
            dbParameter.Value = value == null ? DBNull.Value : value;
            dbParameter.Direction = parameterDirection;

            return dbParameter;
        }

        /// <summary>
        /// 创建sqlparameter
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="value">value</param>
        /// <param name="dbType">参数类型</param>
        /// <param name="parameterDirection">参数类型</param>
        /// <returns></returns>
        public DbParameter CreateDbParameter(string name, object value, DbType dbType, ParameterDirection parameterDirection = ParameterDirection.Input)
        {
            DbParameter dbParameter = CreateDbParameter(name, value, parameterDirection);
            // DbType is set after the shared overload has applied the name, value and direction,
            // so this explicit type takes precedence over whatever the provider would infer from
            // the value.
            dbParameter.DbType = dbType;
            return dbParameter;
        }

        /// <summary>
        /// 从Dictionary对象中批量创建Sql执行参数列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dict">参数字典</param>
        /// <param name="addPrefix">参数名称前缀</param>
        /// <returns></returns>
        public IList<DbParameter> CreateDbParameter<T>(Dictionary<string, T> dict, string addPrefix = "")
        {
            // A null dictionary yields null, which the execute methods treat as "no parameters".
            // An empty dictionary yields an empty list.
            if (dict == null) { return null; }

            IList<DbParameter> arrayParameter = new List<DbParameter>();
            foreach (string key in dict.Keys)
            {
                // The prefix is prepended to each key. For example, prefix "@" with key "Id" gives
                // a parameter named "@Id" whose value is the dictionary entry.
                arrayParameter.Add(CreateDbParameter(addPrefix + key, dict[key]));
            }
            return arrayParameter;
        }


        /// <summary>
        /// 创建DbCommand数据库命令对象
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <param name="parameters">参数对象</param>
        /// <param name="commandType">CommandType命令类型</param>
        /// <returns></returns>
        private DbCommand CreateDbCommand(string sql, IList<DbParameter> parameters, CommandType commandType)
        {
            // Each call creates a new connection that is not yet opened. Opening it, and closing
            // it or handing it off, is left to the calling method.
            DbConnection conn = providerFactory.CreateConnection();
            DbCommand dbCommand = providerFactory.CreateCommand();
            conn.ConnectionString = ConnectionString;
            dbCommand.CommandText = sql;
            dbCommand.CommandType = commandType;
            dbCommand.Connection = conn;
            // The caller's DbParameter objects are added to the command as they are, not copied,
            // so one list should not be attached to two commands at the same time.
            if (!(parameters == null || parameters.Count == 0))
            {
                foreach (DbParameter dbPara in parameters)
                {
                    dbCommand.Parameters.Add(dbPara);
                }
            }

            return dbCommand;
        }

        #endregion
    }
}
