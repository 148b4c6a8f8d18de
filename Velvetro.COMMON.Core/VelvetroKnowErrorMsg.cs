/*
 * Maps known error codes to user-facing messages. Unkown has no entry, so looking it up through
 * the indexer throws KeyNotFoundException.
 */
using System.Collections.Generic;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 已知错误类型对应的消息信息
    /// </summary>
    public class VelvetroKnowErrorMsg
    {
        private VelvetroKnowErrorMsg()
        {
        }

        /// <summary>
        /// Each read builds a new dictionary, so any changes a caller makes to it are not kept.
        /// </summary>
        public static Dictionary<VelvetroKnowErrors, string> dictErrors
        {
            get
            {
                return new Dictionary<VelvetroKnowErrors, string> 
                {
                    {VelvetroKnowErrors.HasNoRight,"您没有权限进行此操作"},
                    {VelvetroKnowErrors.SessionExpired,"由于长时间未操作，会话已经过期，需要重新登录！" }
                };
            }
        }
    }
}
