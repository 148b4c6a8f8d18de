namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 页面方法的统一返回结果（序列化为JSON返回给前端）
    /// </summary>
    public class VelvetroReturn
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string errors { get; set; }

        /// <summary>
        /// 是否有权限
        /// </summary>
        public bool hasRight { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 记录总数
        /// </summary>
        public int totalCount { get; set; }

        /// <summary>
        /// 权限名称
        /// </summary>
        public string rightName { get; set; }

        /// <summary>
        /// 返回的数据
        /// </summary>
        public object data { get; set; }

        /// <summary>
        /// 主键值
        /// </summary>
        public string id { get; set; }
    }
}
