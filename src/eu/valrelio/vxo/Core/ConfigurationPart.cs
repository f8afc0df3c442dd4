/*
 * Defines configuration for search: a map from property names to SearchValueObject, plus string
 * spellings for each Operator and LogicalOperator. Each Get...For method maps one key to its
 * configured string.
 */
using System.Collections.Generic;
using eu.valrelio.vxo.Core.Search;

namespace eu.valrelio.vxo.Core
{
    public interface ConfigurationPart
    {
        void setSearchCriteriaProperties(Dictionary<string, SearchValueObject> searchCriteriaProperties);

        Dictionary<string, SearchValueObject> getSearchCriteriaProperties();

        void setSearchCriteriaOperators(
                Dictionary<Operator, string> searchCriteriaOperators);

        string getSearchCriteriaOperatorStringFor(Operator op);

        void setSearchCriteriaLogicalOperators(Dictionary<LogicalOperator, string> searchCriteriaLogicalOperators);

        string getSearchCriteriaLogicalOperatorStringFor(LogicalOperator logicalOperator);

        string getSearchCriteriaPropertyStringFor(string property);
    }
}
