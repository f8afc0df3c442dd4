namespace eu.valrelio.vxo.Core.Search
{
    /// <summary>
    /// Property keys common to all searches; SearchUtils maps them to item property names.
    /// </summary>
    public class SearchProperty
    {
        public const string EXTERNALID = "EXTERNALID";
        public const string PRIORITY = "PRIORITY";
        public const string IS_PRIVATE = "IS_PRIVATE";

        public SearchProperty()
        {
        }
    }
}
