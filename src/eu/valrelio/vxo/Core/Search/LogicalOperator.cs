namespace eu.valrelio.vxo.Core.Search
{
    public enum LogicalOperator
    {
        /// <summary>
        /// NONE is declared first, so it is the default value 0.
        /// </summary>
        NONE, AND, OR, NOT, LEFT_PARENTHESIS, RIGHT_PARENTHESIS,
        /// <summary>GROUP is followed by its link and its join operator, see SearchListImpl.toQueryString.</summary>
        GROUP, CLOSE_GROUP
    }
}
