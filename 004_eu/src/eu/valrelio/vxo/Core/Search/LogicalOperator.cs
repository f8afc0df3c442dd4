namespace eu.valrelio.vxo.Core.Search
{
    public enum LogicalOperator
    {
        /// <summary>
        /// NONE is declared first, so it is the default value 0.
        /// </summary>
        NONE, AND, OR, NOT, LEFT_PARENTHESIS, RIGHT_PARENTHESIS
    }
}
