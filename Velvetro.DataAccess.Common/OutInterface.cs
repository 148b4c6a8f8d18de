/*
 * Declares the data-access contract the page layer calls on a module: uniqueness and sort-number
 * checks, the highest sort, counts, deletes, reads, paged and conditional queries, inserts, edits
 * and SQLMap statements. Most members take a table name or one string data argument, which the
 * hosted tests send as JSON such as {"TableName":"Demo",...}. The other interfaces declared here
 * have no members.
 */
namespace Velvetro.DataAccess.OutInterface
{
    using System.Data;
    using Velvetro.COMMON.Core;

    /// <summary>
    /// 页面层调用的通用数据访问接口
    /// </summary>
    public interface IPageCommon
    {
        bool ExistField(string tableName, string fieldName, string fieldValue);

        /// <summary>
        /// Optional parameters default to the FID key column and the FSort sort column, the names
        /// the test tables use.
        /// </summary>
        bool ExistField(string tableName, string fieldName, string fieldValue, string id, string idField = "FID");

        bool ExistEditSort(string tableName, int? sort, string id, string filterField, string filterFieldValue, string sortField = "FSort", string idField = "FID");

        bool ExistEditSort(string tableName, int? sort, string id, string sortField = "FSort", string idField = "FID");

        bool ExistSort(string tableName, int? sort, string filterField, string filterFieldValue, string sortField = "FSort");

        bool ExistSort(string tableName, int? sort, string sortField = "FSort");

        int GetMaxSort(string tableName, string filterField, string filterFieldValue, string sortField = "FSort");

        int GetMaxSort(string tableName, string sortField = "FSort");

        /// <summary>
        /// Returns an int, so the Ajax dispatcher refuses to call it straight on a module; the
        /// hosted tests expect that refusal on DemoModule.
        /// </summary>
        int GetCountByCondition(string data);

        void Delete(string tableName, string id, string idField = "FID");

        void DeleteBySetFlag(string data);

        DataTable GetAll(string tableName, string selectFields = "*", string orderFields = null);

        DataTable GetByID(string tableName, string id, string idField = "FID", string selectFields = "*");

        DataTable GetBySimpleCondition(string data);

        /// <summary>
        /// paging defaults to null; through the page with dataSign=EasyUI the reply carries total
        /// and rows.
        /// </summary>
        DataTable GetPagingDataByCondition(string data, PagingCondition paging = null);

        DataTable GetByComplexCondition(string data, PagingCondition paging = null);

        string NewOrEdit(string data);

        /// <summary>
        /// The hosted tests get back a 36-character id from this call, made with {TableName,
        /// Fields} JSON.
        /// </summary>
        string SimpleNew(string data);

        void SimpleEdit(string data);

        DataTable GetBySQLMap(string data);

        void ExecuteBySQLMap(string data);
    }

    /// <summary>
    /// 通用数据访问
    /// </summary>
    public interface IDACommon
    {
    }

    /// <summary>
    /// 增删改查
    /// </summary>
    public interface ICRUD
    {
    }

    /// <summary>
    /// 字段判重
    /// </summary>
    public interface IExistField
    {
    }

    /// <summary>
    /// 排序
    /// </summary>
    public interface ISort
    {
    }

    /// <summary>
    /// 数据访问帮助
    /// </summary>
    public interface IDBHelper
    {
    }
}
