using System;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 枚举公共方法
    /// </summary>
    public class VelvetroEnumHelper
    {
        /// <summary>
        /// 获取枚举项名称
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static System.String GetName(Enum t)
        {
            // For a value with no named member this gives the number as text, and for combined
            // flags it gives a comma-separated list.
            return t.ToString();
        }
        /// <summary>
        /// 获取枚举项值
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Int32 GetValue(Enum t)
        {
            // Convert.ToInt32 throws OverflowException when the enum's underlying value does not
            // fit in an Int32.
            return Convert.ToInt32(t);
        }
    }
}
