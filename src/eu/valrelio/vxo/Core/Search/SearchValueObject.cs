/*
 * A settable value tied to a property name, with a string form and a map of object substitutions.
 */
using System.Collections.Generic;

namespace eu.valrelio.vxo.Core.Search
{
    public interface SearchValueObject
    {
        string toValueString();

        void setValue(object value);

        object getValue();

        string getPropertyName();

        Dictionary<object, object> getSubstitutionMap();
    }
}
