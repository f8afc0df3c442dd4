using eu.valrelio.vxo.Core.Search;
using System.Collections.Generic;

namespace eu.valrelio.vxo.Core
{
    public class ConfigurationPartImpl : ConfigurationPart
    {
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
        /// The key must be present in the properties map. For an unknown key TryGetValue leaves i
        /// null, and the call on it then throws instead of returning null.
        /// </summary>
        public string getSearchCriteriaPropertyStringFor(string property)
        {
            SearchValueObject i;
            this.searchCriteriaProperties.TryGetValue(property, out i);

            return i.getPropertyName();
        }

        public void setSearchCriteriaOperators(Dictionary<Operator, string> searchCriteriaOperators)
        {
            this.searchCriteriaOperators = searchCriteriaOperators;
        }

        public string getSearchCriteriaOperatorStringFor(Operator op)
        {
            string i;
            this.searchCriteriaOperators.TryGetValue(op, out i);

            // Returns null when no string is mapped for this operator. The operator map must be
            // set before this is called.
            return i;
        }

        public void setSearchCriteriaLogicalOperators(Dictionary<LogicalOperator, string> searchCriteriaLogicalOperators)
        {
            this.searchCriteriaLogicalOperators = searchCriteriaLogicalOperators;
        }

        public string getSearchCriteriaLogicalOperatorStringFor(LogicalOperator logicalOperator)
        {
            string i;
            this.searchCriteriaLogicalOperators.TryGetValue(logicalOperator, out i);

            // Returns null when no string is mapped for this logical operator. The map must be set
            // before this is called.
            return i;
        }
    }
}
