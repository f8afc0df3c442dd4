/*
 * Clears the external id of every contact found for a list of external ids and saves them back in
 * one saveOrUpdate call.
 */
using System;
using System.Collections.Generic;

using de.c1.valrelio.jxo.contact;
using de.c1.valrelio.gwc.common.mapped;

using eu.valrelio.vxo.Contact;
using eu.valrelio.vxo.Core.Search;
using eu.valrelio.vxo.InternalClasses;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class MarkContactsUnimportedCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return "jQuery('#markContactsUnmportedFinish input').click();";
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {

            Object commandData = cmd.getCommandData();
            HashSet<string> extIds = commandData != null ?
                new HashSet<string>(CommandUtils.WrapStrings((Object[])commandData)) :
                null;

            ContactDocumentService service = new ContactDocumentService();
            Dictionary<String, ContactDocument> contactDocs = service.loadByExternalIdSet(extIds);
            List<ContactDocument> modLagerKontakte = new List<ContactDocument>();

            // Ids with no matching contact are absent from contactDocs, so they are left out
            // without error. Only the contacts found are changed and saved.
            foreach(KeyValuePair<String, ContactDocument> entry in contactDocs)
            {
                entry.Value.setExternalId(null);
                modLagerKontakte.Add(entry.Value);
            }

            service.saveOrUpdate(modLagerKontakte);

            // The same text is returned whether or not any contact was found.
            return "success";
        }
    }
}
