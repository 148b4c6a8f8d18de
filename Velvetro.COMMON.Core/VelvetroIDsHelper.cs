/*
 * Collects IDs from a DataTable holding a parent-child tree, and formats ID lists as quoted SQL
 * in-lists. Filters are built as DataTable.Select expressions, with single quotes in values
 * doubled by EscapeSqlValue, which VelvetroConditionHelper also uses for its literals. GetIDs
 * walks the tree through the recursive FillChildern, and the GetInFormatIDs overloads all end in
 * the IList version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// ID列表相关帮助类
    /// </summary>
    public class VelvetroIDsHelper
    {
        /// <summary>
        /// 获取指定ID下的所有ID集合(含自身)
        /// <remarks>第一个元素即为根ID</remarks>
        /// </summary>
        /// <param name="dt">数据表,以"FID"为ID列,"FParentID"为父ID列</param>
        /// <param name="id">根ID</param>
        /// <returns>根ID及其所有子ID集合</returns>
        public static List<string> GetIDs(DataTable dt, string id)
        {
            List<string> listStr = new List<string>();
            listStr.Add(id.ToString());
            // The root is added even if no row has that FID. The walk is depth-first, so each
            // child is followed by all its descendants before its next sibling.
            foreach (DataRow dr in dt.Select(string.Format("FParentID='{0}'", EscapeSqlValue(id))))
            {
                listStr.Add(dr["FID"].ToString());
                FillChildern(dt, dr, listStr);
            }
            return listStr;
        }

        /// <summary>
        /// 填充指定数据行的子数据行("递归")
        /// </summary>
        /// <param name="dt">数据表</param>
        /// <param name="dr">指定数据行</param>
        /// <param name="listIDs">填充的子ID集合</param>
        protected static void FillChildern(DataTable dt, DataRow dr, List<string> listIDs)
        {
            // Recursion stops at rows with no children. The FParentID links must not form a cycle,
            // or this call never ends.
            foreach (DataRow drr in dt.Select(string.Format("FParentID='{0}'", EscapeSqlValue(dr["FID"].ToString()))))
            {
                listIDs.Add(drr["FID"].ToString());
                FillChildern(dt, drr, listIDs);
            }
        }
    
        /// <summary>
        /// 获取指定字段、字段值数据行的ID集合
        /// </summary>
        /// <param name="dt">数据表,以"FID"为ID列</param>
        /// <param name="id">id值</param>
        /// <param name="field">字段名</param>
        /// <returns>数据表指定字段名、字段值下的所有ID集合</returns>
        public static List<string> GetIDs(DataTable dt, string id, string field)
        {
            List<string> listIDs = new List<string>();
            // field goes into the filter as is, without escaping, so it must be a column name that
            // is valid in a Select expression.
            foreach (DataRow dr in dt.Select(string.Format("{0}='{1}'", field, EscapeSqlValue(id))))
            {
                listIDs.Add(dr["FID"].ToString());
            }
            return listIDs;
        }

        
        /// <summary>
        /// 获取ID的列表,格式化为sql语句"in"的格式,如('001','002','003')
        /// </summary>
        /// <param name="listIDs">ID列表</param>
        /// <param name="needParentheses">是否需要添加两边的小括号</param>
        /// <returns>符合sql语句格式的ID相关字符串,如('001','002','003')</returns>
        public static string GetInFormatIDs(IList<string> listIDs, bool needParentheses = true)
        {
            string strIDs = "\'";
            foreach (string id in listIDs)
            {
                strIDs += EscapeSqlValue(id) + "\',\'";
            }
            // This drops the trailing ",'" so the list ends at a closing quote. ["001","002"]
            // builds "'001','002','", which becomes "'001','002'" and then "('001','002')". An
            // empty list leaves "'", which Math.Max cuts to "", giving "()".
            strIDs = strIDs.Substring(0, Math.Max(strIDs.Length - 2, 0));
            if (needParentheses)
            {
                strIDs = "(" + strIDs + ")";
            }
            return strIDs;
        }

        /// <summary>
        /// 获取ID的列表,格式化为sql语句"in"的格式,如('001','002','003')
        /// </summary>
        /// <param name="listIDs">ID列表</param>
        /// <param name="needParentheses">是否需要添加两边的小括号</param>
        /// <returns>符合sql语句格式的ID相关字符串,如('001','002','003')</returns>
        public static string GetInFormatIDs(string[] listIDs, bool needParentheses = true)
        {
            return GetInFormatIDs((IList<string>)listIDs, needParentheses);
        }

        /// <summary>
        /// 获取ID的列表,格式化为sql语句"in"的格式,如('001','002','003')
        /// </summary>
        /// <param name="strIDs">ID字符串,如"001,002,003","001-002-003"</param>
        /// <param name="separator">分隔符</param>
        /// <param name="needParentheses">是否需要添加两边的小括号</param>
        /// <returns>符合sql语句格式的ID相关字符串,如('001','002','003')</returns>
        public static string GetInFormatIDs(string strIDs, char separator = ',', bool needParentheses = true)
        {
            // Empty parts are kept, so "001,,002" gives ('001','','002').
            string[] arrIDs = strIDs.Split(separator);
            return GetInFormatIDs(arrIDs, needParentheses);
        }

        /// <summary>
        /// 转义sql字符串值中的单引号
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <returns>单引号已转义的字符串值</returns>
        internal static string EscapeSqlValue(string value)
        {
            // Only single quotes are doubled, so O'Neil becomes O''Neil, and null passes through
            // as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
