namespace Velvetro.DataAccess.Common
{
    /// <summary>
    /// Data provider
    /// </summary>
    public enum DbProviderType : byte
    {
        /// <summary>
        /// Microsoft SQL Server
        /// </summary>
        SqlServer = 0x01,
        /// <summary>
        /// Oracle
        /// </summary>
        Oracle = 0x02,
        /// <summary>
        /// MySql
        /// </summary>
        MySql = 0x03,
        /// <summary>
        /// Oracle.DataAccess
        /// </summary>
        OracleDataAccess = 0x04,
        /// <summary>
        /// SQLite
        /// </summary>
        SQLite = 0x05,
        /// <summary>
        /// ODBC
        /// </summary>
        ODBC = 0x06,
        /// <summary>
        /// OLEDB
        /// </summary>
        OleDb = 0x07,
        /// <summary>
        /// Firebird
        /// </summary>
        Firebird = 0x08,
        /// <summary>
        /// PostgreSQL
        /// </summary>
        PostgreSql = 0x09,
        /// <summary>
        /// IBM DB2
        /// </summary>
        DB2 = 0x0a,
        /// <summary>
        /// Informix
        /// </summary>
        Informix = 0x0b,
        /// <summary>
        /// Sql Server Compact Edition
        /// </summary>
        SqlServerCe = 0x0c
    }
}
