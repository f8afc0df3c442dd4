/*
 * An editable list of SearchCriteria that renders itself as one query string.
 */
using System.Collections.Generic;

namespace eu.valrelio.vxo.Core.Search
{
    public interface SearchList : IList<SearchCriteria>
    {
        string toQueryString();
    }
}
