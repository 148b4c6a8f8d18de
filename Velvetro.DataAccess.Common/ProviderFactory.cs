namespace Velvetro.DataAccess.Common
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;

    /// <summary>
    /// Pairs each DbProviderType with its provider invariant name and loads its DbProviderFactory.
    /// </summary>
    public class ProviderFactory
    {
        private static Dictionary<DbProviderType, string> providerInvariantNames = new Dictionary<DbProviderType, string>
        {
            { DbProviderType.SqlServer, "System.Data.SqlClient" },
            { DbProviderType.Oracle, "System.Data.OracleClient" },
            { DbProviderType.MySql, "MySql.Data.MySqlClient" },
            { DbProviderType.OracleDataAccess, "Oracle.DataAccess.Client" },
            { DbProviderType.SQLite, "System.Data.SQLite" },
            { DbProviderType.ODBC, "System.Data.Odbc" },
            { DbProviderType.OleDb, "System.Data.OleDb" },
            { DbProviderType.Firebird, "FirebirdSql.Data.FirebirdClient" },
            { DbProviderType.PostgreSql, "Npgsql" },
            { DbProviderType.DB2, "IBM.Data.DB2" },
            { DbProviderType.Informix, "IBM.Data.Informix" },
            { DbProviderType.SqlServerCe, "System.Data.SqlServerCe.4.0" }
        };

        /// <summary>
        /// Gives the provider type for a provider invariant name; an unknown name throws.
        /// </summary>
        public static DbProviderType GetDbProviderType(string providerName)
        {
            foreach (var item in providerInvariantNames)
            {
                if (string.Equals(item.Value, providerName, StringComparison.OrdinalIgnoreCase))
                {
                    return item.Key;
                }
            }
            throw new ArgumentException("不支持的数据连接提供程序：" + providerName);
        }

        /// <summary>
        /// Gives the registered factory for a provider type, or null when none is registered.
        /// </summary>
        public static DbProviderFactory GetDbProviderFactory(DbProviderType providerType)
        {
            try
            {
                return DbProviderFactories.GetFactory(providerInvariantNames[providerType]);
            }
            catch
            {
                return null;
            }
        }
    }
}
