/*
 * Finds mail documents by external ids, optionally narrowed to folder ids, and reloads each one by
 * its id. It attaches the file produced by CommandUtils.SendFile and returns pairs of the original
 * dictionary key and the updated document. The command data must be a non-empty DTOMapCommonEntry
 * array; it is turned into a dictionary and read under the keys externalIds and folderIds, and
 * either key may be absent. Empty input, or no documents found, ends in a CommandException.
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
using eu.valrelio.vxo.Core.Search;
using eu.valrelio.vxo.Mail;
using eu.valrelio.vxo.utils;

namespace eu.valrelio.vxo.Communication.CommandProcessor
{
    public class GetMailsByExternalIdSetWithFileCommandProcessor : AbstractCommandProcessor, ICommandProcessor
    {
        protected override String getDefaultResponseText()
        {
            return "setTimeout('delayedClick()',800);";
		}

		protected override Object processCommand(CommandImpl cmd, ClientResponse clientResponse, CommandParameters cmdParams)
        {
            HashSet<String> externalIds = null;
            List<String> folderIds = null;

            DTOMapCommonEntry[] data = (DTOMapCommonEntry[])cmd.getCommandData();
            if (data == null || data.Length == 0)
            {
				String msg = "Command data value must not be NULL or EMPTY.";
                logger.Error(msg);
                throw new CommandException(cmd, MessageID.CP_COMMAND_DATA_INVALID_ERROR, msg);
            }

            Dictionary<Object, Object> map = CommandUtils.GetDictionary(data);
            
            Object value = null;

            map.TryGetValue("externalIds", out value);
            // When a key is absent, TryGetValue resets value to null. Reusing the variable for
            // folderIds therefore cannot carry over the externalIds array, and an absent key
            // yields a null set or list.
            externalIds = value != null ? new HashSet<String>(CommandUtils.WrapStrings((Object[])value)) : null;

            map.TryGetValue("folderIds", out value);
            folderIds = value != null ? new List<String>(CommandUtils.WrapStrings((Object[])value)) : null;

            MailDocumentService service = new MailDocumentService();
            Dictionary<String, MailDocument> docs = service.loadByExternalIdSet(externalIds, folderIds);
            if (docs == null || docs.Count == 0)
            {
                throw new CommandException("No documents found for externalID set: " + String.Join(",", externalIds ?? new HashSet<String>()));
            }

            // Sized for every found document and cut to the uploaded mails at the end.
            DTOMapCommonEntry[] results = new DTOMapCommonEntry[docs.Count];

            var enm = docs.GetEnumerator();
            int counter = 0;
            while (enm.MoveNext())
            {
                var entry = enm.Current;
                var doc = entry.Value;

                // Each found document is reloaded by its id. A document that cannot be reloaded
                // gets its filename cleared and is left out of the result.
                MailDocument mail = service.loadByApplicationId(doc.getId());

                if (mail == null)
                {
                    doc.setFilename(null);
                    continue;
                }

                    String file = CommandUtils.SendFile(mail.getFilename(), cmdParams.User, cmdParams.HttpSessionId,
                                                        cmdParams.ServerId, cmdParams.JobId,
                                                        "application/msoutlook");

                    doc.setFilename(file);
                    results[counter] = new DTOMapCommonEntry(entry.Key, doc);
                    counter++;
                
            }
            // Worked example: with 3 documents found and 1 of them not reloadable, counter ends at
            // 2 and the array shrinks from 3 slots to 2.
            Array.Resize(ref results, counter);
            return results;
        }
    }
}
