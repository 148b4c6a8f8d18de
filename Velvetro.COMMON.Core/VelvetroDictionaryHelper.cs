/*
 * Joins dictionary keys into one string, and merges dictionaries so that later ones win on shared
 * keys.
 */
using System.Collections.Generic;
using System.Linq;

namespace Velvetro.COMMON.Core
{
   /// <summary>
   /// T is the key type for the object-valued overloads and the value type for the string-keyed
   /// overload.
   /// </summary>
   public class VelvetroDictionaryHelper<T>
    {

        /// <summary>
        /// 获取Dictionary所有键的集合
        /// </summary>
       /// <param name="dict">Dictionary对象</param>
        /// <param name="separator">拼接各个键的分隔符</param>
        /// <returns>拼接的串</returns>
        public static string GetDictionaryKeys(Dictionary<T, object> dict, string separator = ",")
        {
            string result = "";

            foreach (T key in dict.Keys)
            {
                // Each key is preceded by the separator, and the first separator is cut off below.
                // Keys a and b with "," build ",a,b" and return "a,b", and an empty dictionary
                // returns "".
                result = result + separator + key;
            }

            result = result.Length == 0 ? result : result.Substring(separator.Length);

            return result;
        }

        /// <summary>
        /// 获取Dictionary所有键的集合
        /// </summary>
        /// <param name="dict">Dictionary对象</param>
        /// <param name="separator">拼接各个键的分隔符</param>
        /// <returns>拼接的串</returns>
        public static string GetDictionaryKeys(Dictionary<string, T> dict, string separator = ",")
        {
            string result = "";

            foreach (string key in dict.Keys)
            {
                result = result + separator + key;
            }

            result = result.Length == 0 ? result : result.Substring(separator.Length);

            return result;
        }

        /// <summary>
        /// 合并两个Dictionary,Dictionary2的内容覆盖Dictionary1
        /// </summary>
        public static Dictionary<T, object> MergeTwoDicts(Dictionary<T, object> dict1, Dictionary<T, object> dict2)
        {
            Dictionary<T, object>[] dicts = { dict1, dict2 };
            return MergeDictionaries(dicts);
        }

        /// <summary>
        /// 合并多个Dictionary
        /// </summary>
        public static Dictionary<T, object> MergeDictionaries(Dictionary<T, object>[] dicts)
        {
            // Grouping by key and taking the last value of each group lets later dictionaries
            // override earlier ones, so {x:1} and {x:2, y:3} give {x:2, y:3}. Every dictionary in
            // the array must be non-null.
            Dictionary<T, object> result = dicts
                .SelectMany(dict => dict)
                .GroupBy(pair => pair.Key)
                .ToDictionary(group => group.Key, group => group.Last().Value);

            return result;
        }
    }
}
