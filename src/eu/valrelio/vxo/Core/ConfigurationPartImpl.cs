/*
 * Holds three lookup tables that turn search operators, logical operators and property keys into
 * their configured strings. Each setter stores the caller's dictionary reference itself, so later
 * changes the caller makes to that dictionary show up in the lookups. The matching setter must run
 * before any lookup, because the fields start out null and TryGetValue on a null field throws
 * NullReferenceException.
 */
using eu.valrelio.vxo.Core.Search;
using System.Collections.Generic;

namespace eu.valrelio.vxo.Core
{
    public class ConfigurationPartImpl : ConfigurationPart
    {
        /// <summary>
        /// Operator and logical-operator lookups give null for any key that is missing from these
        /// tables.
        /// </summary>
        private Dictionary<Operator, string> searchCriteriaOperators;
        private Dictionary<LogicalOperator, string> searchCriteriaLogicalOperators;
        private Dictionary<string, SearchValueObject> searchCriteriaProperties;

        public Dictionary<string, SearchValueObject> getSearchCriteriaProperties()
        {
            return this.searchCriteriaProperties;
        }

        public void setSearchCriteriaProperties(Dictionary<string, SearchValueObject> searchCriteriaProperties)
        {
            this.searchCriteriaProperties = searchCriteriaProperties;
        }

        /// <summary>
        /// The key must be present in the properties map. For an unknown key TryGetValue leaves valueObject
        /// null, and the call on it then throws instead of returning null.
        /// </summary>
        public string getSearchCriteriaPropertyStringFor(string property)
        {
            SearchValueObject valueObject;
            this.searchCriteriaProperties.TryGetValue(property, out valueObject);

            return valueObject.getPropertyName();
        }

        public void setSearchCriteriaOperators(Dictionary<Operator, string> searchCriteriaOperators)
        {
            this.searchCriteriaOperators = searchCriteriaOperators;
        }

        public string getSearchCriteriaOperatorStringFor(Operator op)
        {
            string operatorString;
            // TryGetValue sets operatorString to null when op is absent, so the caller gets null
            // rather than an exception.
            this.searchCriteriaOperators.TryGetValue(op, out operatorString);

            return operatorString;
        }

        public void setSearchCriteriaLogicalOperators(Dictionary<LogicalOperator, string> searchCriteriaLogicalOperators)
        {
            this.searchCriteriaLogicalOperators = searchCriteriaLogicalOperators;
        }

        public string getSearchCriteriaLogicalOperatorStringFor(LogicalOperator logicalOperator)
        {
            string logicalOperatorString;
            this.searchCriteriaLogicalOperators.TryGetValue(logicalOperator, out logicalOperatorString);

            return logicalOperatorString;
        }
    }
}
