/*
 * Contact-specific SearchProperty type that adds no members and only provides a no-argument
 * constructor.
 */
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Core.Search;
using Microsoft.Office.Interop.Outlook;

namespace eu.valrelio.vxo.Contact.Search
{
    public class ContactSearchProperty : SearchProperty
    {
        public ContactSearchProperty()
        {
        }

    }
}
