/*
 * Carries paging settings for a query: whether to page, the zero-based first row and the page
 * size. The defaults are paging on, row 0 and 25 rows.
 */
using System.Data.Sql;


namespace Velvetro.COMMON.Core
{
    public class PagingCondition
    {
        /// <summary>
        /// GetResponse sets this to false unless the request's needPaging value is present and is
        /// neither "false" nor "0".
        /// </summary>
        private bool _needPaging = true;
        /// <summary>
        /// 是否需要分页,默认需要分页
        /// </summary>
        public bool needPaging
        {
            get { return _needPaging; }
            set { _needPaging = value; }
        }


        private int _startIndex = 0;
        /// <summary>
        /// 开始行
        /// </summary>
        public int startIndex
        {
            get { return _startIndex; }
            set { _startIndex = value; }
        }

        private int _pageSize = 25;
        /// <summary>
        /// 页大小
        /// </summary>
        public int pageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; }
        }
    }


}
