using System;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 调用WebApi的返回结果
    /// </summary>
    public class HttpWebRequestReturn : VelvetroReturn
    {
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 文件名称（包含全路径）
        /// </summary>
        public string FileFullName { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public Int32 ContentLength { get; set; }
        /// <summary>
        /// 调用服务器IP地址
        /// </summary>
        public string ServerIP { get; set; }
    }
}
