/*
 * Saves one contact sent as the command data and returns whatever ContactDocumentService.save
 * returns.
 */
using System;
using System.Collections.Generic;

using de.c1.valrelio.jxo.contact;
using de.c1.valrelio.gwc.common.mapped;

using eu.valrelio.vxo.Contact;
using eu.valrelio.vxo.InternalClasses;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class StoreContactCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return "setTimeout('delayedClickJxoAction()',500);";
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            // Variante DTO-List (Einzugriff)
            Object commandData = cmd.getCommandData();
            // A null command data casts to a null contact and is passed to save as is; data of any
            // other type makes the cast throw.
            ContactDocument contact = (ContactDocument)commandData;

            ContactDocumentService docService = new ContactDocumentService();
            return docService.save(contact);
        }
    }
}
