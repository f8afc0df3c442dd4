/*
 * Looks up mail documents for a set of application ids. For each one found, it sends the mail's
 * file through CommandUtils.SendFile with the caller's user, session, server and job, and returns
 * pairs of document id and whatever SendFile gives back. A null payload is logged and rejected
 * with CP_COMMAND_DATA_INVALID_ERROR before any lookup, and a null result from the service also
 * ends in a CommandException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using de.c1.valrelio.gwc.common;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.mail;
using de.c1.valrelio.jxo.core;
using eu.valrelio.vxo.InternalClasses;
using static eu.valrelio.vxo.InternalClasses.Consts;
using eu.valrelio.vxo.Core;
using eu.valrelio.vxo.Mail;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetMailFileIdsByAppIdSetCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedImportMailsClick()',800);";
        }

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            Object cmdData = cmd.getCommandData();
            HashSet<String> applicationIds = cmdData != null ? new HashSet<String>(CommandUtils.WrapStrings((Object[])cmdData)) : null;

            if (applicationIds == null)
            {
				String msg = "Command data value must not be NULL.";
                logger.Error(msg);
                throw new CommandException(cmd, MessageID.CP_COMMAND_DATA_INVALID_ERROR, msg);
            }

            var service = new MailDocumentService();
            Dictionary<String, MailDocument> mails = service.loadByApplicationIdSet(applicationIds);

            if (mails == null)
            {
                throw new CommandException("No mail documents found for applicationid set: " + String.Join(",", applicationIds));
            }

            // There is one slot per found mail, and every slot is filled because the loop writes
            // exactly one entry per dictionary item, in the dictionary's enumeration order.
            DTOMapCommonEntry[] list = new DTOMapCommonEntry[mails.Count];


            var enm = mails.GetEnumerator();
            int counter = 0;
            while (enm.MoveNext())
            {
                var entry = enm.Current;
                var doc = entry.Value;

                // The content type is fixed to application/msoutlook for every file.
                String file = CommandUtils.SendFile(doc.getFilename(), cmdParams.User, cmdParams.HttpSessionId,
                                                    cmdParams.ServerId, cmdParams.JobId,
                                                    "application/msoutlook");

                list[counter] = new DTOMapCommonEntry(doc.getId(), file);
                counter++;
            }

            return list;
        }
    }
}
