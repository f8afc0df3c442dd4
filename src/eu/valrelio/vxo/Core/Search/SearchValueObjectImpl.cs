/*
 * Pairs an item property name with a current value and a substitution map, and formats that value
 * as filter text. toValueString first replaces the value through the map when it has an entry for
 * it, then passes the result to SearchUtils.ToFilterValue. With the IS_PRIVATE map, for example,
 * true becomes 2 and is written unquoted as 2.
 */
using System.Collections.Generic;

namespace eu.valrelio.vxo.Core.Search
{
    public class SearchValueObjectImpl : SearchValueObject
    {
        private string propertyName;
        private object value;
        private Dictionary<object, object> substitutionMap;

        /// <summary>
        /// An empty map means values are written as they are.
        /// </summary>
        public SearchValueObjectImpl(string propertyName) : this(propertyName, new Dictionary<object, object>())
        {
        }

        public SearchValueObjectImpl(string propertyName, Dictionary<object, object> substitutionMap)
        {
            this.propertyName = propertyName;
            this.substitutionMap = substitutionMap;
        }

        public string toValueString()
        {
            object v = value;
            object substitute;
            // The lookup uses the value's own equality, so a boxed true matches the key true,
            // while an int 1 would not match a long key 1.
            if (v != null && substitutionMap.TryGetValue(v, out substitute))
            {
                v = substitute;
            }
            return SearchUtils.ToFilterValue(v);
        }

        public void setValue(object value)
        {
            this.value = value;
        }

        public object getValue()
        {
            return value;
        }

        public string getPropertyName()
        {
            return propertyName;
        }

        public Dictionary<object, object> getSubstitutionMap()
        {
            return substitutionMap;
        }
    }
}
