/*
 * Holds one entry of a search list, unchanged after construction. The logical-operator constructor
 * leaves property, value, value object and operator at their defaults, and SearchListImpl reads a
 * null property as the sign of an operator-only entry. The term constructor leaves the logical
 * operator at its enum default.
 */
namespace eu.valrelio.vxo.Core.Search
{
    /// <summary>
    /// Either a term (property, operator, value) or, with a null property, a logical operator alone.
    /// </summary>
    public class SearchCriteriaImpl : SearchCriteria
    {
        private string property;
        private string value;
        /// <summary>
        /// The original object the formatted text in value was made from.
        /// </summary>
        private object valueObject;
        private Operator op;
        private LogicalOperator logicalOperator;

        public SearchCriteriaImpl(LogicalOperator logicalOperator)
        {
            this.logicalOperator = logicalOperator;
        }

        /// <summary>
        /// value is expected to be the already formatted filter text, and valueObject the object it
        /// came from.
        /// </summary>
        public SearchCriteriaImpl(string property, Operator op, string value, object valueObject)
        {
            this.property = property;
            this.op = op;
            this.value = value;
            this.valueObject = valueObject;
        }

        public string getProperty()
        {
            return property;
        }

        public string getValue()
        {
            return value;
        }

        public object getValueObject()
        {
            return valueObject;
        }

        public Operator getOperator()
        {
            return op;
        }

        public LogicalOperator getLogicalOperator()
        {
            return logicalOperator;
        }
    }
}
