/*
 * A single search condition: a property, its value as a string and as an object, a comparison, and
 * a logical link.
 */
namespace eu.valrelio.vxo.Core.Search
{
    public interface SearchCriteria
    {
        string getProperty();

        string getValue();

        object getValueObject();

        Operator getOperator();

        LogicalOperator getLogicalOperator();
    }
}
