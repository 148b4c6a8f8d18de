/*
 * Exposes the base class's dict member under the lower-case name attributes, as a read-only
 * property that returns dict itself.
 */
using System.Collections.Generic;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 构建EasyUI的树节点
    /// </summary>
    public class EasyUITreeNodeStruct : TreeNodeStruct
    {
        /// <summary>
        /// 属性集合：非EasyUI多选框的attributes属性
        /// </summary>
        public Dictionary<string, object> attributes
        {
            get
            {
                return dict;
            }
        }
    }
}
