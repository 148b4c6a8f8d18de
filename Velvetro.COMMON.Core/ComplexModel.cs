/*
 * Represents a filter condition tree and renders it as SQL condition text. Each node is either a
 * leaf (Field, Value, COperator) or a container whose Group holds child nodes, and JOperator says
 * how the node joins the text before it. GetOriginalSQL walks a list in order and prefixes every
 * item with "and" or "or". It recurses into non-empty groups and wraps their text in parentheses,
 * and hands leaves to VelvetroConditionHelper.GetSimpleConditionSqlItem.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;


namespace Velvetro.COMMON.Core
{
    public class ComplexModel
    {
        private string _field;

        /// <summary>
        /// 字段名
        /// </summary>
        public string Field
        {
            get { return _field; }
            set { _field = value; }
        }

        private string _value;

        /// <summary>
        /// 字段值
        /// </summary>
        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        private CompareOperator _cOperator;

        /// <summary>
        /// 比较运算符
        /// </summary>
        public CompareOperator COperator
        {
            get { return _cOperator; }
            set { _cOperator = value; }
        }


        private JoinOperator _joperator;

        /// <summary>
        /// 逻辑运算符
        /// </summary>
        public JoinOperator JOperator
        {
            get { return _joperator; }
            set { _joperator = value; }
        }


        /// <summary>
        /// Child conditions. When this list is non-empty, GetOriginalSQL ignores Field, Value and
        /// COperator on this node.
        /// </summary>
        private List<ComplexModel> _group;

        /// <summary>
        /// 嵌套
        /// </summary>
        public List<ComplexModel> Group
        {
            get { return _group; }
            set { _group = value; }
        }

        /// <summary>
        /// New nodes default to an equality comparison joined by AND.
        /// </summary>
        public ComplexModel()
        {
            this.COperator = CompareOperator.Equals;
            this.JOperator = JoinOperator.AND;
        }

        public static string GetOriginalSQL(List<ComplexModel> listCondition)
        {
            // Null or empty input yields null, not an empty string. Recursion only happens for
            // non-empty groups, so nested calls never take this branch.
            if (listCondition == null || listCondition.Count == 0)
            {
                return null;
            }
            else
            {

                string sqlItem = "";
                foreach (ComplexModel aItem in listCondition)
                {
                    // Any JoinOperator other than AND is written as "or".
                    string joinChar = aItem.JOperator == JoinOperator.AND ? "and" : "or";

                    if (aItem.Group != null && aItem.Group.Count > 0)
                    {
                        string subSQL = GetOriginalSQL(aItem.Group);
                        // A group becomes the join word, then the recursed text in parentheses,
                        // then a trailing space, e.g. "and (…) ".
                        joinChar = joinChar + " (" + subSQL + ") ";
                        sqlItem += joinChar;

                    }
                    else
                    {
                        joinChar += VelvetroConditionHelper.GetSimpleConditionSqlItem(aItem.Field, aItem.Value, aItem.COperator);
                        sqlItem += joinChar;
                    }
                }

                // Drops the first three characters, which removes a leading "and". For example,
                // "and (x) and…" becomes " (x) and…".
                sqlItem = sqlItem.Substring(3);
                return sqlItem;
            }
        }

    }
}
