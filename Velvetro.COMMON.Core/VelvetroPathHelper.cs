/*
 * Resolves a path to an absolute one, through the web server inside a request and through the
 * application base directory otherwise, and checks whether a file exists.
 */
using System;
using System.IO;
using System.Web;
namespace Velvetro.COMMON.Core {
	public class VelvetroPathHelper{

		/// <summary>获取指定路径的绝对路径</summary>
		public static string MapPath(string strPath) {
			if(HttpContext.Current != null) {
				return HttpContext.Current.Server.MapPath(strPath);
			} else {
				// Outside a request, "/Resources/a.xml" becomes "Resources\a.xml" joined to the
				// base directory; without the trim Path.Combine would treat it as rooted and drop
				// the base.
				strPath = strPath.Replace("/", @"\");
				//判断非绝对路径，将反斜杠干掉
				if(strPath.StartsWith(@"\")) {
					strPath = strPath.TrimStart(new char[1] { '\\' });
				}
				return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, strPath);
			}
		}//method_end

		/// <summary>文件是否存在</summary>
		public static bool ExistFile(string fileFullPath, bool isThrowException = false, string exceptionMsg = "目标文件不存在") {
			bool isExist = File.Exists(fileFullPath);
			// A missing file throws only when asked; otherwise it just returns false.
			if(isThrowException && !isExist) {
				throw new Exception(exceptionMsg);
			}
			return isExist;
		}//method_end
	}//class_end
}//ns_end
