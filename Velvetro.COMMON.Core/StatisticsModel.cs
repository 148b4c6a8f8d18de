/*
 * Carries the settings for a date-based statistics query: a table name, a date field, how that
 * field is stored, start and end dates, a grouping type, an extra filter string and a field to
 * sum. Every property is a plain get/set over its own private field, with no validation. The
 * constructor fills in only the storage kind and the date range, so a new instance covers the year
 * up to today and treats the date field as a string. All the other settings start null until a
 * caller sets them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 统计
    /// </summary>
    public class StatisticsModel
    {
        private string _tableName;

        /// <summary>
        /// 表名称
        /// </summary>
        public string tableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        private string _dateField;

        /// <summary>
        /// 分析的日期字段
        /// </summary>
        public string dateField
        {
            get { return _dateField; }
            set { _dateField = value; }
        }

        private string _dbStringOrDate;

        /// <summary>
        /// 数据库分析字段类型是string或其他类型
        /// </summary>
        public string dbStringOrDate
        {
            get { return _dbStringOrDate; }
            set { _dbStringOrDate = value; }
        }

        private DateTime _beginDate;

        /// <summary>
        /// 统计开始时间
        /// </summary>
        public DateTime beginDate
        {
            get { return _beginDate; }
            set { _beginDate = value; }
        }

        private DateTime _endDate;

        /// <summary>
        /// 统计结束时间
        /// </summary>
        public DateTime endDate
        {
            get { return _endDate; }
            set { _endDate = value; }
        }

        /// <summary>
        /// No default is set here, so type stays null until the caller picks one of the values
        /// named in its summary.
        /// </summary>
        private string _type;

        /// <summary>
        /// 统计分析类型（day、week、month、year）
        /// </summary>
        public string type
        {
            get { return _type; }
            set { _type = value; }
        }

        private string _filterSql;

        /// <summary>
        /// 统计的附加条件
        /// </summary>
        public string filterSql
        {
            get { return _filterSql; }
            set { _filterSql = value; }
        }

        private string _sumField;

        /// <summary>
        /// 求和字段
        /// </summary>
        public string sumField
        {
            get { return _sumField; }
            set { _sumField = value; }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public StatisticsModel()
        {
            // The default treats the analysed date field as stored text; nothing here checks or
            // limits the value a caller assigns later.
            dbStringOrDate = "string";
            // DateTime.Today has no time part, so the range starts at midnight one year back;
            // AddYears keeps the month and day and falls back to the 28th when the start would
            // land on a leap day.
            beginDate = DateTime.Today.AddYears(-1);
            // The end is today's midnight, not the current moment, so a time later today is after
            // endDate.
            endDate = DateTime.Today;

        }
    }
}
