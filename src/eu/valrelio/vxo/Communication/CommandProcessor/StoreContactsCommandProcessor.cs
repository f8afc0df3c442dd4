/*
 * Saves a batch of contacts from the command data and returns, as an array, the strings that
 * saveDocuments gives back. The data must be a non-empty object array, and WrapDocuments turns its
 * elements into ContactDocuments before the single saveDocuments call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using de.c1.valrelio.jxo.contact;
using de.c1.valrelio.jxo.core;

using eu.valrelio.vxo.Contact;
using eu.valrelio.vxo.InternalClasses;
using eu.valrelio.vxo.Core;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class StoreContactsCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        override protected string getDefaultResponseText()
        {
            return "setTimeout('delayedClickJxoAction()',800);";
        }

        /// <summary>
        /// The name list is paired with String[], the type of the array that processCommand
        /// returns.
        /// </summary>
        override protected KeyValuePair<String, Type>[] getAdditionalAliases()
        {
            return new KeyValuePair<string, Type>[] {
                new KeyValuePair<string, Type>("list", typeof(String[]))
            };
        }

        override protected Object processCommand(de.c1.valrelio.gwc.common.impl.CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            Object[] commandData = (Object[])cmd.getCommandData();
            // Null and empty arrays are both rejected and logged as errors before any contact is
            // saved.
            if ((commandData == null) || (commandData.Length == 0))
            {
                String message = "Command data value must not be NULL or EMPTY.";
                logger.Error(message);
                throw new CommandException(cmd, InternalClasses.Consts.MessageID.CP_COMMAND_DATA_INVALID_ERROR, message);
            }

            List<ContactDocument> contacts =
                new List<ContactDocument>(CommandUtils.WrapDocuments<ContactDocument>(commandData));

            List<String> savedContacts = new ContactDocumentService().saveDocuments(contacts);
            savedContacts.TrimExcess();
            return savedContacts.ToArray();
        }
    }
}
