/*
 * Turns a field, a value and a CompareOperator into a SQL condition fragment. One form puts the
 * value into the text as a quoted literal, with single quotes doubled by
 * VelvetroIDsHelper.EscapeSqlValue. The other form writes a parameter placeholder named after the
 * field and rewrites the condition's Value into what that parameter should carry, so the caller
 * binds Value only after the call. Lists for In and NotIn are built by
 * VelvetroIDsHelper.GetInFormatIDs.
 */
using System;

namespace Velvetro.COMMON.Core
{
    /// <summary>
    /// 条件相关帮助类
    /// </summary>
    public class VelvetroConditionHelper
    {
        /// <summary>
        /// 获取简单查询条件项
        /// </summary>
        /// <param name="condition">条件</param>
        /// <returns>CompareOperator枚举符合的sql语句</returns>
        public static string GetSimpleConditionSqlItem(SimpleCondition condition)
        {
            return GetSimpleConditionSqlItem(condition.Field, condition.Value, condition.COperator);
        }

        /// <summary>
        /// 获取简单查询条件项
        /// </summary>
        /// <param name="conditionField">条件字段</param>
        /// <param name="conditionValue">条件值</param>
        /// <param name="cOperator">CompareOperator枚举项</param>
        /// <returns>CompareOperator枚举符合的sql语句</returns>
        public static string GetSimpleConditionSqlItem(string conditionField, string conditionValue, CompareOperator cOperator)
        {
            string area = "";
            // A null value stays null and string.Format shows it as empty, so Equals gives " =
            // ''". The In, NotIn and BetweenAnd cases split the value and throw on null instead.
            string safeValue = VelvetroIDsHelper.EscapeSqlValue(conditionValue);
            switch (cOperator)
            {
                case CompareOperator.Equals:
                    area = string.Format(" = '{0}'", safeValue);
                    break;
                case CompareOperator.NotEqualTo:
                    area = string.Format(" != '{0}'", safeValue);
                    break;
                case CompareOperator.GreaterThan:
                    area = string.Format(" > '{0}'", safeValue);
                    break;
                case CompareOperator.LessThan:
                    area = string.Format(" < '{0}'", safeValue);
                    break;
                case CompareOperator.GreaterThanOrEqualTo:
                    area = string.Format(" >= '{0}'", safeValue);
                    break;
                case CompareOperator.LessThanOrEqualTo:
                    area = string.Format(" <= '{0}'", safeValue);
                    break;
                case CompareOperator.Like:
                    // Example: the value O'Neil with Like gives " like '%O''Neil%'".
                    area = string.Format(" like '%{0}%'", safeValue);
                    break;
                case CompareOperator.StartWith:
                    area = string.Format(" like '{0}%'", safeValue);
                    break;
                case CompareOperator.EndWith:
                    area = string.Format(" like '%{0}'", safeValue);
                    break;
                case CompareOperator.In:
                    // The raw value goes in here because GetInFormatIDs escapes each item itself,
                    // so "1,2" becomes " in ('1','2')".
                    area = string.Format(" in {0}", VelvetroIDsHelper.GetInFormatIDs(conditionValue));
                    break;
                case CompareOperator.NotIn:
                    area = string.Format(" not in {0}", VelvetroIDsHelper.GetInFormatIDs(conditionValue));
                    break;
                case CompareOperator.BetweenAnd:
                    // The value must hold at least two comma-separated parts, or index 1 throws.
                    // "10,20" gives " between '10' and '20'", and any parts after the second are
                    // ignored.
                    area = string.Format(" between '{0}' and '{1}'", safeValue.Split(',')[0], safeValue.Split(',')[1]);
                    break;
            }
            // An operator with no case leaves area empty, and the method then returns "" with no
            // field name. Otherwise a leading space and the field are added, e.g. " Age > '18'".
            return (area == "" ? "" : string.Format(" {0}{1}", conditionField, area));
        }


        /// <summary>
        /// 获取简单查询条件项
        /// <remarks>object:为对应参数实际的值</remarks>
        /// </summary>
        /// <param name="condition">条件</param>
        /// <param name="parameterPrefix">参数前缀，如"@"</param>
        /// <returns>CompareOperator枚举符合的sql语句</returns>
        public static string GetSimpleConditionSqlItem(ref SimpleCondition condition, string parameterPrefix = "@")
        {
            // This is the starting text for an operator with no case, and it is returned as is
            // without the field.
            string area = " = ";
            switch (condition.COperator)
            {
                case CompareOperator.Equals:
                    // The placeholder is the prefix plus the field name, so Field Age with
                    // GreaterThan gives " Age > @Age ", and the field must also be a valid
                    // parameter name.
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, "=", parameterPrefix);
                    break;
                case CompareOperator.NotEqualTo:
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, "!=", parameterPrefix);
                    break;
                case CompareOperator.GreaterThan:
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, ">", parameterPrefix);
                    break;
                case CompareOperator.LessThan:
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, "<", parameterPrefix);
                    break;
                case CompareOperator.GreaterThanOrEqualTo:
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, ">=", parameterPrefix);
                    break;
                case CompareOperator.LessThanOrEqualTo:
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, "<=", parameterPrefix);
                    break;
                case CompareOperator.Like:
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, "like", parameterPrefix);
                    // Value is changed in place, so calling this twice on the same condition wraps
                    // it twice, giving "%%x%%".
                    condition.Value = "%" + condition.Value + "%";
                    break;
                case CompareOperator.StartWith:
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, "like", parameterPrefix);
                    condition.Value = condition.Value + "%";
                    break;
                case CompareOperator.EndWith:
                    area = string.Format(" {0} {1} {2}{0} ", condition.Field, "like", parameterPrefix);
                    condition.Value = "%" + condition.Value;
                    break;
                case CompareOperator.In:
                    area = string.Format(" {0} {1} ({2}{0}) ", condition.Field, "in", parameterPrefix);
                    // Value becomes a quoted list without parentheses, so "1,2" turns into
                    // "'1','2'", while the parentheses sit in the SQL text.
                    condition.Value = VelvetroIDsHelper.GetInFormatIDs(condition.Value, ',', false);
                    break;
                case CompareOperator.NotIn:
                    area = string.Format(" {0} {1} ({2}{0}) ", condition.Field, "not in", parameterPrefix);
                    condition.Value = VelvetroIDsHelper.GetInFormatIDs(condition.Value, ',', false);
                    break;
                case CompareOperator.BetweenAnd:
                    // Only the lower bound becomes a parameter, and the upper bound is escaped and
                    // inlined. Price with Value "10,100" gives " Price between @Price and '100'"
                    // and leaves Value as "10".
                    area = string.Format(" {0} between {2}{0} and '{3}'", condition.Field, "in", parameterPrefix, VelvetroIDsHelper.EscapeSqlValue(condition.Value.Split(',')[1]));
                    condition.Value = condition.Value.Split(',')[0];
                    break;
            }
            return area;
        }
    }
    
}
