/*
 * Static helpers that turn a DayOfWeek into a weekday string with a chosen prefix and that format
 * the current local time.
 */
using System;
namespace Velvetro.COMMON.Core {
	public class VelvetroDateHelper{

		/// <summary>获取DayOfWeek的中文字符串表示</summary>
		public static string GetCNDayOfWeek(DayOfWeek dayOfWeek, string prefix = "星期") {
			// Stays empty only for a value outside the seven named days, such as an out-of-range
			// cast integer.
			string str = "";
			switch(dayOfWeek) {
				case DayOfWeek.Monday: str = prefix + "一"; break;
				case DayOfWeek.Tuesday: str = prefix + "二"; break;
				case DayOfWeek.Wednesday: str = prefix + "三"; break;
				case DayOfWeek.Thursday: str = prefix + "四"; break;
				case DayOfWeek.Friday: str = prefix + "五"; break;
				case DayOfWeek.Saturday: str = prefix + "六"; break;
				case DayOfWeek.Sunday:
					// Sunday alone depends on the prefix: "星期" gives "星期天", "周" gives "周日", and
					// any other prefix falls back to the 天 form.
					if(prefix == "星期") {
						str = prefix + "天";
					} else if(prefix == "周") {
						str = prefix + "日";
					} else {
						str = prefix + "天";
					}
					break;
			}
			return str;
		}//method_end

		/// <summary>获取当前日期（可格式化）</summary>
		public static string GetNowDateTime(string strFormart = "yyyy-MM-dd HH:mm:ss") {
			// Uses local time; a format string that DateTime cannot use throws FormatException.
			return DateTime.Now.ToString(strFormart);
		}//method_end
	}//class_end
}//ns_end
