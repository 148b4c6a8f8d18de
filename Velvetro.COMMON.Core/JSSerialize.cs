/*
 * Wraps JavaScriptSerializer for JSON in both directions, making a new serializer on every call so
 * no instance is shared between callers.
 */
using System.Web.Script.Serialization;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// JSON序列化与反序列化
    /// </summary>
    public class JSSerialize
    {
        /// <summary>
        /// 对象序列化为JSON字符串
        /// </summary>
        public static string Serialize(object obj)
        {
            return new JavaScriptSerializer().Serialize(obj);
        }

        /// <summary>
        /// JSON字符串反序列化为对象（JSON对象反序列化为Dictionary&lt;string, object&gt;）
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            // With T as object, dynamic or a dictionary, a JSON object comes back as nested
            // dictionaries indexed by key.
            return new JavaScriptSerializer().Deserialize<T>(json);
        }
    }
}
