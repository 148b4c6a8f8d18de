using System;
using System.Collections.Generic;
namespace Velvetro.COMMON.Core {
	/// <summary>查询条件Model</summary>
	public class MultiCondition{

		/// <summary>开始日期</summary>
		private DateTime beginDate = DateTime.MinValue;
		/// <summary>开始日期</summary>
		public DateTime BeginDate { get { return beginDate; } set { beginDate = value; } }

		/// <summary>结束日期</summary>
		private DateTime endDate = DateTime.MaxValue;
		/// <summary>结束日期</summary>
		public DateTime EndDate { get { return endDate; } set { endDate = value; } }

		/// <summary>数据库（时间）符号标识</summary>
		private string dateSign;
		/// <summary>数据库（时间）符号标识</summary>
		public string DateSign { get { return dateSign; } set { dateSign = value; } }

		/// <summary>存储其他条件的KEY-VALUE键值对</summary>
		private Dictionary<string, string> dict = new Dictionary<string, string>();
		/// <summary>存储其他条件的KEY-VALUE键值对</summary>
		public Dictionary<string, string> Dict { get { return dict; } set { dict = value; } }

	}//class_end
}//ns_end
