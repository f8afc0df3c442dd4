/*
 * Comparison operators for a SearchCriteria; NONE is the zero default.
 */
namespace eu.valrelio.vxo.Core.Search
{
    public enum Operator
    {
        NONE, EQUALS, CONTAINS, GREATER_THAN, LESS_THAN, GREATER_OR_EQUALS, LESS_OR_EQUALS, UNEQUAL
    }
}
