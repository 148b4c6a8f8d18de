/*
 * Throws an exception when a lowercased copy of the input contains one of a fixed list of SQL
 * keywords standing as a separate word between whitespace; otherwise it returns without doing
 * anything.
 */
using System;
using System.Text.RegularExpressions;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 防sql注入
    /// </summary>
    public class CheckSafe
    {
        /// <summary>
        /// 验证安全字符串
        /// </summary>
        public static void Validate(string str)
        {
            // Null, empty and strings of three characters or fewer skip every check.
            if (!string.IsNullOrEmpty(str) && str.Length > 3)
            {
                str = str.ToLower();
                //执行sql语句关键词
                string[] keywords = { "and", "update", "delete", "drop", "alter", "backup", "exec", "insert", "declare" };
                //实例化正则表达式
                Regex regex = null;
                foreach (var keyword in keywords)
                {
                    // The pattern needs whitespace on both sides, so "x and y" matches "and",
                    // while "android" or a keyword at the very start or end does not.
                    regex = new Regex(string.Format("\\s+{0}\\s+", keyword));
                    if (regex.IsMatch(str))
                    {
                        throw new Exception("检测到存在安全隐患的关键词：" + keyword);
                    }
                }
            }
        }
    }
}
