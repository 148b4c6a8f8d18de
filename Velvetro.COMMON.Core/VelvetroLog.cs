/*
 * Holds the fields of one log entry that is written to a file: where to write it, the module,
 * class and method it comes from, its parameters and a description. Apart from the two computed
 * properties, every member is a plain get/set wrapper with no checks.
 */
using System;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 日志(输出到文件)Model类
    /// </summary>
    public class VelvetroLog
    {
        private string _logFileName;
        private string _moduleName;
        private string _className;
        private string _methodName;
        private string _methodRemark;
        private string _parametersToString;
        private string _description;

        /// <summary>
        /// 日志流水号
        /// </summary>
        public string LogID
        {
            // Computed anew from the local clock on every read, so two reads usually differ. The
            // format yields 19 digits: 4 for the year, 2 each for month, day, hour, minute and
            // second, and 5 fraction digits.
            get { return DateTime.Now.ToString("yyyyMMddHHmmssfffff"); }
        }

        /// <summary>
        /// 日志文件目录
        /// </summary>
        public string LogDirectory
        {
            // Also computed on each read, by passing a fixed virtual folder to
            // VelvetroPathHelper.MapPath.
            get { return VelvetroPathHelper.MapPath("/VelvetroDebuggerHelperLog/"); }
        }

        /// <summary>
        /// 日志文件名
        /// <remarks>可以指定包含子目录的日志文件名,如"test/20170415155410628032.txt"</remarks>
        /// </summary>
        public string LogFileName
        {
            get { return _logFileName; }
            set { _logFileName = value; }
        }

        /// <summary>
        /// 模块名
        /// </summary>
        public string ModuleName
        {
            get { return _moduleName; }
            set { _moduleName = value; }
        }

        /// <summary>
        /// 类名
        /// </summary>
        public string ClassName
        {
            get { return _className; }
            set { _className = value; }
        }

        /// <summary>
        /// 方法名
        /// </summary>
        public string MethodName
        {
            get { return _methodName; }
            set { _methodName = value; }
        }

        /// <summary>
        /// 方法备注
        /// </summary>
        public string MethodRemark
        {
            get { return _methodRemark; }
            set { _methodRemark = value; }
        }

        /// <summary>
        /// 参数列表字符串描述
        /// </summary>
        public string ParametersToString
        {
            get { return _parametersToString; }
            set { _parametersToString = value; }
        }

        /// <summary>
        /// 日志描述
        /// </summary>
        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }
    }
}
