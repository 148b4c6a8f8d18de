/*
 * Carries one mapped statement call: the statement Code, the path of the SQLMap file that holds
 * it, and a name-to-value dictionary of its parameters.
 */
using System.Collections.Generic;
namespace Velvetro.COMMON.Core {
	/// <summary>iBatis.Net框架，SQL注入Model</summary>
	public class SQLMapModel{public SQLMapModel() {
			// Parameters starts as an empty dictionary so callers can add entries at once;
			// assigning null through the setter removes that guarantee.
			this.Parameters = new Dictionary<string, object>();
		}

		/// <summary>SQLMap中Code</summary>
		private string code;
		/// <summary>SQLMap中Code</summary>
		public string Code { get { return code; } set { code = value; } }

		/// <summary>SqlMap.Config中SQLMap标签的完整路径，Resources/SQLMap/Login/Login.xml</summary>
		private string sQLMapFile;
		/// <summary>SqlMap.Config中SQLMap标签的完整路径，Resources/SQLMap/Login/Login.xml</summary>
		public string SQLMapFile { get { return sQLMapFile; } set { sQLMapFile = value; } }

		/// <summary>参数 Parameters["UserName"]、Parameters["UserPwd"]</summary>
		private Dictionary<string, object> parameters;
		/// <summary>参数Dictionary</summary>
		public Dictionary<string, object> Parameters { get { return parameters; } set { parameters = value; } }
	}//class_end
}//ns_end
