/*
 * Exposes shared record operations over a data layer that is reached only through the abstract
 * pageCommon property, which a subclass must supply. The operations are duplicate checks, sort
 * values, counts, deletes, reads, inserts and edits. Every method that returns VelvetroReturn
 * follows one pattern: start with hasRight true, let UserContext.CheckRight inspect the result,
 * forward the arguments to the matching pageCommon call, store the value in data, id or
 * totalCount, then set success. Any exception in that block becomes the errors text instead of
 * propagating, so callers must read success and errors. Methods that return a DataTable skip both
 * the right check and the try block, so their exceptions reach the caller.
 */
using System;
using System.Data;
using Velvetro.COMMON.Core;
using Velvetro.DataAccess.OutInterface;

namespace Velvetro.COMMON.Page
{
    /// <summary>
    ///  Web Service的方法帮助类
    /// </summary>
    public abstract class VelvetroPageHelper
    {
        /// <summary>
        /// Every method reads this property on each call, and the subclass decides which
        /// IPageCommon instance backs the helper. A null value would end as an exception: caught
        /// into errors for VelvetroReturn methods, thrown for DataTable methods.
        /// </summary>
        public abstract IPageCommon pageCommon { get; }

        /// <summary>
        /// 判断表字段重复
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="fieldName">字段名称</param>
        /// <param name="fieldValue">字段值</param>
        /// <returns>VelvetroReturn.Data值为1：表明表字段有重复值，值为0：表明字段无重复值</returns>
        public VelvetroReturn ExistField(string tableName, string fieldName, string fieldValue)
        {
            // A fresh result object is built per call, so calls share no result state.
            VelvetroReturn result = new VelvetroReturn();
            // hasRight starts true, so the result reads as permitted unless CheckRight changes it.
            result.hasRight = true;
            try
            {
                // CheckRight takes the result by ref, so it may alter hasRight or other fields, or
                // replace the object. It runs before the data layer is touched, so an exception
                // here skips the query and success is never set to true.
                UserContext.CheckRight(ref result);
                // Per the summary, data is 1 when fieldValue already exists in fieldName of
                // tableName and 0 otherwise; the value is stored as pageCommon returns it.
                result.data = pageCommon.ExistField(tableName, fieldName, fieldValue);
                // Reached only when both calls above returned without throwing.
                result.success = true;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the exception type and stack trace are dropped, and
                // fields set before the failure, such as hasRight, stay as they were.
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Same pattern as the three-argument version, but id and idField are also forwarded to the
        /// five-argument pageCommon.ExistField. A four-argument call binds here with idField "FID".
        /// </summary>
        public VelvetroReturn ExistField(string tableName, string fieldName, string fieldValue, string id, string idField = "FID")
        {
            // The "FID" default applies only when the argument is omitted, so an explicit null or
            // empty idField is replaced here; ExistField("T", "FName", "x", "7", "") queries with
            // idField "FID".
            idField = (string.IsNullOrEmpty(idField) == true) ? "FID" : idField;
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                result.data = pageCommon.ExistField(tableName, fieldName, fieldValue, id, idField);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 判断修改时的排序重复
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="sort">排序值</param>
        /// <param name="filterField">过滤字段</param>
        /// <param name="filterFieldValue">过滤字段值</param>
        /// <param name="id">主键值</param>
        /// <param name="sortField">排序字段名（默认为“FSort”）</param>
        /// <param name="idField">主键字段名（默认为“FID”）</param>
        /// <returns>VelvetroReturn.Data值为1：表明排序有重复值，值为0：表明排序无重复值</returns>
        public VelvetroReturn ExistEditSort(string tableName, int? sort, string id, string filterField, string filterFieldValue, string sortField = "FSort", string idField = "FID")
        {
            // Both names are normalized before the try block, so a null or empty sortField becomes
            // "FSort" and idField becomes "FID" before reaching pageCommon.
            idField = (string.IsNullOrEmpty(idField) == true) ? "FID" : idField;
            sortField = (string.IsNullOrEmpty(sortField) == true) ? "FSort" : sortField;
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // A call with exactly five arguments, such as ExistEditSort("T", 2, "7", "FType",
                // "A"), binds to the overload below rather than this one, because C# prefers the
                // candidate that needs no default values; "FType" and "A" then act as sortField
                // and idField. Reaching this overload takes six or seven arguments or named
                // arguments.
                result.data = pageCommon.ExistEditSort(tableName, sort, id, filterField, filterFieldValue, sortField, idField);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 判断修改时的排序重复（只比较Sort值）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="sort">排序值</param>
        /// <param name="id">主键值</param>
        /// <param name="sortField">排序字段名（默认为“FSort”）</param>
        /// <param name="idField">主键字段名（默认为“FID”）</param>
        /// <returns>VelvetroReturn.Data值为1：表明排序有重复值，值为0：表明排序无重复值</returns>
        public VelvetroReturn ExistEditSort(string tableName, int? sort, string id, string sortField = "FSort", string idField = "FID")
        {
            idField = (string.IsNullOrEmpty(idField) == true) ? "FID" : idField;
            // Same normalization as the filtered overload; here only sortField, id and idField go
            // to pageCommon, with no filter column.
            sortField = (string.IsNullOrEmpty(sortField) == true) ? "FSort" : sortField;
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // data keeps the 1 or 0 duplicate flag described in the summary.
                result.data = pageCommon.ExistEditSort(tableName, sort, id, sortField, idField);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 判断保存时排序重复
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="sort">排序值</param>
        /// <param name="filterField">过滤字段</param>
        /// <param name="filterFieldValue">过滤字段值</param>
        /// <param name="sortField">排序字段名（默认为“FSort”）</param>
        /// <returns>VelvetroReturn.Data值为1：表明排序有重复值，值为0：表明排序无重复值</returns>
        public VelvetroReturn ExistSort(string tableName, int? sort, string filterField, string filterFieldValue, string sortField = "FSort")
        {
            // No id or idField is forwarded here, only the filter pair and sortField.
            sortField = (string.IsNullOrEmpty(sortField) == true) ? "FSort" : sortField;
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                result.data = pageCommon.ExistSort(tableName, sort, filterField, filterFieldValue, sortField);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 判断保存时排序重复（只比较Sort值）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="sort">排序值</param>
        /// <param name="sortField">排序字段名（默认为“FSort”）</param>
        /// <returns>VelvetroReturn.Data值为1：表明排序有重复值，值为0：表明排序无重复值</returns>
        public VelvetroReturn ExistSort(string tableName, int? sort, string sortField = "FSort")
        {
            // With three arguments this overload is the only candidate, since the filtered
            // ExistSort requires filterFieldValue; ExistSort("T", 4, null) queries "FSort".
            sortField = (string.IsNullOrEmpty(sortField) == true) ? "FSort" : sortField;
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                result.data = pageCommon.ExistSort(tableName, sort, sortField);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取表格最大的排序值
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="filterField">过滤字段</param>
        /// <param name="filterFieldValue">过滤字段值</param>
        /// <param name="sortField">排序字段名（默认为“FSort”）</param>
        /// <returns>VelvetroReturn.Data：最大排序值</returns>
        public VelvetroReturn GetMaxSort(string tableName, string filterField, string filterFieldValue, string sortField = "FSort")
        {
            // Three or four arguments bind here, with sortField "FSort" when three are given,
            // because the other overload takes at most two.
            sortField = (string.IsNullOrEmpty(sortField) == true) ? "FSort" : sortField;
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // data holds the maximum as pageCommon returns it, not a 0/1 flag like the Exist
                // methods.
                result.data = pageCommon.GetMaxSort(tableName, filterField, filterFieldValue, sortField);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取表格最大的排序值
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="sortField">排序字段名（默认为“FSort”）</param>
        /// <returns>VelvetroReturn.Data：最大排序值</returns>
        public VelvetroReturn GetMaxSort(string tableName, string sortField = "FSort")
        {
            sortField = (string.IsNullOrEmpty(sortField) == true) ? "FSort" : sortField;
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // Same as above without filterField and filterFieldValue.
                result.data = pageCommon.GetMaxSort(tableName, sortField);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 根据查询条件获取记录总数量
        /// </summary>
        /// <param name="data">查询条件数组array['field','ellipsis','value']，字段，操作符号，值；多个查询条件用分隔符“|”分隔，如数据的组合形式为：array['field','ellipsis','value','field','ellipsis','value']</param>
        /// <returns>VelvetroReturn.TotalCount：所有记录数</returns>
        public VelvetroReturn GetCountByCondition(string data)
        {
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // The count goes to totalCount and data is left untouched, unlike the duplicate
                // and max-sort methods.
                result.totalCount = pageCommon.GetCountByCondition(data);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 根据表名及主键值删除一条记录
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">要删除的主键值</param>
        /// <param name="idField">主键字段名，默认值为"FID"</param>
        /// <returns>VelvetroReturn.Success：成功；VelvetroReturn.Errors:错误信息</returns>
        public VelvetroReturn Delete(string tableName, string id, string idField = "FID")
        {
            // A null or empty idField becomes "FID", so Delete("T", "7", null) passes "FID" as the
            // key column.
            idField = (string.IsNullOrEmpty(idField) == true) ? "FID" : idField;
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                idField = (string.IsNullOrEmpty(idField)) ? "FID" : idField;
                pageCommon.Delete(tableName, id, idField);
                // Nothing from pageCommon.Delete is captured; success true means only that no
                // exception was thrown.
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 通过设置删除标志删除记录
        /// </summary>
        /// <param name="data">删除条件数据</param>
        /// <returns>VelvetroReturn.Success：成功；VelvetroReturn.Errors:错误信息</returns>
        public VelvetroReturn DeleteBySetFlag(string data)
        {
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // data is forwarded unparsed; this helper does not read its format.
                pageCommon.DeleteBySetFlag(data);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 获取表格所有数据
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="selectFields">需要查询的字段,默认所有字段</param>
        /// <returns>结果集</returns>
        public DataTable GetAll(string tableName, string selectFields = "*")
        {
            // GetAll runs no right check and has no try block, so failures propagate to the
            // caller. A null or empty selectFields becomes "*", and the third argument is always
            // null.
            selectFields = (string.IsNullOrEmpty(selectFields) == true) ? "*" : selectFields;
            return pageCommon.GetAll(tableName, selectFields, null);
        }

        /// <summary>
        /// 根据表名、主键字段名及主键值取一条记录
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="id">被查询的主键值</param>
        /// <param name="idField">主键字段名,默认值为"FID"</param>
        /// <param name="selectFields">查询的字段名,默认为"*"，即所有字段</param>
        /// <returns>结果集</returns>
        public DataTable GetByID(string tableName, string id, string idField = "FID", string selectFields = "*")
        {
            idField = (string.IsNullOrEmpty(idField) == true) ? "FID" : idField;
            // Both defaults are applied, so GetByID("T", "7", "", null) reads column list "*"
            // keyed on "FID".
            selectFields = (string.IsNullOrEmpty(selectFields)) ? "*" : selectFields;
            return pageCommon.GetByID(tableName, id, idField, selectFields);
        }

        /// <summary>
        /// 根据查询条件获取数据
        /// </summary>		
        /// <param name="data">查询条件数组array['field','ellipsis','value']，字段，操作符号，值；多个查询条件用分隔符“|”分隔，如数据的组合形式为：array['field','ellipsis','value','field','ellipsis','value']，示例：array['FID','=','10000']查询编号等于10000的记录</param> 
        /// <returns>数据集</returns>
        public DataTable GetBySimpleCondition(string data)
        {
            // Passed straight through with no right check or error capture. Per the summary, a
            // condition such as FID = 10000 is written as the triple FID, =, 10000.
            return pageCommon.GetBySimpleCondition(data);
        }

        /// <summary>
        /// 根据条件获取分页数据
        /// </summary>
        /// <param name="data">获取数据的条件：json格式key分别为aColumns、aColumnNames、convert、tableName</param>
        /// <param name="paging">分页条件</param>
        /// <returns>DataTable 数据表类型</returns>
        public DataTable GetPagingDataByCondition(string data, PagingCondition paging = null)
        {
            // A null paging value, the default, is forwarded as null, and pageCommon decides how
            // to treat it.
            return pageCommon.GetPagingDataByCondition(data, paging);
        }

        /// <summary>
        /// 根据条件查询数据
        /// </summary>		
        /// <param name="data">数据类型，field：查询字段,condition：复杂查询条件,orderbyString查询顺序</param>
        /// <param name="paging">分页条件</param>
        /// <returns>DataTable数据集</returns>
        public DataTable GetByComplexCondition(string data, PagingCondition paging = null)
        {
            // Same pass-through as GetPagingDataByCondition, with no right check or error capture.
            return pageCommon.GetByComplexCondition(data, paging);
        }

        /// <summary>
        /// 根据记录编号是否为空插入或更新记录
        /// </summary>
        /// <param name="data">数据，json对象</param>        
        /// <returns>VelvetroReturn.id:主键值</returns>
        public VelvetroReturn NewOrEdit(string data)
        {
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // The key value comes back in id, not data. Per the summary, the choice between
                // insert and update is made from whether the record number is empty.
                result.id = pageCommon.NewOrEdit(data);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 根据参数插入数据
        /// </summary>
        /// <param name="data">表名 | 字段名+| ... | 字段名 & 字段值+| ... | 字段值</param>
        /// <returns>VelvetroReturn.id:主键值</returns>
        public VelvetroReturn SimpleNew(string data)
        {
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // As with NewOrEdit, the new key goes to id.
                result.id = pageCommon.SimpleNew(data);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 根据参数修改数据
        /// </summary>
        /// <param name="data">表名 | 主键字段名 & 主键字段值 | 字段名+| ... | 字段名 & 字段值+| ... | 字段值</param>        
        /// <returns>VelvetroReturn.Success：成功or失败（true or false）；VelvetroReturn.Errors:错误信息</returns>        
        public VelvetroReturn SimpleEdit(string data)
        {
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // No value is captured; success only signals that neither call threw.
                pageCommon.SimpleEdit(data);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// 根据SQL语句map进行查询
        /// </summary>
        /// <param name="data">json格式：例如：{'sqlMap':'SelectPageByName','wf_name':'名字name'}</param>
        /// <returns>结果集</returns>
        public DataTable GetBySQLMap(string data)
        {
            // Runs a query by named statement, passed through with no right check, so exceptions
            // reach the caller.
            return pageCommon.GetBySQLMap(data);
        }

        /// <summary>
        /// 根据SQL语句map进行增删改
        /// </summary>
        /// <param name="data">参数格式：[sqlInfo，b]，例如：[{sqlMap:'UpdateRolePower',wrp_wrid:'角色ID','wrp_powerid':'权限ID'},b]，参数b表示true不进行事务处理
        /// 参数格式：[{sqlMap:'传入数据的类型即传入参数时，给key=sqlMap的赋值（具体参考ibatis参考文档）',可传入多个字段及值},b]</param>
        /// <returns>VelvetroReturn.success：成功标志，VelvetroReturn.errors：错误信息</returns>
        public VelvetroReturn ExecuteBySQLMap(string data)
        {
            VelvetroReturn result = new VelvetroReturn();
            result.hasRight = true;
            try
            {
                UserContext.CheckRight(ref result);
                // Per the summary, a trailing b flag of true in data skips transaction handling.
                // That decision is made inside pageCommon, and only success and errors are
                // returned here.
                pageCommon.ExecuteBySQLMap(data);
                result.success = true;
            }
            catch (Exception ex)
            {
                result.errors = ex.Message;
            }
            return result;
        }
    }
}
