/*
 * Holds one filter term, made of a field name, a string value and a comparison operator, which
 * VelvetroConditionHelper turns into SQL condition text.
 */
namespace Velvetro.COMMON.Core
{
    public class SimpleCondition
    {
        private string _field;
        private string _value;
        private CompareOperator _cOperator;

        /// <summary>
        /// A new condition compares with Equals until COperator is set.
        /// </summary>
        public SimpleCondition()
        {
            this.COperator = CompareOperator.Equals;
        }

        public string Field
        {
            get { return _field; }
            set { _field = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public CompareOperator COperator
        {
            get { return _cOperator; }
            set { _cOperator = value; }
        }
    }
}
